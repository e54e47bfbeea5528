/*
 * Immutable pair of a transformation and the bounds measured for a shape, which
 * WiresOnTubeCalculator.GetTransformation returns together.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    public class ShapeBoundsInfo
    {
        public ShapeBoundsInfo(OCgp_Trsf transformation, BoundsXYZ bounds)
        {
            Transformation = transformation;
            Bounds = bounds;
        }

        public OCgp_Trsf Transformation { get; }
        public BoundsXYZ Bounds { get; }
    }
}
