/*
 * Places a ref point on a bend arc built by either the tangent method or the arc method, then
 * writes its position back in both absolute and relative form.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public static class RefPointOnBendCalc
    {
        public static void SetRefPointTangentMethod(FEXYZPoint refPoint, OCgp_Pnt pnt0, OCgp_Pnt pnt1, OCgp_Pnt pnt2, double radius, bool clockWise)
        {
            var arcCalc = new ArcCalculate(pnt0, pnt1, pnt2, radius, clockWise);
            SetRefPoint(refPoint, arcCalc);
           
        }
       

        public static void SetRefPointArcMethod(FEXYZPoint refPoint, OCgp_Pnt pnt0, OCgp_Pnt pnt1, OCgp_Pnt pnt2, double radius)
        {
            var arcCalc = new ArcCalculate(pnt0, pnt1, pnt2, radius);
            SetRefPoint(refPoint, arcCalc);
            
        }

        private static void SetRefPoint(FEXYZPoint refPoint, ArcCalculate arcCalc)
        {
            // If the arc could not be computed, the ref point is left unchanged.
            if (!arcCalc.IsDone)
            {
                return;
            }
            double pos = 0;
            double angle = arcCalc.Angle;
            if (refPoint.RefPointData.IsRelative)
            {
                pos = refPoint.RefPointData.RelativeValue * angle;
            }
            else
            {
                pos = refPoint.RefPointData.AbsoluteValue;
            }

            OCgp_Pnt p = null;

            // FromEnd measures pos back from the arc end. Relative 0.25 on an angle of 2 gives pos
            // 0.5 and GetPoint(1.5).
            if (refPoint.RefPointData.FromEnd)
            {
                p = arcCalc.GetPoint(angle - pos);
            }
            else
            {
                p = arcCalc.GetPoint(pos);
            }
            refPoint.SetPoint(p, null);
            // Stores pos as measured from the chosen start, so the absolute and relative values
            // stay in step for the next call.
            refPoint.RefPointData.AbsoluteValue = pos;
            refPoint.RefPointData.RelativeValue = pos / angle;

        }
    }


}
