/*
 * Small data holders for edge and distance work. CurveDist pairs two edges with a distance, and
 * CurveDistList finds whether any pair uses an edge. DoubleComparer lets hashed collections treat
 * doubles within a tolerance as equal, and SlotData splits edges into slot edges grouped by
 * distance and the other edges.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class CurveDist
    {
        public OCTopoDS_Edge E1;
        public OCTopoDS_Edge E2;
        public double Dist;

        public bool ContainsEdge(OCTopoDS_Edge edge)
        {
            return this.E1.IsPartner(edge) || this.E2.IsPartner(edge);
        }
    }

    public class DoubleComparer : IEqualityComparer<double>
    {
        double tolerance;
        public DoubleComparer(double tolerance = 0.001)
        {
            this.tolerance = tolerance;
        }
        public bool Equals(double x, double y)
        {
            return x.EqualValue(y, tolerance);
        }

        /// <summary>
        /// Every value hashes to 0, so hashed collections test each candidate with the tolerance
        /// check in Equals.
        /// </summary>
        public int GetHashCode(double obj)
        {
            return 0;
        }
    }
    public class CurveDistList : List<CurveDist>
    {
        public bool ContainsEdge(OCTopoDS_Edge edge)
        {
            foreach (var e in this)
            {
                if (e.ContainsEdge(edge))
                    return true;
            }
            return false;
        }
    }
    public class SlotData
    {
        public EqualDistDict SlotEdges = new EqualDistDict();
        public List<OCTopoDS_Edge> NonSlotEdges = new List<OCTopoDS_Edge>();
    }

}
