/*
 * Converts between 3D points on a tube's outer surface and 2D winding coordinates whose Y repeats
 * every Period, the outer winding length. Single conversions go to one ProfileWindingCalculator
 * for the outer contour, built in the constructor. The list form of To2D unwraps Y across the
 * seam, inserts seam points and shifts the result to start at Y ≥ 0. MakeSketch uses that list
 * form on the segmented profile to find the Y levels at which a 2D edge is split.
 */
using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;
using GALRERIO.Cad.Logger;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static BELTETRA.OCDotNet.OC;
using static GALRERIO.Cad.CCUtils.CompareExtensions;
using static GALRERIO.Cad.CCUtils.EdgeExtensions;
using static GALRERIO.Cad.CCUtils.OCGP;
using static GALRERIO.Cad.CCUtils.OCUtils;


namespace GALRERIO.Cad.CoreLib
{
    public class TubeSurfaceCoordCalculator : ISurfaceCoordCalculator
    {
        /// <summary>
        /// Construction failures are logged and turned into null, so callers must check the result.
        /// </summary>
        public static TubeSurfaceCoordCalculator Make(TubeData tubeData)
        {
            try
            {
                return new TubeSurfaceCoordCalculator(tubeData);
            }
            catch (System.Exception ex)
            {
                Logger.Logger.LogExeption(ex);
                return null;
            }
        }
        public TubeData TubeData { get; }

        /// <summary>
        /// Set to true to print each wrap decision of the list form of To2D to the debug output.
        /// </summary>
        static bool DebugLogTo2DWraps = false;

        ProfileWindingCalculator outWindingCalculator;

        private TubeSurfaceCoordCalculator(TubeData tubeData)
        {
            TubeData = tubeData;
            outWindingCalculator = new ProfileWindingCalculator(TubeData, ProfileWindingCalculator.InnerOrOuterType.Outer);
        }

        OCgp_Trsf TransFormationXY => outWindingCalculator.TransFormationXY;
        OCgp_Trsf InversedTransFormationXY => outWindingCalculator.InversedTransFormationXY;
        NeutralLineOfTubeData NeutralData => outWindingCalculator.NeutralLineData;
        double OuterWindingLength => outWindingCalculator.WindingLength;

        public double Period() => outWindingCalculator.WindingLength;

        public bool IsPeriodic() => true;

        public OCgp_Pnt GetOrigin3D() => NeutralData.NeutralPoint;

        public SurfaceCoordinatePair To3D(OCgp_Pnt2d windingCoordinate)
        {
            return outWindingCalculator.GetSurfaceCoordinate(windingCoordinate);
        }

        public List<OCgp_Pnt2d> To2D(IEnumerable<OCgp_Pnt> points3D)
        {
            var points3DList = points3D.ToList();
            var top3 = points3DList.First();
            var btm3 = points3DList.Last();
            // wrap3 marks a closed input loop, first and last points equal, which later allows
            // ShifPoints to rotate the result.
            var wrap3 = CompareExtensions.EqualPoint(top3, btm3);
            var wl = Period();
            int loop = 0;
            OCgp_Pnt2d last = null;
            double moveWrap = 0;
            var points = new List<OCgp_Pnt2d>();
            if (DebugLogTo2DWraps)
            {
                Debug.Print($"wl: {wl}");
                Debug.Print("");
            }
            foreach (var p3 in points3DList)
            {
                var p = To2D(p3);
                var p2 = new OCgp_Pnt2d(p.X(), p.Y());
                // moveWrap counts the periods by which the sequence has been lifted, and each raw
                // Y gets wl*moveWrap added so the path stays continuous after a seam crossing.
                p2.SetY(p2.Y() + wl * moveWrap);
                if (last != null)
                {
                    double y = p2.Y();
                    double x = p2.X();
                    double yUp = y + wl;
                    double yDown = y - wl;
                    double yLast = last.Y();
                    // Moving one period up lands nearer the previous Y, so the path crossed the
                    // seam upward. Example with wl 100: last Y 95, raw Y 3 and moveWrap 0 give
                    // distances 8 against 92. moveWrap becomes 1, the point becomes Y 103, and
                    // Interpolate adds a seam point at Y 100.
                    if (Math.Abs(yUp - yLast) < Math.Abs(y - yLast))
                    {
                        if(DebugLogTo2DWraps)
                            Debug.Print($"Out Up CornerNo: {loop}");
                        moveWrap += 1;
                        y = yUp;
                        var pMoved = new OCgp_Pnt2d(x, y);
                        var pInter = Interpolate(last, pMoved, wl * moveWrap);
                        if (pInter != null)
                            points.Add(pInter);
                        points.Add(pMoved);
                        last = pMoved;
                        if(DebugLogTo2DWraps)
                        {
                            Debug.Print($"{pInter}");
                            Debug.Print($"{pMoved}");
                        }
                    }
                    else if (Math.Abs(yDown - yLast) < Math.Abs(y - yLast))
                    {
                        if(DebugLogTo2DWraps)
                            Debug.Print($"Out Down CornersNo: {loop}");
                        y = yDown;
                        var pMoved = new OCgp_Pnt2d(x, y);
                        var pInter = Interpolate(last, pMoved, wl * moveWrap);
                        if (pInter != null)
                            points.Add(pInter);
                        points.Add(pMoved);
                        last = pMoved;
                        moveWrap -= 1;
                        if(DebugLogTo2DWraps)
                        {
                            Debug.Print($"{pInter}");
                            Debug.Print($"{pMoved}");
                        }
                    }
                    else
                    {
                        if(DebugLogTo2DWraps)
                            Debug.Print($"In Corner: {loop}");
                        points.Add(p2);
                        last = p2;
                    }
                }
                else
                {
                    points.Add(p2);
                    last = p2;
                }
                loop++;
            }

            BoundsXYZ b = new BoundsXYZ(points);
            var min2 = b.Min().Y();
            var max2 = b.Max().Y();
            var h2 = b.Height;

            // A closed loop spanning a whole period or more is rotated so it starts at a seam
            // point.
            if ((h2.EqualValue(wl) || h2 > wl) && wrap3)
            {
                if (DebugLogTo2DWraps)
                    Debug.Print($"ShiftNeeded");
                points = ShifPoints(points, wl);
            }

            BoundsXYZ b2 = new BoundsXYZ(points);
            var min1 = b2.Min().Y();
            var max1 = b2.Max().Y();
            var h = b2.Height;
            var shift = 0;
            // Lifts all points by whole periods until the lowest Y is no longer negative beyond
            // tolerance; a lowest Y of -130 with wl 100 takes two lifts, ending at 70.
            while(!min1.IsZero() && min1 < 0)
            {
                OCGP.MovePoints(points, 0, wl);
                min1 += wl;
                shift++;
            }
            if(DebugLogTo2DWraps)
            {
                var fi = points.First();
                var la = points.Last();
                Debug.Print("_");
            }
            return points;
        }

        /// <summary>
        /// Returns the first index whose Y equals y within tolerance, or -1.
        /// </summary>
        int FindYIndex(List<OCgp_Pnt2d> points2D, double y)
        {
            for (int i = 0; i < points2D.Count; i++)
            {
                if (OCUtils.EqualValue(points2D[i].Y(), y))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Rotates the list to start at index: points index..Count-2 moved by deltaY, followed by
        /// the original points 0..index. The last input point is left out, and the point at index
        /// appears twice. Example with five points and index 2: p2', p3', p0, p1, p2.
        /// </summary>
        List<OCgp_Pnt2d> ShiftPoints(int index, List<OCgp_Pnt2d> points, double deltaY)
        {
            var pointsFirst = points.GetRange(0, index + 1);
            var pointsSecond = OCGP.Copy(points.GetRange(index, points.Count - index - 1)).ToList();

            OCGP.MovePoints(pointsSecond, 0, deltaY);

            pointsSecond.AddRange(pointsFirst);

            return pointsSecond;
        }

        /// <summary>
        /// First tries a point at Y 0 that is not already first, moving the part from it onward up
        /// one period. Failing that, it tries a point at Y period that is not already last, moving
        /// that part down one period; otherwise the list is unchanged.
        /// </summary>
        List<OCgp_Pnt2d> ShifPoints(List<OCgp_Pnt2d> points2D, double period)
        {
            int zero = FindYIndex(points2D, 0);
            if (zero != -1 && zero != 0)//Exspected point is the first point
            {
                points2D = ShiftPoints(zero, points2D, period);
            }
            else
            {
                int wl = FindYIndex(points2D, period);
                if (wl != -1 && wl != points2D.Count - 1)//Exspected point is the last point
                {
                    points2D = ShiftPoints(wl, points2D, -period);
                }
            }
            return points2D;
        }

        /// <summary>
        /// Returns the point at the given Y on the line through p1 and p2. It returns null when y
        /// equals either endpoint's Y, so no duplicate seam point is added, or when the points
        /// coincide. Example: (10,95), (18,103) and y 100 give x = 10 + 5*8/8 = 15.
        /// </summary>
        public static OCgp_Pnt2d Interpolate(OCgp_Pnt2d p1, OCgp_Pnt2d p2, double y)
        {
            var y1 = p1.Y();
            var y2 = p2.Y();
            if (y.EqualValue(y1) || y.EqualValue(y2))
                return null;
            var vec = p1.GetVec(p2);
            if (vec.Magnitude().IsZero())
                return null;
            double x = 0.0;
            var vx = vec.X();
            var vy = vec.Y();
            if (vy.IsZero())
                x = p1.X();
            else
                x = p1.X() + (y - y1) * vx / vy;
            return new OCgp_Pnt2d(x, y);
        }

        public bool Get3D(OCgp_Pnt2d windingCoord, out OCgp_Pnt pntOnSurface, out OCgp_Dir normalToSurfcae)
        {
            return outWindingCalculator.GetSurfaceCoordinate(windingCoord, out pntOnSurface, out normalToSurfcae);
        }

        public OCgp_Pnt2d GetPointOnProfileWire(OCgp_Pnt pointOnOuterShell)
        {
            return outWindingCalculator.GetPointOnProfileWire(pointOnOuterShell);
        }

        public OCgp_Pnt2d To2D(OCgp_Pnt pointOnOuterShell)
        {
            return outWindingCalculator.GetWindingCoordinate(pointOnOuterShell);
        }

        public IEnumerable<OCgp_Pnt> To3D(IEnumerable<OCgp_Pnt2d> points2D)
        {
            return outWindingCalculator.GetSurfaceCoordinates(points2D);
        }

        /// <summary>
        /// Splits edge2D wherever it crosses a horizontal line at the Y of a segmented profile
        /// point, with those points repeated over as many periods as the edge spans.
        /// </summary>
        public SketchOfEdge MakeSketch(OCTopoDS_Edge edge2D, SegmentationParameters segmentationParameters)
        {
            var profilePnts = GetProfilePoints(segmentationParameters);
            var intersections = GetIntersections(edge2D, profilePnts, segmentationParameters);
            var curve = edge2D.Curve();
            var edges = MakeEdges(curve, intersections);
            return SketchOfEdge.Make(edge2D, edges, this, segmentationParameters);
        }

        /// <summary>
        /// The outer contour wire is placed at the tube start, oriented by the tube direction and
        /// up vector, then segmented and mapped to winding coordinates.
        /// </summary>
        private List<OCgp_Pnt2d> GetProfilePoints(SegmentationParameters segmentationParameters)
        {
            var td = this.TubeData;
            var profileWire = td.Profile.OuterContour.GetWireAt(td.Point(0), td.Dir, td.UpVector);
            var profilePnts = GetProfilePoints2D(profileWire, segmentationParameters);
            return profilePnts;
        }

        private List<double> GetIntersections(OCTopoDS_Edge edge2D, List<OCgp_Pnt2d> profilePoints, SegmentationParameters segmentationParameters)
        {
            var deflection = segmentationParameters.Deflection;
            var pl = new List<OCgp_Pnt2d>(profilePoints);
            List<double> paramList = new List<double>();
            var bEdge = edge2D.GetSegementatedEdge(deflection, 0, true).Bounds();
            var bPl = pl.Bounds();
            var period = Period();

            // Each pass shifts the whole accumulated list, so the shift doubles: profile Y 0..100
            // and an edge minimum of -250 become -100..100 with shift -100, then -300..100 with
            // shift -200, and the loop stops.
            while (bPl.Y.Min > bEdge.Y.Min)
            {
                // ToList is needed because ShiftPointsY reads pl lazily, and adding to pl while it
                // is being enumerated would throw.
                var plNormal = ShiftPointsY(-period, pl).ToList();
                pl.AddRange(plNormal);
                bPl.Join(plNormal);
                period = period + period;
            }
            // Reset so the upward pass starts again from one period.
            period = Period();
            while (bPl.Y.Max < bEdge.Y.Max)
            {
                var plNormal = ShiftPointsY(period, pl).ToList();
                pl.AddRange(plNormal);
                bPl.Join(plNormal);
                period = period + period;
            }

            var curve2d = edge2D.Curve(out var paramEdgePrim);
            var tol = new ValueCompare(0.001);

            foreach (var line in pl)
            {
                // The line spans X -100000..100000, so only crossings inside that range are found.
                var edgeLine = MakeInfiniteHorizontalEdge(line.Y());
                ParamsOnEdge paramEdgeLine;
                var curveLine = edgeLine.Curve(out paramEdgeLine);

                var extremaCC = new OCGeomAPI_ExtremaCurveCurve(curve2d, curveLine, paramEdgePrim.P1, paramEdgePrim.P2, paramEdgeLine.P1, paramEdgeLine.P2);
                int nbExtrema = extremaCC.NbExtrema();
                for (int i = 1; i <= nbExtrema; i++)
                {
                    double U = 0, V = 0;
                    extremaCC.Parameters(i, ref U, ref V);
                    var pnt1 = curve2d.Value(U);
                    var pnt2 = curveLine.Value(V);
                    // Only extrema where the two curves actually meet count as intersections.
                    if (pnt1.EqualPoint(pnt2))
                    {
                        paramList.Add(U);
                    }
                }
            }

            // The edge's own end parameters make the pieces cover the whole edge; duplicate
            // parameters from repeated Y levels remain and are skipped in MakeEdges.
            paramList.Add(paramEdgePrim.P1);
            paramList.Add(paramEdgePrim.P2);

            paramList.Sort();

            return paramList;
        }



        private IEnumerable<OCgp_Pnt2d> ShiftPointsY(double wl, IEnumerable<OCgp_Pnt2d> points2D)
        {
            foreach (var p0 in points2D)
                yield return OC.Pnt(p0.X(), p0.Y() + wl);
        }

        static OCTopoDS_Edge MakeInfiniteHorizontalEdge(double y)
        {
            var len = 100000.0;
            return OC.Pnt(-len, y).MakeEdgeTo(OC.Pnt(len, y));
        }

        /// <summary>
        /// Builds one edge per pair of consecutive parameters that differ beyond tolerance, so n
        /// distinct sorted parameters give n-1 edges.
        /// </summary>
        private List<OCTopoDS_Edge> MakeEdges(OCGeom_Curve curve, List<double> parameters)
        {
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            double? lastValue = null;
            foreach (var curParam in parameters)
            {
                if (lastValue.HasValue && !CompareExtensions.EqualValue(curParam, lastValue.Value))
                    edges.Add(OC.Edge(curve, lastValue.Value, curParam));
                lastValue = curParam;
            }
            return edges;
        }

        private List<OCgp_Pnt2d> GetProfilePoints2D(OCTopoDS_Wire profileWire, SegmentationParameters segmentationParameters)
        {
            var segmentedProfileWire = WindingMaker.GetSegementatedWire(profileWire, segmentationParameters);
            var p2Ds = To2D(segmentedProfileWire);
            return p2Ds;
        }
    }
}
