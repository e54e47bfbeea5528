/*
 * Interactive circle tool: the first click on the view fixes a center, typed radius text then
 * previews a green circle, and a confirmed radius adds that circle edge to the document. Center is
 * the shared state. While it is null, mouse moves show a red marker at the point under the cursor.
 * Once it is set, the hint changes and InputChange and SetInput act on it. The circle lies
 * parallel to the grid, using the grid axis direction as its normal and the grid X direction as
 * its reference. Closing or deactivating the listener clears Center, so the next use starts by
 * picking a new center.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.CoreLib;

namespace VelviZa.FrameEditor.Tools
{
    public class ArcTool : FETool
    {
        private OCgp_Pnt Center;
        /// <summary>
        /// Starts at 100 and keeps the last nonzero radius typed, whether previewed or confirmed;
        /// GetInput reports it back as text.
        /// </summary>
        private double Radius = 100;
        public ArcTool(IViewToolContext context)
            : base(context)
        {
            Name = GALRERIO.Cad.Translator.TR.Translate("Circle");
            Id = "cir";
            this.ToolCategory.PanelName = GALRERIO.Cad.Translator.TR.Translate("Arcs");
            this.ToolCategory.TabName = CategoryNames.Geometry;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryCircleTools;
            this.ImageIndex = ImageIndices.CircleTool;
        }

        public override string GetHint()
        {
            if (Center == null)
            {
                return GALRERIO.Cad.Translator.TR.Translate("Select center point");
            }
            else
            {
                return GALRERIO.Cad.Translator.TR.Translate("input radius and press return");
            }
        }
        public override bool UseDefaultPanel()
        {
            return true;
        }

        public override void OnViewMouseMove(GALRERIO.Cad.View.MouseListenerParams param)
        {
            param.Handled = false;
            if (Center == null)
            {
                // Earlier markers are removed on every move, so only the marker at the current
                // point stays visible.
                this.RemoveAllVisuals();
                var pnt = GetPoint(param);
                if(pnt!=null)
                {
                    RootVisuals.AddVertex(pnt, DefaultAspects.RedAspect);
                    RootVisuals.Show();
                }
            }
           
            base.OnViewMouseMove(param);
        }

        public override bool SetInput(string text)
        {
            // Text typed before a center is picked is ignored, but true is still returned.
            if (Center != null)
            {
                var r = ParseToDouble(text);
                // A radius that IsZero is rejected: for "0", Radius, Center and the preview stay
                // unchanged.
                if (!r.IsZero())
                {
                    Radius = r;
                    var circ = MakeCircleEdge(r);
                    AddEdgeToDoc(circ);
                    // Center is cleared after the edge is added, which sends the tool back to
                    // center picking; ClearCircle then removes the preview.
                    Center = null;
                    ClearCircle();
                    RaiseOptionChanged();
                }
            
            }

            return true;
        }

        private void ClearCircle()
        {
                // Uses the same "Circle" node as ShowCircle, so clearing it removes exactly the
                // preview circle.
                var circ = RootVisuals.GetOrCreateNodeByName("Circle");
                circ.Clear();

        }

        public override string GetInput()
        {
            return Radius.ToString();
        }


        public override void InputChange(string text)
        {
            // Live preview on each edit, and Radius is overwritten even before confirmation, so
            // GetInput reflects the last valid preview value.
            if (Center != null)
            {
                var r = ParseToDouble(text);
                if (!r.IsZero())
                {
                    Radius = r;
                    ShowCircle();
                }
            }
        }

        private void ShowCircle()
        {
            var circ = RootVisuals.GetOrCreateNodeByName("Circle");
            // Cleared first so that each call leaves at most one preview circle.
            circ.Clear();
            if (!Radius.IsZero())
            {
                if (Center != null)
                {
                    var edgeCir = MakeCircleEdge(Radius);
                    circ.AddEdge(edgeCir, System.Drawing.Color.Green, 3);
                    circ.Show();
                }
            }
        }

        private OCTopoDS_Edge MakeCircleEdge(double radius)
        {
            // Origin at Center, normal from the grid axis and X reference from the grid; a radius
            // of 100 gives a circle 200 across around Center.
            var ax2 = new OCgp_Ax2(Center,Grid.Axis.Direction(),Grid.Axis.XDirection());
            var cir = new OCGeom_Circle(new OCgp_Circ(ax2, radius));
            var me = new OCBRepBuilderAPI_MakeEdge(cir);
            return me.Edge();
        }
        public override void OnMouseListenerClose()
        {
            Center = null;
            base.OnMouseListenerClose();
        }
        public override void OnMouseListenerDeactivate()
        {
            Center = null;
            base.OnMouseListenerDeactivate();
        }

     

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            param.Handled = false;
            // Only the first click sets a center; later clicks change nothing, because the radius
            // comes from text input. If GetPoint returns null, Center stays null and ShowCircle
            // draws nothing.
            if (Center == null)
            {
                Center = GetPoint(param);
                // The preview uses the current Radius, which is 100 or the last value entered,
                // before any text is typed.
                ShowCircle();
                RaiseOptionChanged();
            }                        
        }
    }
}
