/*
 * Finds the point of a wire nearest a given point and wraps it in a PointOnWire. It returns null
 * when the extrema search fails or finds nothing.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class ProjectPointOnWire
    {
        public static OCExtrema_POnCurv GetMinimalExtreme(OCAdaptor3d_Curve curve, OCgp_Pnt point)
        {
            OCExtrema_ExtPC extrema = new OCExtrema_ExtPC(point, curve);
            extrema.Perform(point);
            OCExtrema_POnCurv pCurv = null;
            if (extrema.IsDone())
            {
                int nPoints = extrema.NbExt();
                if (nPoints > 0)
                {
                    // find the smallest of all points found
                    double? minDist = null;
                    // ExtPC reports every local extremum, maxima included, so the point with the
                    // smallest squared distance is kept. Extrema are numbered from 1.
                    for (int i = 1; i <= nPoints; i++)
                    {
                        OCExtrema_POnCurv pc = extrema.Point(i);
                        OCgp_Pnt pOnCurve = pc.Value();
                        double dist = point.SquareDistance(pOnCurve);
                        if (minDist == null || dist < minDist)
                        {
                            minDist = dist;
                            pCurv = pc;
                        }
                    }
                    return pCurv;
                }
            }
            return null;
        }
        
        public static PointOnWire Project(OCTopoDS_Wire wire, OCgp_Pnt point)
        {
            // A single adaptor spans all edges of the wire, so the projection and PointOnWire's
            // lookups treat the wire as one curve.
            OCBRepAdaptor_CompCurve compcurv = new OCBRepAdaptor_CompCurve(wire, false);
            var pCurv = GetMinimalExtreme(compcurv, point);
            
            if ((object)pCurv != null)
            {
                return new PointOnWire(wire, point, compcurv, pCurv);
            }
            return null;
        }
    }
}
