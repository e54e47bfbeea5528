using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.ModelView
{
    /// <summary>
    /// The tools of one view, found again by type; disposing the manager disposes them.
    /// </summary>
    public class ToolsManager : IDisposable
    {
        private readonly List<ToolBase> tools = new List<ToolBase>();

        public void AddTool(ToolBase tool)
        {
            if (!tools.Contains(tool))
                tools.Add(tool);
        }

        /// <summary>
        /// The first tool added that is a T; null when there is none.
        /// </summary>
        public T GetToolByType<T>() where T : ToolBase
        {
            return tools.OfType<T>().FirstOrDefault();
        }

        public void Dispose()
        {
            foreach (var tool in tools)
                tool.Dispose();
            tools.Clear();
        }
    }
}
