/*
 * Rectangle tool variant whose first picked point is the rectangle's middle rather than a corner;
 * all drawing logic lives in RectangleTool.
 */
using SOLSAREL.ModelView;

namespace VelviZa.FrameEditor
{
    /// <summary>
    /// draw a rectangle from center
    /// </summary>
    public class RectangleCenter : RectangleTool
    {
        public RectangleCenter(IViewToolContext editor) : base(editor)
        {
            MyPosition = RectPosition.Center;
            Name = GALRERIO.Cad.Translator.TR.Translate("Rectangle center");
            Id = "rce";
            ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.RectangleCornerTool;
        }
    }
}
