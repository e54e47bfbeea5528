/*
 * Wraps an OpenCascade edge with a start/end direction that can be flipped without rebuilding the
 * edge. The constructor reads the edge's curve, parameter range, end points and length, and
 * ReverseStartEnd swaps the two parameters. Point lookup, arc-length lookup and splitting all read
 * the current start and end parameters, so their results follow the chosen direction.
 * GetOrientedEdges wraps a list of edges and flips them so that each edge starts where the
 * previous one ends.
 */
using System;
using System.Collections.Generic;
using GALRERIO.Cad.Utils;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    /// <summary>
    /// 方向化的边，根据起始方向化；
    /// </summary>
    public class OrientedEdge
    {
        /// <summary>
        /// Curve parameters of the current start and end; reversal swaps them, so StartParameter
        /// can be greater than EndParameter.
        /// </summary>
        private double _startParameter;
        private double _endParameter;
        private bool _reversed;

        public OrientedEdge(OCTopoDS_Edge edge)
        {
            this.Edge = edge;
            
            Curve = OCUtils.GetCurveFromEdge(Edge, out _startParameter, out _endParameter);
            AdaptorCurve = new OCGeomAdaptor_Curve(Curve);
            StartPoint = Curve.Value(_startParameter);
            EndPoint = Curve.Value(_endParameter);
            _reversed = false;
            // Length is computed once here and is not affected by later reversal.
            EdgeLength = OCUtils.GetEdgeLength(Edge);
        }
        /// <summary>
        /// Edge1 runs from the current start parameter to param, and Edge2 runs from param to the
        /// current end. Both are built as new unreversed wrappers, so they are flipped when this
        /// edge is reversed.
        /// </summary>
        public SpliResult SplitAtParam(double param)
        {
            SpliResult rt = new SpliResult();
            double sp = StartParameter;
            double ep = param;
            double ed = EndParameter;
            OCTopoDS_Edge et1 = new OCBRepBuilderAPI_MakeEdge(Curve, sp, ep).Edge();
            OCTopoDS_Edge et2 = new OCBRepBuilderAPI_MakeEdge(Curve, ep, ed).Edge();
            rt.Edge1 = new OrientedEdge(et1);
            rt.Edge2 = new OrientedEdge(et2);
            if (Reversed)
            {
                rt.Edge1.ReverseStartEnd();
                rt.Edge2.ReverseStartEnd();
            }
            return rt;
        }
        public class SpliResult
        {
            public OrientedEdge Edge1;
            public OrientedEdge Edge2;
        }
        public OCTopoDS_Edge Edge { get; private set; }
        public double EndParameter { get { return _endParameter; } }
        public double StartParameter { get { return _startParameter; } }
        public OCgp_Pnt StartPoint { get; private set; }
        public OCgp_Pnt EndPoint { get; private set; }
        public OCGeom_Curve Curve { get; private set; }
        public OCGeomAdaptor_Curve AdaptorCurve { get; private set; }
        public double EdgeLength { get; private set; }
        public OCgp_Pnt GetPointAtBounedParam(double param)
        {
            // param is a fraction of the current span. With start 2 and end 10, a param of 0.25
            // gives 4. After reversal (start 10, end 2) it gives 8, so 0 always yields StartPoint.
            double par = this._startParameter + param * (this._endParameter - this._startParameter);
            return Curve.Value(par);
        }
        public double GetParameterOnEdgeFromStart(double length)
        {
            double sp = this.StartParameter;
            // The abscissa is measured from sp toward increasing parameter, so a reversed edge
            // converts the length to a distance from the low end (EndParameter after the swap). On
            // a 10-long edge, a request of 3 becomes 7.
            if (_reversed)
            {
                length = this.EdgeLength - length;
                sp = this.EndParameter;
            }
            OCGCPnts_AbscissaPoint ap = new OCGCPnts_AbscissaPoint(this.AdaptorCurve, length, sp);
            return ap.Parameter();
        }
        public bool Reversed { get { return _reversed; } }
        public void ReverseStartEnd()
        {
            this._reversed = !this._reversed;
            // Edge, Curve and AdaptorCurve stay as built; calling this twice restores the original
            // state.
            TCUtils.Swap(ref _startParameter, ref _endParameter);
            StartPoint = Curve.Value(_startParameter);
            EndPoint = Curve.Value(_endParameter);
        }
        public static OrientedEdge GetLongestStraightEdge(IList<OrientedEdge> edges)
        {
            OrientedEdge rt = null;
            foreach (OrientedEdge ed in edges)
            {
                // Only edges on a line curve count, and ties keep the earlier edge. The result is
                // null for an empty list or when no edge is straight.
                if (!(ed.Curve is OCGeom_Line)) continue;
                if (rt == null || ed.EdgeLength > rt.EdgeLength)
                    rt = ed;
            }
            return rt;
        }
        public static List<OrientedEdge> GetOrientedEdges(IList<OCTopoDS_Edge> edges)
        {
            return GetOrientedEdges(edges, 0.001);
        }
        public static List<OrientedEdge> GetOrientedEdges(IList<OCTopoDS_Edge> edges, double tolerance)
        {
            List<OrientedEdge> rt = new List<OrientedEdge>();
            OrientedEdge current = null;
            for (int i = 0; i < edges.Count; i++)
            {
                OrientedEdge newEd = new OrientedEdge(edges[i]);
                // The first edge has no predecessor, so it is oriented by its connection to the
                // second: it is flipped unless the shared point is its end point. A single edge is
                // left as built.
                if(current == null)
                {
                    if(edges.Count>1)
                    {
                        OrientedEdge next = new OrientedEdge(edges[i+1]);
                        OCgp_Pnt commPt = OCUtils.GetConnectionPoint(next.Edge, newEd.Edge, tolerance);
                        //尝试增大偏差值
                        if((object)commPt == null)
                        {
                            double dis = newEd.EndPoint.Distance(next.StartPoint);

                            dis = Math.Min(dis, newEd.EndPoint.Distance(next.EndPoint));
                            dis = Math.Min(dis, newEd.StartPoint.Distance(next.StartPoint));
                            dis = Math.Min(dis, newEd.StartPoint.Distance(next.EndPoint));
                            // When no connection is found, the smallest gap between the two edges'
                            // end points becomes the tolerance if that gap is under 0.1. The new
                            // tolerance then stays in use for every later edge.
                            if (dis < 0.1)
                                tolerance = dis;
                            commPt = OCUtils.GetConnectionPoint(next.Edge, newEd.Edge, tolerance);
                        }
                        if((object)commPt!=null&&!commPt.EqualPoint(newEd.EndPoint, tolerance))//没有正确方向
                        {
                            newEd.ReverseStartEnd();
                        }
                    }
                    
                }else
                {
                    OCgp_Pnt commPt = OCUtils.GetConnectionPoint(current.Edge, newEd.Edge, tolerance);
                    
                    // A later edge is flipped whenever its start does not meet the previous edge's
                    // end, whether or not its other end matches.
                    if (!current.EndPoint.EqualPoint(newEd.StartPoint, tolerance))//没有正确方向
                    {
                        newEd.ReverseStartEnd();
                    }
                }
                rt.Add(newEd);
                current = newEd;
            }
            return rt;
        }
    }
}
