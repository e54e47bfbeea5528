/*
 * Tests for bent tubes. Each tube comes either from a STEP resource or from a point route swept
 * with a circular profile along bends of a given centre-line radius. The swept shapes are split
 * back into alternating straight and bend parts by BendedTubeDetection or FEBendedTubeMaker. The
 * tests then check part and bend counts and convert the bent tube into straight tube, tube-item or
 * CAM items, checking hole counts and lengths. The private helpers chain as MakePortal, then
 * MakeTestBendedShape, then MakeBendedTubeFromShape, so several tests share one portal geometry.
 * DebugShapes instances only collect shapes for inspection and carry no assertions.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Algorithms;
using GALRERIO.Cad.CoreLib.Step;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.Jobs;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Dxf;
using SOLSAREL.FrameEditor;
using SOLSAREL.ModelBase;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GALRERIO.Cad.Tests {
    
    [TestClass()]
    public class BendedTubesTest: CADTestBase {
        /// <summary>
        /// Runs once before any test in the class, so the shared setup from CADTestBase is in place
        /// before the STEP loaders and builders are used.
        /// </summary>
        [ClassInitialize]
        public static void InitBendedTubesTestt(Microsoft.VisualStudio.TestTools.UnitTesting.TestContext testContext) {
            InitCadTests(testContext);
        }
        
        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestImportFromBendTechExport1() {
            OCTopoDS_Shape shape = LoadShapeFromStepResource(GALRERIO.Cad.Tests.Resources.StepResource.bend_tech1);
            // First throws if the loaded shape holds no solid, which fails the test before
            // detection runs.
            OCTopoDS_Solid solid = shape.Solids().First();
            BendedTubeDetectionResult detection = BendedTubeDetection.Detect(solid);
            Assert.AreEqual(5, detection.Parts.Count, "Expect 5 parts");
            // The material profile is rebuilt from the profile information found during detection,
            // so the bent tube uses the detected cross-section rather than a fixed one.
            FEBendedTube feBendTube =FEBendedTubeMaker.Make(GALRERIO.Cad.CoreLib.Import.FeatureMake.CreateMaterialProfileFromInformation(detection.ProfileInformation).Profile, detection.Parts);
            Assert.IsNotNull(feBendTube, "Expect bended tube");
            var camItem = ModelConvert.MakeCamInfoFromBentTube(feBendTube);
            var tube = camItem.Tube;
            Assert.IsNotNull(tube, "Expect straight tube");
            // Only collects the original and converted shapes for viewing; the test has already
            // passed or failed by this point.
            var debug = new DebugShapes("Unbended tube");
            debug.AddShape("orginal shape", shape);
            debug.AddShape("tube shape", tube.Shape);
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void Test_S_Bend_AP203() {
            FEBendedTube bendedTube = BendTubeFromStepData(GALRERIO.Cad.Tests.Resources.StepResource.S_Bend_AP203);
            Assert.IsNotNull(bendedTube);
            TubeItem tubeItem = ModelConvert.MakeFromBentTube(bendedTube);
            Assert.IsNotNull(tubeItem);
            Tube tube = tubeItem.Tube;
            Assert.IsNotNull(tube);
            // EnsureTubeHoles is called before TubeHoles is read, so the hole list exists when it
            // is counted.
            tube.EnsureTubeHoles();
            Assert.IsNotNull(tube.TubeHoles);
            Assert.AreEqual(4, tube.TubeHoles.Count);
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void Test_S_Bend_AP203_Check_bends() {
            FEBendedTube bendedTube = BendTubeFromStepData(GALRERIO.Cad.Tests.Resources.StepResource.S_Bend_AP203);
            Assert.IsNotNull(bendedTube);
            // An S bend has two direction changes, so exactly two bend parts are expected among
            // the parts.
            Assert.AreEqual(bendedTube.BendParts.ToList().Count, 2, "Expect 2 bends");
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void Test_S_Bend_AP214() {
            // Same checks as the AP203 test, so both STEP schema variants of the S bend must yield
            // the same four holes.
            FEBendedTube bendedTube = BendTubeFromStepData(GALRERIO.Cad.Tests.Resources.StepResource.S_Bend_AP214);
            Assert.IsNotNull(bendedTube);
            TubeItem tubeItem = ModelConvert.MakeFromBentTube(bendedTube);
            Assert.IsNotNull(tubeItem);
            Tube tube = tubeItem.Tube;
            Assert.IsNotNull(tube);
            tube.EnsureTubeHoles();
            Assert.IsNotNull(tube.TubeHoles);
            Assert.AreEqual(4, tube.TubeHoles.Count);
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestBendAlgo() {
            FEBendedTube bendedTube = BendTubeFromStepData(GALRERIO.Cad.Tests.Resources.StepResource.TubeUnbendTest1);
            Assert.IsNotNull(bendedTube, "Expect bend tube");
            var debug = new DebugShapes("Bend tube");
            // Part shapes are added before UnbendTubeAlgo.Perform runs, each labelled with its
            // index in the tube.
            foreach (FETubePart part in bendedTube.Parts) {
                debug.AddSubShape($"Part{bendedTube.IndexOf(part)}").AddShape("shape", part.Shape);
            }
            UnbendTubeAlgo.Perform(bendedTube);
            TubeItem unbendedTubeItem = ModelConvert.MakeFromBentTube(bendedTube);
            Assert.IsNotNull(unbendedTubeItem, "Expect tube item");
            Assert.IsNotNull(unbendedTubeItem.Tube, "Expect tube");
            Tube unbendedTube = unbendedTubeItem.Tube;
            Assert.IsNotNull(ModelConvert.ToTubeCamItem(unbendedTubeItem), "Expect cam item");
            Assert.AreEqual(4, unbendedTube.TubeHoles.Count, "Expect 4 holes");
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestMakeBendedTubeShape() {
            // The portal route goes up 300, across 300 and down 300, giving two 90 degree corners,
            // here swept with a bend radius of 30.
            var points = MakePortal();
            var profile = CadMaterialBuilder.CircularMaterialProfile(10.0, 0.5);
            OCTopoDS_Shape contour = profile.Profile.Face;
            OCTopoDS_Shape tubeShape = new BendedTubeMaker().Make(contour, points, 30);
            Assert.IsNotNull(tubeShape, "Expect tube shape");
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestBlockAddEndsBendedTubeModel() {
            // Three points make one corner, so detection must give straight, bend, straight: 3
            // parts.
            var points = new List<OCgp_Pnt>() { Pnt(0, 0, 0), Pnt(0, 300, 0), Pnt(300, 300, 0)};
            FEBendedTube bentTube = MakeTestBendedTube(points, 50);
            BendedTubeModel bendedTubeModel = new BendedTubeModel(bentTube);
            Assert.AreEqual(3, bendedTubeModel.PartCount, "Expect 3 part");
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void Test180TangentBent()
        {
            // A centre-line radius of 100 means a 180 degree bend spans 2 × 100 = 200 between its
            // parallel legs.
            BendTool bendTool = new BendTool() { CLR = 100, OD = 40, Wall = 5 };

            FEXYZPoints points = FEXYZPoints.New();

            points.AddPoint(0, 0, 0,ConnectionType.None);
            // The leg runs up the y axis to 1000, and the next point at x = 200 lies exactly 2 ×
            // CLR across, so the tangent bend turns a full 180 degrees.
            points.AddPoint(0, 1000, 0, ConnectionType.TangBendCW);
            points.AddPoint(200, 0, 00, ConnectionType.None);

            FEFrame frame = FEFrameMaker.MakeFrame(points, null, bendTool, false);

            Assert.IsNotNull(frame, "Expect frame");

            var bentTube = frame.GetFirstBendTube();
            Assert.IsNotNull(bentTube, "Expect bend tube");

            var bend = bentTube.FirstBend;
            Assert.IsNotNull(bend, "Expect first bend");
            Assert.AreEqual(bend.GetAngle().ToDegrees(), 180, 0.01, "Expect 180 deg bend");

            var camItem = ModelConvert.MakeCamItemFromBentTube(bentTube);
            Assert.IsNotNull(camItem, "Expect cam item");

            // Half a circle of radius CLR: π × 100 ≈ 314.159.
            var bendedLength = Math.PI * bendTool.CLR;

            Assert.AreEqual(bendedLength , bend.GetLength(), 0.001, "Expect bent length");
            // Both legs are 1000 long (from y = 0 to 1000 and back), so the total is 1000 +
            // 314.159 + 1000 ≈ 2314.159.
            Assert.AreEqual(1000+bendedLength+1000,camItem.Length, 0.001, "Expect length");
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestBendedTubeModel() {
            // The last point (80, 70, 40) leaves the XY plane, so the second bend lies out of the
            // plane of the first; the legs are 50, 50 and √2900 ≈ 53.85 long.
            FEBendedTube bendedTube = MakeTestBendedTube(new List<OCgp_Pnt>() { Pnt(0, 0, 0),
            Pnt(0, 50, 0), Pnt(50, 50, 0), Pnt(80, 70, 40) }, 10);
            BendedTubeModel model = new BendedTubeModel(bendedTube);
            Profile2D contour = bendedTube.Profile;
            // UnbendedShape is read on the next lines, so it is built here first.
            bendedTube.EnsureUnbendedShape();
            DebugShapes debugAlgo = new DebugShapes("ShowBendedTube");
            StraightTube unbendedTube = TubeFromShape(bendedTube.UnbendedShape);
            debugAlgo.AddShape("tube", unbendedTube.Shape, Color.Gray, 0.7);
            // Uses the default deflection of PathMakerInputParams for segmenting edges into
            // points.
            var parameter = new SegmentationParameters(new PathMakerInputParams().Deflection, true, 0.0);
            ISurfaceCoordCalculator surfaceCalculator = unbendedTube.GetSurfaceCalculator();
            // Maps the bent tube's contours onto the unbended tube via its surface calculator,
            // giving for each wire and edge matching 2D and 3D point lists.
            SketchesOnTube sketchesOfContour = SketchMaker.Make(unbendedTube.GetTubeData(), bendedTube, surfaceCalculator, parameter);
            foreach (SketchesOfWire sketchesOfWire in sketchesOfContour.Sketches) {
                foreach (SketchOfEdge edgeSketch in sketchesOfWire.SketchesOfEdges) {
                    List<OCgp_Pnt> pointsOfEdge2D = edgeSketch.PointsOfEdge2D;
                    List<OCgp_Pnt> pointsOfEdge3D = edgeSketch.PointsOfEdge3D;
                    // Both point lists are turned into edges only for display, in black.
                    debugAlgo.AddEdges("pointsOfEdge2D", TopoCast.EdgesFromPoints(pointsOfEdge2D), Color.Black);
                    debugAlgo.AddEdges("pointsOnTube3D", TopoCast.EdgesFromPoints(pointsOfEdge3D), Color.Black);
                }
            }
        }

        /// <summary>
        /// Builds 2D marker wires in the unrolled tube plane, where x is the distance along the
        /// tube and y runs around the circumference over one period.
        /// </summary>
        private TubeMarkers MakeMarkers(TubeData tube, BendParameters p, FETubePart part) {
            double period = tube.Period;
            var markers = new List<OCTopoDS_Wire>();
            var bendDist = p.BendDistance;
            var yTop = 0.0;
            // Converts the tilt angle into a distance around the circumference; for a period of
            // 31.4 and a tilt of π/2 this gives 31.4 × 0.25 = 7.85.
            var yBot = period * p.TiltAngle / (2 * Math.PI);
            var ptTop = OC.Pnt(bendDist, yBot, 0);
            var ptBot = OC.Pnt(bendDist + 20, yBot, 0);
	    // The crosses scale with the circumference: a tenth of the period.
	    double crossSize = 0.1 * period;
            markers.AddRange(MakeCross(OC.Pnt(bendDist, yTop), crossSize));
            foreach (var edge in OCIt.Edges(DebugShapes.MakeSimpleAxis(ptTop, ptBot))) {
                markers.Add(OCCBuilder.WireFromEdge(edge));
            }
            // With a tilt, a line joins the zero-angle cross to the tilted height and a second
            // cross marks that height; with zero tilt only the first cross and the axis are drawn.
            if (!p.TiltAngle.IsZero()) {
                markers.Add(OCCBuilder.WireFromEdge(TopoExtensions.MakeEdgeTo(OC.Pnt(bendDist, yTop), bendDist, yBot)));
                markers.AddRange(MakeCross(OC.Pnt(bendDist, yBot), crossSize));
            }
            float textSize = (float)(period / 8.0);
            bool isDirty = true;
            int bendIndex = 0;
            // A straight part keeps bendIndex 0, so its label reads "1", the same as the first
            // bend.
            if (part.IsBend) {
                bendIndex = (int)part.AsBend.GetBendIndex();
	    }
            OCTopoDS_Compound markerText = ShapeFromText.Make($"{bendIndex + 1}", ShapeFromText.FontTypes.Arial, isDirty, textSize, 1).ToCompound();
            OCgp_Trsf textTrans = new OCgp_Trsf();
            // The text is rotated half a turn about Z, then shifted half a text size past the bend
            // distance and 6 units down in y.
            textTrans.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DZ()), Math.PI);
            markerText = markerText.Transformed(textTrans);
            markerText = markerText.Translated(OC.Vec(bendDist + 0.5 * textSize, -6, 0));
            markers.AddRange(OCIt.Wires(markerText));
            // For a counter-clockwise outer contour, every marker is turned half a turn about X,
            // which mirrors y to -y to match the opposite winding.
            if (!tube.Profile.OuterContour.IsClockWise()) {
                OCTopoDS_Compound markersCompound = markers.ToCompound();
                OCgp_Trsf textTrans2 = new OCgp_Trsf();
                textTrans2.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DX()), Math.PI); //for opposite winding scheme
                markers = OCIt.Wires(TopoCast.AsCompound(markersCompound.Transformed(textTrans2))).ToList();
            }
            var result = new TubeMarkers();
            result.Wires.AddRange(markers);
            return result;
        }

        /// <summary>
        /// Returns two wires of length size crossing at center; for center (5, 0) and size 2 they
        /// run (4, 0)–(6, 0) and (5, -1)–(5, 1).
        /// </summary>
        private List<OCTopoDS_Wire> MakeCross(OCgp_Pnt2d center, double size) {
            var wires = new List<OCTopoDS_Wire>();
            OCgp_Pnt2d pleft = OC.Pnt(center.X() - 0.5 * size, center.Y());
            OCgp_Pnt2d pright = OC.Pnt(center.X() + 0.5 * size, center.Y());
            wires.Add(OCCBuilder.WireFromEdge(TopoExtensions.MakeEdgeTo(pleft, pright)));
            OCgp_Pnt2d ptop = OC.Pnt(center.X(), center.Y() - 0.5 * size);
            OCgp_Pnt2d pbot = OC.Pnt(center.X(), center.Y() + 0.5 * size);
            wires.Add(OCCBuilder.WireFromEdge(TopoExtensions.MakeEdgeTo(ptop, pbot)));
            return wires;
        }

        /// <summary>
        /// Labels each part by its runtime type and gives it a random colour, so straight and bend
        /// parts can be told apart in the view.
        /// </summary>
        private void ShowBendedTube(FEBendedTube bendedTube) {
            var tube = new DebugShapes("ShowBendedTube");
            foreach (FETubePart part in bendedTube.Parts) { 
                tube.AddShape($"{part.GetType()}", part.Shape, AisHelpers.GetRandomColor());
            }
        }

        /// <summary>
        /// Make a test bended tube from points
        /// </summary>
        /// <param name="points">List of points to route from</param>
        /// <param name="bendRadius">Bending Radius</param>
        /// <returns>A bended tube model</returns>
        private static FEBendedTube MakeTestBendedTube(List<OCgp_Pnt> points, double bendRadius) {
            // Sweeps the profile along the route, then rebuilds part structure from the resulting
            // shape alone, so the route itself is not carried into the result.
            OCTopoDS_Shape bendedShape = MakeTestBendedShape(points, bendRadius);
            return MakeBendedTubeFromShape(bendedShape);
        }

        private static FEBendedTube MakePortalBendedTube() {
            OCTopoDS_Shape bendedShape = MakeTestBendedShape(MakePortal(), 30);
            return MakeBendedTubeFromShape(bendedShape);
        }

        /// <summary>
        /// Public wrapper so other tests can turn any tube shape into a bent tube through
        /// FEBendedTubeMaker.
        /// </summary>
        public static SOLSAREL.Models.FEBendedTube MakeBendedTubeFromShape(OCTopoDS_Shape tubeShape) {
            return FEBendedTubeMaker.MakeBendedTubeFromShape(tubeShape);
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestDetectBendedTubeAndMakeFrame()
        {
            var bendedTube = MakePortalBendedTube();
            var parts = new List<FETubePart>( bendedTube.Parts);
            // The portal's two corners give strict alternation of parts: straight, bend, straight,
            // bend, straight.
            Assert.AreEqual(5, parts.Count);
            Assert.IsTrue(parts[0] is FETubeStraightPart);
            Assert.IsTrue(parts[1] is FETubeBendPart);
            Assert.IsTrue(parts[2] is FETubeStraightPart);
            Assert.IsTrue(parts[3] is FETubeBendPart);
            Assert.IsTrue(parts[4] is FETubeStraightPart);
            bendedTube.EnsureUnbendedShape();
            DebugShapes debug = new DebugShapes("BendedTubeDetection");
            debug.AddShape("UnbendedShape", bendedTube.UnbendedShape);
            var debugCenterLines = debug.AddSubShape("CenterLines");
            var debugParts = debug.AddSubShape("Parts");
            // iLines advances only for parts that return a center line, so part labels reuse the
            // count of center lines found so far.
            int iLines = 0;
            foreach (FETubePart part in bendedTube.Parts) {
                debugParts.AddShape($"Part #{iLines} {part.GetType().Name}", part.Shape);
                OCTopoDS_Edge centerLine = part.GetCenterLineEdge();
                if (centerLine != null) {
                    debugCenterLines.AddShape($"CenterLine #{iLines}", centerLine);
                    ++iLines;
                }
            }
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestDetectBendedTubeFromStep() {
            OCTopoDS_Shape shape = LoadShapeFromStepResource(GALRERIO.Cad.Tests.Resources.Shapes.bende_tube);
            OCTopoDS_Solid solid = shape.Solids().First();
            BendedTubeDetectionResult detection = BendedTubeDetection.Detect(solid);
            Assert.IsTrue(detection.IsDetected, "Expect detection of bended tube");
            // The bende_tube resource is expected to split into 3 parts, which implies one bend
            // between two straights.
            Assert.AreEqual(3, detection.Parts.Count, "Expect 3 parts");
            var debug = new DebugShapes("BendedTubeDetection");
            var iPart = 0;
            foreach (var part in detection.Parts) {
                debug.AddShape($"Part #{iPart} {part.GetType().Name}", part.Shape);
                iPart++;
            }
        }

        [TestMethod()]
        [TestCategory("BendedTubes")]
        public void TestDetectBendedTube() {
            // Only the raw swept shape is used here, so detection runs without first converting
            // the shape into an FEBendedTube.
            OCTopoDS_Shape shape = MakePortalBendedShape();
            OCTopoDS_Solid solid = shape.Solids().First();
            BendedTubeDetectionResult detection = BendedTubeDetection.Detect(solid);
            Assert.IsTrue(detection.IsDetected, "Expect detection of bended tube");
            var debug = new DebugShapes("BendedTubeDetection");
            var iPart = 0;
            foreach (var part in detection.Parts) {
                debug.AddShape($"Part #{iPart} {part.GetType().Name}", part.Shape);
                iPart++;
            }
        }

        private static OCTopoDS_Shape MakePortalBendedShape() {
            return MakeTestBendedShape(MakePortal(), 30);
        }

        /// <summary>
        /// Uses the same circular profile arguments (10.0, 0.5) as TestMakeBendedTubeShape, so all
        /// swept test tubes share one cross-section.
        /// </summary>
        private static OCTopoDS_Shape MakeTestBendedShape(List<OCgp_Pnt> points, double bendCLR) {
            var profile = CadMaterialBuilder.CircularMaterialProfile(10.0, 0.5);
            OCTopoDS_Shape contour = profile.Profile.Face;
            return new BendedTubeMaker().Make(contour, points, bendCLR);
        }

        /// <summary>
        /// The four corners form an inverted U in the XY plane, 300 by 300, with the open side at y
        /// = 0.
        /// </summary>
        private static List<OCgp_Pnt> MakePortal() {
            var points = new List<OCgp_Pnt>() { Pnt(0, 0, 0), Pnt(0, 300, 0), Pnt(300, 300, 0), Pnt(300, 0, 0) };
            return points;
        }
    }
}
