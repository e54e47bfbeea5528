using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Plates
{
    /// <summary>
    /// Checks on the wires of a plate outline.
    /// </summary>
    public static class WireChecks
    {
        /// <summary>
        /// True when two edges of the wire overlap: the same edge twice, or two edges with the same
        /// end points (either way round) and the same mid point.
        /// </summary>
        public static bool WiresHasDuplicateEdges(this OCTopoDS_Wire wire)
        {
            List<OCTopoDS_Edge> edges = OCIt.Edges(wire).ToList();
            for (int i = 0; i < edges.Count; i++)
            {
                for (int j = i + 1; j < edges.Count; j++)
                {
                    if (edges[i].IsSame(edges[j]) || SameGeometry(edges[i], edges[j]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool SameGeometry(OCTopoDS_Edge e1, OCTopoDS_Edge e2)
        {
            OCgp_Pnt a1, a2, b1, b2;
            OCUtils.GetPointsOfEdge(e1, out a1, out a2);
            OCUtils.GetPointsOfEdge(e2, out b1, out b2);
            bool sameEnds = (OCUtils.EqualPoint(a1, b1) && OCUtils.EqualPoint(a2, b2)) || (OCUtils.EqualPoint(a1, b2) && OCUtils.EqualPoint(a2, b1));
            return sameEnds && OCUtils.EqualPoint(MidPoint(e1), MidPoint(e2));
        }

        private static OCgp_Pnt MidPoint(OCTopoDS_Edge e)
        {
            double first, last;
            OCGeom_Curve curve = OCUtils.GetCurveFromEdge(e, out first, out last);
            return curve.Value(0.5 * (first + last));
        }
    }
}
