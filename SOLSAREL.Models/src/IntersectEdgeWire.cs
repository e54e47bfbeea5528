/*
 * Finds points on a wire that lie nearest to a line, an edge or a single point. The wire is
 * wrapped once as a composite-curve adaptor, and extrema computations are then run against that
 * adaptor. IntersectEdgeWire turns a line, or a point plus a direction, into a bounded edge and
 * wraps it as a one-edge wire. It computes curve-to-curve extrema and keeps the one on the wire
 * nearest a caller-given point. ExtremePointOnWire does the same with point-to-curve extrema,
 * creating its extrema object on the first query and reusing it afterwards. Both return null when
 * the computation does not finish.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using CGmp = BELTETRA.OCDotNet.OCGeomAPI_ProjectPointOnCurve;
using CGInt = BELTETRA.OCDotNet.OCGeomAPI_IntCS;
using CGEx = BELTETRA.OCDotNet.OCExtrema_ExtPC;
using CGpp = BELTETRA.OCDotNet.OCgp_Pnt;
using Cgv = BELTETRA.OCDotNet.OCgp_Vec;
using Cgp2 = BELTETRA.OCDotNet.OCgp_Pnt2d;
using Cmk = BELTETRA.OCDotNet.OCBRepBuilderAPI_MakeWire;
using CcF = BELTETRA.OCDotNet.OCBRepClass_FaceClassifier;
using CEcc = BELTETRA.OCDotNet.OCExtrema_ECC;
using Crep = BELTETRA.OCDotNet.OCGProp_GProps;

namespace SOLSAREL.Models
{
    public class IntersectEdgeWire
    {
        /// <summary>
        /// Built once in the constructor and used as the first curve of every extrema run, so
        /// results are always read back on the wire.
        /// </summary>
        OCBRepAdaptor_CompCurve wireCurve;
        public IntersectEdgeWire(OCTopoDS_Wire wire)
        {
            wireCurve = new OCBRepAdaptor_CompCurve(wire);
        }

        public OCgp_Pnt Intersection(OCgp_Lin line, OCgp_Pnt nearPoint)
        {
            // The unbounded line is cut to the parameter span -10000..10000, so only the part of
            // the wire within that reach along the line can produce extrema.
            int start = -10000, end = 10000;
            var edge = new OCBRepBuilderAPI_MakeEdge(line, start, end).Edge();
            return Intersection(edge, nearPoint);
        }

        public OCgp_Pnt Intersection(OCgp_Pnt linePoint, OCgp_Dir lineDir, OCgp_Pnt nearPoint)
        {
            var line = new OCgp_Lin(linePoint, lineDir);
            return Intersection(line, nearPoint);
        }

        public OCgp_Pnt Intersection(OCTopoDS_Edge edge, OCgp_Pnt nearPoint)
        {
            // Wrapping the edge in a one-edge wire lets both sides of the extrema be
            // composite-curve adaptors.
            var edgeWire = new OCBRepAdaptor_CompCurve(new OCBRepBuilderAPI_MakeWire(edge).Wire());
            var extrema = new OCExtrema_ECC(wireCurve, edgeWire);
            extrema.Perform();
            if (!extrema.IsDone())
                return null;

            // Each extremum's parameter on wireCurve is evaluated, and the point nearest nearPoint
            // is kept; with no extrema the result is null.
            return extrema.GetClosePoint(wireCurve, nearPoint);
        }
    }

    public class ExtremePointOnWire
    {
        OCExtrema_ExtPC extreme;
        OCBRepAdaptor_CompCurve compCurve;

        public ExtremePointOnWire(OCTopoDS_Wire wire)
        {
            compCurve = new OCBRepAdaptor_CompCurve(wire);
        }

        public OCExtrema_POnCurv GetCloseExtremeOnCurve(OCgp_Pnt point)
        {
            // Shared by both query methods: whichever runs first creates it with that point and a
            // 1e-3 tolerance, and later calls only re-run Perform with the new point.
            if (extreme == null)
                extreme = new OCExtrema_ExtPC(point, compCurve, 1e-3);
            OCExtrema_POnCurv retPnt = null;
            extreme.Perform(point);
            if (extreme.IsDone())
            {
                retPnt = extreme.GetClosePointOnCurve(point);
            }
            return retPnt;
        }

        public OCgp_Pnt GetCloseExtreme(OCgp_Pnt point)
        {
            if (extreme == null)
                extreme = new OCExtrema_ExtPC(point, compCurve, 1e-3);
            OCgp_Pnt retPnt = null;
            extreme.Perform(point);
            if (extreme.IsDone())
            {
                retPnt = extreme.GetClosePoint(point);
            }
            return retPnt;
        }

    }

}
