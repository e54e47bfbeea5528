/*
 * Computes points on an arc through three points with a given radius, using one of two solvers.
 * The constructor with a direction flag uses TangentParameters and the other uses CalculateArc.
 * Whichever solver succeeds supplies Angle and sets IsDone. GetPoint forwards to the stored solver
 * and returns null when neither constructor succeeded.
 */
using GALRERIO.Cad.CoreLib;


using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public class ArcCalculate
    {
        private TangentParameters tangent;
        private ArcInfo arcData;

        public double Angle { get; }
        public bool IsDone { get; }

        public ArcCalculate(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3, double radius, bool clockWise)
        {
            var tangent = new TangentParameters(p1, p2, p3, radius, clockWise);
            if (tangent.IsDone)
            {
                this.tangent = tangent;
                this.Angle = tangent.Angle;
                this.IsDone = true;
            }
        }

        public ArcCalculate(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3, double radius)
        {
            arcData = CalculateArc.Calculate(p1, p2, p3, radius);
            if (arcData != null)
            {
                this.Angle = arcData.Angle;
                this.IsDone = true;
            }
        }

        public OCgp_Pnt GetPoint(double angle)
        {
            if (tangent != null)
            {
                return tangent.GetPoint(angle);
            }
            else if (arcData != null)
            {
                return arcData.GetPoint(angle);
            }

            return null;
        }
    }
}
