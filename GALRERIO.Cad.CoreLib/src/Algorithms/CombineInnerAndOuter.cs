/*
 * Pairs every point sampled on an outer shell with the nearest point sampled on an inner shell,
 * giving one combined pair per outer point in the outer point order. Matching is greedy: each
 * outer point takes its closest inner point on its own, so inner points may be reused or left out.
 * The debug extension draws each pair as a gray segment from its inner point to its outer point.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using System.Drawing;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class CombinedPoint
    {
        public PointOnShell Inner;
        public PointOnShell Outer;
    }
    public class CombineInnerAndOuterResult
    {
        public List<CombinedPoint> Points = new List<CombinedPoint>();
    }
    public class CombineInnerAndOuter
    {

        /// <summary>
        /// outer must be non-null. When inner is null, the search list stays empty and every pair
        /// gets a null Inner. Pairs with a null Inner are treated as outer-only by CutPointMaker.
        /// </summary>
        public CombineInnerAndOuterResult Make(PointsOnShellResult inner, PointsOnShellResult outer)
        {
            var re = new CombineInnerAndOuterResult();
            List<PointOnShell> inPoints = new List<PointOnShell>();
            if (inner != null)
                inPoints = new List<PointOnShell>(inner.Points);
            List<PointOnShell> outPoints = new List<PointOnShell>(outer.Points);
            foreach (var outerPoint in outer.Points)
            {
                var innerPoint = FindClosePoint(outerPoint, inPoints);

                CombinedPoint c = new CombinedPoint() { Inner = innerPoint, Outer = outerPoint };
                re.Points.Add(c);

            }
            return re;
        }

        /// <summary>
        /// Linear scan by 3D distance. Because the comparison is strict, the earliest point wins a
        /// tie: with distances 3, 1, 1 the second point is returned. An empty sequence returns
        /// null.
        /// </summary>
        private PointOnShell FindClosePoint(PointOnShell point, IEnumerable<PointOnShell> points)
        {
            double distMin = double.MaxValue;
            PointOnShell closest = null;
            foreach (var p in points)
            {
                var dist = p.Point.Distance(point.Point);
                if (closest == null || dist < distMin)
                {
                    closest = p;
                    distMin = dist;
                }
            }
            return closest;

        }
    }


    public static class CombineInnerAndOuterResultDebug
    {
        /// <summary>
        /// All segments are added under the same label, "combined".
        /// </summary>
        public static DebugShapes MakeDebugShapes(this CombineInnerAndOuterResult result, string name)
        {
            DebugShapes debugs = new DebugShapes(name);
            int num = 0;
            foreach (var p in result.Points)
            {
                debugs.AddShape("combined", MakeEdge(p.Inner.Point, p.Outer.Point), Color.Gray);
                num++;
            }
            return debugs;
        }
        static OCTopoDS_Edge MakeEdge(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();
        }
    }

}
