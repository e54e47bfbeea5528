/*
 * Pairs a built Profile2D with the MaterialDescription it came from. It also holds the static
 * builders for round, rectangular and channel cross sections. Each builder adds an outer contour,
 * adds a hole when the wall fits, and fills in the ProfileInfo. Serialization writes the material
 * and then the profile to the same stream, and loading reads them back in that order.
 */
using System.IO;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// A tube profile together with the material it is made of.
    /// </summary>
    public class MaterialProfile2D
    {
        public Profile2D Profile { get; set; }
        /// <summary>
        /// This may be null, for example after the parameterless constructor.
        /// </summary>
        public MaterialDescription MaterialDescription { get; set; }

        /// <summary>
        /// An empty profile without a material description.
        /// </summary>
        public MaterialProfile2D() : this(new Profile2D(), null)
        {
        }

        public MaterialProfile2D(Profile2D profile, MaterialDescription materialDescription)
        {
            Profile = profile;
            MaterialDescription = materialDescription;
        }

        /// <summary>
        /// Writes the material (a new, undefined one when there is none) followed by the profile.
        /// </summary>
        public void StoreToStream(Stream stream)
        {
            (MaterialDescription ?? new MaterialDescription()).StoreToStream(new BinaryWriter(stream));
            // The profile follows the material on the same stream, and the profile must not be
            // null. LoadFromStream depends on this order.
            Profile.StoreToStream(stream);
        }

        public void LoadFromStream(Stream stream)
        {
            // A description stored while null comes back as a new default one, not as null.
            MaterialDescription = new MaterialDescription();
            MaterialDescription.LoadFromStream(new BinaryReader(stream));
            Profile = new Profile2D();
            Profile.LoadFromStream(stream);
        }

        public static Profile2D CreateCircularProfle(double diameter, double thickness)
        {
            double r = 0.5 * diameter;
            Profile2D p = new Profile2D();
            Contour2D outer = Contour2D.CreateCircularContour(r);
            p.AddOuterContour(outer);
            // The hole is added only when the wall is thinner than the radius. For example, a
            // diameter of 40 with a thickness of 25 is not below the radius of 20, so the result
            // is a solid disc.
            if (thickness > 0 && thickness < r)
            {
                p.AddInnerContour(outer, Contour2D.CreateCircularContour(r - thickness));
            }
            p.ProfileInfo.ProfileType = ProfileType.Round;
            p.ProfileInfo.Diameter = diameter;
            p.ProfileInfo.Thickness = thickness;
            return p;
        }

        public static Profile2D CreateRectangularProfile(double width, double height, double thickness, double outerRadius, double innerRadius)
        {
            Profile2D p = new Profile2D();
            Contour2D outer = Contour2D.CreateRectangularContour(width, height, outerRadius);
            p.AddOuterContour(outer);
            // Both inner sides must stay positive. For example, width 40, height 20 and thickness
            // 10 give 2 * 10, which is not below 20, so there is no hole.
            if (thickness > 0 && 2 * thickness < width && 2 * thickness < height)
            {
                p.AddInnerContour(outer, Contour2D.CreateRectangularContour(width - 2 * thickness, height - 2 * thickness, innerRadius));
            }
            ProfileInfo info = p.ProfileInfo;
            // The type is always Rectangular here, even for square sizes.
            info.ProfileType = ProfileType.Rectangular;
            info.SizeX = width;
            info.SizeY = height;
            info.Thickness = thickness;
            info.Radius = outerRadius;
            info.InnerRadius = innerRadius;
            return p;
        }

        /// <summary>
        /// An open U section: web along X over the profile height, flanges along Y.
        /// </summary>
        public static Profile2D CreateChannelProfile(string name, double profileHeight, double webThickness, double flangeWidth, double flangeThickness)
        {
            Profile2D p = new Profile2D() { Description = name };
            // A channel has only an outer contour and no hole.
            p.AddOuterContour(Contour2D.CreateChannelContour(profileHeight, webThickness, flangeWidth, flangeThickness));
            ProfileInfo info = p.ProfileInfo;
            info.ProfileType = ProfileType.Channel;
            info.SizeX = profileHeight;
            info.SizeY = flangeWidth;
            info.Thickness = webThickness;
            info.FlangeThickness = flangeThickness;
            return p;
        }
    }
}
