/*
 * Places a vertex at the parametric middle of a document edge. Mouse moves rebuild the preview
 * each time: the edge nearest the cursor in green, with its middle shown as a blue vertex. A click
 * on an edge adds that middle vertex, unless Document.ContainsPoint reports a point already there,
 * so repeated clicks do not duplicate it.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Text;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace VelviZa.FrameEditor.Tools
{
    public  class MidOfLine:FETool
    {
        public MidOfLine(IViewToolContext editor)
            : base(editor)
        {
            this.Name = TR.Translate("Mid of Line");
            this.Id = "lmp";
            this.ToolCategory.PanelName = TR.Translate("Lines");
            this.ToolCategory.ImageIndex = 1;
            this.ToolCategory.TabName = SOLSAREL.AppFrameWork.CategoryNames.Geometry;
            this.ImageIndex = ImageIndices.MidOfLine;
        }

        public override string GetHint()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(TR.Translate("Select a line to place a point at the middle"));
            sb.AppendLine(TR.Translate("Press ESC to exit the tool"));
            return sb.ToString();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            param.Handled = false;
            // The preview is cleared on every move, so it follows the cursor and disappears away
            // from edges.
            this.RemoveAllVisuals();
            FEItem edgeItem = this.GetNearDocumentEdge(param);
            if (edgeItem != null)
            {
                OCTopoDS_Edge edge = edgeItem.AsEdge();
                OCgp_Pnt midPnt = GetMidPoint(edge);
                RootVisuals.AddEdge(edge, DefaultAspects.GreenColor,DefaultAspects.HoverLineWidth);
                RootVisuals.AddVertex(midPnt.ToVertex(),DefaultAspects.BlueAspect);
                RootVisuals.Show();
            }
            base.OnViewMouseMove(param);
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            param.Handled = false;
            FEItem edgeItem = this.GetNearDocumentEdge(param);
            if (edgeItem != null)
            {
                OCTopoDS_Edge edge = edgeItem.AsEdge();

                OCgp_Pnt midPnt = GetMidPoint(edge);

                if (!Document.ContainsPoint(midPnt))
                {
                    base.CommandManager.ExecuteCommand(this.MakeAddShapeCmd(midPnt.ToVertex()), false);
                    // Visuals are removed only when a vertex was actually added.
                    base.RemoveAllVisuals();
                }
            }
        }

        /// <summary>
        /// Evaluates the curve at the average of its first and last parameters; for the range 0 to
        /// 10, it evaluates at 5. On a line this is the halfway point, but on other curves it need
        /// not be the point at half the length.
        /// </summary>
        private OCgp_Pnt GetMidPoint(OCTopoDS_Edge edge)
        {
            double f = 0;
            double l = 0;
             var cur= edge.Curve(out f,out l);
             return cur.Value(0.5 * (f + l));
        }

        
    }
}
