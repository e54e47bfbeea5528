using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.ModelView
{
    /// <summary>
    /// Ribbon place of a tool: the tab and panel its button goes on.
    /// </summary>
    public class ToolCategory
    {
        public string TabName { get; set; }
        public string PanelName { get; set; }
        public int ImageIndex { get; set; } = -1;
    }

    /// <summary>
    /// A tool as the ribbon and the tool context see it: its button (name, image, place) and the
    /// hooks the host calls while it is the active tool.
    /// </summary>
    public class ToolBase : IDisposable
    {
        public string Name { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Taken before ImageIndex when the button is made.
        /// </summary>
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
        /// <summary>
        /// With a name the button goes into the drop-down of that name on its panel.
        /// </summary>
        public string DropDownParentName { get; set; }
        public ToolCategory ToolCategory { get; } = new ToolCategory();

        public virtual string GetHint()
        {
            return "";
        }

        /// <summary>
        /// Called by the tool context when another tool (or none) becomes active.
        /// </summary>
        public virtual void OnToolClose()
        {
        }

        /// <summary>
        /// The options panel shown while the tool is active; null when it has none.
        /// </summary>
        public virtual Control GetPanel()
        {
            return null;
        }

        /// <summary>
        /// The active tool sees the view's keys first; true stops their normal handling.
        /// </summary>
        public virtual bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return false;
        }

        public virtual void Dispose()
        {
        }

        public override string ToString()
        {
            return Name ?? base.ToString();
        }
    }
}
