/*
 * Static factory helpers that build straight tubes between two points from a chosen cross-section
 * material profile and add preset tube layouts to a Project. Each creation overload fills in
 * defaults and narrows down to the four-argument CreateStraightTube, which passes the profile and
 * material description from the MaterialProfile2D into a new StraightTube. The Add methods only
 * create tubes and hand each one to project.AddTube in turn.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class CadModelBuilder
    {
        /// <summary>
        /// Chains to the length overload with a length of 1000.
        /// </summary>
        public static StraightTube CreateStraightCircularTube()
        {
            return CreateStraightCircularTube(1000);
        }

        public static StraightTube CreateStraightCircularTube(double length)
        {
            // The tube runs from OCGP.Pnt() to OCGP.Pnt(length, 0), so length 1000 gives a tube
            // whose second point has first coordinate 1000.
            return CreateStraightCircularTube(OCGP.Pnt(), OCGP.Pnt(length, 0));
        }

        public static StraightTube CreateStraightCircularTube(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            // Fixed circular section: diameter 100 and wall thickness 5, handed to
            // CadMaterialBuilder.CircularMaterialProfile.
            double diametre = 100;
            double wallThickness = 5;
            MaterialProfile2D material = CadMaterialBuilder.CircularMaterialProfile(diametre, wallThickness);
            return CreateStraightTube(p1, p2, material);
        }

        public static StraightTube CreateSmallSquareStraightTube(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return CreateStraightTube(p1, p2, CadMaterialBuilder.SmallSquareMaterialProfile());
        }
        public static StraightTube CreateLargeSquareStraightTube(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return CreateStraightTube(p1, p2, CadMaterialBuilder.LargeSquareMaterialProfile());
        }
        public static StraightTube CreateStraightSquareTube(OCgp_Pnt p1, OCgp_Pnt p2, double size, double thickness, double cornerRadius)
        {
            MaterialProfile2D material = CadMaterialBuilder.SquareMaterialProfile(size, thickness, cornerRadius);
            return CreateStraightTube(p1, p2, material);
        }

        public static StraightTube CreateStraightTube(OCgp_Pnt p1, OCgp_Pnt p2, MaterialProfile2D material)
        {
            // The up direction is not supplied by the caller; OCUtils.GetNormal derives it from
            // the two end points.
            return CreateStraightTube(OCUtils.GetNormal(p1, p2), p1, p2, material); ;
        }

        public static StraightTube CreateStraightTube(OCgp_Dir up, OCgp_Pnt p1, OCgp_Pnt p2, MaterialProfile2D material)
        {
            return new StraightTube(up, material.Profile, material.MaterialDescription, p1, p2);
        }

        /// <summary>
        /// Adds four small-square tubes joined end to end, p1 to p2 to p4 to p3 and back to p1, so
        /// each corner is shared by two tubes.
        /// </summary>
        public static void AddFrameTubes(Project project, double tubeLength)
        {
            OCgp_Pnt p1 = OCGP.Pnt(0, 0);
            OCgp_Pnt p2 = OCGP.Pnt(tubeLength, 0);
            OCgp_Pnt p3 = OCGP.Pnt(0, tubeLength);
            OCgp_Pnt p4 = OCGP.Pnt(tubeLength, tubeLength);
            project.AddTube(CreateSmallSquareStraightTube(p1, p2));
            project.AddTube(CreateSmallSquareStraightTube(p2, p4));
            project.AddTube(CreateSmallSquareStraightTube(p4, p3));
            project.AddTube(CreateSmallSquareStraightTube(p3, p1));
        }
        /// <summary>
        /// Two large-square tubes start at a shared point p1, and a small-square tube joins their
        /// midpoints, using 800 / 2d = 400.0.
        /// </summary>
        public static void AddHookTubes(Project project)
        {
            int tubeLength = 800;

            OCgp_Pnt p1 = OCGP.Pnt();
            OCgp_Pnt p2 = OCGP.XPnt(tubeLength);
            OCgp_Pnt p3 = OCGP.YPnt(tubeLength);

            project.AddTube(CreateLargeSquareStraightTube(p1, p2));
            project.AddTube(CreateLargeSquareStraightTube(p1, p3));

            project.AddTube(CreateSmallSquareStraightTube(OCGP.XPnt(tubeLength / 2d), OCGP.YPnt(tubeLength / 2d)));
        }
        public static void AddTTubes(Project project)
        {
            int tubeLength = 800;

            OCgp_Pnt p1 = OCGP.Pnt();
            OCgp_Pnt p2 = OCGP.Pnt(0, tubeLength);
            // Integer division: 800 / 2 gives 400 and -800 / 2 gives -400, so the first large tube
            // spans 800 with p1 placed between p3 and p4.
            OCgp_Pnt p3 = OCGP.XPnt(tubeLength / 2);
            OCgp_Pnt p4 = OCGP.XPnt(-tubeLength / 2);

            project.AddTube(CreateLargeSquareStraightTube(p3, p4));
            project.AddTube(CreateLargeSquareStraightTube(p1, p2));
        }
    }
}
