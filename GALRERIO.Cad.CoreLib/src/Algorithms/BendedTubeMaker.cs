/*
 * Sweeps a planar cross-section along a polyline whose corners are rounded into arcs of a given
 * radius, producing a bent tube shape. Make joins consecutive points with straight edges. The
 * two-edge MakeCorner replaces each shared corner with a straight remainder plus a tangent arc,
 * and the trimmed remainder of the second edge is carried on to the next corner. The
 * cross-section, given in the frame with the origin, Z as normal and X as first axis, is moved
 * onto the start of the first segment before BRepOffsetAPI_MakePipe sweeps it along the resulting
 * wire. The pick-based MakeCorner first trims two intersecting edges to the picked sides with
 * MakeNewEdge, then reuses the same corner construction.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    /// <summary>
    /// Result of one rounded corner. NewEdgeA and NewEdgeB are the straight remainders ending at
    /// the arc's tangent points, and CircleEdge is the arc between them. MidPoint is the arc
    /// centre. Radius is the radius actually used, which can be 0.01 or 0.02 below the requested
    /// one.
    /// </summary>
    public class CornerParams
    {
        public OCgp_Pnt MidPoint;
        public OCTopoDS_Edge CircleEdge;
        public OCTopoDS_Edge NewEdgeA;
        public OCTopoDS_Edge NewEdgeB;
        public double Radius;
    }

    public class BendedTubeMaker
    {
        /// <summary>
        /// Returns null when fewer than two points are given or any corner cannot be rounded, and a
        /// null shape when the pipe sweep fails. With three points P0, P1, P2 the path holds the
        /// straight between P0 and the first tangent point, the arc at P1, and the straight from
        /// the second tangent point to P2.
        /// </summary>
        public OCTopoDS_Shape Make(OCTopoDS_Shape xyProfile, IEnumerable<OCgp_Pnt> points, double radius)
        {
            if (points.Count() < 2)
            {
                return null;
            }
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            OCgp_Pnt prevPoint = null;

            // Each pair of consecutive points gives one straight edge, so n points give n−1 edges.
            foreach (OCgp_Pnt point in points)
            {
                if (prevPoint != null)
                {
                    edges.Add(OCUtils.MakeEdge(prevPoint, point));
                }
                prevPoint = point;
            }
            OCBRepBuilderAPI_MakeWire makeWire = new OCBRepBuilderAPI_MakeWire();
            OCTopoDS_Edge prevEdge = null;
            OCTopoDS_Edge firstEdge = null;
            foreach (OCTopoDS_Edge edge in edges)
            {
                if (prevEdge != null)
                {
                    // prevEdge holds the remainder left by the previous corner, so consecutive
                    // corners share that straight. NewEdgeA goes into the wire now, while NewEdgeB
                    // waits because the next corner may shorten it further.
                    CornerParams corner = MakeCorner(prevEdge, edge, radius);
                    if (corner == null)
                    {
                        return null;
                    }
                    makeWire.Add(corner.NewEdgeA);
                    makeWire.Add(corner.CircleEdge);
                    prevEdge = corner.NewEdgeB;
                    if (firstEdge == null)
                    {
                        // Only used below as a marker that at least one corner was built.
                        firstEdge = corner.NewEdgeA;
                    }
                }
                else { prevEdge = edge; }
            }
            OCGeom_Line line = prevEdge.Curve() as OCGeom_Line;
            // The last remainder, or the single edge when there are only two points, ends the
            // path.
            makeWire.Add(prevEdge);
            OCTopoDS_Wire profile = makeWire.Wire();

            if (firstEdge != null)
            {
                // The profile is placed at the start of the path, on the first straight segment
                // running from the first point.
                line = edges[0].Curve() as OCGeom_Line;
            }

            // The target frame sits at the line's axis location with its normal along the segment
            // and an X direction from OCUtils.GetNormal. Mapping the origin/Z/X frame onto it
            // stands the profile perpendicular to the start of the path.
            OCgp_Ax1 axis = line.Position();
            OCgp_Ax3 targetPlane = new OCgp_Ax3(axis.Location(), axis.Direction(), OCUtils.GetNormal(axis.Direction()));

            OCgp_Ax3 sourcePlane = new OCgp_Ax3(OCgp.Origin(), OCgp.DZ(), OCgp.DX());
            OCgp_Trsf transform = new OCgp_Trsf();
            transform.SetDisplacement(sourcePlane, targetPlane);
            xyProfile = xyProfile.Located(new OCTopLoc_Location(transform));

            // BRepOffsetAPI_MakePipe takes the spine first, so the wire named profile is the path
            // and xyProfile is the swept section.
            OCBRepOffsetAPI_MakePipe makePipe = new OCBRepOffsetAPI_MakePipe(profile, xyProfile);
            OCTopoDS_Shape shape = null;
            if (makePipe.IsDone())
            {
                shape = makePipe.Shape();
            }
            return shape;
        }

       

        /// <summary>
        /// Rounds the corner between two edges that need not share a vertex. Their curves must come
        /// within 0.001 of each other at the closest pair of points, and the pick parameters choose
        /// which part of each edge is kept. Returns null when the curves do not meet there or a
        /// kept part would have zero length.
        /// </summary>
        public static CornerParams MakeCorner(OCTopoDS_Edge firstEdge, double firstPick, OCTopoDS_Edge lastEdge, double lastPick, double radius)
        {
            OCGeomAPI_ExtremaCurveCurve extrema = new OCGeomAPI_ExtremaCurveCurve(firstEdge.Curve(), lastEdge.Curve());
            double firstIntersectionParam = 0;
            double lastIntersectionParam = 0;
            if (extrema.NbExtrema() > 0)
            {
                extrema.LowerDistanceParameters(ref firstIntersectionParam, ref lastIntersectionParam);
                OCgp_Pnt firstEdgeIntersectionPoint = firstEdge.Curve().Value(firstIntersectionParam);
                OCgp_Pnt lastEdgeIntersectionPoint = lastEdge.Curve().Value(lastIntersectionParam);
                if (firstEdgeIntersectionPoint.IsEqual(lastEdgeIntersectionPoint, 0.001))
                {
                    OCTopoDS_Edge newFirstEdge = MakeNewEdge(firstEdge, firstPick, firstIntersectionParam);
                    OCTopoDS_Edge newSecondEdge = MakeNewEdge(lastEdge, lastPick, lastIntersectionParam);

                    if (newFirstEdge != null && newSecondEdge != null)
                    {
                        return MakeCorner(newFirstEdge, newSecondEdge, radius);
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the part of the curve between the intersection parameter and the range end on the
        /// pick's side. Example: range 0..10 with intersection 4 gives the piece 4..10 for pick 7
        /// and the piece between 0 and 4 for pick 2. Returns null when the intersection lies at
        /// that end, since the piece would have zero length.
        /// </summary>
        private static OCTopoDS_Edge MakeNewEdge(OCTopoDS_Edge edge, double paramaSelect, double paramIntersect)
        {
            double firstParam, lastParam;
            OCGeom_Curve curve = edge.Curve(out firstParam, out lastParam);
            double front = System.Math.Min(firstParam, lastParam);
            double back = System.Math.Max(firstParam, lastParam);
            double startParam = front;
            if (paramaSelect > paramIntersect)
            {
                startParam = back;
            }

            if (OCUtils.EqualValue(paramIntersect, startParam))
            {
                return null;
            }
            OCBRepBuilderAPI_MakeEdge builderEdge = new OCBRepBuilderAPI_MakeEdge(curve, paramIntersect, startParam);
            return builderEdge.Edge();
        }

        /// <summary>
        /// The edges must share one end point, pi3, which is the corner; pi1 and pi2 are their far
        /// ends. CalculateArc supplies the tangent points, centre o, plane normal and arc end
        /// parameter position. Returns null for a null edge, for no shared end, or when
        /// CalculateArc fails.
        /// </summary>
        public static CornerParams MakeCorner(OCTopoDS_Edge a, OCTopoDS_Edge b, double radius)
        {
            if (a == null || b == null)
            {
                return null;
            }
            OCgp_Pnt p1 = a.FirstVertex().ToPoint();
            OCgp_Pnt p2 = a.LastVertex().ToPoint();
            OCgp_Pnt p3 = b.FirstVertex().ToPoint();
            OCgp_Pnt p4 = b.LastVertex().ToPoint();

            OCgp_Pnt pi1 = null;
            OCgp_Pnt pi2 = null;
            OCgp_Pnt pi3 = null;
            // All four end pairings are tried, so either edge direction is accepted; the first
            // match wins.
            if (p1.EqualPoint(p3))
            {
                pi3 = p1;
                pi1 = p2;
                pi2 = p4;
            }
            else if (p2.EqualPoint(p3))
            {
                pi3 = p2;
                pi1 = p1;
                pi2 = p4;
            }
            else if (p1 .EqualPoint( p4))
            {
                pi3 = p1;
                pi1 = p2;
                pi2 = p3;
            }
            else if (p2.EqualPoint(p4))
            {
                pi3 = p2;
                pi1 = p1;
                pi2 = p3;
            } else
            {
                return null;
            }
                      

            double tangle = 0;
            double position = 0;
            double endangle = 0;
            OCgp_Pnt ptan1 = null;
            OCgp_Pnt ptan2 = null;
            OCgp_Pnt o = null;
            OCgp_Dir normal = null;
            if (CalculateArc.Calculate(pi1, pi2, pi3, radius, ref tangle, ref position, ref endangle, ref ptan1, ref ptan2, ref o, ref normal))
            {
                // If the arc reaches pi1 exactly, NewEdgeA would join coinciding points, so the
                // radius is lowered by 0.01 and the arc recomputed. The same check for pi2 follows
                // and may lower it a second time.
                if (ptan1.EqualPoint(pi1))
                {
                    radius -= 0.01;
                    if (!CalculateArc.Calculate(pi1, pi2, pi3, radius, ref tangle, ref position, ref endangle, ref ptan1, ref ptan2, ref o, ref normal))
                    {
                        return null;
                    }
                }

                if (ptan2.EqualPoint(pi2))
                {
                    radius -= 0.01;
                    if (!CalculateArc.Calculate(pi1, pi2, pi3, radius, ref tangle, ref position, ref endangle, ref ptan1, ref ptan2, ref o, ref normal))
                    {
                        return null;
                    }
                }

                CornerParams result = new CornerParams()
                {
                    MidPoint = o,
                    NewEdgeA = OCUtils.MakeEdge(ptan1, pi1),
                    NewEdgeB = OCUtils.MakeEdge(ptan2, pi2),
                    Radius = radius
                };

                // The circle's X direction points from the centre to ptan1, so parameter 0 lies at
                // the first tangent point and the arc runs about normal up to parameter position.
                OCBRepBuilderAPI_MakeEdge arc = new OCBRepBuilderAPI_MakeEdge(new OCGeom_Circle(new OCgp_Ax2(o, normal, OCUtils.GetDir(o, ptan1)), radius), 0, position);

                result.CircleEdge = arc.Edge();
                return result;
            }         

            return null;            
        }
    }
}
