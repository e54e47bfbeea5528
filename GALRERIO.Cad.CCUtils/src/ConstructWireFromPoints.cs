/*
 * Splits an ordered run of 3D points into consecutive straight or circular pieces and joins them
 * into one wire. The constructor passes the points one at a time to the latest EdgeSegment. When
 * that segment refuses a point, a new segment starts, seeded with the previous segment's last
 * point so that neighbouring edges share an endpoint. MakeWire then turns each segment into an
 * edge and assembles the wire. When the wire builds, it also prepares the composite curve, the
 * total length and the nearest-edge lookup that GetEdge and GetCurve use.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using BELTETRA.OCDotNet.Foundation;

namespace GALRERIO.Cad.CCUtils
{
    public class ConstructWireFromPoints
    {
        /// <summary>
        /// Collects consecutive points that fit one curve, which is a line or a circle but never
        /// both, because SetLine and SetCircle each clear the other field. The first and last
        /// stored points become the ends of the edge.
        /// </summary>
        class EdgeSegment
        {
            public List<OCgp_Pnt> points = new List<OCgp_Pnt>();
            double maxDeflection;
            double tolerance;

            public OCgp_Lin line;
            public OCgp_Circ circle;
            public OCTopoDS_Edge edge;

            public EdgeSegment(double maxDeflection, double tolerance)
            {
                this.maxDeflection = maxDeflection;
                this.tolerance = tolerance;
            }

            /// <summary>
            /// Returns false when the caller must start a new segment. The candidate is tested
            /// together with every stored point. If they all coincide within tolerance, the result
            /// is true but the point is not stored, so duplicates are dropped. A collinear set is
            /// refused only by a circular segment. A planar set needs a fitting circle, and a
            /// circular segment also needs a matching radius and centre. A non-planar set is
            /// refused.
            /// </summary>
            public bool AddPoint(OCgp_Pnt pnt)
            {
                if (points.Count == 0)
                {
                    points.Add(pnt);
                    return true;
                }
                else
                {
                    var pts = points.ToList();
                    pts.Add(pnt);
                    var eq = new OCGProp_PEquation(pts.ToArray1OfPnt(), tolerance);
                    if (eq.IsPoint())
                    {
                        return true;
                    }
                    else if (eq.IsLinear())
                    {
                        // If the new point make a constant direction add the point and store this line
                        // otherwise add a new edge with new line
                        if (!IsDetermined() || IsLinear())
                        {
                            // The line runs from the first stored point to pnt, so its direction
                            // follows the newest point; when the two coincide, the line fitted by
                            // the equation is used instead.
                            var l = MakeLine(pnt);
                            if (l == null) l = eq.Line();
                            SetLine(l);
                            points.Add(pnt);
                            return true;
                        }

                        return false;
                    }
                    else if (eq.IsPlanar())
                    {
                        // If the new point makes a planar set circle if new whole circle is planer and same circle
                        var c = MakeCircle(pnt);
                        if (c == null) return false;
                        if (IsCircular())
                        {
                            if (SameCircle(c))
                            {
                                SetCircle(c);
                                points.Add(pnt);
                                return true;
                            }

                            return false;
                        }
                        else
                        {
                            // A segment that was a line, or had no curve yet, switches to the
                            // circle, so a straight start becomes an arc once a non-collinear
                            // point fits.
                            SetCircle(c);
                            points.Add(pnt);
                            return true;
                        }
                    }
                    else return false;
                }
            }

            /// <summary>
            /// Returns null when p2 coincides with the first point, because no direction can be
            /// formed.
            /// </summary>
            OCgp_Lin MakeLine(OCgp_Pnt p2)
            {
                var p1 = points.First();
                if (p1.EqualPoint(p2)) return null;
                return p1.LineTo(p2);
            }

            void SetLine(OCgp_Lin line)
            {
                this.line = line;
                this.circle = null;
            }

            void SetCircle(OCgp_Circ circle)
            {
                this.circle = circle;
                this.line = null;
            }

            /// <summary>
            /// Tests the midpoint of each consecutive pair, including the new point, so the chords
            /// between samples must also stay within maxDeflection. For stored A, B and new p, it
            /// checks mid(A,B) and mid(B,p).
            /// </summary>
            bool IsValidCircle(OCgp_Circ circle, OCgp_Pnt p)
            {
                var oc = new OCGeom_Circle(circle);
                var pnts = points.ToList();
                pnts.Add(p);
                OCgp_Pnt lastPoint = null;
                foreach (var pnt in pnts)
                {
                    if (lastPoint != null)
                    {
                        var mid = OCUtils.MidPoint(lastPoint, pnt);
                        if (!IsOnCircle(oc, mid))
                            return false;
                    }

                    lastPoint = pnt;
                }

                return true;
            }

            bool IsOnCircle(OCGeom_Circle circle, OCgp_Pnt mid)
            {
                var PA1 = OCUtils.ProjectPointOnCurve(mid, circle);
                if (PA1 == null) return false;
                // If the circle is not on the point return, else don't add the point.
                if (PA1.Distance(mid) > maxDeflection)
                    return false;
                return true;
            }

            /// <summary>
            /// Fits a circle through the first stored point, a middle stored point and p3. With
            /// four stored points the middle index is 4/2 = 2, giving points[0], points[2] and p3.
            /// </summary>
            OCgp_Circ MakeCircle(OCgp_Pnt p3)
            {
                int start = 0;
                int mid = points.Count / 2;


                if (points.Count == 3)
                    mid = 1;

                var p1 = points[start];
                var p2 = points[mid];

                // When p3 returns to the first point, as when a full circle is closed, only two of
                // the three points would be distinct, so the second stored point is used instead.
                if (p1.EqualPoint(p3) && points.Count > 3)
                    p1 = points[1];

                var c = TryMakeCircle(p1, p2, p3);

                // Null covers both a failed fit, such as collinear points, and a circle whose
                // chords deviate by more than maxDeflection.
                if (c == null || !IsValidCircle(c, p3)) return null;
                return c;
            }

            public static OCgp_Circ TryMakeCircle(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3)
            {
                var mc = new OCgce_MakeCirc(p1, p2, p3);
                if (mc.IsDone())
                {
                    return mc.Value();
                }

                return null;
            }

            /// <summary>
            /// A closed circular segment becomes the full circle, because its first and last points
            /// coincide; any other segment is bounded by its first and last points. The edge field
            /// stays null when there is no curve or the builder fails.
            /// </summary>
            internal OCTopoDS_Edge MakeEdge()
            {
                var first = points.First();
                var last = points.Last();

                var curve = GetCurve();

                if (curve != null)
                {
                    OCBRepBuilderAPI_MakeEdge me;
                    if (IsClosed() && IsCircular())
                    {
                        me = new OCBRepBuilderAPI_MakeEdge(curve);
                    }
                    else
                    {
                        me = new OCBRepBuilderAPI_MakeEdge(curve, first, last);
                    }

                    if (me.IsDone())
                    {
                        edge = me.Edge();
                    }
                }

                return edge;
            }

            public OCGeom_Curve GetCurve()
            {
                OCGeom_Curve c = null;
                if (line != null)
                    c = new OCGeom_Line(line);
                else if (circle != null)
                    c = new OCGeom_Circle(circle);
                return c;
            }

            public bool IsClosed()
            {
                var p1 = points.First();
                var p2 = points.Last();
                return p1.EqualPoint(p2);
            }

            internal bool IsDetermined()
            {
                return IsLinear() || IsCircular();
            }

            internal bool IsLinear()
            {
                return line != null;
            }

            internal bool IsCircular()
            {
                return circle != null;
            }

            /// <summary>
            /// Only the radius and the centre are compared, within tolerance; the orientation of
            /// the plane is not.
            /// </summary>
            internal bool SameCircle(OCgp_Circ circle)
            {
                if (!IsCircular()) return false;
                if (!this.circle.Radius().EqualValue(circle.Radius(), tolerance))
                    return false;
                if (!this.circle.Location().EqualPoint(circle.Location(), tolerance))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Points still to process; each AddPoint call removes the point it handled, which ends the
        /// constructor loop.
        /// </summary>
        List<OCgp_Pnt> handledPoints;
        List<OCgp_Pnt> allPoints;
        List<EdgeSegment> segments;
        List<OCTopoDS_Edge> edges;

        double maxDeflection;
        double tolerance;

        ExtremeOnWire extreme;

        public IEnumerable<OCTopoDS_Edge> Edges => edges;

        public OCgp_Circ SingleCircle { get; private set; }

        public OCgp_Lin SingleLine { get; private set; }

        public double TotalLength { get; private set; }

        public OCBRepAdaptor_CompCurve CompCurve { get; private set; }

        public OCTopoDS_Wire Wire { get; private set; }

        public bool LinesOnly { get; private set; }

        public bool IsPlanar { get; }

        public static OCTopoDS_Wire ConstructWire(IEnumerable<OCgp_Pnt2d> pts, double maxDeflection = 0.2,
            double tolerance = 1e-3)
        {
            return ConstructWire(pts.To3D(), maxDeflection, tolerance);
        }

        public static OCTopoDS_Wire ConstructWire(IEnumerable<OCgp_Pnt> pts, double maxDeflection = 0.2,
            double tolerance = 1e-3)
        {
            // Any exception during construction yields null instead of propagating.
            try
            {
                var ps = new ConstructWireFromPoints(pts, maxDeflection, tolerance);
                return ps.Wire;
            }
            catch
            {
                return null;
            }
        }

        public ConstructWireFromPoints(IEnumerable<OCgp_Pnt> pts, double maxDeflection = 0.2, double tolerance = 1e-3)
        {
            this.maxDeflection = maxDeflection;
            this.tolerance = tolerance;

            segments = new List<EdgeSegment>();
            handledPoints = pts.ToList();
            allPoints = pts.ToList();

            // Each pass handles the first remaining point and removes it, whether the current
            // segment takes it or a new one is started.
            while (handledPoints.Count > 0)
            {
                AddPoint(handledPoints.First());
            }

            MakeWire();

            // A single circle counts as planar and a single line does not; otherwise all input
            // points are tested together.
            if (SingleCircle != null)
                IsPlanar = true;
            else if (SingleLine != null)
                IsPlanar = false;
            else
            {
                var eq = new OCGProp_PEquation(allPoints.ToArray1OfPnt(), this.tolerance);
                IsPlanar = eq.IsPlanar();
            }
        }

        /// <summary>
        /// Segments become edges in order. A segment with no edge is skipped, and any circular
        /// segment clears LinesOnly.
        /// </summary>
        void MakeWire()
        {
            edges = new List<OCTopoDS_Edge>();
            var wire = new OCBRepBuilderAPI_MakeWire();
            LinesOnly = true;
            foreach (var seg in segments)
            {
                var e = seg.MakeEdge();
                if (e != null)
                {
                    edges.Add(e);
                    wire.Add(e);
                }

                if (seg.IsCircular())
                    LinesOnly = false;
            }

            if (wire.IsDone())
            {
                var w = wire.Wire();
                Wire = w;
            }

            // Reverse wire if first edge is not same as
            // first edge in list due to bad wire behaviour.
            if (Wire != null)
            {
                if (!(Wire.EdgesOfWire().First() == edges.First()))
                {
                    Wire = ((OCTopoDS_Shape)Wire).Reversed().AsWire();
                }

                // SingleCircle and SingleLine are set only when the whole input formed one segment
                // and a wire was built.
                if (segments.Count == 1)
                {
                    var s = segments[0];
                    if (s.IsCircular())
                        SingleCircle = s.circle;
                    else if (s.IsLinear())
                        SingleLine = s.line;
                }

                // Built only when a wire exists; without it, GetEdge and GetCurve return null.
                CompCurve = new OCBRepAdaptor_CompCurve(Wire, true);
                extreme = new ExtremeOnWire(CompCurve);
                TotalLength = OCGCPnts_AbscissaPoint.Length(CompCurve);
            }
        }

        public OCGeom_Curve GetCurve(OCgp_Pnt point)
        {
            var e = GetEdge(point);
            if (e == null)
                return null;
            return e.Curve();
        }

        /// <summary>
        /// Projects the point onto the wire and returns the edge it lands on, or null when no wire
        /// or projection exists.
        /// </summary>
        public OCTopoDS_Edge GetEdge(OCgp_Pnt point)
        {
            if (extreme == null) return null;
            var p = extreme.Perform(point);
            if (p == null) return null;
            return p.EdgeOnWire;
        }

        /// <summary>
        /// Seeding with the previous segment's last point makes consecutive edges meet at a shared
        /// vertex.
        /// </summary>
        EdgeSegment AddNewSegment()
        {
            var es = new EdgeSegment(maxDeflection, tolerance);
            var prev = segments.LastOrDefault();
            if (prev != null)
            {
                es.AddPoint(prev.points.Last());
            }

            segments.Add(es);
            return es;
        }

        void AddPoint(OCgp_Pnt pnt)
        {
            if (segments.Count == 0)
            {
                AddNewSegment();
            }

            if (segments.Last().AddPoint(pnt))
            {
                handledPoints.Remove(pnt);
            }
            else
            {
                // A fresh segment holding only its seed takes any distinct point as a line; the
                // point is removed either way, so the loop always advances.
                AddNewSegment().AddPoint(pnt);
                handledPoints.Remove(pnt);
            }
        }
    }
}
