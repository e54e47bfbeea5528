/*
 * Rectangle tool variant whose first picked point is a corner; the corner mode it sets is also
 * RectangleTool's default, and all drawing logic lives in the base class.
 */
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    /// <summary>
    /// draw a rectangle with first point in corner
    /// </summary>
    public class RectangleCornerTool : RectangleTool
    {
        public RectangleCornerTool(IViewToolContext editor) : base(editor)
        {
            MyPosition = RectPosition.Corner;
            Name = GALRERIO.Cad.Translator.TR.Translate("Rectangle corner");
            Id = "rco";
            ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.RectangleCornerTool;
        }
    }
}
