using System;
using System.Drawing;

namespace SOLSAREL.ModelView
{
    /// <summary>
    /// A ribbon button that runs an action on click instead of becoming the active tool.
    /// </summary>
    public class ActionTool : ToolBase
    {
        private readonly Action action;

        public ActionTool(string name, string tabName, string panelName, Image image, Action action)
        {
            Name = name;
            ToolCategory.TabName = tabName;
            ToolCategory.PanelName = panelName;
            Image = image;
            this.action = action;
        }

        public void Apply()
        {
            action?.Invoke();
        }
    }
}
