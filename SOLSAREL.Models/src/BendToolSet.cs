/*
 * Keeps bend tools keyed by ID, and Get returns null for an unknown ID. Set adds a tool only if
 * its ID is new, so a later tool with the same ID is ignored and the first one stays; it returns
 * the ID either way.
 */
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class BendToolSet
    {
        Dictionary<string, BendTool> tools = new Dictionary<string, BendTool>();

        public BendToolSet()
        {
        }

        public BendToolSet(IEnumerable<BendTool> tools)
        {
            foreach (var v in tools)
            {
                Set(v);
            }
        }

        public BendTool Get(string id)
        {
            if(tools.ContainsKey(id))
            {
                return tools[id];  
            }

            return null;
        }

        /// <summary>
        /// Fills unset corner radii on every held tool.
        /// </summary>
        public void EnsureCornerRadius()
        {
            foreach(var v in tools)
            {
                v.Value.EnsureCornerRadius();
            }
        }

        public string Set(BendTool tool)
        {
            if(!tools.ContainsKey(tool.ID))
            {
                tools.Add(tool.ID, tool);
            }
            return tool.ID;
        }

        public IEnumerable<BendTool> Tools
        {
            get{ return tools.Values; }
        }
    }
}
