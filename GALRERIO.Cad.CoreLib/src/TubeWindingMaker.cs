/*
 * Builds the data for winding a tube and for turning its contours into flat 2D outlines.
 * MakeWindingInfo unrolls a tube into a strip whose X runs along the tube axis and whose Y spans
 * one profile period. It then segments the profile wire at the tube's middle, maps the points to
 * 2D and collapses them onto the strip's centre line. MakeCombinedWires uses HoleFaceMaker2D to
 * segment a WireOnTube's outer, inner and combined wires into 2D, lifts the combined points back
 * to 3D, and packs everything into a ContourWiresInfo. GetWireOnTube produces the integer contour
 * type, and that type drives the debug tag, the logging branches and CorrectWireDirection.
 */
using BELTETRA.OCDotNet;
using Exception = System.Exception;
using GALRERIO.Cad.CoreLib.WindingMaking;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// 管件缠绕相关的核心算法。
    /// </summary>
    public static class TubeWindingMaker
    {
        public static  TubeWindingInfo MakeWindingInfo(TubeData tubeData, double deflection, ISurfaceCoordCalculator calculator)
        {
            var result = new TubeWindingInfo() { Deflection = deflection };
            // 产生管子的展开
            var windingLocation = tubeData.CalcWindingLocation(calculator);
            result.WindingLocation = windingLocation;
            // Point 0 moved by the winding location's transformation gives the strip's starting X;
            // only its X coordinate is used.
            var p = tubeData.Point(0).Transformed(result.WindingLocation.Transformation());

            var x0 = p.X();
            // The strip is as long as the straight distance from point 0 to point 1. For example,
            // x0 = 10 and a distance of 40 give x1 = 50.
            var x1 = x0 + tubeData.Point(0).Distance(tubeData.Point(1));
            // One period of the outer contour becomes the strip height, so y = 0 and y = yMax map
            // to the same seam on the tube.
            var yMax = tubeData.Profile.OuterContour.Period;

            result.X0 = x0;
            result.X1 = x1;
            result.TubeWindingLength = yMax;

            //0线位于底边，1线位于上边, 用于展开
            var line0 = CCUtils.OCUtils.MakeEdge(new OCgp_Pnt(x0, 0, 0), new OCgp_Pnt(x1, 0, 0));
            result.Zero2DLine0 = line0;

            // Line0 at y = 0 and line1 at y = yMax both run from x0 to x1 and mark the bottom and
            // top edges of the unrolled strip.
            var line1 = new OCgp_Pnt(x0, yMax, 0).MakeEdgeTo(new OCgp_Pnt(x1, yMax, 0));
            result.Zero2DLine1 = line1;

            // The profile is placed at the tube's midpoint and oriented by Dir and UpVector before
            // it is segmented.
            var profileWire = tubeData.Profile.OuterContour.GetWireAt(tubeData.MidPoint, tubeData.Dir, tubeData.UpVector);


            var segmentationParameters =
                new SegmentationParameters(deflection, true, 0, 1);

            // The deflection passed in sets how finely the profile wire is split into points
            // before the 2D mapping.
            var windingMaker3 = new WindingMaker(calculator, segmentationParameters);
            var p3Ds = windingMaker3.SegmentateWire(profileWire);


            var p2Ds = windingMaker3.To2D(p3Ds);

            // 把轮廓线压平到中间, 以便缠绕到正中间,不会跑偏
            double xmid = x0 + 0.5 * tubeData.Point(0).Distance(tubeData.Point(1));
            // SetX changes the point objects inside p2Ds, so the list stored below carries the
            // flattened X. With x0 = 10 and a length of 40, every point gets X = 30 and keeps its
            // own Y.
            p2Ds.ForEach(
                pt =>
                {
                    pt.SetX(xmid);
                });
            result.ProfilePoints3D = p3Ds;
            result.ProfilePoints2D = p2Ds;
            return result;
        }

        /// <summary>
        /// HoleType becomes the integer contour type: EndContour gives 2, StartContour gives 1 and
        /// every other hole type gives 0.
        /// </summary>
        public static WireOnTube GetWireOnTube(TubeHole hole)
        {
            var outerWire = hole.OuterWire;
            var innerWire = hole.InnerWire;
            int type = 0;
            if (hole.HoleType == HoleType.EndContour)
            {
                type = 2;
            }
            else if (hole.HoleType == HoleType.StartContour)
            {
                type = 1;
            }
            return new WireOnTube(outerWire, innerWire, hole.SideFacesCompound, type);
        }

        // 准备用于测试的轮廓
        public static ContourWiresInfo MakeCombinedWires(WireOnTube wiresOnTubeHole, ShellsDetection shellInfo, SegmentationParameters segmentationParameters, ISurfaceCoordCalculator calculator)
        {
            // Both shells are handed to HoleFaceMaker2D, which does the 2D segmentation and
            // combination, and they are also returned in the result.
            var outerShell = shellInfo.ShellFeature.OuterShell.Shell;
            var innerShell = shellInfo.ShellFeature.InnerShell.Shell;
            
            var outerWire = wiresOnTubeHole.OuterWire;
            var innerWire = wiresOnTubeHole.InnerWire;
            bool flag = false;
            var debugTag = BuildContourDebugTag(wiresOnTubeHole.ContourType);

            HoleFaceMaker2D holeFaceMaker = new HoleFaceMaker2D(outerShell, innerShell, calculator, segmentationParameters);
            // The wire summaries are logged only for start and end contours, at three stages: the
            // 3D input, the 2D outer wire and the combined 2D wire.
            if (WireOnTube.IsStartType(wiresOnTubeHole.ContourType) || WireOnTube.IsEndType(wiresOnTubeHole.ContourType))
            {
                LogWireSummary("TubeWindingMaker.input_outer3d", debugTag, outerWire);
            }
            var outerWire2D = holeFaceMaker.GetSegementedOuterWire2D(outerWire);
            if (WireOnTube.IsStartType(wiresOnTubeHole.ContourType) || WireOnTube.IsEndType(wiresOnTubeHole.ContourType))
            {
                LogWireSummary("TubeWindingMaker.outer2d", debugTag, outerWire2D);
            }

            // This name holds the segmented 2D outer wire, and it is passed on as the result's
            // outer wire.
            var outerWireWith3D = outerWire2D;
            
            List<OCgp_Pnt2d> combinedPointsList2d = null;
            OCTopoDS_Wire innerWire2D = null;
            OCTopoDS_Wire combinedWire2D = null;
            OCTopoDS_Wire combinedWireWith3D = null;
            OCTopoDS_Wire combinedWire2DCorrected = null;


            if (innerWire != null) // 可能不存在
            {
                // The inner wire can be null, and then innerWire2D stays null in the result.
                innerWire2D = holeFaceMaker.GetSegementedInnerWire2D(innerWire);
            }

            // 投影后压平的轮廓线的生成


            var combinedFace2d = holeFaceMaker.MakeCombinedFace2D(wiresOnTubeHole);
            // The combined 2D wire is built from the whole WireOnTube. It may come back null, and
            // then the point list and the corrected and 3D combined wires all stay null.
            var combinedWireWith3D2 = holeFaceMaker.MakeCombinedWire2D(wiresOnTubeHole);
            if (WireOnTube.IsStartType(wiresOnTubeHole.ContourType) || WireOnTube.IsEndType(wiresOnTubeHole.ContourType))
            {
                LogWireSummary("TubeWindingMaker.combined2d", debugTag, combinedWireWith3D2);
            }
            combinedWireWith3D = combinedWireWith3D2;


            OCTopoDS_Shape combinedFace2DOnLayoutSurfaces = combinedFace2d;

            // 由组合轮廓生成的一些轮廓点列
            if (combinedWireWith3D != null)
            {
                // The combined wire's points are read as 2D points and lifted through the
                // calculator. The 3D wire rebuilt from them replaces combinedWireWith3D, while the
                // unchanged 2D wire is kept as the corrected wire.
                combinedPointsList2d = combinedWireWith3D.PointsOfWire().To2D().ToList();
                var combinedPoints3d = To3D(calculator, combinedPointsList2d);
                combinedWireWith3D = TopoCast.WireFromPoints(combinedPoints3d);

                combinedWire2DCorrected = combinedWireWith3D2;
                
                // 这里成了共线轮廓
                combinedWire2D = null;
            }

            bool isPartOfTorus = flag;

            bool isSinglePlanerFace = false;

            OCTopoDS_Compound sideFacesCompoundOnLayoutSurfaces = wiresOnTubeHole.SideFacesCompound;
            // The arguments are positional, so their order must match the ContourWiresInfo
            // constructor. isOpenWire and isInternal receive the two local booleans set to false
            // above.
            return new ContourWiresInfo(combinedFace2DOnLayoutSurfaces,
                combinedPointsList2d,
                combinedWire2DCorrected,
                outerWireWith3D,
                innerWire2D,
                combinedWireWith3D,
                combinedWire2D,
                outerWire,
                innerWire,
                sideFacesCompoundOnLayoutSurfaces,
                outerShell,
                innerShell,
                wiresOnTubeHole.ContourType,
                isOpenWire: isPartOfTorus,
                isInternal: isSinglePlanerFace,
                tubeShape: shellInfo.Shape);
        }

        /// <summary>
        /// The end test comes first, then start, then hole, so a type that passes several tests is
        /// labelled by the first match. A type that passes none gives "contour=OTHER
        /// contourType=N".
        /// </summary>
        private static string BuildContourDebugTag(int contourType)
        {
            string contourName = "OTHER";
            if (WireOnTube.IsEndType(contourType))
            {
                contourName = "END";
            }
            else if (WireOnTube.IsStartType(contourType))
            {
                contourName = "START";
            }
            else if (WireOnTube.IsHoleType(contourType))
            {
                contourName = "HOLE";
            }

            return $"contour={contourName} contourType={contourType}";
        }

        private static void LogWireSummary(string stage, string debugTag, OCTopoDS_Wire wire)
        {
        }
        
        /// <summary>
        /// 校正轮廓的方向
        /// </summary>
        internal static bool CorrectWireDirection(ref OCTopoDS_Wire wire2D, int contourType)
        {
            // A null wire or a wire without points returns false and leaves the ref argument as it
            // is. For start and end contours the wire is rebuilt as a new wire from its points,
            // while a hole wire is only given the reversed orientation.
            if (wire2D == null)
            {
                return false;
            }
            bool isModified = false;
            bool isClosed = wire2D.Closed();
            List<OCgp_Pnt2d> pnt2ds = wire2D.PointsOfWire().To2D().ToList();
            if (pnt2ds.Count == 0) return false;
            OCgp_Pnt2d p1 = pnt2ds.First();
            OCgp_Pnt2d p2 = pnt2ds.Last();
            // An end contour must run from lower to higher Y. For example, a first Y of 5 and a
            // last Y of 2 cause the points to be reversed, so the wire runs from 2 to 5.
            if (WireOnTube.IsEndType(contourType))
            {
                if (p1.Y() > p2.Y())
                {
                    pnt2ds.Reverse();
                    wire2D = TopoCast.WireFromPoints(pnt2ds);
                    isModified = true;
                }
            }
            else if (WireOnTube.IsStartType(contourType))
            {
                // A start contour must run the opposite way, with its first Y no lower than its
                // last Y.
                if (p1.Y() < p2.Y())
                {
                    pnt2ds.Reverse();
                    wire2D = TopoCast.WireFromPoints(pnt2ds);
                    isModified = true;
                }
            }
            else if (WireOnTube.IsHoleType(contourType))
            {
                // Only a closed hole wire whose points are clockwise is reversed, which makes it
                // counter-clockwise; open hole wires are left as they are.
                if (pnt2ds.IsClockWise() && isClosed)
                {
                    wire2D = ((OCTopoDS_Shape)wire2D).Reversed().AsWire();
                    isModified = true;
                }
            }
            return isModified;
        }

        /// <summary>
        /// The calculator's 2D-to-3D mapping is copied into a list, so the caller gets a
        /// materialised result.
        /// </summary>
        public static List<OCgp_Pnt> To3D(ISurfaceCoordCalculator calculator, IEnumerable<OCgp_Pnt2d> points2D)
        {
            return calculator.To3D(points2D).ToList();
        }

        private const bool DebugLogMiterWireSummaries = false;
    }
}
