using System;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Ribbon buttons made from tools: the tool gives the name, place and image.
    /// </summary>
    public static class RibbonToolControllerTools
    {
        public static RibbonButton AddButton(this RibbonToolController ribbon, SOLSAREL.ModelView.ToolBase tool, Action action)
        {
            var image = tool.Image ?? (tool.ImageIndex >= 0 ? ribbon.Images?.Images[tool.ImageIndex] : null);
            return ribbon.AddButton(tool.Name, tool.ToolCategory.TabName, tool.ToolCategory.PanelName, image, action, tool.DropDownParentName);
        }

        /// <summary>
        /// A click makes the tool the context's active tool.
        /// </summary>
        public static RibbonButton AddToolButton(this RibbonToolController ribbon, SOLSAREL.ModelView.ToolBase tool, SOLSAREL.ModelView.ToolContext toolContext)
            => ribbon.AddButton(tool, () => toolContext.SetActiveTool(tool));
    }
}
