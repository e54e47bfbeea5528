/*
 * Tests for TubeVerifier and ProjectVerifier. Each test builds a tube or project and runs either
 * the boolean IsValid method or the Verify method that appends findings to a ModelVerifyResults.
 * It then asserts on the number of findings and on the error type and kind of the first one. New
 * verifiers are created before every test, and the base class CADTestBase supplies helpers such as
 * XPnt and CreateStraightCircularTube.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    using GALRERIO.Cad.CoreLib;
    
    using GALRERIO.Cad.CCUtils;

    using BELTETRA.OCDotNet;

    [TestClass]
    public class ModelVerifier_Tests : CADTestBase
    {
        TubeVerifier _tubeVerifier;
        ProjectVerifier _projectVerifier;

        /// <summary>
        /// Runs before each test method, so no verifier state carries over from one test to the
        /// next.
        /// </summary>
        [TestInitialize]
        public void MyTestInitialize()
        {
            _tubeVerifier = new TubeVerifier();
            _projectVerifier = new ProjectVerifier();
        }

        [TestMethod, TestCategory("Project")]
        public void TestCreate()
        {
            Assert.AreNotEqual(null, _tubeVerifier);
            Assert.AreNotEqual(null, _projectVerifier);
        }

        
        [TestMethod, TestCategory("Project")]
        public void TestNullProjectInValid()
        {
            // A null project must be reported invalid instead of throwing.
            Assert.AreEqual(false, _projectVerifier.IsValidProject(null));
        }

        [TestMethod, TestCategory("Project")]
        public void TestEmptyProjectInValid()
        {
            // A newly created project with no content counts as invalid.
            Assert.AreEqual(false, _projectVerifier.IsValidProject(Projects.NewProject()));
        }

        [TestMethod, TestCategory("Project")]
        public void TestTubeIsNull()
        {
            Assert.AreEqual(false, _tubeVerifier.IsValidTube(null));
        }

        [TestMethod, TestCategory("Project")]
        public void TestTubeLengthCloseToZero()
        {
            // 0.004 sits just below the TubeLenMin of 0.005 set below, while the two points still
            // differ, so only the length rule can make the tube invalid.
            var dlength = 0.004;

            OCgp_Pnt p01 = OCgp.Origin();
            OCgp_Pnt p02 = p01.Translated(new OCgp_Vec(dlength, 0, 0));

            MaterialProfile2D material = CadMaterialBuilder.CircularMaterialProfile(100, 5);
            material.MaterialDescription.TubeLenMin = 0.005;

            // Guards the premise: if the points compared equal, the test would be about a
            // degenerate tube instead of a short one.
            Assert.IsFalse(OCUtils.EqualPoint(p01, p02));

            var tube = CadModelBuilder.CreateStraightTube(p01, p02, material);

            bool ret = _tubeVerifier.IsValidTube(tube);

            Assert.AreEqual(false, ret);
        }

        [TestMethod, TestCategory("Project")]
        public void TestTubeLengthHundred()
        {
            var length = 100.0;
            // A 100-long circular tube is expected to produce exactly one finding, Critical with
            // kind Maximum.
            var tube = CreateStraightCircularTube(OCgp.Origin(), XPnt(length));
        
            var results = new ModelVerifyResults();
            _tubeVerifier.VerifyTube(tube, results);
            Assert.AreEqual(1, results.Count);
            var verifyResult = results.GetItem(0);
            Assert.AreEqual(ModelErrorType.Critical, verifyResult.ErrorType);
            Assert.AreEqual(ModelErrorKind.Maximum, verifyResult.ErrorKind);
        }

        [TestMethod, TestCategory("Project")]
        public void TestTubeLenght()
        {
            var material = CadMaterialBuilder.CircularMaterialProfile(100, 5);

            // One unit under the material's own minimum length, so the minimum-length check must
            // fire.
            var length = material.MaterialDescription.TubeLenMin - 1;
            var tube = new StraightTube(OCgp.DZ(), material, OCgp.Origin(), XPnt(length));
            var results = new ModelVerifyResults();

            _tubeVerifier.VerifyTube(tube, results);
            // Three findings are expected, and the first must be the Critical Minimum one, so the
            // order in which the verifier appends results matters here.
            Assert.AreEqual(3, results.Count);
            var verifyResult = results.GetItem(0);
            Assert.AreEqual(ModelErrorType.Critical, verifyResult.ErrorType);
            Assert.AreEqual(ModelErrorKind.Minimum, verifyResult.ErrorKind);
        }

        [TestMethod, TestCategory("Project")]
        public void TestTubeMaterialAvailable()
        {
            var material = CadMaterialBuilder.CircularMaterialProfile(100, 5);
            // The length is one unit above the minimum, so the length rule does not apply; the
            // test expects a single Critical finding with kind Maximum for the unavailable
            // material.
            material.MaterialDescription.Available = false;
            var length = material.MaterialDescription.TubeLenMin + 1;

            OCgp_Pnt p01 = OCgp.Origin();
            OCgp_Pnt p02 = p01 .Translated(new OCgp_Vec(length, 0, 0));

            var tube = new StraightTube(OCgp.DZ(), material, p01, p02);
            var results = new ModelVerifyResults();
            _tubeVerifier.VerifyTube(tube, results);
            Assert.AreEqual(1, results.Count);
            var verifyResult = results.GetItem(0);
            Assert.AreEqual(ModelErrorType.Critical, verifyResult.ErrorType);
            Assert.AreEqual(ModelErrorKind.Maximum, verifyResult.ErrorKind);
        }

        [TestMethod, TestCategory("Project")]
        public void TestTubePanic()
        {
            // A tube built from a single string; verifying it must leave the results empty without
            // throwing.
            var tube = new StraightTube("INVALID_TUBE");
            var results = new ModelVerifyResults();
            _tubeVerifier.VerifyTube(tube, results);
            Assert.AreEqual(0, results.Count);
        }
      
        [TestMethod, TestCategory("Project")]
        public void TestTwoProjects()
        {

            // Two empty projects verified together are expected to yield exactly two findings.
            var projects = new[] { new Project(), new Project() };

            var results = new ModelVerifyResults();
            _projectVerifier.VerifyProjects(projects, results);
            Assert.AreEqual(2, results.Count);
        }

        [TestMethod, TestCategory("Project")]
        public void TestCreateEmptyProject()
        {
            Assert.IsNotNull(new Project());
        }

    }

}
