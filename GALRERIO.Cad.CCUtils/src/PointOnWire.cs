/*
 * Holds the result of projecting a point onto a wire and derives where the projection lies. This
 * covers the projected point, the wire parameter, the arc length from the wire's start, the
 * containing edge and the parameter on it, and whether it falls on one of that edge's vertices.
 * The constructor computes all of this except the edge index, which is found lazily on first read.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public class PointOnWire
    {
        public PointOnWire(OCTopoDS_Wire orginalWire, OCgp_Pnt orginalPoint,
            OCBRepAdaptor_CompCurve adaptorWire, OCExtrema_POnCurv onWire)
        {
            OrginalPoint = orginalPoint;
            OrginalWire = orginalWire;
            AdaptorWire = adaptorWire;
            OnWire = onWire;
            ProjectedPoint = OnWire.Value();
            OCTopAbs_Orientation ori = OrginalWire.Orientation();
            EdgeOnWire = new OCTopoDS_Edge();
            double param = 0.0;
            // The composite curve maps the wire parameter to the edge containing it and fills
            // param with the matching parameter on that edge.
            AdaptorWire.Edge(onWire.Parameter(), EdgeOnWire, ref param);
            double pmin = AdaptorWire.FirstParameter();
            double pmax = AdaptorWire.LastParameter();
            ParamOnWire = onWire.Parameter();
            // Arc length runs from the wire's first parameter to the projection, giving a distance
            // along the wire rather than a parameter value.
            LengthOnWire = OCGCPnts_AbscissaPoint.Length(AdaptorWire, AdaptorWire.FirstParameter(), ParamOnWire);
            ParamOnEdge = param;
            double firstPar = OCBRep_Tool.Parameter(EdgeOnWire.FirstVertex(), EdgeOnWire);
            double lastPar = OCBRep_Tool.Parameter(EdgeOnWire.LastVertex(), EdgeOnWire);
            // Comparing the edge's vertex parameters with param shows whether the projection
            // landed on an edge end; IsOnEdgeEnd combines both flags.
            IsOnEdgeFirstPoint = firstPar.EqualValue(param);
            IsOnEdgeLastPoint = lastPar.EqualValue(param);
        }

        private int indexOfEdgeOnWire = -1;
        public int IndexOfEdgeOnWire
        {
            get
            {
                // -1 means not yet computed. The index is the position of the first wire edge that
                // IsPartner matches, a test that ignores orientation. If no edge matches, the
                // value stays -1 and the search runs again on the next read.
                if (indexOfEdgeOnWire == -1)
                {
                    OCTopAbs_Orientation wireOri = OrginalWire.Orientation();
                    int i = 0;
                    foreach (var ed in OCIt.EdgesOfWire(OrginalWire))
                    {
                        if (ed.IsPartner(EdgeOnWire))
                        {
                            indexOfEdgeOnWire = i;
                            break;
                        }
                        i++;
                    }
                }

                return indexOfEdgeOnWire;
            }
        }
        public OCTopoDS_Edge EdgeOnWire { get; }
        public double LengthOnWire { get; private set; }
        public double ParamOnEdge { get; }
        public double ParamOnWire { get; }
        public OCgp_Pnt OrginalPoint { get; }
        public OCTopoDS_Wire OrginalWire { get; }
        public OCBRepAdaptor_CompCurve AdaptorWire { get; }
        public OCExtrema_POnCurv OnWire { get; }
        public OCgp_Pnt ProjectedPoint { get; }
        public bool IsOnEdgeEnd { get { return IsOnEdgeFirstPoint || IsOnEdgeLastPoint; } }
        public bool IsOnEdgeFirstPoint { get; }
        public bool IsOnEdgeLastPoint { get; }
    }
}
