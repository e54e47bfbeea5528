/*
 * Builds a circular material profile from the cross-section at the start of the first outer
 * section. Diameter is twice the outer radius and wall thickness is outer minus inner radius, so
 * radii 12 and 10 give 24 and 2.
 */
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public static class NonUniformProfileMaker
    {
        public static MaterialProfile2D Make(NonUniformProfileSurfaceCalculator calculator)
        {
            var os = calculator.NonUniformOuterShell;
            var ins = calculator.NonUniformInnerShell;

            double x = os.SurfaceSections.First().X1;

            var dOut = os.GetRadius(x);
            var dIn = ins.GetRadius(x);

            double wallthickness = dOut.Radius - dIn.Radius;

            var profile = MaterialDescription.CreateCircularProfile(2 * dOut.Radius, wallthickness, "", 0);

            return profile;
        }
    }
}
