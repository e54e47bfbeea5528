/*
 * Tests whether a wire and a curve meet by computing curve-to-curve extrema between them and
 * keeping the closest pair of points. Intersect wraps the wire in a composite-curve adaptor and
 * the curve, turned into an edge, in an edge adaptor, then passes the nearest pair to
 * IntersectWireCurveResult. The pair counts as an intersection only if EqualPoint holds, so a near
 * miss still gives a result, with IsIntersection false.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public class IntersectWireCurveResult
    {
        public bool IsIntersection { get;}
        public OCTopoDS_Wire Wire { get;}
        public OCGeom_Curve Curve { get;}
        public OCBRepAdaptor_CompCurve AdaptorWire { get; }
        public OCBRepAdaptor_Curve AdaptorCurve { get; }
        public OCExtrema_POnCurv OnWire { get; }
        public OCExtrema_POnCurv OnCurve { get; }

        public IntersectWireCurveResult(OCTopoDS_Wire wire, OCGeom_Curve curve, OCBRepAdaptor_CompCurve adaptorWire, OCBRepAdaptor_Curve adaptorCurve, 
            OCExtrema_POnCurv onWire, OCExtrema_POnCurv onCurve)
        {
            Wire = wire;
            Curve = curve;
            AdaptorWire = adaptorWire;
            AdaptorCurve = adaptorCurve;
            OnWire = onWire;
            OnCurve = onCurve;

            // Fixed once here from the closest pair; both points on the two curves must be set
            // before this line runs.
            IsIntersection = this.OnWire.Value().EqualPoint(this.OnCurve.Value());
        }
    }

    public class IntersectWireCurve
    {
        public static IntersectWireCurveResult Intersect(OCTopoDS_Wire wire, OCGeom_Curve curve)
        {
            OCBRepAdaptor_CompCurve adaptorWire = new OCBRepAdaptor_CompCurve(wire);
            OCBRepAdaptor_Curve adaptorCurve = new OCBRepAdaptor_Curve(new OCBRepBuilderAPI_MakeEdge(curve).Edge());

            OCExtrema_ExtCC ext = new OCExtrema_ExtCC(adaptorWire, adaptorCurve);
            ext.Perform();
            if (ext.IsDone())
            {
                int count = ext.NbExt();
                if (count > 0)
                {
                    double? dist = null;
                    OCExtrema_POnCurv onWire= null;
                    OCExtrema_POnCurv onCurve = null;
                    for (int i = 1; i <= count; i++)
                    {
                        OCExtrema_POnCurv p1 = new OCExtrema_POnCurv();
                        OCExtrema_POnCurv p2 = new OCExtrema_POnCurv();
                        // Fills p1 with the point on the wire and p2 with the point on the curve
                        // for extremum i, which is counted from 1.
                        ext.Points(i, p1, p2);

                        OCgp_Pnt pnt1 = p1.Value(); // Wire
                        OCgp_Pnt pnt2 = p2.Value(); // Curve

                        double d = pnt1.SquareDistance(pnt2);
                        // Squared distance orders pairs the same as distance; on a tie the earlier
                        // index is kept.
                        if (!dist.HasValue || d < dist.Value)
                        {
                            dist = d;
                            onWire = p1;
                            onCurve = p2;
                        }
                    }

                    return new IntersectWireCurveResult(wire, curve, adaptorWire, adaptorCurve, onWire,onCurve);
                }
            }
            // Null means the extrema computation failed or found no pair, which differs from a
            // result whose IsIntersection is false.
            return null;
        }
    }
}
