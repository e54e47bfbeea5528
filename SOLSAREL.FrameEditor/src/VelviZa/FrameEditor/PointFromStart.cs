/*
 * Adds a vertex at a typed distance from one picked vertex, along the direction toward a second
 * picked vertex. Two clicks fill FirstPoint and SecondPoint. After that, each edit of the input
 * text previews the resulting point with a dimension drawn from FirstPoint. Submitting the text
 * adds a vertex there unless the document already contains that point. Both points stay set after
 * a submit, so more distances can be entered from the same pair until closing or deactivating the
 * tool clears them.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Drawing;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    /// <summary>
    /// create a point from relative start param
    /// </summary>
    public class PointFromStart : FETool
    {
        /// <summary>
        /// Base point that typed distances are measured from; null until the first vertex click.
        /// </summary>
        OCgp_Pnt FirstPoint;
        /// <summary>
        /// Only fixes the direction from FirstPoint; a click on a vertex equal to FirstPoint is
        /// ignored, so the direction is never taken between identical points.
        /// </summary>
        OCgp_Pnt SecondPoint;

        #region create dimension

        /// <summary>
        /// Created once and shared by every instance, so all previews use the same dimension
        /// styling.
        /// </summary>
        static OCPrs3d_DimensionAspect anAspect;

        /// <summary>
        /// Lazily builds the shared aspect on the first call: flat rather than 3D arrows and text,
        /// shaded text of height 10, black for all parts, no units, and arrows of length 20.
        /// </summary>
        private static OCPrs3d_DimensionAspect MakeDimAspect()
        {
            if (null == anAspect)
            {
                anAspect = new OCPrs3d_DimensionAspect();
                anAspect.MakeArrows3d(false);
                anAspect.MakeText3d(false);
                anAspect.TextAspect().SetHeight(10.0);
                anAspect.MakeTextShaded(true);
                anAspect.SetCommonColor(OCColors.GetOCCColor(Color.Black));
                anAspect.MakeUnitsDisplayed(false);
                anAspect.ArrowAspect().SetLength(20.0);
            }
            return anAspect;
        }

        #endregion

        public PointFromStart(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Point from start");
            Id = "ps";
            ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.PointFromStart;
            ToolCategory.PanelName = TR.Translate("Points");
            ToolCategory.TabName = SOLSAREL.AppFrameWork.CategoryNames.Geometry;
            ToolCategory.ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.CategoryPointTool;
        }

        public override bool UseDefaultPanel() => true;

        public override string GetHint()
        {
            if (FirstPoint is null) 
                return TR.Translate("Select first point");
            if (SecondPoint is null)
                return TR.Translate("Select second point");

            return TR.Translate("distance from point 1 and press enter");
        }

        public override bool SetInput(string text)
        {
            // Parsed with double.TryParse, while the preview goes through ParseToDoubles.
            var pnt = GetPointRel(text);
            // Skips adding when no point results or a point already exists there, but still passes
            // the text to the base handler.
            if (null != pnt && Document.ContainsPoint(pnt) == false)
            {
                CommandManager.ExecuteCommand(MakeAddShapeCmd(TopoCast.ToVertex(pnt)), false);
            }
            return base.SetInput(text);
        }

        public override void InputChange(string text)
        {
            // Preview only; nothing is added to the document here.
            var p = GetPoint(text);
            VisualNode node = RootVisuals.GetOrCreateNodeByName("POINT");
            node.Clear();
            // A distance of zero gives FirstPoint itself, and no dimension is drawn for it.
            if (null != p && p.EqualPoint(FirstPoint) == false)
            {
                var dim = DimensionItem.CreateDimension(FirstPoint, p, 100, "", OCUtils.GetNormal(FirstPoint, p));
                dim.SetDimensionAspect(MakeDimAspect());
                node.AddAisShape(dim);
                node.AddVertex(p, DefaultAspects.RedAspect);
                node.Show();
            }
        }

        /// <summary>
        /// Needs both points and exactly one number in the text; otherwise it returns null and the
        /// preview stays cleared.
        /// </summary>
        private OCgp_Pnt GetPoint(string text)
        {
            if (FirstPoint is null || SecondPoint is null) 
                return null;

            var values = ParseToDoubles(text);
            if (values is null || values.Length != 1) 
                return null;

            // dir.ToVec scales the direction by the typed value; with a unit direction from
            // (0,0,0) toward (10,0,0), text "3" gives (3,0,0) and "-3" gives (-3,0,0), behind
            // FirstPoint.
            var dir = OCUtils.GetDir(FirstPoint, SecondPoint);
            var translation = dir.ToVec(values[0]);
            var res = FirstPoint.Translated(translation);
            return res;
        }

        /// <summary>
        /// Same placement as GetPoint, but reads the whole text as one double; used when the input
        /// is submitted.
        /// </summary>
        private OCgp_Pnt GetPointRel(string text)
        {
            if (FirstPoint is null || SecondPoint is null)
                return null;
            var value = 0.0;
            if (double.TryParse(text, out value) == false)
                return null;
            var dir = OCUtils.GetDir(FirstPoint, SecondPoint);
            var translation = dir.ToVec(value);
            var res = FirstPoint.Translated(translation);
            return res;
        }

        public override void OnMouseListenerClose()
        {
            FirstPoint = null;
            SecondPoint = null;
            base.OnMouseListenerClose();
        }

        public override void OnMouseListenerDeactivate()
        {
            FirstPoint = null;
            SecondPoint = null;
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // Hover marks any nearby vertex in blue, however many points are already chosen.
            var hit = GetNearDocumentVertex(param);
            VisualNode node = RootVisuals.GetOrCreateNodeByName("HOVER");
            node.Clear();
            if (hit != null)
            {
                var p = hit.AsVertex().ToPoint();
                node.AddVertex(p, DefaultAspects.BlueAspect);
                node.Show();
            }
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            var hit = GetNearDocumentVertex(param);
            if (null != hit)
            {
                // The first click clears every visual on RootVisuals and marks the base point in
                // red.
                if (FirstPoint is null)
                {
                    FirstPoint = hit.AsVertex().ToPoint();
                    var node = RootVisuals;
                    node.Clear();
                    node.AddVertex(FirstPoint, DefaultAspects.RedAspect);
                    node.Show();
                    RaiseOptionChanged();
                }
                else
                {
                    // Once both points are set, further clicks are ignored.
                    if (SecondPoint is null)
                    {
                        var secondPoint = hit.AsVertex().ToPoint();
                        if (secondPoint.EqualPoint(FirstPoint) == false)
                        {
                            SecondPoint = secondPoint;
                            var node = RootVisuals;
                            node.AddVertex(SecondPoint, DefaultAspects.YellowAspect);
                            node.Show();
                            RaiseOptionChanged();
                        }
                    }
                }
            }
        }
    }
}
