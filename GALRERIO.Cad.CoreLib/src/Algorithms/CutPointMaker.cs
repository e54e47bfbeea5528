/*
 * Turns each combined inner/outer pair into a cut point holding a position, normal and curvature.
 * It then joins the cut points, in order, into a closed chain of straight edges. When the outer
 * point has a positive Angle and an inner point exists, the cut point lies one wall thickness
 * behind the inner point and uses the reversed inner normal. Otherwise the outer point, its normal
 * and its curvature are used as they are. The debug extension draws each cut point as a 6-unit
 * stroke along its normal.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Drawing;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class CutPoint
    {
        public OCgp_Pnt Point;
        public OCgp_Dir Normal;
        public double Curvature;
        public OCgp_Ax1 Axis => new OCgp_Ax1(Point, Normal);
        /// <summary>
        /// Radius is the reciprocal of the curvature, so a curvature of 0.25 gives 4. A curvature
        /// that IsZero accepts returns OCPrecision.Infinite instead of dividing.
        /// </summary>
        public double GetRadiusOfCurvature()
        {
            var local = Curvature;
            if (local.IsZero())
                return OCPrecision.Infinite();
            else
                return 1 / local;
        }
    }

    public class CutPointMakerResult
    {
        public List<CutPoint> CutPoints = new List<CutPoint>();
        public List<OCTopoDS_Edge> CutEdges = new List<OCTopoDS_Edge>();
    }
    public class CutPointMaker
    {

        /// <summary>
        /// Exactly one cut point is produced per combined pair, in the same order, so CutPoints[i]
        /// comes from combined.Points[i].
        /// </summary>
        public CutPointMakerResult Make(CombineInnerAndOuterResult combined, double thikness)
        {
            var re = new CutPointMakerResult();
            foreach (var pair in combined.Points)
            {
                CutPoint point = new CutPoint();
                if (pair.Outer.Angle > 0 && pair.Inner != null)
                {
                    // The thickness-long vector along the inner normal is reversed, so a thickness
                    // of 2 and a normal of (0,0,1) move the inner point by (0,0,-2).
                    var vec1 = pair.Inner.NormalToShell.ToVec(thikness).Reversed();
                    point.Point = pair.Inner.Point.Translated(vec1);
                    point.Normal = pair.Inner.NormalToShell.Reversed();
                    point.Curvature = pair.Inner.PointOnCurve.CurveProps.Curvature();
                    re.CutPoints.Add(point);
                }
                else
                {
                    point.Point = pair.Outer.Point;
                    point.Normal = pair.Outer.NormalToShell;
                    point.Curvature = pair.Outer.PointOnCurve.CurveProps.Curvature();
                    re.CutPoints.Add(point);
                }


            }
            re.CutEdges = MakeEdges(re.CutPoints);
            return re;
        }

        /// <summary>
        /// Each consecutive pair gives an edge, then the last point is joined back to the first. An
        /// empty list gives no edges. With a single point, the closing edge joins the point to
        /// itself and is dropped by MakeEdge. Coincident neighbours produce no edge, so the list
        /// can hold fewer edges than points.
        /// </summary>
        private List<OCTopoDS_Edge> MakeEdges(List<CutPoint> cutPoints)
        {

            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            CutPoint prev = null;
            CutPoint first = null;
            foreach (var cp in cutPoints)
            {
                if (first == null)
                    first = cp;
                if (prev != null)
                {
                    var edge = MakeEdge(prev.Point, cp.Point);
                    if (edge != null)
                        edges.Add(edge);
                }
                prev = cp;
            }
            if (prev == null)
                return edges;
            var edge2 = MakeEdge(prev.Point, first.Point);
            if (edge2 != null)
                edges.Add(edge2);



            return edges;
        }

        /// <summary>
        /// Returns null when EqualPoint treats the two points as the same, so no zero-length edge
        /// is built.
        /// </summary>
        private OCTopoDS_Edge MakeEdge(OCgp_Pnt point1, OCgp_Pnt point2)
        {


            if (point1.EqualPoint(point2))
                return null;
            return new OCBRepBuilderAPI_MakeEdge(point1, point2).Edge();
        }
    }


    public static class CutPointMakerResultDebug
    {
        public static DebugShapes MakeDebugShapes(this CutPointMakerResult result, string name)
        {
            DebugShapes debugs = new DebugShapes(name);

            int num = 0;
            foreach (var p in result.CutPoints)
            {

                debugs.AddShape("combined", MakeEdge(p.Point, p.Normal, 6), Color.Blue);
                num++;
            }
            return debugs;
        }
        static OCTopoDS_Edge MakeEdge(OCgp_Pnt p1, OCgp_Dir d, double l)
        {
            OCgp_Pnt p2 = p1.Translated(d.ToVec(l));

            return new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();
        }
    }
}
