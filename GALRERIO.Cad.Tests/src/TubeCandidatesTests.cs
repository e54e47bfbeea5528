/*
 * Exercises the tube-recognition pipeline on sample CAD models: a shape is loaded,
 * FeatureCandidates.Make splits it into candidates classed as tubes, flat plates or bended plates,
 * FeatureMake.MakeTubeWithDefaultMaterial turns a tube candidate into a StraightTube, and
 * TubeHoles.CreateHoles or ReconstructTube then work on that tube. The tests depend on this order,
 * because holes and reconstruction are computed from a tube object that already exists. Expected
 * counts of candidates, faces and holes are fixed per resource model, so changing a model means
 * changing its numbers. All tests share the CAD setup done once by the class initializer.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Tests.Resources;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using GALRERIO.Cad.CoreLib.Import;

namespace GALRERIO.Cad.Tests
{
	[TestClass]
	public class TubeCandidatesTests : CADTestBase
	{
        #region Tubes
        /// <summary>
        /// MSTest calls this once before any test in the class; it must be static and take a
        /// TestContext, and the new modifier hides the base member of the same name while still
        /// forwarding the context to CADTestBase.InitTest.
        /// </summary>
        [ClassInitialize]
        public static new void InitTests(TestContext testContext)
        {
            CADTestBase.InitTest(testContext);
        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestDetectTubeOneSolid()
        {
            // The tube_one_solid resource is expected to yield at least one solid, since First
            // throws on an empty sequence.
            var shape = LoadShapeFromStepResource(Shapes.tube_one_solid);
            var solid = shape.Solids().First();

            // Detect must still return a result object when nothing is found, so the test checks
            // for non-null before reading IsDetected.
            var result = TubeDetection.Detect(solid, true);
            
            Assert.IsNotNull(result);
            Assert.IsFalse(result.IsDetected);
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestDetectTubeNoValidTube()
        {
            // This model gives exactly one candidate that counts as neither a tube nor a plate,
            // which covers the path where classification fails without the list being empty.
            var shape = LoadShapeFromStepResource(Shapes.SV15015445_1_1_Orginal);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates);
            Assert.AreEqual(1, tubeCandidates.Count, "Count");
            Assert.IsFalse(tubeCandidates.ContainsTubes(), "Expect no tubes");
            Assert.IsFalse(tubeCandidates.ContainsPlates(), "Expect no plates");
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void Tube_with_engraving_test()
        {
            var shape = LoadShapeFromStepResource(Shapes.buis_met_gravering);
            var tubeCandidates = FeatureCandidates.Make(shape);
            // The as cast gives null if the first candidate does not become a StraightTube, and
            // the next line would then throw a NullReferenceException rather than fail an assert.
            var tube = FeatureMake.MakeTubeWithDefaultMaterial(tubeCandidates[0]) as StraightTube;

            tube.TubeHoles = TubeHoles.CreateHoles(tube);
            Assert.IsTrue(tube.TubeHoles.HasEngravings());
        }



        [TestMethod()]
        [TestCategory("Tubes")]
        public void Tube_foute_binnekant_SV16091687()
        {
            var shape = LoadShapeFromStepResource(Shapes.tube_foute_binnekant_SV16091687);
            var tubeCandidates = FeatureCandidates.Make(shape);
            var tube = FeatureMake.MakeTubeWithDefaultMaterial(tubeCandidates[0]) as StraightTube;
            // Enumerating faces with TopAbs_SHAPE collects every face of the whole shape, giving
            // the total that the inner, outer and side groups are checked against.
            var allfaces=OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE).ToArray();
            var faces = tube.TubeShapeSorter.GetInnerOrOuterFacesOfShape( false);
            var outerfaces = tube.TubeShapeSorter.GetInnerOrOuterFacesOfShape( true);
            var side_faces = tube.TubeShapeSorter.GetSideFaces();
            // The sorter's three groups must add up to the shape's face count, here 15 inner plus
            // 10 outer plus 26 side, which is 51.
            Assert.AreEqual(allfaces.Length, faces.Length + outerfaces.Length + side_faces.Length, "Expect all faces sum is correct");
            Assert.AreEqual(15, faces.Length, "Expect 15 inner faces");
            Assert.AreEqual(10, outerfaces.Length, "Expect 10 outer faces");
            Assert.AreEqual(26, side_faces.Length, "Expect 10 side faces");
            Assert.AreEqual(51, allfaces.Length, "Expect 51 faces total");

            // Holes are only counted after the faces have been sorted, and this model is expected
            // to give 10 of them.
            tube.TubeHoles = TubeHoles.CreateHoles(tube);
            Assert.AreEqual(10, tube.TubeHoles.Count, "Expect 10 holes");


            // These lines run only if every assert above passed, so the test output records the
            // counts of a successful run.
            TestContext.WriteLine("# all faces = {0}", allfaces.Length);
            TestContext.WriteLine("# inner faces = {0}", faces.Length);
            TestContext.WriteLine("# outer faces = {0}", outerfaces.Length);
            TestContext.WriteLine("# sidefaces faces = {0}", side_faces.Length);
            TestContext.WriteLine("# hole count = {0}", tube.TubeHoles.Count);
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestDetectTubeAndCheckTubeHoles()
        {
            var shape = LoadShapeFromStepResource(Shapes._12_0718_1318_STEP);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates);
            Assert.AreEqual(1, tubeCandidates.Count, "Count");
            Assert.IsFalse(tubeCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(tubeCandidates.ContainsTubes(), "ContainsTubes");
            var tubeCandidate = tubeCandidates[0];
            Assert.IsFalse(tubeCandidate.IsUnknown);
            Assert.IsFalse(tubeCandidate.IsFlatPlate);
            Assert.IsFalse(tubeCandidate.IsBendedPlate);
            Assert.IsTrue(tubeCandidate.IsTube);
            Assert.IsTrue(tubeCandidate.TubeDetectionResult.IsDetected);
            Assert.IsTrue(tubeCandidate.TubeDetectionResult.ProfileInformation.IsCircular);
            var tube = FeatureMake.MakeTubeWithDefaultMaterial(tubeCandidate) as StraightTube;
            Assert.IsNotNull(tube, "tube creation");

            // CreateHoles is given the finished tube and its result is stored back on the tube,
            // which ReconstructTube later works with.
            tube.TubeHoles = TubeHoles.CreateHoles(tube);
            tube.Visible = true;
            tube.IsTransparent = true;
            tube.MaterialDescription.IsUserDefined = false;
            Assert.IsNotNull(tube.TubeHoles, "tube creation");
            Assert.AreEqual(5, tube.TubeHoles.Count);
            // The stopwatch wraps only ReconstructTube, so loading, detection and hole creation do
            // not count toward the 40 second limit.
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            bool resultTube = tube.ReconstructTube();
            stopWatch.Stop();
            Assert.IsTrue(resultTube, "tube reconstruction");
            Assert.IsTrue(stopWatch.Elapsed.TotalSeconds < 40, "reconstruction time: " +  stopWatch.Elapsed.TotalSeconds.ToString());
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestCircularTubeCandidates()
        {
            // Unlike the STEP tests, this one loads through LoadShapeFromResource.
            var shape = LoadShapeFromResource(Shapes.CircularTube);
            var tubeCandidates = FeatureCandidates.Make( shape);
            Assert.IsNotNull(tubeCandidates);
            Assert.IsFalse(tubeCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(tubeCandidates.ContainsTubes(), "ContainsTubes");
            Assert.AreEqual(1, tubeCandidates.Count, "Count");
            // With Count asserted to be 1, this loop checks a single candidate, but it would check
            // every candidate if the model changed.
            foreach (var candidate in tubeCandidates)
            {
                Assert.IsTrue(candidate.IsTube);
                Assert.IsTrue(candidate.TubeDetectionResult.IsDetected);
                Assert.IsTrue(candidate.TubeDetectionResult.ProfileInformation.IsCircular);
            }
        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestBuisMet18Gaten()
        {
            var shape = LoadShapeFromStepResource(Shapes.ronde_buis_18_gaten_stepfile);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates);
            // CollectTubes returns tube objects directly, so no FeatureMake call is made here
            // before casting the first one to StraightTube.
            var tubes = tubeCandidates.CollectTubes();
            Assert.IsTrue(tubes.Count == 1, "Not Contains one tube");
            var baseTube = tubes[0] as StraightTube;
            Assert.IsTrue(baseTube.ReconstructTube(), "ReconstructTube failed");
            // The hole count is read after ReconstructTube without a CreateHoles call in this
            // test, so it depends on the holes already being present on the collected tube.
            Assert.IsTrue(baseTube.TubeHoles.Count  == 18, "Not Contains 18 holes");
        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestWrongInnerProfile()
        {
            var shape = LoadShapeFromStepResource(Shapes.ronde_buis_inner_profile_wrong_step);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates);
            Assert.IsFalse(tubeCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(tubeCandidates.ContainsTubes(), "ContainsTubes");
            Assert.AreEqual(1, tubeCandidates.Count, "Count");
            var candidate = tubeCandidates[0];
            // The candidate's profile must be circular even though this model's inner profile is
            // the case under test.
            Assert.IsNotNull(candidate.TubeProfile);
            Assert.IsTrue(candidate.TubeProfile.IsCircular);
            var tube = FeatureMake.MakeTubeWithDefaultMaterial(candidate) as StraightTube;
            // Both profile wires must be closed before reconstruction; the test checks them
            // separately so a failure names the wire at fault.
            Assert.IsTrue(tube.Profile.OuterContour.Wire.Closed(), "Outer wire of tube profile is not closed");
            Assert.IsTrue(tube.Profile.InnerContour.Wire.Closed(), "Inner wire of tube profile is not closed");
            Assert.IsTrue(tube.ReconstructTube(), "ReconstructTube failed");
        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void Test40x40x5DetectionTest()
        {
            var shape = LoadShapeFromResource(Shapes.w40x40x5);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates);
            Assert.IsFalse(tubeCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(tubeCandidates.ContainsTubes(), "ContainsTubes");
            Assert.AreEqual(1, tubeCandidates.Count, "Count");
            var candidate = tubeCandidates[0];
            Assert.IsNotNull(candidate.TubeProfile);
            Assert.IsTrue(candidate.TubeProfile.IsSquare);
            // These compare exact values with no rounding, so a width of 40.0001 would fail,
            // unlike the 60x60x4 test below, which rounds to two decimals first.
            Assert.AreEqual(candidate.TubeProfile.Width, 40);
            Assert.AreEqual(candidate.TubeProfile.Height, 40);
            Assert.AreEqual(candidate.TubeProfile.Wallthickness, 5);
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestNonUniformProfileTubeFromStepfile()
        {
            var shape = LoadSingleShapeFromStepFile( "3R_BOTTOM_BAR3D v3.step");
            var solid = shape.Solids().FirstOrDefault();
            // This model's profile changes along its length and detection is expected to reject
            // it.
            var result = TubeDetection.Detect(solid, true);
            Assert.IsFalse(result.IsDetected, "Expect not detected");
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void Test60x60x4DetectionTest()
        {
            var shape = LoadShapeFromResource(Shapes.w60x60x4);
            var result = FeatureCandidates.Make(shape);
            Assert.IsNotNull(result, "Candidates");
            Assert.IsFalse(result.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(result.ContainsTubes(), "ContainsTubes");
            Assert.AreEqual(1, result.Count, "Count");
            var candidate = result[0];
            Assert.IsNotNull(candidate.TubeProfile, "ProfileInformation");
            Assert.IsTrue(candidate.TubeProfile.IsSquare, "IsSquare");
            // Rounding to two decimals lets small modelling error pass, for example a width of
            // 59.998 becomes 60.0.
            Assert.AreEqual(60.0, Math.Round(candidate.TubeProfile.Width, 2), "Width");
            Assert.AreEqual(60.0, Math.Round(candidate.TubeProfile.Height, 2), "Height");
            Assert.AreEqual(4.0, Math.Round(candidate.TubeProfile.Wallthickness, 2), "Wallthickness");

            var tube = FeatureMake.MakeTubeWithDefaultMaterial(candidate) as StraightTube;
            Assert.IsNotNull(tube, "Tube");
            var tubeData = tube.GetTubeData();

            // The face at index 41 of the shape's face order is taken and asserted to be planar,
            // so this test depends on the order in which Faces returns them.
            var cylindricalFace = shape.Faces().ToList()[41];

            Assert.IsTrue(cylindricalFace.Surface() is OCGeom_Plane, "Expect plane");

            // The calculator works against the outer contour of the tube data; the loop below
            // sorts each vertex of the chosen face by whether it lies on that profile.
            var profileWindingCalculator = new ProfileWindingCalculator(tubeData, ProfileWindingCalculator.InnerOrOuterType.Outer);
            var surfaceCoordCalculator = TubeSurfaceCoordCalculator.Make(tubeData);
            var debugShapes = new DebugShapes("Debug");
            var debugInvalids = debugShapes.AddSubShape("invalidPoints");
            var debugValid = debugShapes.AddSubShape("validPoints");

            foreach (var vert in cylindricalFace.MapVertex().ToList<OCTopoDS_Vertex>())
            {
                var pnt = vert.ToPoint();
                var pntOnWire = profileWindingCalculator.GetPointOnProfileWire(pnt).To3D();
                var pntTransform = profileWindingCalculator.TransformToXY(pnt);
                // A vertex counts as on the profile within a tolerance of 0.2; for points off it
                // the distance between the projected wire point and the XY-transformed point,
                // rounded to three decimals, is put into the debug labels.
                if (!profileWindingCalculator.IsOnProfile(pnt,0.2, null))
                {
                    var distance = Math.Round(pntOnWire.Distance(pntTransform), 3);
                    debugInvalids.AddPoint("point " + distance.ToString(), pnt.XYZ(), 1.0, Color.Red);
                    debugInvalids.AddPoint("point 2D " + distance.ToString(), pntOnWire, 1.0, Color.Blue);
                    debugInvalids.AddPoint("point 2D xy " + distance.ToString(), pntTransform, 1.0, Color.Black);
                }
                else
                {
                    debugValid.AddPoint("point", pnt.XYZ(), 1.0, Color.Green);
                    debugValid.AddPoint("point 2D", pntOnWire, 1.0, Color.Yellow);
                }
            }

            // Shell detection runs on the same tube data and shape, with 0.5 passed as its third
            // argument, and its debug shapes are added to the same collection.
            var tubeShellDetector = TubeShellDataDetect.Detect(tubeData, shape, 0.5);
            debugShapes.AddSubShape(tubeShellDetector.MakeDebugShapes());
            debugShapes.AddShape("OuterContour.Wire", tube.Profile.OuterContour.Wire);
            debugShapes.AddShape("InnerContour.Wire", tube.Profile.InnerContour.Wire);


            // The profile wires must be closed before hole creation, which is asserted next.
            Assert.IsTrue(tube.Profile.InnerContour.Wire.Closed());
            Assert.IsTrue(tube.Profile.OuterContour.Wire.Closed());

            var tubeHoles = TubeHoles.CreateHoles(tube);
            Assert.IsNotNull(tubeHoles, "Holes");

            // This model is expected to give 34 holes.
            Assert.AreEqual(34, tubeHoles.Count, "tube has 34 holes");

        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestBokDetectionTest()
        {
            var shape = LoadShapeFromResource(Shapes.bok);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates, "Candidates");
            Assert.IsTrue(tubeCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(tubeCandidates.ContainsTubes(), "ContainsTubes");
            
            // The 26 candidates split into 12 tubes, 4 bended plates and 10 flat plates, and the
            // asserts below check that this split adds up.
            Assert.AreEqual(26, tubeCandidates.Count, "Count");

            var tubes = tubeCandidates.GetTubes();
            var bendedPlates = tubeCandidates.GetBendedPlates();
            var flatPlates = tubeCandidates.GetFlatPlates();
            Assert.AreEqual(12, tubes.Count, "12 tubes");
            Assert.AreEqual(4, bendedPlates.Count, "4 bended plates");
            Assert.AreEqual(10, flatPlates.Count, "10 flat plates");

        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestRecatagularTubeCandidates()
        {
            var shape = LoadShapeFromResource(Shapes.RectangularTube);
            var tubeCandidates = FeatureCandidates.Make(shape);
            Assert.IsNotNull(tubeCandidates);
            Assert.AreEqual(1, tubeCandidates.Count, "Count");
            Assert.IsFalse(tubeCandidates.ContainsPlates(), "ContainsPlates");
            Assert.IsTrue(tubeCandidates.ContainsTubes(), "ContainsTubes");
            foreach (var candidate in tubeCandidates)
            {
                Assert.IsTrue(candidate.IsTube);
                // Each candidate must be classed as rectangular.
                Assert.IsTrue(candidate.TubeDetectionResult.ProfileInformation.IsRectangular);
            }
        }
        #endregion
    }
}
