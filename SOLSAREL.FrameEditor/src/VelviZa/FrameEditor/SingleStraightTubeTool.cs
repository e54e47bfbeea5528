/*
 * An interactive tool that places one straight tube between two clicked grid points. The first
 * valid click stores firstPoint. A second valid, distinct click builds a frame through
 * FEFrameMaker with the active profile and bend tool, links its end points to matching master
 * points in existing frames, and runs an AddItemCommand inside a BatchCommand. While the mouse
 * moves, three named visual layers preview the hover point, a gray tube and a length dimension,
 * each cleared and rebuilt on every move. firstPoint is the only state; finishing a tube or
 * closing the tool clears it along with the previews.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Units;
using VelviZa.FrameEditor.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace VelviZa.FrameEditor
{
    public class SingleStraightTubeTool : FETool
    {
        /// <summary>
        /// Null until the first valid click and reset after a tube is made or the tool closes;
        /// whether it is set decides if a click starts or finishes a tube.
        /// </summary>
        private OCgp_Pnt firstPoint;
        public SingleStraightTubeTool(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Insert single straight tube");

            Id = "sst";

            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.AddTube;
            ImageIndex = ImageIndices.SingleStraightTubeTool;
        }

        /// <summary>
        /// Overridden with an empty body, so the base mouse-up handling does not run for this tool.
        /// </summary>
        public override void OnViewMouseUp(MouseListenerParams param)
        {

        }



        public override void OnViewMouseClick(MouseListenerParams param)
        {
            var p = GetPoint(param);
            // IsValidPoint rejects null and any point equal to firstPoint, so clicking the same
            // spot twice keeps waiting instead of making a zero-length tube.
            if (firstPoint != null && IsValidPoint(p))
            {
                Apply(p);

                RemoveAllVisuals();
                // Cleared even if Apply returned early on the license check, so the next click
                // always starts a new tube rather than chaining from the last end.
                firstPoint = null;
            }
            else if (IsValidPoint(p))
            {
                firstPoint = p;
            }


            // The base handler still sees every click, valid or not.
            base.OnViewMouseClick(param);
        }
        public override string GetHint()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(TR.Translate("Select 2 point on the grid"));
            sb.AppendLine(TR.Translate("Press ESC to exit the tool"));
            return sb.ToString();
        }
        public override void OnToolClose()
        {
            RemoveAllVisuals();
            firstPoint = null;
            base.OnToolClose();
        }


        /// <summary>
        /// The dimension is offset from the tube line by two grid X steps, along the direction that
        /// OCUtils.GetNormal gives for the two points, and its label is the distance in display
        /// units with 2 decimals followed by the unit name.
        /// </summary>
        private void ShowHoverDimensions(OCgp_Pnt hoverPoint)
        {

            var v1 = GetOrCreateVisuals("HOVER_DIMS");

            v1.View.BeginUpdate();
            // The layer is cleared and shown even when nothing is drawn, which removes a stale
            // dimension once the point becomes invalid.
            v1.Clear();
            if (firstPoint != null && IsValidPoint(hoverPoint))
            {
                var p1 = firstPoint;
                var p2 = hoverPoint;

                var offSet = Grid.XStep * 2;
                var dir1 = OCUtils.GetNormal(p1, p2);


                var dis = p1.Distance(p2);


                var text = $"{GlobalUnitSystem.ToDisplayLengthString(dis, 2)} [{GlobalUnitSystem.LengthName()}]";
                var dime1 = DimensionItem.CreateDimension(p1, p2, offSet, text, dir1);
                v1.AddAisShape(dime1);
            }
            v1.Show();
            v1.View.EndUpdate();
        }
        private void ShowHoverPoint(OCgp_Pnt p)
        {
            var v = GetOrCreateVisuals("HOVER");

            v.View.BeginUpdate();
            v.Clear();
            if (IsValidPoint(p))
            {
                var aspect = DefaultAspects.RedAspect;
                v.AddPoint(p, aspect);
            }
            v.Show();
            v.View.EndUpdate();
        }

        /// <summary>
        /// With no first point, any non-null point is valid; after that, the point must also differ
        /// from firstPoint by EqualPoint.
        /// </summary>
        private bool IsValidPoint(OCgp_Pnt p)
        {
            if (p == null) return false;

            if (firstPoint == null) return true;
            return !firstPoint.EqualPoint(p);
        }
        public override void OnViewMouseMove(MouseListenerParams param)
        {

            // All three previews use the same point, drawn in the order marker, tube, then
            // dimension.
            var p = GetPoint(param);
            ShowHoverPoint(p);
            ShowHovePart(p);
            ShowHoverDimensions(p);
            base.OnViewMouseMove(param);
        }


        private void Apply(OCgp_Pnt p)
        {
            // Without the multi-tube license, a document with 1 frame gives Count 1 >= 1, so a
            // dialog is shown and nothing is added; only the first tube is allowed.
            if (!LicensedFeatures.AllowMutiTube)
            {
                if (Document.Frames().Count() >= 1)
                {
                    LicenseUpgradeForm.Dialog("More than 1 tubes is not licensed");
                    return;
                }
            }


            // MakeFrame may return null, and in that case nothing is added and the previews are
            // left as they are.
            var frame = MakeFrame(p);


            if (frame != null)
            {
                // Both ends are linked to shared masters before the command runs, so the added
                // frame already carries its links.
                SetMaster(frame.XyzPoints.FirstPoint());
                SetMaster(frame.XyzPoints.LastPoint());


                // The single AddItemCommand is wrapped in a BatchCommand named "Make tube" and
                // executed through CommandManager, not added to the document directly.
                BatchCommand cmd = new BatchCommand()
                {
                    Description = "Make tube"
                };

                cmd.AddCommand(new AddItemCommand(Document, frame));
                CommandManager.ExecuteCommand(cmd);
                RemoveAllVisuals();
            }


        }


        /// <summary>
        /// Gathers existing frames that share this point's coordinates and picks a master from
        /// them; if none is found, the point is left unchanged.
        /// </summary>
        private void SetMaster(FEXYZPoint point)
        {
            var shareItems = FEXYZShared.GetShared(point.GetPoint(), Document.Frames());
            var master = FEXYZSlaves.FindMasterFromCandidates(shareItems, point);
            if (master != null)
            {
                point.SetMaster(master);
            }
        }



        private void ShowHovePart(OCgp_Pnt p)
        {
            var v = GetOrCreateVisuals("HOVER_PART");
            v.View.BeginUpdate();
            v.Clear();
            if (firstPoint != null && IsValidPoint(p))
            {
                // A full frame is built on every mouse move just for the preview; a null result
                // simply shows nothing.
                var frame = MakeFrame(p);
                if (frame != null)
                    v.AddShape(frame.Shape, Color.Gray, 0.8);
            }
            v.Show();
            v.View.EndUpdate();
        }

        /// <summary>
        /// Callers check that firstPoint is set before this runs, since it is the first of the two
        /// points passed to the maker.
        /// </summary>
        private FEFrame MakeFrame(OCgp_Pnt p)
        {
            return FEFrameMaker.MakeFrame(new FEXYZPoints(new List<OCgp_Pnt>() { firstPoint, p }),
                      GetActiveProfile(),
                      GetBendTool(),
                      false);
        }
    }
}
