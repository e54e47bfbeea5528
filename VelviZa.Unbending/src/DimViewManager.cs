/*
 * Draws dimensions, labels and part shapes for a tube laid out along the X axis, taken from the
 * first step of an animation. For every bend it adds a length dimension from the origin to the
 * bend tool position, a tilt-angle dimension when there is a tilt, a numbered label, and lead-in
 * and bend-section shapes. One overall length dimension follows the bends. View, DimVisualizer,
 * Model and Animation are public fields the caller sets before calling AddimensionVisuals, which
 * wraps the rebuild in a view update and can zoom to fit. Everything is added under the
 * visualizer's root node.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Utils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Color = System.Drawing.Color;

namespace VelviZa.Unbending
{
    public class DimViewManager
    {

        public GALRERIO.Cad.View.View3D View;
        public GALRERIO.Cad.View.ObjectVisualizer DimVisualizer;
        public BendedTubeModel Model;
        public AnimationData Animation;
        /// <summary>
        /// These are shared by every instance, and they set the text height and arrow length for
        /// every length and angle dimension.
        /// </summary>
        public static double DIM_TEXT_HEIGHT = 15;
        public static double DIM_ARROW_LENGHT = 40;

        #region DIMENSIONS...

        public void AddimensionVisuals(bool zoomAll)
        {
            PerformanceLog.Begin();

            View.BeginUpdate();
            AddVisuals();
            if (zoomAll)
                View.ZoomAll();
            View.EndUpdate();

            PerformanceLog.End();
        }


        private void AddVisuals()
        {
            
            VisualNode node = DimVisualizer.RootNode;
            // Remove runs before the Animation check, so it happens even when nothing is drawn
            // afterwards.
            node.Remove();

            if (Animation == null)
                return;
            View.BeginUpdate();
            {
                // Needs at least one animation step holding at least one part, because First and
                // Last throw on an empty sequence.
                var firstStep = Animation.Result.AllSteps.First();

                var firstPart = firstStep.Parts.First();

                var lastPart = firstStep.Parts.Last();


                var origin = OCgp.Origin();
                var nz = OCgp.DZ();
                var offset = -180.0;

                // Dimension lines stack downward in steps of 180. With a tube diameter of 30, the
                // first bend's dimension sits at -210, the next at -390, and the total length
                // dimension goes below the last one.
                var y = -Model.GetTubeDiameter() + offset;

                var blockRingY = 150;


                string text;


                var lcs = new OCgp_Ax2(origin, OCgp.DY().Reversed(), OCgp.DX());

             

                Dictionary<string, string> block2 = new Dictionary<string, string>();
                block2.Add("Start", "");
                var colorBackground = Color.LightGray;

                // Label sizes scale from the largest profile size truncated to int, so a size of
                // 25 gives labels 100 wide and 50 high.
                int blockSize = (int)firstStep.Parts.FirstOrDefault().TubePart.Profile.MaxProfileSize;
                var maxWidth = 4 * blockSize;
                var blockHeight = 2 * blockSize;
                TextureLabel.AddTextureLabel(block2, node, lcs, blockRingY, maxWidth, blockHeight, 3, colorBackground, Color.Black, Color.Black);


                foreach (var part in firstStep.Parts)
                {

                    if (part.IsBend())
                    {

                        var bend = part.TubePart.AsBend;
                        var bp = bend.BendParameters;

                        var pos = bend.GetToolPostion();

                        var startPoint = origin.Translated(OCgp.DX().ToVec(pos));

                        // The tool position is rounded to whole model units first and then
                        // converted to display units with two decimals.
                        var distance = System.Math.Round(pos);

                        distance = GlobalUnitSystem.ToDisplayLength(distance, 2);

                        // The value comes first and the unit name follows in brackets.
                        text = string.Format("{1} [{0}]", GlobalUnitSystem.LengthName(), distance);

                        var dimension = DimensionItem.CreateDimension(origin, startPoint, y, text, nz);
                        SetDimAspect(dimension);
                        node.AddAisShape(dimension);
                        y += offset;
                        if (bp.HasTiltAngle())
                        {
                            var blockRing = bp.TiltAngle;
                            var angleXY = MakeAngleDimension(nz, startPoint, blockRing);
                            node.AddAisShape(angleXY);
                        }

                        {
                            var tubePart = part.TubePart.AsBend;
                            UnBendViewManager.MakeBendProps(tubePart, Model);
                            lcs = new OCgp_Ax2(startPoint, OCgp.DY().Reversed(), OCgp.DX());
                            // Each bend label is raised by one label height plus 50 above the
                            // previous one. With height 50 the first bend label sits at 200, and
                            // its frame is placed at 225, the label's middle, above the bend
                            // position.
                            blockRingY = blockRingY + blockHeight + 50;
                            Dictionary<string, string> block = new Dictionary<string, string>();
                            block.Add((Model.GetBendOrder(part.TubePart.AsBend) + 1).ToString(), "");
                            colorBackground = Color.FromArgb(153, 180, 209);
                            lcs = new OCgp_Ax2(startPoint.Translated(OCgp.DZ().ToVec(blockRingY + 0.5 * blockHeight)), OCgp.DY().Reversed(), OCgp.DX());
                            TextureLabel.AddTextureLabel(block, node, lcs, blockRingY, maxWidth, blockHeight, 3, colorBackground, Color.Black, Color.Black);
                            // Lead-in and bend-section shapes are built in a frame at the global
                            // origin, not at the bend position.
                            var ax2 = new OCgp_Ax2(origin, OCgp.DX(), OCgp.DY());

                            var leadIn = BendSectioMaker.MakeLeadInShape(ax2, tubePart);
                            if (leadIn != null)
                            {
                                var color = DefaultVisuals.LeadInColor;
                                var gpShape = node.AddShape(leadIn, color);
                                // Sets a polygon offset on the shape, which shifts its depth when
                                // drawn.
                                gpShape.SetPolygonOffsets(0, 1.5f);
                            }
                            var bendSection = BendSectioMaker.MakeBendSectionShape(ax2, tubePart);
                            if (bendSection != null)
                            {
                                var color = DefaultVisuals.BendColor;
                                var gpShape = node.AddShape(bendSection, color);
                                gpShape.SetPolygonOffsets(0, 1.5f);
                            }
                        }

                    }

                    // Bend parts are drawn green and all other parts light gray. A neutral line,
                    // when present, is added as yellow edges of width 6.
                    var color2 = Color.LightGray;
                    if (part.IsBend())
                    {
                        color2 = Color.Green;
                    }
                    node.AddShape(part.PartShape, color2);
                    if (part.NeutralLine != null)
                        node.AddEdges(part.NeutralLine.Edges(), Color.Yellow,6);

                }



                var start = origin;

                var end = start.Translated(OCgp.DX().ToVec(Model.TotalLength()));

                // The distance from the origin equals the total length rounded to a whole number,
                // so 1234.6 gives 1235.
                var totalLength = System.Math.Round(start.Distance(end));

                text = string.Format("{0} [{1}]", GlobalUnitSystem.ToDisplayLengthString(totalLength, 2), GlobalUnitSystem.LengthName());

                var totalDim = DimensionItem.CreateDimension(start, end, y, text, nz);
                SetDimAspect(totalDim);
                node.AddAisShape(totalDim);
                node.Show(true);
            }
            View.EndUpdate();
        }

        private static void SetDimAspect(OCAIS_LengthDimension dim)
        {
            var aspect = dim.DimensionAspect();
            aspect.TextAspect().SetHeight(DIM_TEXT_HEIGHT);
            // Arrows and text are drawn in 2D mode rather than as 3D geometry.
            aspect.MakeArrows3d(false);
            aspect.MakeText3d(false);
            aspect.ArrowAspect().SetLength(DIM_ARROW_LENGHT);
        }

        private OCAIS_AngleDimension MakeAngleDimension(OCgp_Dir up, OCgp_Pnt pc, double tiltAngle)
        {


            var innerDiameter = Model.GetTubeDiameter();

            var sb = new StringBuilder();

            // The angle is shown in whole degrees, so a tilt of 0.5236 rad makes the label read
            // "Tilt angle  =  30".
            string text = string.Format("Tilt angle  =  {0}", System.Math.Round(UnitConversion.ToDeg(tiltAngle), 0));
            sb.AppendLine(text);
            text = sb.ToString();


            // The first arm point lies two tube diameters along up from pc, and rotating it by the
            // tilt angle about the global X axis gives the second arm point. When called from
            // AddVisuals, pc lies on the X axis, so both arms have the same length and the
            // dimension's vertex is pc.
            var up2 = pc.Translated(up.ToVec(2 * innerDiameter));

            var trsf = new OCgp_Trsf();
            trsf.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DX()), tiltAngle);
            var p3 = up2.Transformed(trsf);
            var angle = new OCAIS_AngleDimension(up2, pc, p3);

            var aspect = new OCPrs3d_DimensionAspect();
            aspect.SetValueStringFormat(new OCTCollection_AsciiString(text));
            aspect.SetCommonColor(OCColors.ToOCCColor(Color.Black));
            aspect.ArrowAspect().SetLength(DIM_ARROW_LENGHT);
            aspect.TextAspect().SetHeight(DIM_TEXT_HEIGHT);


            angle.SetFlyout(5 * innerDiameter);
            angle.SetDimensionAspect(aspect);
            angle.SetDisplaySpecialSymbol(OCAIS_DisplaySpecialSymbol.AIS_DSS_No);
            angle.SetDisplayUnits(new OCTCollection_AsciiString("text"));



            return angle;
        }
        #endregion
    }
}
