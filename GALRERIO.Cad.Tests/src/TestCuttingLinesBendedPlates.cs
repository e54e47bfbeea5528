/*
 * Loads a bent-plate STEP shape from resources, unbends it and checks the cutting edges produced
 * for DXF export. MakeBendedPlate is the shared path: it asserts each stage in turn (one plate,
 * bended type, unbend OK, unfolded shell and outer planar face present), so callers can rely on
 * those results. The private helpers add a check of the edges detected on the unfolded shell
 * against an expected count.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.CoreLib.Plates;

using GALRERIO.Cad.Tests.Resources;

using SOLSAREL.Model;
using SOLSAREL.ModelBase;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TestCuttingLinesBendedPlates : CADTestBase
    {
        /// <summary>
        /// Runs once before any test in the class; MSTest requires it to be static and to take a
        /// TestContext.
        /// </summary>
        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            InitTest(testContext);
        }

        #region Example 3
        [TestMethod]
        [TestCategory("BendedPlates")]
        public void TestCuttingLines_Example3()
        {
            OCTopoDS_Shape shape = LoadShapeFromStepResource(BendedPlatesStepResource.Example3);
            var plate = MakeBendedPlate(shape);

            var dxfExportItems = plate.GetDxfExportItems();

            Assert.AreEqual(18, dxfExportItems.ClosedCuttings.Count, "Expect 18 closed cutting edegs");
            Assert.AreEqual(2, dxfExportItems.OpenCuttings.Count, "Expect 2 open cutting edegs");

            var openCuttings = dxfExportItems.OpenCuttings;

            // Indexing 0 and 1 is valid only because the count of 2 was asserted above. A delta of
            // 0.1 accepts lengths from 7.9 to 8.1.
            Assert.AreEqual(8, openCuttings[0].Length(), 0.1, "Edge length");
            Assert.AreEqual(8, openCuttings[1].Length(), 0.1, "Edge length");
        }
        #endregion

        private static List<OCTopoDS_Edge> TestCuttingLines(OCTopoDS_Shape shape, int expectedNrOfEdges)
        {
            var plate = MakeBendedPlate(shape);
            return TestCuttingLinesForPlate(expectedNrOfEdges, plate);
        }

        private static List<OCTopoDS_Edge> TestCuttingLinesForPlate(int expectedNrOfEdges, BendedPlate plate)
        {
            // Detection uses the unfolded shell together with the plate's outer planar face;
            // MakeBendedPlate has asserted that both are non-null.
            List<OCTopoDS_Edge> cuttingEdges = CuttingLinesForBendedPlate.Detect(plate.UnfoldResult.UnfoldedShellShape, plate.OuterPlanerFace);
            Assert.AreEqual(expectedNrOfEdges, cuttingEdges.Count, $"Expect cutting edges: {expectedNrOfEdges}");
            return cuttingEdges;
        }

        private static BendedPlate MakeBendedPlate(OCTopoDS_Shape shape)
        {
            var plates = new FeatureCandidates(shape).CollectPlates();

            Assert.IsTrue(plates.Count == 1, "Expect 1 plate");
            // The as cast gives null for any other plate type, and the next assertion turns that
            // into a clear failure rather than a later null reference.
            var bendedPlate = plates[0] as BendedPlate;
            Assert.IsTrue(bendedPlate != null, "Expect bended plate");

            // The assertions that follow read UnfoldResult only after this call, and any result
            // other than OK stops the test here.
            var unbendResult = bendedPlate.UnbendPlate(false);
            Assert.AreEqual(UnbendResultType.OK, unbendResult, "UnbendResultType.OK");

            Assert.IsTrue(bendedPlate.UnfoldResult.UnfoldedShellShape != null, "Expect UnfoldResult.UnfoldedShellShape");

            Assert.IsTrue(bendedPlate.OuterPlanerFace != null, "plate.OuterPlanerFace");
            return bendedPlate;
        }
    }
}
