/*
 * Rebuilds a connected chain of 2D lines and circular arcs from a hole's ordered winding cut
 * points. Make stores the tolerance in a field that the comparison helpers read. It then splits
 * the points into runs at flip points. AddList fits each run greedily: three points start a line
 * or circle, and later points extend it while they stay on it within tolerance. Otherwise a new
 * segment starts at the previous segment's end, so the chain stays connected. For holes of type
 * Hole, the first run can be closed by a line back to its first point.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    /// <summary>
    /// Curve holds the unbounded line or circle, and P1 and P2 mark where the segment starts and
    /// ends on it. Circle and Line return null when the curve is the other kind.
    /// </summary>
    public class Segment2D
    {
        public OCGeom2d_Curve Curve;
        public OCgp_Pnt2d P1;
        public OCgp_Pnt2d P2;

        public OCGeom2d_Circle Circle()
        {
            return Curve as OCGeom2d_Circle;
        }

        public OCGeom2d_Line Line()
        {
            return Curve as OCGeom2d_Line;
        }

        public bool IsCircle()
        {
            return Curve is OCGeom2d_Circle;
        }

        public bool IsLine()
        {
            return Curve is OCGeom2d_Line;
        }
    }

    public class ReconstructCurves2DResult
    {
        public FlattHole Hole;
        public List<Segment2D> Segments = new List<Segment2D>();
    }

    public class ReconstructCurves2D
    {
        /// <summary>
        /// Set by Make on each call. The private helpers compare points and distances against this
        /// tolerance, so they give meaningful results only after Make has run.
        /// </summary>
        private double tolerance;
        FlattHole hole;
        private double windingLength;

        public ReconstructCurves2DResult Make( FlattHole hole, double tolerance,double windingLength)
        {
            this.hole = hole;
            this.tolerance = tolerance;
            this.windingLength = windingLength;

            ReconstructCurves2DResult result = new ReconstructCurves2DResult();
            result.Hole = hole;
            List<WindingCutPoint> p1 = hole.WindingPoints.WindingCutPoints;
            EualPoint(p1.First().P2d, p1.Last().P2d);

            // Only HoleType.Hole asks AddList to close its runs.
            bool close = hole.TubeHole.HoleType == HoleType.Hole;

            foreach (List<WindingCutPoint> list in SplitPoints(p1))
            {
                AddList(list, result, close);
            }

            return result;
        }

        /// <summary>
        /// Turns one run into segments appended to result. A run of one point adds nothing, two
        /// distinct points add one line, and longer runs go through the greedy fit below.
        /// </summary>
        private void AddList(List<WindingCutPoint> windingCutPoints, ReconstructCurves2DResult result, bool close)
        {
            if (windingCutPoints.Count <= 1)
            {
                return;
            }

            OCgp_Pnt2d p1, p2, p3;

            if (windingCutPoints.Count == 2)
            {
                p1 = windingCutPoints[0].P2d;
                p2 = windingCutPoints[1].P2d;
                if (!AreEqual(p1, p2))
                {
                    Segment2D line = MakeLineSegment(p1, p2);
                    result.Segments.Add(line);
                }
                return;
            }

            p1 = windingCutPoints[0].P2d;
            p2 = windingCutPoints[1].P2d;
            p3 = windingCutPoints[2].P2d;

            // If the first three points give neither a line nor a circle, the middle point is
            // dropped and a line p1→p3 is tried. When p1 and p3 coincide, the whole run yields
            // nothing.
            Segment2D segment = MakeSegment(p1, p2, p3);
            if (segment == null && !AreEqual(p1, p3))
            {
                segment = MakeLineSegment(p1, p3);
            }
            if (segment == null)
            {
                return;
            }
            result.Segments.Add(segment);

            int i = 3;
            while (i < windingCutPoints.Count)
            {
                var newPoint = windingCutPoints[i];
                // A point that fits is absorbed by AddToSegment, which moves the segment's end to
                // it.
                if (!newPoint.IsFlipPoint && AddToSegment(segment, newPoint.P2d))
                {
                    i++;
                }
                else
                {
                    // A new segment needs this point and the next one; with only one point left,
                    // a line is drawn to that point.
                    if (i < windingCutPoints.Count - 1)
                    {
                        p1 = segment.P2;
                        p2 = newPoint.P2d;
                        p3 = windingCutPoints[i + 1].P2d;
                        // The new segment starts at the old segment's end, not at the current
                        // point, so consecutive segments share an end point. On success, both
                        // newPoint and the following point are consumed.
                        Segment2D nextSegment = MakeSegment(p1, p2, p3);
                        if (nextSegment != null)
                        {
                            segment = nextSegment;
                            result.Segments.Add(segment);
                            i += 2;
                        }
                        else
                        {
                            // When no segment fits, the current point is skipped and the next one
                            // is tried in its place.
                            i++;
                        }
                    }
                    else
                    {
                        Segment2D lastSegment = MakeLineSegment(segment.P2, newPoint.P2d);
                        if (lastSegment != null)
                        {
                            segment = lastSegment;
                            result.Segments.Add(segment);
                        }
                        i++;
                    }
                }
            }

            if (close)
            {
                // SplitPoints leaves a flip point only at the start of a run, and one-point runs
                // return earlier. So this closing line can only be added to the first run, and
                // only when the input does not begin with a flip point.
                if (!windingCutPoints.Last().IsFlipPoint && !windingCutPoints.First().IsFlipPoint)
                {
                    Segment2D nextSegment = MakeLineSegment(segment.P2, windingCutPoints[0].P2d);
                    if (nextSegment != null)
                    {
                        segment = nextSegment;
                        result.Segments.Add(segment);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new run at every flip point except the very first point, so a flip point is
        /// always the first element of its run. Example: A, B*, C, D*, E (star marks a flip) gives
        /// [A], [B*, C], [D*, E]. An empty input gives one empty run.
        /// </summary>
        private List<List<WindingCutPoint>> SplitPoints(List<WindingCutPoint> windingCutPoints)
        {
            List<List<WindingCutPoint>> result = new List<List<WindingCutPoint>>();
            List<WindingCutPoint> list = new List<WindingCutPoint>();
            result.Add(list);
            foreach (WindingCutPoint windingCutPoint in windingCutPoints)
            {
                if (windingCutPoint.IsFlipPoint && list.Count > 0)
                {
                    list = new List<WindingCutPoint>();
                    result.Add(list);
                }

                list.Add(windingCutPoint);
            }
            return result;
        }

        private bool EualPoint(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return OCUtils.EqualPoint(p1, p2, tolerance);
        }

        private bool IsLine(Segment2D lastSegment)
        {
            return lastSegment.Curve is OCGeom2d_Line;
        }

        private List<WindingCutPoint> RemoveDuplicates(List<WindingCutPoint> windingCutPoints)
        {
            List<WindingCutPoint> result = new List<WindingCutPoint>();

            foreach (WindingCutPoint point in windingCutPoints)
            {
                if (!Contains(result, point))
                {
                    result.Add(point);
                }
            }

            return result;
        }

        private bool Contains(List<WindingCutPoint> result, WindingCutPoint p)
        {
            foreach (WindingCutPoint windingCutPoint in result)
            {
                if (OCUtils.EqualPoint(windingCutPoint.P2d, p.P2d))
                {
                    return true;
                }
            }
            return false;
        }

        private bool AreEqual(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return OCUtils.EqualPoint(p1, p2, tolerance);
        }

        /// <summary>
        /// Points equal to either end are refused. For a circle, a point within tolerance of the
        /// radius is accepted, and the circle is refitted through P1, the old P2 and the new point.
        /// For a line, a point within tolerance of it is accepted, and the line is redrawn from P1
        /// toward it. Any other curve kind refuses.
        /// </summary>
        private bool AddToSegment(Segment2D lastSegment, OCgp_Pnt2d newPoint)
        {
            if (lastSegment.P1.EqualPoint(newPoint, tolerance))
            {
                return false;
            }
            if (lastSegment.P2.EqualPoint(newPoint, tolerance))
            {
                return false;
            }
            if (lastSegment.IsCircle())
            {
                OCGeom2d_Circle circle = lastSegment.Circle();
                double distance = newPoint.Distance(circle.Location());
                if (Math.Abs(distance - circle.Radius()) < tolerance)
                {
                    lastSegment.Curve = new OCGeom2d_Circle(MakeCircle(lastSegment.P1, lastSegment.P2, newPoint));
                    lastSegment.P2 = newPoint;
                    return true;
                }
                return false;
            }

            if (lastSegment.IsLine())
            {
                if (lastSegment.Line().Distance(newPoint) < tolerance)
                {
                    lastSegment.Curve = MakeGLine(lastSegment.P1, newPoint);
                    lastSegment.P2 = newPoint;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Prefers a line when p2 lies within tolerance of the line p1→p3, otherwise a circle
        /// through all three points. Either way the segment spans p1 to p3, and p2 only shapes it.
        /// Returns null when p1 equals p2 or p3, or when the points are too close to collinear for
        /// a circle.
        /// </summary>
        private Segment2D MakeSegment(OCgp_Pnt2d p1, OCgp_Pnt2d p2, OCgp_Pnt2d p3)
        {
            if (p1.EqualPoint(p2, tolerance))
            {
                return null;
            }
            if (p1.EqualPoint(p3, tolerance))
            {
                return null;
            }
            OCgp_Lin2d line = CollinearLine(p1, p2, p3);

            if (line != null)
            {
                return new Segment2D()
                {
                    Curve = new OCGeom2d_Line(line),
                    P1 = p1,
                    P2 = p3
                };
            }

            OCgp_Circ2d circle = MakeCircle(p1, p2, p3);
            if (circle != null)
            {
                return new Segment2D()
                {
                    Curve = new OCGeom2d_Circle(circle),
                    P1 = p1,
                    P2 = p3
                };
            }
            return null;
        }

        /// <summary>
        /// Computes the circumcircle by Cramer's rule. md is the cross product of p1−p2 and p2−p3,
        /// and its sign picks +X or −X as the axis direction. Example: (1,0), (0,1), (−1,0) give
        /// ma=1, mb=0, mc=0 and md=2, so the centre is (0,0), r=1 and the direction is +X. Returns
        /// null when |md| ≤ 1e-6, which covers collinear or repeated points; this threshold is
        /// fixed and ignores the tolerance field.
        /// </summary>
        public OCgp_Circ2d MakeCircle(OCgp_Pnt2d p1, OCgp_Pnt2d p2, OCgp_Pnt2d p3)
        {
            double ma = p2.X() * p2.X() + p2.Y() * p2.Y();
            double mb = (p1.X() * p1.X() + p1.Y() * p1.Y() - ma) / 2;
            double mc = (ma - p3.X() * p3.X() - p3.Y() * p3.Y()) / 2;
            double md = (p1.X() - p2.X()) * (p2.Y() - p3.Y()) - (p2.X() - p3.X()) * (p1.Y() - p2.Y());
            double epsilon = 0.000001;

            if (Math.Abs(md) > epsilon)
            {
                // Inverting keeps the sign, so the test below still reflects the turn direction.
                md = 1 / md;
                double cx = (mb * (p2.Y() - p3.Y()) - mc * (p1.Y() - p2.Y())) * md;
                double cy = ((p1.X() - p2.X()) * mc - (p2.X() - p3.X()) * mb) * md;
                double r = Math.Sqrt((cx - p1.X()) * (cx - p1.X()) + (cy - p1.Y()) * (cy - p1.Y()));

                OCgp_Pnt2d center = new OCgp_Pnt2d(cx, cy);
                OCgp_Dir2d normal = new OCgp_Dir2d(1, 0);
                if (md < 0)
                {
                    normal = new OCgp_Dir2d(-1, 0);
                }
                return new OCgp_Circ2d(new OCgp_Ax2d(center, normal), r);
            }
            return null;
        }

        /// <summary>
        /// Returns the line through p1 toward p3 only if p2 lies within tolerance of it. Example:
        /// p1 (0,0), p3 (10,0), p2 (5, 0.0005) with tolerance 0.001 gives the line.
        /// </summary>
        private OCgp_Lin2d CollinearLine(OCgp_Pnt2d p1, OCgp_Pnt2d p2, OCgp_Pnt2d p3)
        {
            OCgp_Lin2d line = MakeLine(p1, p3);
            if (line.Distance(p2) < tolerance)
            {
                return line;
            }
            return null;
        }

        private bool IsCollinear(OCgp_Pnt2d p1, OCgp_Pnt2d p2, OCgp_Pnt2d p3)
        {
            return MakeLine(p1, p3).Distance(p2) < tolerance;
        }

        private static OCgp_Lin2d MakeLine(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            OCgp_Dir2d dir = OCUtils.GetDir(p1, p2);
            return new OCgp_Lin2d(p1, dir);
        }

        /// <summary>
        /// Returns null for points equal within tolerance, so callers never receive a zero-length
        /// line.
        /// </summary>
        private Segment2D MakeLineSegment(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            if (AreEqual(p1, p2))
            {
                return null;
            }
            OCGeom2d_Line line = MakeGLine(p1, p2);
            return new Segment2D()
            {
                Curve = line,
                P1 = p1,
                P2 = p2
            };
        }

        private static OCGeom2d_Line MakeGLine(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            OCgp_Dir2d dir = OCUtils.GetDir(p1, p2);
            return new OCGeom2d_Line(new OCgp_Lin2d(p1, dir));
        }
    }
}
