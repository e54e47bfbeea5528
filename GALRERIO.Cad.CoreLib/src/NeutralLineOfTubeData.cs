/*
 * Finds where the neutral line meets a tube's outer contour. The start point is shifted by the
 * contour period along the up vector, moved into the contour's XY frame and snapped to the nearest
 * contour point. That point, mapped back, and its curve parameter are kept.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class NeutralLineOfTubeData
    {
        public OCgp_Pnt NeutralPoint { get; }

        public double PeriodOffset { get; }

        public NeutralLineOfTubeData(Contour2D outerContour, OCgp_Pnt startPoint, OCgp_Dir upVector, OCgp_Trsf transFormationXY)
        {
            double period = outerContour.Period;

            var p3 = startPoint;
            var p4 = p3.Translated(upVector.ToVec(period));
            var p2 = p4.Transformed(transFormationXY);

            OCExtrema_POnCurv uto = outerContour.GetMinExtreme(p2);

            OCgp_Trsf invTrsf = transFormationXY.Inverted();

            NeutralPoint = null;
            PeriodOffset = 0;

            // If no extremum is found, NeutralPoint stays null and PeriodOffset stays 0.
            if (uto != null)
            {
                OCBRepAdaptor_CompCurve occurve = outerContour.CompCurve;
                double k = uto.Parameter();
                NeutralPoint = occurve.Value(k);

                NeutralPoint = NeutralPoint.Transformed(invTrsf);
                PeriodOffset = k;
            }
        }
    }
}
