/*
 * Lets the user pick points in the view and reports the straight distance and the signed X, Y and
 * Z differences in a label on the tool panel. Clicks fill a two-slot state made of point1 and
 * point2. ShowResult rebuilds the markers, the dashed line and the label from that state after
 * each accepted click and on activation.
 */
using System.Drawing;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Units;
using VelviZa.FrameEditor.Tools;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// Measures between two picked points: the distance and its X, Y and Z parts. A third click
    /// starts a new measurement.
    /// </summary>
    internal class FEToolMeasure : FETool
    {
        private OCgp_Pnt point1, point2;
        private Label labelResult;

        public FEToolMeasure(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Measure");
            Id = nameof(FEToolMeasure);
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.Measure;
            ToolCategory.ImageIndex = ImageIndices.ToolMeasure;
            ImageIndex = ImageIndices.ToolMeasure;
            MakeToolPanel(AppContext.Images);
            labelResult = uiBuilder.AddControl(new Label(), 80);
        }

        public override string GetHint()
        {
            return TR.Translate("Click two points to measure the distance between them");
        }

        public override void OnMouseListenerActivate()
        {
            // Activation starts from an empty state, so ShowResult wipes the previous markers and
            // asks for the first point.
            point1 = point2 = null;
            ShowResult();
            base.OnMouseListenerActivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            var pnt = GetPoint(param);
            // A click that GetPoint resolves to no point leaves the state and the display
            // unchanged, but it is still passed to the base.
            if (pnt != null)
            {
                // A click starts over when there is no first point or when both points are already
                // set. The click becomes point1 and point2 is dropped; otherwise it completes the
                // pair. For example, clicks A, B, C give (A), then (A,B), then (C).
                if (point1 == null || point2 != null)
                {
                    point1 = pnt;
                    point2 = null;
                }
                else
                {
                    point2 = pnt;
                }
                ShowResult();
            }
            base.OnViewMouseClick(param);
        }

        private void ShowResult()
        {
            View.BeginUpdate();
            // All measurement graphics live in one named visual that is cleared and refilled on
            // every call, so markers from an earlier pair never linger.
            var visual = GetOrCreateVisuals("MEASURE");
            visual.Clear();
            if (point1 != null)
                visual.AddPoint(point1, ASPECT_RING_RED);
            if (point2 != null)
            {
                visual.AddPoint(point2, ASPECT_RING_BLUE);
                // The connecting line is skipped when the two points are equal, but the label is
                // still filled and shows a zero distance.
                if (!point1.EqualPoint(point2))
                    visual.AddEdge(MakeEdge(point1, point2), Color.Black, 2, OCAspect_TypeOfLine.Aspect_TOL_DASH);
                // Differences are point2 minus point1, so they carry a sign. For example, point1
                // (0,0,0) and point2 (3,0,-4) give distance 5, X 3, Y 0 and Z -4, each converted
                // to the display unit before formatting.
                labelResult.Text = string.Format("{0}: {1}\nX: {2}\nY: {3}\nZ: {4}", TR.Translate("Distance"),
                    GlobalUnitSystem.ToDisplayLengthStringWithUnits(point1.Distance(point2), 2),
                    GlobalUnitSystem.ToDisplayLengthStringWithUnits(point2.X() - point1.X(), 2),
                    GlobalUnitSystem.ToDisplayLengthStringWithUnits(point2.Y() - point1.Y(), 2),
                    GlobalUnitSystem.ToDisplayLengthStringWithUnits(point2.Z() - point1.Z(), 2));
            }
            else
            {
                labelResult.Text = point1 == null ? TR.Translate("Pick the first point") : TR.Translate("Pick the second point");
            }
            visual.Show();
            View.EndUpdate();
        }
    }
}
