/*
 * Tests that load bent and flat plate models from embedded resources, classify them as plates,
 * tubes or unknown solids, and check unbending, flipping and DXF export outlines. Most tests
 * follow one path: a shape is loaded, wrapped in FeatureCandidate or FeatureCandidates, turned
 * into plates by FeatureMake or CollectPlates, and then unbent with UnbendPlate(false) before
 * results or ItemCheckResult errors are read. Other tests run ShellsDetect directly to check hole
 * and bulb classification. All tests rely on the class-level initialisation done once through
 * CADTestBase.InitTest before any test runs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.Tests.Resources;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class UnbendPlateTests : CADTestBase
    {
        /// <summary>
        /// Runs once before any test in this class and forwards the test context to
        /// CADTestBase.InitTest; the static "new" hides the base member of the same name so MSTest
        /// finds this method as the class initializer.
        /// </summary>
        [ClassInitialize]
        public static new void InitTests(TestContext testContext)
        {
            CADTestBase.InitTest(testContext);
        }

        /// <summary>
        /// Checks that flipping a bent plate moves the reference corner of its PlateDimension. The
        /// corner frame is printed before and after Flip so a failure can be read from the test
        /// output.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestUnbendPlateFlip()
        {
            FeatureCandidate bended = new FeatureCandidate(CADTestBase.LoadShapeFromStepResource(Shapes.asymmetric_step).Solids().First(), true);
            var bendedPlate = FeatureMake.MakeBendedPlate(bended);
            // The corner location is taken before Flip, so the later comparison is between the old
            // and the new location.
            var orgXYZ = bendedPlate.PlateDimension.Corner.Location();
            WriteXYZ("location", bendedPlate.PlateDimension.Corner.Location().XYZ());
            WriteXYZ("XDirection", bendedPlate.PlateDimension.Corner.XDirection().XYZ());
            WriteXYZ("YDirection", bendedPlate.PlateDimension.Corner.YDirection().XYZ());
            WriteXYZ("Direction", bendedPlate.PlateDimension.Corner.Direction().XYZ());
            TestContext.WriteLine("");

            bendedPlate.Flip();

            var flippedXYZ = bendedPlate.PlateDimension.Corner.Location();
            WriteXYZ("location", bendedPlate.PlateDimension.Corner.Location().XYZ());
            WriteXYZ("XDirection", bendedPlate.PlateDimension.Corner.XDirection().XYZ());
            WriteXYZ("YDirection", bendedPlate.PlateDimension.Corner.YDirection().XYZ());
            WriteXYZ("Direction", bendedPlate.PlateDimension.Corner.Direction().XYZ());

            // Fails only if the flipped location lies within 0.01 of the original one, so any real
            // move of the corner passes.
            Assert.IsFalse(orgXYZ.IsEqual(flippedXYZ, 0.01));
        }

        /// <summary>
        /// Prints a point or direction with each coordinate rounded to two decimals, e.g. X =
        /// 12.3456 prints as 12.35; the rounding affects only the output, not the values compared
        /// in the tests.
        /// </summary>
        public static void WriteXYZ(string name, BELTETRA.OCDotNet.OCgp_XYZ xyz)
        {
            TestContext.WriteLine("{0} = {1} ; {2} ; {3}", name, Math.Round(xyz.X(), 2), Math.Round(xyz.Y(), 2), Math.Round(xyz.Z(), 2));
        }

        /// <summary>
        /// Unbends the reference bent plate and checks that the flat shape, its top planar face and
        /// the DXF cutting outline all exist.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestPlateUnbend()
        {
            FeatureCandidate bendedPlateDefinition = new FeatureCandidate(CADTestBase.LoadShapeFromResource(Shapes.BendedPlate).Solids().First(), true);

            var bendedPlate = FeatureMake.MakeBendedPlate(bendedPlateDefinition);
            // A plate material is set before unbending; the arguments are test values.
            bendedPlate.PlateMaterial = new PlateMaterial("id.xx", true);

            // The stopwatch brackets only the UnbendPlate call, so any timing read from it
            // excludes loading and plate creation.
            Stopwatch watch = new Stopwatch();
            watch.Start();
            UnbendResultType result = bendedPlate.UnbendPlate(false);
            watch.Stop();

            // The top face is read after unbending and checked for null only after the result
            // assertion.
            var face = bendedPlate.TopPlanerFace();
            Assert.AreEqual(UnbendResultType.OK, result);
            Assert.IsNotNull(bendedPlate.UnBendedShape, "plate.UnBendedShape = null");
            Assert.IsNotNull(face, "plate.PlanerFace = null");

            // Closed cutting edges from the DXF export are joined into wires with a 0.001 joining
            // tolerance; the number of wires this gives is the main figure the test checks.
            var wiresBoundingXY = bendedPlate.GetDxfExportItems().ClosedCuttings.ConnectEdgesToWires(0.001, false);
            var borders = OCUtils.GetClosedFreeBoudedWires(face, 0.1);

            // 55 is the wire count expected for this model; a change in edge joining or export
            // that splits or merges outlines changes this number.
            Assert.AreEqual(55, wiresBoundingXY.Count, "wring wiresXY");
        }


        /// <summary>
        /// Covers a plate whose bend turns the material through 180 degrees; only the unbend result
        /// and the flat shape are checked.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestPlateUnbend180Grad()
        {
            FeatureCandidate bendedPlateDefinition = new FeatureCandidate(CADTestBase.LoadShapeFromResource(Shapes.bended_plate_180_grad).Solids().First(), true);
            var bendedPlate = FeatureMake.MakeBendedPlate(bendedPlateDefinition);

            UnbendResultType result = bendedPlate.UnbendPlate(false);
            
            Assert.AreEqual(UnbendResultType.OK, result);
            Assert.IsNotNull(bendedPlate.UnBendedShape, "plate.UnBendedShape = null");
        }

        /// <summary>
        /// The candidate must already be classified as bent before FeatureMake runs; the model has
        /// a small area difference between its sides, and 17 closed outline wires are expected
        /// after unbending.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestPlateUnbendZenrafenPlate()
        {
            FeatureCandidate featureCandidate = new FeatureCandidate(CADTestBase.LoadShapeFromResource(Shapes.bended_plate_zenrafen_small_area_diff).Solids().First(), true);
            Assert.IsTrue(featureCandidate.IsBendedPlate,"Expect benden plate");

            var bendedPlate = FeatureMake.MakeBendedPlate(featureCandidate);
            UnbendResultType result = bendedPlate.UnbendPlate(false);

            Assert.AreEqual(UnbendResultType.OK, result);
            Assert.IsNotNull(bendedPlate.UnBendedShape, "plate.UnBendedShape = null");
            Assert.IsNotNull(bendedPlate.TopPlanerFace(), "plate.PlanerFace = null");

            var wiresXY = bendedPlate.GetDxfExportItems().ClosedCuttings.ConnectEdgesToWires(0.001, false);
            Assert.AreEqual(17, wiresXY.Count, "wiresXY.Count = 17");
        }

        /// <summary>
        /// Collects plates from every solid of the model and hands them to the shared
        /// PlateTests.TestPlates check with the arguments 1 and 0.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestWinkelnetzteilUnbend()
        {
            PlateTests.TestPlates(new FeatureCandidates(CADTestBase.LoadShapeFromStepResource(Shapes.WINKELNETZTEIL).Solids()).CollectPlates(), 1, 0);
        }
        
        /// <summary>
        /// Same shared check on an assembly model, with the arguments 5 and 1.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestBaugruppe()
        {
            var shape = LoadShapeFromStepResource(Shapes.Baugruppe);
            shape.ShapeType();

            PlateTests.TestPlates(new FeatureCandidates(shape.Solids()).CollectPlates(),5,1);
        }

        /// <summary>
        /// Takes only the largest solid of the model, builds a single candidate from it and
        /// requires that it becomes exactly one bent plate that unbends to OK.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestBackConnectorPanel_Unbend()
        {
            var root = LoadShapeFromStepResource(Shapes.Back_connector_panel);
            Assert.IsNotNull(root, "shape is NULL");

            var shape = OCUtils.GetLargestSolid(root);
            Assert.IsNotNull(shape, "shape has no solid");

            var wiresXYAssemblyTest = new FeatureCandidates()
                {new FeatureCandidate(shape, true)}.CollectPlates();
            Assert.AreEqual(1,wiresXYAssemblyTest.Count, "Not 1 plate");
            // ReSharper disable once SuspiciousTypeConversion.Global
            var bendedPlate = wiresXYAssemblyTest[0] as BendedPlate;
            Assert.IsNotNull(bendedPlate, "Not bended");
            var unbend = bendedPlate.UnbendPlate(false);
            Assert.AreEqual(UnbendResultType.OK, unbend, $"{UnbendResultType.OK} != {unbend}");

            var wiresBoundingXY = bendedPlate.GetDxfExportItems().ClosedCuttings.ConnectEdgesToWires(0.001, false);
            Assert.IsNotNull(wiresBoundingXY, "bendedPlate.WiresXY");
            // Only a non-empty wire list is required here; no exact count is checked for this
            // model.
            Assert.IsTrue(wiresBoundingXY.Count > 0, "no wires");
        }


        /// <summary>
        /// A rectangular profile must be detected as a tube and not as a flat or bent plate, and it
        /// must be buildable as a StraightTube with default material.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestDetectTubeAndNotBendedPlate()
        {
            var featureCandidates = FeatureCandidates.Make(CADTestBase.LoadShapeFromStepResource(Shapes._2025_0067staander2x_step));
            Assert.IsNotNull(featureCandidates);
            Assert.AreEqual(1,featureCandidates.Count,"Count");
            // Plate and tube flags are checked on the collection first and then on its single
            // candidate, so both levels must agree.
            Assert.IsFalse(featureCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(featureCandidates.ContainsTubes(), "ContainsTubes");

            var featureCandidate = featureCandidates[0];
            Assert.IsFalse(featureCandidate.IsUnknown);
            Assert.IsFalse(featureCandidate.IsFlatPlate);
            Assert.IsFalse(featureCandidate.IsBendedPlate);
            Assert.IsTrue(featureCandidate.IsTube);
            Assert.IsTrue(featureCandidate.TubeDetectionResult.IsDetected);
            Assert.IsTrue(featureCandidate.TubeDetectionResult.ProfileInformation.IsRectangular);

            // The cast yields null if FeatureMake returns any other tube type, which fails the
            // assertion.
            Assert.IsNotNull(FeatureMake.MakeTubeWithDefaultMaterial(featureCandidate) as StraightTube,"tube creation");
        }

        /// <summary>
        /// The reference bent plate must give exactly one candidate, classified as bent and not
        /// flat, with a positive bend detection result.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestBendedPlateCandidates()
        {
            var solid = CADTestBase.LoadShapeFromResource(Shapes.BendedPlate);
            var featureCandidates = FeatureCandidates.Make(solid);
            Assert.IsNotNull(featureCandidates);
            Assert.IsTrue(featureCandidates.ContainsPlates(),"ContainsPlates");
            Assert.IsFalse(featureCandidates.ContainsTubes(), "ContainsTubes");
            Assert.AreEqual(1,featureCandidates.Count,"Count");

            foreach (FeatureCandidate candidate in featureCandidates)
            {
                Assert.IsTrue(candidate.IsBendedPlate);
                Assert.IsFalse(candidate.IsFlatPlate);
                Assert.IsTrue(candidate.BendedPlateDetectionResult.IsDetected);
            }

            // The detection result here is not inspected, so this call fails the test only by
            // throwing.
            ShellsDetect.Detect(solid, false);
        }
        [TestMethod, TestCategory("BendedPlates")]
        public void TestShapeRadiusMaker()
        {
            // Like the call above, this test passes as long as shell detection on the reference
            // bent plate does not throw.
            var solid = CADTestBase.LoadShapeFromResource(Shapes.BendedPlate);
            ShellsDetect.Detect(solid, false);
        }

        /// <summary>
        /// The model's two sides differ in area; the test requires that it is still collected as
        /// exactly one plate.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestBendedplateWithAreaDifference()
        {
            var solid = LoadShapeFromStepResource(Shapes.bended_plate_area_difference);
            var plates = new FeatureCandidates(solid.Solids()).CollectPlates();
            Assert.IsNotNull(plates);
            Assert.AreEqual(1,plates.Count, "One plate detected");
        }



        /// <summary>
        /// After unbending, the plate's check result must contain a
        /// RadiusExtremeLargeRelatedToMaterialThickness error; the unbend result itself is not
        /// checked.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestRadiusExtremeLargeRelatedToMaterialThickness()
        {
            var shapes = LoadShapeFromStepResource(Shapes.RadiusExtremeLargeRelatedToMaterialThickness);
            var plates = new FeatureCandidates(shapes.Solids()).CollectPlates();
            Assert.IsNotNull(plates);
            Assert.AreEqual(1, plates.Count, "One plate detected");
            // ReSharper disable once SuspiciousTypeConversion.Global
            var bended = plates[0] as BendedPlate;
            bended.UnbendPlate(false);
            // ItemErrors is copied to a list and filtered by error type, so the test passes if at
            // least one error of that type exists among any others.
            Assert.IsTrue(bended.ItemCheckResult.ItemErrors.ToList().OfType<RadiusExtremeLargeRelatedToMaterialThickness>().Any());
        }

        /// <summary>
        /// Five holes are checked by index, so the test depends on the order in which ShellsDetect
        /// lists the holes: the first three must not be bulbs, the fourth and fifth must.
        /// </summary>
        [TestMethod, TestCategory("FlatPlates")]
        public void TestFlatPlateWithBulb()
        {
            var shapes = LoadShapeFromStepResource(Shapes.flat_plate_with_bulb);
            var shellsDetection = ShellsDetect.Detect(shapes, false);
            Assert.IsFalse(shellsDetection.IsDetected,"Expect no detection");

            Assert.IsFalse(shellsDetection.Holes[0].IsBulb(shellsDetection),"Expect hole NOT to be a bulb hole");
            Assert.IsFalse(shellsDetection.Holes[1].IsBulb(shellsDetection),"Expect hole NOT to be a bulb hole");
            Assert.IsFalse(shellsDetection.Holes[2].IsBulb(shellsDetection),"Expect hole NOT to be a bulb hole");
            Assert.IsTrue(shellsDetection.Holes[3].IsBulb(shellsDetection), "Expect hole to be a bulb hole");
            Assert.IsTrue(shellsDetection.Holes[4].IsBulb(shellsDetection), "Expect hole to be a bulb hole");

            // The same shape gives one candidate that is neither tube nor plate, matching the
            // failed shell detection above.
            var featureCandidates = new FeatureCandidates(shapes);
            Assert.AreEqual(1,featureCandidates.Count,"Expect 1 item");
            Assert.IsFalse(featureCandidates.ContainsTubes(),"Expect no tubes");
            Assert.IsFalse(featureCandidates.ContainsPlates(), "Expect no plates");
        }

        /// <summary>
        /// With no bulb holes, shell detection succeeds, every hole is classified as non-bulb, and
        /// the single candidate is collected as one FlatPlate.
        /// </summary>
        [TestMethod, TestCategory("FlatPlates")]
        public void TestFlatPlateNoBulb()
        {
            var shape = LoadShapeFromStepResource(Shapes.flat_plate_no_bulb);
            var shellsDetection = ShellsDetect.Detect(shape, false);
            Assert.IsTrue(shellsDetection.IsDetected,"Expect no detection");

            foreach (var hole in shellsDetection.Holes)
            {
                Assert.IsFalse(hole.IsBulb(shellsDetection), "Expect hole NOT to be a bulb hole");
            }

            var featureCandidates = new FeatureCandidates(shape);
            Assert.AreEqual(1, featureCandidates.Count, "Expect 1 item");
            Assert.IsFalse(featureCandidates.ContainsTubes(), "Expect no tubes");
            Assert.IsTrue(featureCandidates.ContainsPlates(), "Expect plates");

            var platesToImport = featureCandidates.CollectPlates();

            Assert.AreEqual(1,platesToImport.Count,"Expect 1 plate");
            Assert.IsTrue(platesToImport[0] is FlatPlate,"Expect flat plates");
        }

        /// <summary>
        /// Mirror of the large-radius test: after unbending, a
        /// RadiusExtremeSmallRelatedToMaterialThickness error must be present.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestRadiusExtremeSmallRelatedToMaterialThickness()
        {
            var shapes = LoadShapeFromStepResource(Shapes.RadiusExtremeSmallRelatedToMaterialThickness);
            var plates= new FeatureCandidates(shapes.Solids()).CollectPlates();
            Assert.IsNotNull(plates);
            Assert.AreEqual(1,plates.Count,"Expect one plate");
            // ReSharper disable once SuspiciousTypeConversion.Global
            var bended = plates[0] as BendedPlate;
            bended.UnbendPlate(false);
            Assert.IsTrue(bended.ItemCheckResult.ItemErrors.ToList().OfType<RadiusExtremeSmallRelatedToMaterialThickness>().Any());
        }

        /// <summary>
        /// For a radius within range, only the absence of the large-radius error is asserted after
        /// unbending.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestRadiusOkRelatedToMaterialThickness()
        {
            var shapes = LoadShapeFromStepResource(Shapes.RadiusOkRelatedToMaterialThickness);
            var plates = new FeatureCandidates(shapes.Solids()).CollectPlates();
            Assert.IsNotNull(plates);
            Assert.AreEqual(1, plates.Count, "One plate detected");
            // ReSharper disable once SuspiciousTypeConversion.Global
            var bended = plates[0] as BendedPlate;
            bended.UnbendPlate(false);
            Assert.IsFalse(bended.ItemCheckResult.ItemErrors.ToList().OfType<RadiusExtremeLargeRelatedToMaterialThickness>().Any());

        }

        /// <summary>
        /// Cylindrical faces are unified before candidates are built, then the plate must unbend to
        /// OK and report an AngleTooSharp error.
        /// </summary>
        [TestMethod, TestCategory("BendedPlates")]
        public void TestAngleTooSharp()
        {
            var shape = UnifyCylindricalFaces.Unify(CADTestBase.LoadShapeFromStepResource(Shapes.AngleTooSharp));
            var plates = new FeatureCandidates(shape.Solids()).CollectPlates();
            Assert.IsNotNull(plates);
            Assert.AreEqual(1, plates.Count, "Expect 1 plate detected");
            // ReSharper disable once SuspiciousTypeConversion.Global
            BendedPlate bended = plates[0] as BendedPlate;
            Assert.IsTrue(bended.UnbendPlate(false) == UnbendResultType.OK, "Expect UnbendResultType.OK");
            // The check result is invalidated after the unbend and before ItemErrors is read; the
            // assertion below relies on this order.
            bended.InvalidateItemCheckResult();
            Assert.IsTrue(bended.ItemCheckResult.ItemErrors.ToList().OfType<AngleTooSharp>().Any(), "Expect AngleTooSharp error");
        }
    }
}
