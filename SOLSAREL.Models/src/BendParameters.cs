/*
 * Holds one bend's location, distance, order and tilt angle. HasTiltAngle treats a tilt that
 * IsZero as no tilt, and Clone copies all four fields into a new instance.
 */
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models
{ 
    public class BendParameters
    {
        public BendLocation BendLocation;
        public double TiltAngle;
        public double BendDistance;
        public int BendOrder;

        public bool HasTiltAngle()
        {
            return !TiltAngle.IsZero();
        }

        public BendParameters Clone()
        {
            return new BendParameters()
            {
                BendDistance = BendDistance,
                BendLocation = BendLocation,
                TiltAngle = TiltAngle,
                BendOrder = BendOrder
            };
        }
    }
}
