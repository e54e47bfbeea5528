/*
 * Imports STEP files into projects through ProjectFromStepFile and checks what was recognised:
 * tube and plate counts, straight-tube reconstruction, top-face areas of bent plates and the
 * number of wires formed from closed cutting edges. Class setup runs the base initialisation,
 * passes the test run directory to the directory helpers and fills StepFiles with the .stp and
 * .step files in StepFileFilesDir. Each test resolves its file through GetStepFilePathByName and
 * asserts fixed expected values.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Plates;

using GALRERIO.Cad.Tests; using GALRERIO.Cad.CCUtils;

using SOLSAREL.Model;
using SOLSAREL.ModelBase;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TestStepFiles : CADTestBase
    {
        /// <summary>
        /// Because the list is static, all tests in the class share it, and InitTests fills it
        /// once.
        /// </summary>
        static List<string> StepFiles = new List<string>();

        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            InitTest(testContext);

            // These calls come before the GetFiles calls that read StepFileFilesDir.
            GetDestDir(testContext.TestDir);

            GetTrunkDir(testContext.TestDir);

            // A new list replaces the old one, so a repeated initialisation does not keep file
            // names from an earlier run.
            StepFiles = new List<string>();
            StepFiles.AddRange(Directory.GetFiles(StepFileFilesDir, "*.stp"));
            StepFiles.AddRange(Directory.GetFiles(StepFileFilesDir, "*.step"));

        }

        [TestMethod]
        [TestCategory("Step")]
        public void TEST_000188_Buis_44_STEP()
        {
            var project = ProjectFromStepFile.MakeProject(GetStepFilePathByName("000188_Buis_44.STEP"));

            Assert.IsTrue(project.Tubes.Count == 1, "Expect 1 tube");

            // If the first tube is not a StraightTube, as yields null and the call throws a
            // NullReferenceException.
            Assert.IsTrue((project.Tubes[0] as StraightTube).ReconstructTube(), "ReconstructTube");
        }

        #region Basisplaat_zetbaar_stp
        [TestMethod]
        [TestCategory("Step")]
        public void Basisplaat_zetbaar_stp()
        {
            var project = ProjectFromStepFile.MakeProject(GetStepFilePathByName("Basisplaat_zetbaar.stp"));
            var plates = project.Plates.GetItemsOfType<BendedPlate>();

            Assert.IsTrue(plates.Count == 1, "Expect 1 plate");
            double area = FaceInfo.GetArea(plates[0].TopPlanerFace());
            // With a delta of 0.01, the area must lie between 624865.1483 and 624865.1683.
            Assert.AreEqual(624865.1583, area, 0.01, "area = 624865.1583");
        }
        #endregion


        #region id1554014_0_step
        [TestMethod]
        [TestCategory("Step")]
        public void id1554014_0_step()
        {
            var project = ProjectFromStepFile.MakeProject(GetStepFilePathByName("id1554014_0.step"));

            Assert.IsTrue(project.Plates.Count == 1, "Expect no plates");
        }
        #endregion id1554014_0_step


        #region coverplate_08_02_2016_stp
        [TestMethod]
        [TestCategory("Step")]
        public void coverplate_08_02_2016_stp()
        {
            var project = ProjectFromStepFile.MakeProject(GetStepFilePathByName("coverplate 08 02 2016.stp"));

            Assert.IsTrue(project.Plates.Count == 0, "Expect no plates");
            Assert.IsTrue(project.Tubes.Count == 0, "Expect no tubes");
        }
        #endregion coverplate_08_02_2016_stp

        #region test_40739_E_stp
        [TestMethod]
        [TestCategory("Step")]
        public void test_40739_E_stp()
        {
            var project = ProjectFromStepFile.MakeProject(GetStepFilePathByName("40739-E.stp"));

            Assert.IsTrue(project.Plates.Count > 0, "Expect 1 plate");

            // Only the first plate is checked, even though the assertion above allows more than
            // one.
            BendedPlate plate = project.Plates[0] as BendedPlate;

            Assert.IsTrue(plate != null, "Expect 1 bended plate");

            Assert.IsTrue(plate.TopPlanerFace() != null, "Expect planer face");

            var area = FaceInfo.GetArea(plate.TopPlanerFace());

            Assert.AreEqual(9690.37251, area, 0.01, "wrong area");

            // Closed cutting edges are joined into wires with a tolerance of 0.001, and five wires
            // are expected from this plate.
            var wires = OCUtils.ConnectEdgesToWires(plate.GetDxfExportItems().ClosedCuttings, 0.001, false);
            Assert.AreEqual<int>(5, wires.Count, "wrong xy wires");
        }

        #endregion test_40739_E_stp
    }
}
