/*
 * Checks that tube detection recovers a solid's cross-section. Each test builds or loads a solid,
 * wraps it in a FeatureCandidate and calls Calculate. It then compares the resulting TubeProfile
 * with known dimensions. Three tests make the solid with CadModelBuilder.CreateStraightTube, from
 * a generated circular or rectangular MaterialProfile2D between XPnt(0) and XPnt(1000), and
 * compare against that profile's MaterialDescription. The other two load stored shapes from test
 * resources and compare against fixed numbers. Calculate has to run before CalcStatus or
 * TubeProfile is read.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GALRERIO.Cad.Tests.Resources;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// Tests for the Import capabilities
    /// </summary>
    [TestClass]
    public class ImportTest : CADTestBase
    {
        /// <summary>
        /// Zu Beginn einmal ausführen
        /// </summary>
        /// <param name="testContext"></param>
        [ClassInitialize()]
        static public void InitTests(TestContext testContext)
        {
            // Runs once before any test in this class and hands the test context to the base class
            // setup.
            InitTest(testContext);
        }

        #region tubes

        /// <summary>
        /// Tube detection for a circular candidate.
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestImportCircularCandidate()
        {
            // The expected diameter and wall thickness are read back from this profile's
            // MaterialDescription, so changing these arguments changes the expectations with them.
            MaterialProfile2D materialProfile = MaterialDescription.CreateCircularProfile(100, 10, "test", 0);

            StraightTube tube = CadModelBuilder.CreateStraightTube(XPnt(0), XPnt(1000), materialProfile);

            // import of the tube as a candidate
            FeatureMaker featureMaker = new FeatureMaker(null);
            // The candidate takes the largest solid of the tube's most complete shape. The
            // FeatureMaker is used here only for its Candidates list.
            featureMaker.Candidates.Add(new FeatureCandidate(OCUtils.GetLargestSolid(tube.MostCompleteShape), true));
            Assert.IsTrue(featureMaker.Candidates.Count == 1);
            FeatureCandidate candidate = featureMaker.Candidates[0];
            // The status is asserted first, so a failed calculation shows up as a wrong CalcStatus
            // before any TubeProfile property is dereferenced.
            candidate.Calculate();
            Assert.AreEqual(candidate.CalcStatus, TubeCandidateStatus.Calculated, "TubeCandidateStatus");
            Assert.IsTrue(candidate.TubeProfile.IsDetermined, "IsDetermined");
            Assert.IsTrue(candidate.TubeProfile.IsCircular, "IsCircular");
            // The 0.001 tolerance absorbs floating-point differences between the measured geometry
            // and the nominal description values.
            Assert.AreEqual(candidate.TubeProfile.Diameter, materialProfile.MaterialDescription.Diameter, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Wallthickness, materialProfile.MaterialDescription.Thickness, 0.001);
        }

        /// <summary>
        /// Tube detection for a circular candidate.
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestCircularCandidate_129x2_FromShape()
        {
            // There is no MaterialDescription for a loaded resource shape, so the expected 129
            // diameter and 2 wall thickness are written out directly.
            FeatureCandidate candidate = new FeatureCandidate(LoadSolidShapeFromResource(Shapes.round_tube_129x2), true);
            candidate.Calculate();
            Assert.AreEqual(candidate.CalcStatus, TubeCandidateStatus.Calculated, "TubeCandidateStatus");
            Assert.IsTrue(candidate.IsTube, "IsTube");
            // This checks that TubeProfile exists before its properties are read below.
            Assert.IsNotNull(candidate.TubeProfile, "candidate.ProfileInformation");
            Assert.IsTrue(candidate.TubeProfile.IsDetermined, "IsDetermined");
            Assert.IsTrue(candidate.TubeProfile.IsCircular, "IsCircular");
            Assert.AreEqual(129, candidate.TubeProfile.Diameter, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Wallthickness, 2, 0.001);
        }

        /// <summary>
        /// Tube detection for a circular candidate.
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestCircularCandidateFromShape()
        {
            FeatureCandidate candidate = new FeatureCandidate(LoadSolidShapeFromResource(Shapes.D33x2), true);
            candidate.Calculate();
            Assert.AreEqual(candidate.CalcStatus, TubeCandidateStatus.Calculated, "TubeCandidateStatus");
            Assert.IsNotNull(candidate.TubeProfile, "candidate.ProfileInformation");
            Assert.IsTrue(candidate.TubeProfile.IsDetermined, "IsDetermined");
            Assert.IsTrue(candidate.TubeProfile.IsCircular, "IsCircular");
            // This is a fixed expectation for the D33x2 resource shape: 33.7 diameter and 2.0 wall
            // thickness, within 0.001.
            Assert.AreEqual(candidate.TubeProfile.Diameter, 33.7, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Wallthickness, 2.0, 0.001);
        }

        /// <summary>
        /// Tube detection for a rectangle candidate.
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestImportRectCandidate()
        {
            // Width is later compared with SizeX, Height with SizeY, Wallthickness with Thickness
            // and CornerRadius with Radius. The first two arguments differ (200 vs 100), so the
            // test expects IsRectangular.
            MaterialProfile2D materialProfile = MaterialDescription.CreateRectangularProfile(200, 100, 4, 8, "test");

            StraightTube tube = CadModelBuilder.CreateStraightTube(XPnt(0), XPnt(1000), materialProfile);

            // import of the tube as a candidate
            FeatureMaker featureMaker = new FeatureMaker(null);
            featureMaker.Candidates.Add(new FeatureCandidate(OCUtils.GetLargestSolid(tube.MostCompleteShape), true));
            Assert.IsTrue(featureMaker.Candidates.Count == 1);
            FeatureCandidate candidate = featureMaker.Candidates[0];
            candidate.Calculate();
            Assert.AreEqual(candidate.CalcStatus, TubeCandidateStatus.Calculated, "TubeCandidateStatus");
            Assert.IsTrue(candidate.TubeProfile.IsDetermined, "IsDetermined");
            Assert.IsTrue(candidate.TubeProfile.IsRectangular, "IsRectangular");
            Assert.AreEqual(candidate.TubeProfile.Width, materialProfile.MaterialDescription.SizeX, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Height, materialProfile.MaterialDescription.SizeY, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Wallthickness, materialProfile.MaterialDescription.Thickness, 0.001);
            Assert.AreEqual(candidate.TubeProfile.CornerRadius, materialProfile.MaterialDescription.Radius, 0.001);
        }

        /// <summary>
        /// Tube detection for a square candidate.
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestImportSquareCandidate()
        {
            // The first two arguments are equal (200 and 200), so this test expects IsSquare
            // instead of IsRectangular.
            MaterialProfile2D materialProfile = MaterialDescription.CreateRectangularProfile(200, 200, 4, 8, "test");

            StraightTube tube = CadModelBuilder.CreateStraightTube(XPnt(0), XPnt(1000), materialProfile);

            // import of the tube as a candidate
            FeatureMaker featureMaker = new FeatureMaker();
            // Unlike the other tests, this one uses the parameterless FeatureMaker, converts the
            // largest solid with OCTopoDS.Solid, and does not assert the candidate count.
            featureMaker.Candidates.Add(new FeatureCandidate(OCTopoDS.Solid(OCUtils.GetLargestSolid(tube.MostCompleteShape)), true));
            FeatureCandidate candidate = featureMaker.Candidates[0];
            candidate.Calculate();
            Assert.AreEqual(candidate.CalcStatus, TubeCandidateStatus.Calculated, "TubeCandidateStatus");
            Assert.IsTrue(candidate.TubeProfile.IsDetermined, "IsDetermined");
            Assert.IsTrue(candidate.TubeProfile.IsSquare, "IsSquare");
            Assert.AreEqual(candidate.TubeProfile.Width, materialProfile.MaterialDescription.SizeX, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Height, materialProfile.MaterialDescription.SizeY, 0.001);
            Assert.AreEqual(candidate.TubeProfile.Wallthickness, materialProfile.MaterialDescription.Thickness, 0.001);
            Assert.AreEqual(candidate.TubeProfile.CornerRadius, materialProfile.MaterialDescription.Radius, 0.001);
        }
        #endregion
    }
}
