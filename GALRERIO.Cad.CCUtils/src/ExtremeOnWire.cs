/*
 * Finds the point on a wire nearest to a given point by running a point-to-curve extremum search
 * over a composite-curve adaptor of the wire. The adaptor is fixed at construction, and the
 * extremum object is created on the first Perform and reused for later points. Perform keeps the
 * candidate with the smallest squared distance and wraps it in a PointOnWire.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CCUtils
{
    public class ExtremeOnWire
    {
        private OCBRepAdaptor_CompCurve adWire;

        private OCExtrema_ExtPC extreme;

        public OCBRepAdaptor_CompCurve AdWire
        {
            get { return adWire; }
        }

        public ExtremeOnWire(OCTopoDS_Wire wire, bool kotByCurvilinearAbcissa = true)
        {
            adWire = new OCBRepAdaptor_CompCurve(wire, kotByCurvilinearAbcissa);
        }

        public ExtremeOnWire( OCBRepAdaptor_CompCurve curve)
        {
            adWire = curve;
        }

        public PointOnWire Perform(OCgp_Pnt point)
        {
            // Only the first call builds the extremum object; later calls just re-run Perform with
            // the new point.
            if (extreme == null) extreme = new OCExtrema_ExtPC(point, adWire);

            extreme.Perform(point);
            if (extreme.IsDone())
            {
                int count = extreme.NbExt();
                if (count > 0)
                {
                    double? dist = null;
                    OCExtrema_POnCurv onWire = null;
                    for (int i = 1; i <= count; i++)
                    {
                        OCExtrema_POnCurv onCurv = extreme.Point(i);
                        OCgp_Pnt wirePoint = onCurv.Value();
                        double d = point.SquareDistance(wirePoint);
                        if (!dist.HasValue || d < dist.Value)
                        {
                            dist = d;
                            onWire = onCurv;
                        }
                    }

                    return new PointOnWire(adWire.Wire(), point, adWire, onWire);
                }
            }
            // Null means the search failed or found no candidate.
            return null;
        }
    }
}
