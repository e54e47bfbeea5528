/*
 * Shows a hand cursor while the mouse is over frame-editor items, and on double click hands the
 * last selected tube's frame to the frame editing tool. The frame comes from
 * FrameUpdater.EnsureFrame for the document and that tube. When it is non-null, the frame edit
 * tool is made active, then given the frame and, as its current point, the frame's first XYZ
 * point.
 */
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using GALRERIO.Cad.View;
using GALRERIO.Cad.CCUtils;
using System.Text;
using System.Linq;
using GALRERIO.Cad.Translator;

namespace VelviZa.FrameEditor
{
    /// <summary>
    /// select items in view, double click opens the frame editing tool
    /// </summary>
    class SelectTool : FETool
    {
        public SelectTool(IViewToolContext context) : base(context)
        {
            Id = "sltool";
            Name = TR.Translate("Selection tool");
        }

        public override string GetHint()
        {
            var sb = new StringBuilder();
            sb.AppendLine(TR.Translate("Select items in view and right click for options"));
            return sb.ToString();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // The cursor follows whatever FEItem the view reports under selection; any other
            // object, or none, shows the default cursor.
            var hit = View.LookupSelectedObject<FEItem>();
            if (hit != null)
                ((Control)View).Cursor = Cursors.Hand;
            else
                ((Control)View).Cursor = Cursors.Default;
        }

        public override void OnViewMouseDoubleClick(MouseListenerParams param)
        {
            // When several are selected, only the last selected FETubeBase is used.
            var item = SelectionMgr.ItemsOfType<FETubeBase>().LastOrDefault();
            var frame = FrameUpdater.EnsureFrame(Document, item);
            if (frame != null)
            {
                var curraentTool = ToolContext.ToolsManager.GetToolByType<SOLSAREL.FrameEditor.FEToolFrameEditEx>();
                ToolContext.SetActiveTool(curraentTool);
                curraentTool.SetCurrentFrame(frame);
                curraentTool.SetCurrentPoint(frame.XyzPoints.FirstPoint());
            }
            base.OnViewMouseDoubleClick(param);
        }

        public override void OnViewMouseUp(MouseListenerParams param)
        {
            base.OnViewMouseUp(param);
        }
    }
}
