/*
 * Checks profile cross-sections in two ways. The symmetry tests run ProfileSymmetryDetect.Detect
 * on an outer contour only, either from a generated profile or read from a DXF file. They then
 * check the center of mass, the symmetry point and axis flags, and the first, second and third
 * principal axes of inertia in that order. The profile tests check that circular, square and
 * rectangular profiles made by MaterialDescription are classified correctly, have an inner contour
 * and have the expected extents. The last two tests check that the CadMaterialBuilder square
 * profiles are non-null.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// Tests für die Materialbeschreibung
    /// </summary>
    [TestClass]
    public class MaterialProfileTest : CADTestBase
    {
        /// <summary>
        /// Test-Init Einmal ausführen
        /// </summary>
        /// <param name="testContext"></param>
        [ClassInitialize()]
        static public void MaterialProfileTestInit(TestContext testContext)
        {
            // Runs once before any test in this class and hands the test context to the base class
            // setup.
            InitTest(testContext);
        }

        #region Geometry
        ///<summary> Round Profile </summary>
        [TestMethod, TestCategory("Profiles")]
        public void ProfileSymmetryRound()
        {
            // Only the outer contour of a 100-diameter circle is analysed. The test expects a
            // center at the origin and a symmetry axis, but no symmetry point.
            SymmetryInfo symInfo = ProfileSymmetryDetect.Detect(MaterialDescription.CreateCircularProfile(100, 5, "test", 0).Profile.OuterContour);
            Assert.IsTrue(symInfo.CenterOfMass.EqualPoint(OCgp.Origin()), "Expect center at Origin");
            Assert.IsFalse(symInfo.HasSymmetryPoint, "Expect no SymmetryPoint");
            Assert.IsTrue(symInfo.HasSymmetryAxis, "Expect Symmetry Axis");
        }

        ///<summary> Rectangular Profile </summary>
        [TestMethod, TestCategory("Profiles")]
        public void ProfileSymmetryRectanguar()
        {
            SymmetryInfo symInfo = ProfileSymmetryDetect.Detect(MaterialDescription.CreateRectangularProfile(100, 50, 5, 10, "test").Profile.OuterContour);
            Assert.IsTrue(symInfo.CenterOfMass.EqualPoint(OCgp.Origin()), "Expect center at Origin");
            Assert.IsFalse(symInfo.HasSymmetryPoint, "Expect no SymmetryPoint");
            Assert.IsFalse(symInfo.HasSymmetryAxis, "Expect no Symmetry Axis");
            // For the 100 x 50 rectangle, the first principal axis is expected along z, normal to
            // the profile plane, then y, then x. Both symmetry flags are expected false for this
            // contour.
            Assert.IsTrue(symInfo.PrincipalProp.FirstAxisOfInertia().EqualVec(OCGP.Vec(0, 0, 1)), "Expect z axis");
            Assert.IsTrue(symInfo.PrincipalProp.SecondAxisOfInertia().EqualVec(OCGP.Vec(0, 1, 0)), "Expect y axis");
            Assert.IsTrue(symInfo.PrincipalProp.ThirdAxisOfInertia().EqualVec(OCGP.Vec(1, 0, 0)), "Expect x axis");
        }

        ///<summary> C-Channel upward Profile </summary>
        [TestMethod, TestCategory("Profiles")]
        public void ProfileSymmetry_Channel_Up()
        {
            // For this DXF channel profile the center of mass is off the origin. The second and
            // third principal axes are expected as x then y, the reverse of the rectangle case.
            SymmetryInfo symInfo = ProfileSymmetryDetect.Detect(OuterContourFromDxf("c_channel_up.dxf"));
            Assert.IsFalse(symInfo.CenterOfMass.EqualPoint(OCgp.Origin()), "Expect not center at Origin");
            Assert.IsFalse(symInfo.HasSymmetryPoint, "Expect no SymmetryPoint");
            Assert.IsFalse(symInfo.HasSymmetryAxis, "Expect no Symmetry Axis");
            Assert.IsTrue(symInfo.PrincipalProp.FirstAxisOfInertia().EqualVec(OCGP.Vec(0, 0, 1)), "Expect z axis");
            Assert.IsTrue(symInfo.PrincipalProp.SecondAxisOfInertia().EqualVec(OCGP.Vec(1, 0, 0)), "Expect x axis");
            Assert.IsTrue(symInfo.PrincipalProp.ThirdAxisOfInertia().EqualVec(OCGP.Vec(0, 1, 0)), "Expect y axis");
        }

        ///<summary> Angle Profile </summary>
        [TestMethod, TestCategory("Profiles")]
        public void ProfileSymmetryAngle()
        {
            // For the angle profile, only the z axis is fixed. The other two principal axes are
            // only required not to coincide with x and y.
            SymmetryInfo symInfo = ProfileSymmetryDetect.Detect(OuterContourFromDxf("angle_profile.dxf"));
            Assert.IsFalse(symInfo.CenterOfMass.EqualPoint(OCgp.Origin()), "Expect not center at Origin");
            Assert.IsFalse(symInfo.HasSymmetryPoint, "Expect no SymmetryPoint");
            Assert.IsFalse(symInfo.HasSymmetryAxis, "Expect no Symmetry Axis");
            Assert.IsTrue(symInfo.PrincipalProp.FirstAxisOfInertia().EqualVec(OCGP.Vec(0, 0, 1)), "Expect z axis");
            Assert.IsFalse(symInfo.PrincipalProp.SecondAxisOfInertia().EqualVec(OCGP.Vec(1, 0, 0)), "Expect NOT x axis");
            Assert.IsFalse(symInfo.PrincipalProp.ThirdAxisOfInertia().EqualVec(OCGP.Vec(0, 1, 0)), "Expect NOT y axis");
        }

        /// <summary>
        /// Reads wires from the named DXF file, builds a Profile2D from them and returns only the
        /// outer contour. Inner contours are dropped, which suits the symmetry tests that look at
        /// the outer contour alone.
        /// </summary>
        Contour2D OuterContourFromDxf(string filename)
        {
            var wire = SOLSAREL.Dxf.DxfImport.ReadWiresFromDxfFile(GetDxfFile(filename));
            return Profile2D.ProfileFromWires(wire).OuterContour;
        }

        #endregion

        #region profils

        /// <summary>
        /// Circular shape is recognized
        /// </summary>
        [TestMethod, TestCategory("Profiles")]
        public void CircularProfileTest()
        {
            MaterialProfile2D c1 = MaterialDescription.CreateCircularProfile(100, 10, "test", 0);
            Assert.IsTrue(c1.MaterialDescription.IsCicular, "IsCicular");
            Assert.IsTrue(c1.Profile.HasInnerContour, "HasInnerContour");
        }

        /// <summary>
        /// Square shape is recognized
        /// </summary>
        [TestMethod, TestCategory("Profiles")]
        public void SquareProfileTest()
        {
            MaterialProfile2D s1 = MaterialDescription.CreateRectangularProfile(100, 100, 3, 6, "test");
            Profile2D p = s1.Profile;
            Assert.IsTrue(s1.MaterialDescription.IsSquare);
            Assert.IsTrue(p.HasInnerContour);
            // The 100 x 100 profile is expected to be centered on the origin, giving extents of
            // ±50. These are exact == comparisons on doubles, so the bounds must come out exactly.
            Assert.IsTrue(p.Max.X() == 50);
            Assert.IsTrue(p.Min.X() == -50);
            Assert.IsTrue(p.Max.Y() == 50);
            Assert.IsTrue(p.Min.Y() == -50);
            // The corner radius is expected to equal the fourth argument, 6.
            Assert.IsTrue(s1.MaterialDescription.Radius == 6);
        }

        /// <summary>
        /// Rectangle shape is recognized
        /// </summary>
        [TestMethod, TestCategory("Profiles")]
        public void RectangularProfileTest()
        {
            MaterialProfile2D sr = MaterialDescription.CreateRectangularProfile(100, 50, 3, 6, "test");
            Profile2D p = sr.Profile;
            Assert.IsTrue(sr.MaterialDescription.IsRectangular);
            Assert.IsTrue(p.HasInnerContour);
            // For 100 x 50 the X extents are ±50 and the Y extents ±25. So the first size argument
            // runs along X and the second along Y.
            Assert.IsTrue(p.Max.X() == 50);
            Assert.IsTrue(p.Min.X() == -50);
            Assert.IsTrue(p.Max.Y() == 25);
            Assert.IsTrue(p.Min.Y() == -25);
        }

        /// <summary>
        /// Square shape is recognized
        /// </summary>
        [TestMethod, TestCategory("Profiles")]
        public void TestSmallSquareMaterialProfile()
        {
            // Only non-null is checked, not the shape's dimensions or classification.
            Assert.IsNotNull(CadMaterialBuilder.SmallSquareMaterialProfile());
        }


        /// <summary>
        /// Square profile CUT profile type test
        /// </summary>
        [TestMethod, TestCategory("Profiles")]
        public void TestLargeSquareMaterialProfile()
        {
            Assert.IsNotNull(CadMaterialBuilder.LargeSquareMaterialProfile());
        }

        #endregion profils
    }
}
