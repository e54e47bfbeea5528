/*
 * Static geometric checks on OpenCASCADE wires: closure by flag or by matching end vertices,
 * axis-aligned bounding-box overlap, an edge-by-edge intersection search, duplicate edge detection
 * and a one-way vertex containment test. Each method works only on the wires passed in and keeps
 * no state. Point comparisons use either a fixed 0.001 tolerance or the default of
 * OCUtils.EqualPoint.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Analyzers
{
    public class WireAnalyzer
    {
        /// <summary>
        /// Treats an open wire as closed when its first and last listed vertices lie within 0.001,
        /// which catches wires whose ends meet without being flagged closed. A wire with no
        /// vertices makes First throw.
        /// </summary>
        public static bool WireClosed(OCTopoDS_Wire wire)
        {
            if (wire.Closed())
            {
                return true;
            }
            OCTopoDS_Vertex vertex1 = wire.Vertices().First();
            OCTopoDS_Vertex vertex2 = wire.Vertices().Last();
            OCgp_Pnt point1 = OCBRep_Tool.Pnt(vertex1);
            OCgp_Pnt point2 = OCBRep_Tool.Pnt(vertex2);

            if (point1.IsEqual(point2, 0.001))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A cheap pre-test: overlapping boxes do not prove the wires touch, but separated boxes
        /// prove they don't.
        /// </summary>
        public static bool WiresOverlap(OCTopoDS_Wire firstWire, OCTopoDS_Wire secondWire)
        {
            double[] firstBndBox = GetWireBoundingBox(firstWire);
            double[] secondBndBox = GetWireBoundingBox(secondWire);

            return BoundingBoxOverlap(firstBndBox, secondBndBox);
        }

        /// <summary>
        /// Returns [xMin, yMin, zMin, xMax, yMax, zMax], the layout that BoundingBoxOverlap
        /// indexes.
        /// </summary>
        public static double[] GetWireBoundingBox(OCTopoDS_Wire wire)
        {
            OCBnd_Box bndBox = new OCBnd_Box();
            OCBRepBndLib.Add(wire, bndBox, false);

            double xMin = double.NaN;
            double yMin = double.NaN;
            double zMin = double.NaN;
            double xMax = double.NaN;
            double yMax = double.NaN;
            double zMax = double.NaN;
            bndBox.Get(ref xMin, ref yMin, ref zMin, ref xMax, ref yMax, ref zMax);

            return new double[] { xMin, yMin, zMin, xMax, yMax, zMax };
        }

        // https://gamemath.com/book/geomtests.html#intersection_two_aabbs
        public static bool BoundingBoxOverlap(double[] firstBox,double[] secondBox)
        {
            // Per axis, q is twice the distance between the box centres and r is twice the sum of
            // the half-widths. The boxes are apart when q > r on any axis, and touching counts as
            // overlap. Example on x: [0,2] and [3,5] give q=6 and r=4, so they are separated;
            // [0,2] and [2,4] give q=4 and r=4, so they overlap.
            double q = System.Math.Abs(firstBox[0] + firstBox[3] - secondBox[0] - secondBox[3]);
            double r = firstBox[3] - firstBox[0] + secondBox[3] - secondBox[0];
            if (q > r)
            { 
                return false; 
            }
            q = System.Math.Abs(firstBox[1] + firstBox[4] - secondBox[1] - secondBox[4]);
            r = firstBox[4] - firstBox[1] + secondBox[4] - secondBox[1];
            if (q > r)
            {
                return false;
            }
            q = System.Math.Abs(firstBox[2] + firstBox[5] - secondBox[2] - secondBox[5]);
            r = firstBox[5] - firstBox[2] + secondBox[5] - secondBox[2];
            if (q > r)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares every edge of the first wire with every edge of the second, limiting the
        /// extrema to each edge's parameter range. Returns the first extremum whose two points
        /// coincide under OCUtils.EqualPoint. The cost grows with the product of the edge counts,
        /// and intersectionPoint is null when false is returned.
        /// </summary>
        public static bool WiresIntersect(OCTopoDS_Wire firstWire, OCTopoDS_Wire secondWire, out OCgp_Pnt intersectionPoint)
        {
            foreach (OCTopoDS_Edge firstEdge in firstWire.EdgesOfWire())
            {
                foreach (OCTopoDS_Edge secondEdge in secondWire.EdgesOfWire())
                {
                    double firstFirstParameter=double.NaN;
                    double firstLastParameter=double.NaN;
                    OCGeom_Curve firstCurve = OCUtils.GetCurveFromEdge(firstEdge, out firstFirstParameter, out firstLastParameter);
                    double secondFirstParameter=double.NaN;
                    double secondLastParameter =double.NaN;
                    OCGeom_Curve secondCurve = OCUtils.GetCurveFromEdge(secondEdge, out secondFirstParameter, out secondLastParameter);
                    OCGeomAPI_ExtremaCurveCurve extrema = new OCGeomAPI_ExtremaCurveCurve(firstCurve, secondCurve, firstFirstParameter, firstLastParameter, secondFirstParameter, secondLastParameter);
                    if (extrema.NbExtrema() > 0)
                    {
                        for (int i = 1; i <= extrema.NbExtrema(); i++)
                        {
                            double firstParam=double.NaN;
                            double secondParam=double.NaN;
                            extrema.Parameters(i, ref firstParam, ref secondParam);
                            OCgp_Pnt firstPoint = firstCurve.Value(firstParam);
                            OCgp_Pnt secondPoint = secondCurve.Value(secondParam);

                            if (OCUtils.EqualPoint(firstPoint, secondPoint))
                            {
                                intersectionPoint = firstPoint;
                                return true;
                            }
                        }
                    }
                }
            }
            intersectionPoint = null;
            return false;
        }

        /// <summary>
        /// Checks if wire has duplicated edges. Conic edges are never reported as duplicates.
        /// </summary>
        internal static bool WiresHasDuplicateEdges(OCTopoDS_Wire wire)
        {
            System.Collections.Generic.List<OCTopoDS_Edge> edges = wire.EdgesOfWire().ToList();

            // Each pair is checked once (j > i), stopping at the first match.
            for (int i = 0; i < edges.Count; i++)
            {
                OCTopoDS_Edge first = edges[i];
                for (int j = i + 1; j < edges.Count; j++)
                {
                    OCTopoDS_Edge second = edges[j];
                    if (IsEqualEdge(first, second))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Edges match when their curves have the same runtime type and their end vertices agree
        /// within 0.001 in either direction, so reversed copies count as duplicates. Only end
        /// points are compared, so two non-conic edges of the same type with equal ends but
        /// different interior shapes also match.
        /// </summary>
        private static bool IsEqualEdge(OCTopoDS_Edge a, OCTopoDS_Edge b)
        {
            OCGeom_Curve curveA = a.Curve();
            OCGeom_Curve curveB = b.Curve();

            // Edges without a curve never match.
            if (curveA == null || curveB == null) return false;

            if (curveA is OCGeom_Conic || curveB is OCGeom_Conic) return false;

            if (curveA.GetType() != curveB.GetType()) return false;

            OCgp_Pnt p1A = a.FirstVertex().ToPoint();
            OCgp_Pnt p2A = a.LastVertex().ToPoint();

            OCgp_Pnt p1B = b.FirstVertex().ToPoint();
            OCgp_Pnt p2B = b.LastVertex().ToPoint();

            double tolerance = 0.001;

            if (p1A.IsEqual(p1B, tolerance) && p2A.IsEqual(p2B, tolerance))
            {
                return true;
            }

            if (p1A.IsEqual(p2B, tolerance) && p2A.IsEqual(p1B, tolerance))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// One-way test: each vertex of the first wire must have an equal vertex in the second. The
        /// second wire may hold extra points, and vertex counts and order are ignored.
        /// </summary>
        internal static bool WiresAllSamePoints(OCTopoDS_Wire firstWire, OCTopoDS_Wire secondWire)
        {
            foreach (OCTopoDS_Vertex vertex in firstWire.Vertices())
            {                
                if (!ContainsPoint(secondWire,vertex.ToPoint()))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool ContainsPoint(OCTopoDS_Wire wire, OCgp_Pnt p)
        {
            foreach (OCTopoDS_Vertex vertex in wire.Vertices())
            {
                if (vertex.ToPoint().EqualPoint(p))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
