/*
 * Holds the background and text colours that FETreeViewCustom paints a node with; the defaults are
 * light blue and black.
 */
using System.Drawing;

namespace SOLSAREL.FrameEditor
{
    public class VisualInfo
    {
        /// <summary>
        /// One shared instance, used whenever the callback is missing or returns null.
        /// </summary>
        public static VisualInfo Default = new VisualInfo();

        public Color BackColor { get; set; } = Color.LightBlue;

        public Color TextColor { get; set; } = Color.Black;

        public VisualInfo() { }

        public VisualInfo(Color backColor, Color textColor)
        {
            BackColor = backColor;
            TextColor = textColor;
        }
    }
}
