/*
 * Static helpers that build MaterialDescription objects for round and square tubes and turn them
 * into MaterialProfile2D through MaterialDescription.CreateProfileFromMaterialDescription, with
 * two fixed square presets.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class CadMaterialBuilder
    {
        /// <summary>
        /// Build a new Profile.
        /// </summary>
        public static MaterialProfile2D ProfileFromMaterial(MaterialDescription description)
        {
            return MaterialDescription.CreateProfileFromMaterialDescription(description);
        }


        public static MaterialProfile2D CircularMaterialProfile(double diameter, double thickness)
        {
            return ProfileFromMaterial(CircularMaterialDescription(diameter, thickness));
        }

        public static MaterialProfile2D SquareMaterialProfile(double size, double thickness, double cornerRadius)
        {
            return ProfileFromMaterial(SquareMaterialDescription(size, thickness, cornerRadius));

        }

        /// <summary>
        /// Preset with a size of 20, a wall of 2 and a corner radius of 4, which gives an inner
        /// radius of 2.
        /// </summary>
        public static MaterialProfile2D SmallSquareMaterialProfile()
        {
            double size = 20d;
            double thickness = 2d;
            double cr = 4d;
            return ProfileFromMaterial(SquareMaterialDescription(size, thickness, cr));
        }

        /// <summary>
        /// Preset with a size of 40, a wall of 4 and a corner radius of 8, which gives an inner
        /// radius of 4.
        /// </summary>
        public static MaterialProfile2D LargeSquareMaterialProfile()
        {
            double size = 40d;
            double thickness = 4d;
            double cr = 8d;
            return ProfileFromMaterial(SquareMaterialDescription(size, thickness, cr));
        }

        public static MaterialDescription CircularMaterialDescription(double diameter,double thickness)
        {
            // Only round descriptions set the 10 to 10000 length range and Available here; square
            // ones keep whatever defaults MaterialDescription has.
            return new MaterialDescription()
            {
                ProfileInfo = { ProfileType = ProfileType.Round },
                TubeLenMax = 10000d,
                TubeLenMin = 10d,
                Available = true,
                Diameter = diameter,
                Thickness = thickness,
                IsUserDefined = false
            };
        }

        /// <summary>
        /// The inner radius is the corner radius minus the thickness, so 4 and 2 give 2; a
        /// thickness larger than the corner radius gives a negative value, which is passed on
        /// unchanged.
        /// </summary>
        public static MaterialDescription SquareMaterialDescription(double size, double thickness, double cornerRadius)
        {
            return new MaterialDescription()
            {
                ProfileInfo = { ProfileType = ProfileType.Square },
                SizeX = size,
                SizeY = size,
                Thickness = thickness,
                Radius = cornerRadius,
                InnerRadius = cornerRadius - thickness,
                IsUserDefined = false,

            };
        }


    }
}
