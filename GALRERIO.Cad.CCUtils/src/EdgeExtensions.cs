using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    /// <summary>
    /// Segmentation result along an OCC edge with parameterization.
    /// </summary>
    public class SegmentatedEdgeResult
    {
        /// <summary>
        /// Gets the OCC edge.
        /// </summary>
        public OCTopoDS_Edge OrginalEdge { get; private set; }

        /// <summary>
        /// Gets the deflection value.
        /// </summary>
        public double Deflection { get; private set; }

        /// <summary>
        /// Gets a value indicating whether control is with.
        /// </summary>
        public bool WithControl { get; private set; }

        /// <summary>
        /// Gets the curve.
        /// </summary>
        public OCGeom_Curve Curve { get; private set; }

        /// <summary>
        /// Gets the parameter 1.
        /// </summary>
        public double Param1 { get; private set; }

        /// <summary>
        /// Gets the parameter 2.
        /// </summary>
        public double Param2 { get; private set; }

        /// <summary>
        /// Points along the edge at discretization.
        /// </summary>
        public IEnumerable<OCgp_Pnt> Points { get { return points; } }

        /// <summary>
        /// Parameters corresponding to <see cref="Points"/>.
        /// </summary>
        public IEnumerable<double> Parameters { get { return parameters; } }

        private List<OCgp_Pnt> points = new List<OCgp_Pnt>();
        private List<double> parameters = new List<double>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentatedEdgeResult"/> class.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="deflection">The deflection value.</param>
        /// <param name="withControl">Whether to include control.</param>
        /// <param name="curve">The curve.</param>
        /// <param name="p1">Parameter 1.</param>
        /// <param name="p2">Parameter 2.</param>
        public SegmentatedEdgeResult(OCTopoDS_Edge edge, double deflection, bool withControl, OCGeom_Curve curve, double p1, double p2)
        {
            this.OrginalEdge = edge;
            this.Deflection = deflection;
            this.WithControl = withControl;
            this.Curve = curve;
            this.Param1 = p1;
            this.Param2 = p2;
        }

        /// <summary>
        /// Stores the parameter together with its point evaluated on the underlying curve, so
        /// Points and Parameters stay index-aligned.
        /// </summary>
        internal void AddParam(double pOnEdge)
        {
            var p = this.Curve.Value(pOnEdge);
            points.Add(p);
            parameters.Add(pOnEdge);
        } 
    }

    /// <summary>
    /// Parameters for start and end of an edge.
    /// </summary>
    public class ParamsOnEdge
    {
        /// <summary>
        /// Parameter for start of the curve.
        /// </summary>
        public double P1;

        /// <summary>
        /// Parameter for end of the curve.
        /// </summary>
        public double P2;
    }

    /// <summary>
    /// Extension helpers that read curve, vertex, length and tangent data from edges and split
    /// edges into points.
    /// </summary>
    public static class EdgeExtensions
    {
        /// <summary>
        /// Converts the edge to curve.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="p1">The parameter 1.</param>
        /// <param name="p2">The parameter 2.</param>
        public static OCGeom_Curve Curve(this OCTopoDS_Edge edge, out double p1, out double p2)
        {
            return OCUtils.GetCurveFromEdge(edge, out p1, out p2);
        }

        /// <summary>
        /// Gets the curve and parameterization.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="p">The parameter result.</param>
        public static OCGeom_Curve Curve(this OCTopoDS_Edge edge, out ParamsOnEdge p)
        {
            double t1 = 0;
            double t2 = 0;
            var c = edge.Curve(out t1, out t2 );
            p = new ParamsOnEdge() { P1 = t1, P2 = t2 };
            return c;
        }

        /// <summary>
        /// Gets the curve.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static OCGeom_Curve Curve(this OCTopoDS_Edge edge)
        {
            double p1 = 0;
            double p2 = 0;
            return edge.Curve(out p1, out p2);
        }

        /// <summary>
        /// Gets the line from the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static OCGeom_Line Line(this OCTopoDS_Edge edge)
        {
            double p1 = 0;
            double p2 = 0;
            return edge.Curve(out p1, out p2) as OCGeom_Line;
        }

        /// <summary>
        /// Gets the first vertex of the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static OCTopoDS_Vertex FirstVertex(this OCTopoDS_Edge edge, bool CumOri)
        {
            return OCTopExp.FirstVertex(edge, CumOri);
        }

        /// <summary>
        /// Gets the length of the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static double Length(this OCTopoDS_Edge edge)
        {
            double p1 = 0;
            double p2 = 0;
            var curve = edge.Curve(out p1, out p2);
            return curve.Lenght(p1, p2);
        }

        /// <summary>
        /// Gets the length of the curve between the two parameters.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="firstParam">Parameter 1.</param>
        /// <param name="lastParam">Parameter 2.</param>
        public static double Lenght(this OCGeom_Curve curve, double firstParam, double lastParam)
        {
            // A null curve, for example from an edge with no 3D curve, has length zero rather than
            // throwing.
            if (curve == null) return 0;
            OCGeomAdaptor_Curve adaptorCurve = new OCGeomAdaptor_Curve(curve);

            // The parameters are ordered so the length is measured from the smaller to the larger,
            // making the result independent of argument order.
            double p1 = firstParam > lastParam ? firstParam : lastParam;
            double p2 = firstParam < lastParam ? firstParam : lastParam;
            return OCGCPnts_AbscissaPoint.Length(adaptorCurve, p2, p1);
        }

        /// <summary>
        /// Gets the mid point.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static OCgp_Pnt MidPoint(this OCTopoDS_Edge edge)
        {
            double p1 = 0;
            double p2 = 0;
            var curve = edge.Curve(out p1, out p2);
            // This is the parametric midpoint, which is the arc-length midpoint only for uniformly
            // parameterized curves such as lines.
            return curve.Value((p1 + p2) * 0.5);
        }

        /// <summary>
        /// Segements the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="deflection">The deflection.</param>
        /// <param name="maxLengthLineLength">The maximum length line length.</param>
        /// <param name="withControl">Whether to include control points.</param>
        public static SegmentatedEdgeResult SegementateEdge(this OCTopoDS_Edge edge, double deflection, double maxLengthLineLength = 0, bool withControl = true)
        {
            return SegementateEdgeDeflection(edge, deflection, maxLengthLineLength, withControl);
        }

        /// <summary>
        /// Returns points ordered along the edge's orientation, or null when the edge has no curve.
        /// </summary>
        private static SegmentatedEdgeResult SegementateEdgeDeflection(this OCTopoDS_Edge edge, double deflection, double maxLengthLineLength = 0, bool withControl = true)
        {
            double p1 = 0;
            double p2 = 0;
            var curve = edge.Curve(out p1, out p2);

            bool reversed = edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;

            if (curve != null)
            {
                // The adaptor is built before the swap because it needs the range in increasing
                // order.
                OCGeomAdaptor_Curve adaptorCurve = new OCGeomAdaptor_Curve(curve, p1, p2);

                // For a reversed edge the range is swapped so Param1 and Param2 and the point
                // order follow the edge's direction, not the curve's.
                if (reversed)
                {
                    double tmp = p1;
                    p1 = p2;
                    p2 = tmp;
                }

                SegmentatedEdgeResult result = new SegmentatedEdgeResult(edge, deflection, withControl, curve, p1, p2);

                // The line-splitting rule applies only when a maximum length is given and the
                // curve is a straight line; every other case uses deflection sampling.
                if (!maxLengthLineLength.IsZero())
                {
                    var line = curve as OCGeom_Line;
                    if (line != null)
                    {
                        OCgp_Pnt pnt0 = line.Value(p1);
                        OCgp_Pnt pnt1 = line.Value(p2);
                        // The number of segments is the length divided by the maximum length,
                        // rounded up, and there is one more point than segments. For example,
                        // length 10 with max 3 gives 4 segments and 5 points.
                        int count = (int)System.Math.Ceiling(pnt0.Distance(pnt1) / maxLengthLineLength) + 1;
                        // At least two points are kept so both ends are always present and the
                        // divisor below is never zero.
                        count = count < 2 ? 2 : count;
                        // When p1 > p2 after the swap for a reversed edge, the step is negative,
                        // so points still run from p1 to p2.
                        var lenght = (p2 - p1) / (count - 1);
                        for (var i = 0; i < count; i++)
                        {
                            double p = p1 + (i * lenght);
                            result.AddParam(p);
                        }

                        return result;
                    }
                }

                // The parameters passed here are swapped when the edge is reversed, so the list is
                // read back in reverse to keep the edge's direction.
                OCGCPnts_UniformDeflection ud = new OCGCPnts_UniformDeflection(adaptorCurve, deflection, p1, p2, withControl);
                foreach (var param in ud.GetParamList(reversed))
                {
                    result.AddParam(param);
                }
                return result;
            }
           
            return null;
        }

        /// <summary>
        /// Gets the segementated edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="deflection">The deflection value.</param>
        /// <param name="maxLengthLineLength">The maximum length line length.</param>
        /// <param name="withControl">Whether to include control points.</param>
        public static IEnumerable<OCgp_Pnt> GetSegementatedEdge(this OCTopoDS_Edge edge, double deflection, double maxLengthLineLength = 0, bool withControl = true)
        {
            // An edge without a curve yields an empty list, not null.
            List<OCgp_Pnt> points = new List<OCgp_Pnt>();
            var segemented = SegementateEdge(edge, deflection, maxLengthLineLength, withControl);
            if (segemented != null)
            {
                points = new List<OCgp_Pnt>(segemented.Points);
            }
            return points;
        }

        #region private methods

        /// <summary>
        /// Sampler indices are 1-based. When reversed, index i maps to nbPoints-i+1, so for 4
        /// points the order is 4,3,2,1.
        /// </summary>
        private static List<double> GetParamList(this OCGCPnts_UniformDeflection ud, bool reversed)
        {
            List<double> parameters = new List<double>();
            int nbPoints = ud.NbPoints();
            for (int i = 1; i <= nbPoints; i++)
            {
                int count = i;
                if (reversed)
                {
                    count = nbPoints - i + 1;
                }

                parameters.Add(ud.Parameter(count));
            }

            return parameters;
        }
        #endregion


        /// <summary>
        /// Gets the first vertex of the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static OCTopoDS_Vertex FirstVertex(this OCTopoDS_Edge edge)
        {
            return OCTopExp.FirstVertex(edge);
        }

        /// <summary>
        /// Gets the last vertex of the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        public static OCTopoDS_Vertex LastVertex(this OCTopoDS_Edge edge)
        {
            return OCTopExp.LastVertex(edge);
        }

        /// <summary>
        /// Gets the last vertex of the edge.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="CumOri">The cumulative orientation.</param>
        public static OCTopoDS_Vertex LastVertex(this OCTopoDS_Edge edge, bool CumOri)
        {
            return OCTopExp.LastVertex(edge, CumOri);
        }

        /// <summary>
        /// Gets the geometric properties at the specified parameter.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="p">The parameter.</param>
        /// <param name="N">Number of points for derivatives.</param>
        /// <param name="Resolution">The resolution.</param>
        public static OCGeomLProp_CLProps GetPropsAt(this OCTopoDS_Edge edge, double p, int N = 2, double Resolution = 0.001)
        {
            // The curve is queried without the edge's range, so p is a raw parameter on the
            // underlying curve.
            return new OCGeomLProp_CLProps(edge.Curve(), p, N, Resolution);
        }

        /// <summary>
        /// Gets the tangent U direction at the specified parameter.
        /// </summary>
        /// <param name="props">The properties result.</param>
        public static OCgp_Dir TangentU(this OCGeomLProp_SLProps props)
        {
            var dir = new OCgp_Dir();
            props.TangentU(dir);
            return dir;
        }

        /// <summary>
        /// Gets the tangent V direction at the specified parameter.
        /// </summary>
        /// <param name="props">The properties result.</param>
        public static OCgp_Dir TangentV(this OCGeomLProp_SLProps props)
        {
            var dir = new OCgp_Dir();
            props.TangentV(dir);
            return dir;
        }

        /// <summary>
        /// Gets the tangent direction at the specified parameter.
        /// </summary>
        /// <param name="props">The properties result.</param>
        public static OCgp_Dir Tangent(this OCGeomLProp_CLProps props)
        {
            var dir = new OCgp_Dir();
            props.Tangent(dir);
            return dir;
        }


        /// <summary>
        /// Gets the geometric properties at the specified parameter.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="N">Number of points for derivatives.</param>
        /// <param name="Resolution">The resolution.</param>
        public static OCGeomLProp_CLProps GetPropsAtParam1(this OCTopoDS_Edge edge, int N = 2, double Resolution = 0.001)
        {
            double p1 = 0;
            double p2 = 0;
            // Only the first parameter is used; the returned curve is discarded.
            edge.Curve(out p1, out p2);
            
            return edge.GetPropsAt(p1, N, Resolution);
        }

        /// <summary>
        /// Gets the geometric properties at the specified parameter.
        /// </summary>
        /// <param name="edge">The OCC edge.</param>
        /// <param name="N">Number of points for derivatives.</param>
        /// <param name="Resolution">The resolution.</param>
        public static OCGeomLProp_CLProps GetPropsAtParam2(this OCTopoDS_Edge edge, int N = 2, double Resolution = 0.001)
        {
            double p1 = 0;
            double p2 = 0;
            edge.Curve(out p1, out p2);

            return edge.GetPropsAt(p2, N, Resolution);
        }

        /// <summary>
        /// Determines whether edge 1 is conected to edge 2.
        /// </summary>
        /// <param name="e1">Edge 1.</param>
        /// <param name="e2">Edge 2.</param>
        public static bool IsConected(this OCTopoDS_Edge e1, OCTopoDS_Edge e2)
        {
            // The vertices are taken with CumOri false, so start and end follow the stored
            // geometry rather than the edge orientation.
            var thisStart = e1.FirstVertex(false).ToPoint();
            var thisEnd = e1.LastVertex(false).ToPoint();

            var otherStart = e2.FirstVertex(false).ToPoint();
            var otherEnd = e2.LastVertex(false).ToPoint();

            // Any coincidence of endpoints counts, in either direction.
            if (thisStart.EqualPoint(otherStart)) return true;
            if (thisEnd.EqualPoint(otherStart)) return true;

            if (thisStart.EqualPoint(otherEnd)) return true;
            if (thisEnd.EqualPoint(otherEnd)) return true;

            return false;
        }

        /// <summary>
        /// Gets the connecting point.
        /// </summary>
        /// <param name="e1">Edge 1.</param>
        /// <param name="e2">Edge 2.</param>
        public static OCgp_Pnt GetConectionPoint(this OCTopoDS_Edge e1, OCTopoDS_Edge e2)
        {
            var thisStart = e1.FirstVertex(false).ToPoint();
            var thisEnd = e1.LastVertex(false).ToPoint();

            var otherStart = e2.FirstVertex(false).ToPoint();
            var otherEnd = e2.LastVertex(false).ToPoint();

            // The first matching endpoint pair wins, and null is returned when the edges share no
            // endpoint.
            if (thisStart.EqualPoint(otherStart)) return thisStart;
            if (thisEnd.EqualPoint(otherStart)) return thisEnd;

            if (thisStart.EqualPoint(otherEnd)) return thisStart;
            if (thisEnd.EqualPoint(otherEnd)) return thisEnd;

            return null;
        }

        /// <summary>
        /// Gets the free point or thisEdge.
        /// </summary>
        /// <param name="thisEdge">This edge.</param>
        /// <param name="other">The other OCC edge.</param>
        public static OCgp_Pnt GetFreePointOfThisEdge(this OCTopoDS_Edge thisEdge, OCTopoDS_Edge other)
        {
            var thisStart = thisEdge.FirstVertex(false).ToPoint();
            var thisEnd = thisEdge.LastVertex(false).ToPoint();

            var otherStart = other.FirstVertex(false).ToPoint();
            var otherEnd = other.LastVertex(false).ToPoint();

            // Returns the end of this edge that is opposite the shared one, or null when the edges
            // are not joined.
            if (thisStart.EqualPoint(otherStart)) return thisEnd;
            if (thisEnd.EqualPoint(otherStart)) return thisStart;

            if (thisStart.EqualPoint(otherEnd)) return thisEnd;
            if (thisEnd.EqualPoint(otherEnd)) return thisStart;

            return null;
        }
    }
}
