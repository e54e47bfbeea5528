/*
 * Tests that tube projects loaded from embedded resources rebuild correctly and that every hole on
 * each rebuilt tube is well formed. Each resource test loads one project and hands it to
 * CheckTubes, which calls ReconstructTube per tube, shows debug shapes and reruns the call when it
 * fails, asserts success, then has CheckTubeHoles require more than four cutting points per hole.
 * HolesHasEndContours instead builds one circular tube in code and checks the end contours that
 * TubeHoles.CreateHoles produces. The private helpers TestLeadIns, MakePosHelper and
 * CreatePosHelperInfo check lead-in points against the tube solid and build and apply position
 * helpers from a view line.
 */
using GALRERIO.Cad.Jobs;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.PosHelpers;
using GALRERIO.Cad.Tests.Resources;
using GALRERIO.Cad.Utils;
namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TubeHolesTest : CADTestBase
    {
        
        /// <summary>
        /// MSTest runs this once before any test in the class; it must be static and take the
        /// TestContext, which is passed on to InitTest.
        /// </summary>
        [ClassInitialize]
        static public void InitTests(TestContext testContext)
        {
            InitTest(testContext);
        }

        /// <summary>
        /// Every tube in the project must reconstruct and then pass CheckTubeHoles; the first
        /// failing tube stops the test, so later tubes are not checked.
        /// </summary>
        private void CheckTubes(Project project)
        {
            foreach (StraightTube tube in project.Tubes)
            {
                bool reconstructTubeStatus = tube.ReconstructTube();
                // On failure the debug shapes are shown and reconstruction runs a second time, so
                // the failing case can be stepped into; only the second result is asserted.
                if (reconstructTubeStatus == false)
                {
                    var shapes = tube.CreateDebugShapes();
                    DebugShapeView.ShowDebugShapesFunc(shapes);
                    reconstructTubeStatus = tube.ReconstructTube(); // for debug brake point
                }
                Assert.IsTrue(reconstructTubeStatus, "ReconstructTube failed");
                CheckTubeHoles(tube);
            }
        }

        /// <summary>
        /// This and the other resource tests differ only in the project data loaded; all checking
        /// is done by CheckTubes.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_SV15305974()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.SV15305974);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_tube_split_error()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.tubes_splitter_error);
            CheckTubes(project);
        }

        /// <summary>
        /// Counts holes that have a lead-in, requires each lead-in's first point to lie outside the
        /// tube solid, and requires at least one lead-in overall.
        /// </summary>
        private static void TestLeadIns(Tube t)
        {
            int cntLeadins = 0;
            // Start and end contours are excluded, so only the cuts along the tube are checked.
            var holes = t.TubeHoles.GetHolesWithoutStartAndEndContour();
            OCBRepClass3d_SolidClassifier solidClassifier = t.TubeShapeSorter.SolidClassifier;

            foreach (var h in holes)
            {
                if (h.CutttingPoints.HasLeadIn)
                {
                    cntLeadins++;
                    // The classifier comes from the tube's shape sorter and tests the first point
                    // of the first cutting edge within the confusion tolerance; a state of ON or
                    // IN fails the assert.
                    solidClassifier.Perform(h.CutttingPoints.FirstEdge.FirstPoint.Point, OCPrecision.Confusion());
                    var st = solidClassifier.State();
                    Assert.IsTrue(st == OCTopAbs_State.TopAbs_OUT, "Leadin point is not outside tube shape : " + st.ToString());
                }
            }
            Assert.IsTrue(cntLeadins > 0, "No Leadin point");
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_SV15305970()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.SV15305970);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_tube_reconstruct()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.tube_reconstruct);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_round_tubes_2x()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.round_tubes_2x);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_no_cutting_contours()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.no_cutting_contours);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_shapesorter_wrong()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.shapesorter_wrong);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_cutting_points()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.cutting_points);
            CheckTubes(project);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestTubeReconstruction_test_tubeholes_ok()
        {
            var project = LoadProjectFromTubeFileData(Resources.Projects.tubeholes_ok_test);
            CheckTubes(project);
        }

        /// <summary>
        /// A hole passes only with at least five cutting points, so a hole with exactly four fails;
        /// the null check comes first so a missing list gives a clear message instead of an
        /// exception.
        /// </summary>
        private void CheckTubeHoles(StraightTube t)
        {
            foreach (var h in t.TubeHoles)
            {
                Assert.IsTrue(h.CutttingPoints != null, "CutttingPoints not ok");
                Assert.IsTrue(h.CutttingPoints.Count > 4, "h.CutttingPoints.Count > 4 , actual=" + h.CutttingPoints.Count);
            }
        }

        /// <summary>
        /// Starts from CreatePosHelperInfo's defaults, shrinks the length from 6 to 5 and picks the
        /// MitterType shape, checks that a location on the tube was found, then builds peers and
        /// applies them through CalculatePoshelpersJob, returning its ReplacedTubes.
        /// </summary>
        private static ReplacedTubes MakePosHelper(Project project, Tube tube, OCGeom_Line viewLine)
        {
            var info = CreatePosHelperInfo(tube, viewLine);
            info.PosHelperSize.Width = 5;
            info.PosHelperSize.Length = 5;
            info.Configuration.PosHelperNumberType = PosHelperNumberType.Single;
            info.PosHelperType = PosHelperShapeType.MitterType;
            Assert.IsNotNull(info);
            Assert.IsNotNull(info.LocationInfo);
            Assert.IsNotNull(info.LocationInfo.InterSectionPoint);
            Assert.IsNotNull(info.LocationInfo.PointOnShell);

            var peers = info.CreatePosHelpersPeers();

            return CalculatePoshelpersJob.ApplyPosHelpers(project, peers);
        }

        /// <summary>
        /// The location is looked up from the tube and view line through
        /// PosHelperLocation.GetLocation and is not checked here; MakePosHelper checks it.
        /// </summary>
        private static PosHelperInfo CreatePosHelperInfo(Tube tube, OCGeom_Line viewLine)
        {
            // Defaults: snapped to the middle, all-same width, a single helper; callers may override
            // fields afterwards.
            return new PosHelperInfo
            {
                Configuration = new PosHelperConfiguration
                {
                    SnapToMid = true,
                    PosHelperWidthType = PosHelperWidthType.AllSameWidth,
                    PosHelperNumberType = PosHelperNumberType.Single
                },
                PosHelperSize = new PosHelperSize
                {
                    Width = 5,
                    Length = 6
                },
                Tube = tube,
                LocationInfo = PosHelperLocation.GetLocation(tube, viewLine)
            };
        }

        /// <summary>
        /// A straight tube from x=0 to x=100 with diameter OD = 50 and no cuts is expected to carry
        /// only its two end contours, and its start contour's outer wire must measure the
        /// circumference, π × 50 ≈ 157.08.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void HolesHasEndContours()
        {
            double OD = 50;
            var prof = MaterialDescription.CreateCircularProfile(OD, 3, "test", 0);
            var t = CadModelBuilder.CreateStraightTube(XPnt(0), XPnt(100), prof);
            var holes = TubeHoles.CreateHoles(t);
            Assert.IsNotNull(holes, "no holes");
            Assert.IsNotNull(holes.StartContour);
            Assert.IsNotNull(holes.EndContour);
            Assert.AreEqual(holes.Count, 2);
            // Compared within the geometric confusion tolerance, so small rounding in the wire
            // length is accepted.
            Assert.AreEqual(holes.StartContour.OuterWire.LengthOfWire(), Math.PI * OD, OCPrecision.Confusion());
        }
    }
}
