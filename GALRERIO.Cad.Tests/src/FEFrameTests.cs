/*
 * Exercises the frame-modelling classes: point lists are made relative and edited, bend tools are
 * hashed, cloned and pooled in a library, frames are built from points and a profile with either a
 * bend or a miter at a corner, and a reference transformation is brought up to date through a
 * batch command. The last group of tests loads sample files from JD2FilesDir or through
 * ModelFromStepFile and checks part counts and load errors. Each test builds its own objects, so
 * the tests do not depend on each other's order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using System.IO;
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Utils;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class FEFrameTests : CADTestBase
    {
        /// <summary>
        /// Runs once before the first test in the class and hands the MSTest context to the shared
        /// CAD setup.
        /// </summary>
        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            CADTestBase.InitCadTests(testContext);
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestXYZPointUpdate()
        {
            // Three points: the origin, one 1000 along Y and one 1000 along Z.
            FEXYZPoints points = new FEXYZPoints(new List<OCgp_Pnt>
            {
                OC.Pnt(0,0,0),
                OC.Pnt(0,1000,0),
                OC.Pnt(0,0,1000)
            });

            FEXYZPoint p0 = points.GetPointByIndex(0);
            FEXYZPoint p1 = points.GetPointByIndex(1);
            FEXYZPoint p2 = points.GetPointByIndex(2);

            // Only p1 and p2 are asserted to be relative after this call; p0 is fetched but never
            // checked.
            points.MakeRelativeAll();

            Assert.IsTrue(p1.IsRelativeAll(), "Expect all relative p1");
            Assert.IsTrue(p2.IsRelativeAll(), "Expect all relative p2");

            // Moves point 1 from (0,1000,0) to (0,1500,0) with the flag false; p2 is then expected
            // to keep its absolute position (0,0,1000) while still being relative.
            points.ChangePoint(1, OC.Pnt(0, 1500, 0), false);

            Assert.IsTrue(p1.IsRelativeAll(), "Expect all relative p1");
            Assert.IsTrue(p2.IsRelativeAll(), "Expect all relative p2");
            Assert.IsTrue(p1.EqualPoint(OC.Pnt(0, 1500, 0)), "Expect same point p1");
            Assert.IsTrue(p2.EqualPoint(OC.Pnt(0, 0, 1000)), "Expect same point p2");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestXYZPointSove()
        {
            FEXYZPoints points = new FEXYZPoints(new List<OCgp_Pnt>
            {
                OC.Pnt(0,0,0),
                OC.Pnt(0,1000,0),
                OC.Pnt(0,0,1000)
            });

            FEXYZPoint p0 = points.GetPointByIndex(0);
            FEXYZPoint p1 = points.GetPointByIndex(1);
            FEXYZPoint p2 = points.GetPointByIndex(2);

            points.MakeRelativeAll();

            Assert.IsTrue(p1.IsRelativeAll(), "Expect all relative p1");
            Assert.IsTrue(p2.IsRelativeAll(), "Expect all relative p2");

            // Same move as in TestXYZPointUpdate but with the flag true; this time p2 is asserted
            // to leave (0,0,1000), so the flag decides whether later points follow the edited one.
            points.ChangePoint(1, OC.Pnt(0, 1500, 0), true);

            Assert.IsTrue(p1.IsRelativeAll(), "Expect all relative p1");
            Assert.IsTrue(p2.IsRelativeAll(), "Expect all relative p2");
            Assert.IsTrue(p1.EqualPoint(OC.Pnt(0, 1500, 0)), "Expect same point p1");
            Assert.IsFalse(p2.EqualPoint(OC.Pnt(0, 0, 1000)), "Expect NOT same point p2");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestBendToolHash()
        {
            // b1 and b3 differ only in their name, and b2 differs from b1 only in the second
            // argument (5 against 4); the asserts below expect the name not to affect the hash and
            // that argument to change it.
            BendTool b1 = new BendTool(50, 5, 100, "tool1");
            int h1 = b1.GetHash();
            BendTool b2 = new BendTool(50, 4, 100, "tool2");
            int h2 = b2.GetHash();
            BendTool b3 = new BendTool(50, 5, 100, "tool3");
            int h3 = b3.GetHash();

            Assert.AreNotEqual(h1, h2);
            Assert.AreEqual(h1, h3);

            BendToolsLibrary library = new BendToolsLibrary();
            Assert.AreEqual(0, library.Count, "Expect no tools");

            // Three tools are added but two are expected afterwards, because b3 hashes the same as
            // b1 and the library is expected not to store it again.
            library.Add(b1);
            library.Add(b2);
            library.Add(b3);

            Assert.AreEqual(2, library.Count, "Expect 2 tools");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestReverseOfXYZPoints()
        {
            FEXYZPoints points = new FEXYZPoints(new List<OCgp_Pnt>
            {
                new OCgp_Pnt(0,0,0),
                new OCgp_Pnt(0,1000,0),
            });

            // The clone is reversed while the original is left as is, so after Reverse start[1]
            // must match points[0] and start[0] must match points[1].
            FEXYZPoints start = points.DeepClone();

            AssertEqualPoint(points[0], start[0]);
            AssertEqualPoint(points[1], start[1]);

            start.Reverse();

            AssertEqualPoint(points[0], start[1]);
            AssertEqualPoint(points[1], start[0]);
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestRefTransformation()
        {
            FEXYZPoints pnts = new FEXYZPoints(new List<OCgp_Pnt>
            {
                OC.PntX(0),
                OC.PntX(500)
            });

            Profile2D profile = MaterialDescription.CreateCircularProfile(40, 4).Profile;

            // No bend tool is passed, so this frame is built from the circular profile alone.
            FEFrame frame = FEFrameMaker.MakeFrame(pnts, profile, null);

            FERefTransformation ref1 = new FERefTransformation(new string[] { frame.ID }, pnts[0].ID, pnts[1].ID, 3, 100);

            FEDocument doc = new FEDocument();

            doc.AddChild(frame);
            doc.AddChild(ref1);

            // The first updater finds the out-of-date reference and returns at least one command;
            // the shape stays null until Execute runs.
            BatchCommand bc = new FERefTransformationUpdater(doc).Command;
            Assert.IsTrue(bc.Count > 0, "Expect command's");

            Assert.IsNull(ref1.Shape, "Expect shape is null");

            bc.Execute();

            Assert.IsNotNull(ref1.Shape, "Expect shape");

            // A fresh updater after execution is expected to produce an empty command, because the
            // reference is now up to date.
            bc = new FERefTransformationUpdater(doc).Command;
            Assert.AreEqual(0, bc.Count, "Expect 0 command (ref is up to date)");
        }

        /// <summary>
        /// Builds an L-shaped path (0,0,0) to (0,500,0) to (500,500,0) with a right-angle corner at
        /// index 1, which the bend and miter tests then change.
        /// </summary>
        private static FEXYZPoints MakeXYZPoints()
        {
            FEXYZPoints points = new FEXYZPoints(new List<OCgp_Pnt>
            {
                OC.Pnt(0,0,0),
                OC.Pnt(0,500,0),
                OC.Pnt(500,500,0)
            });

            return points;
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestFrameWithBend()
        {

            FEXYZPoints points = MakeXYZPoints();

            points.PointAt(1).ConnectionType = ConnectionType.Bend;

            BendTool tool = new BendTool
            {
                CLR = 300,
                Wall = 3,
                Width = 40,
                Height = 40,
                CornerRadius = 0
            };

            Profile2D p = tool.GetProfile();

            // The "as" cast yields null when the first part is not a bent tube, so the next assert
            // also checks the part's type.
            FEBendedTube bt = FEFrameMaker.MakeFrame(points, p, tool).Parts.First() as FEBendedTube;

            Assert.IsNotNull(bt, "Expect bent tube");

            // The part at index 1 is expected to be the bend made at the corner point.
            Assert.IsNotNull(bt.AllParts[1] as FETubeBendPart, "Expect bend part");

            UnbendTubeResult unbendResult = UnbendTubeAlgo.Perform(bt);

            Assert.IsNotNull(unbendResult, "Expect unbend result");
            Assert.IsNotNull(unbendResult.UnbendedShape, "Expect unbend shape");

            // The straight info and TotalStraightLenght are compared with exact double equality,
            // so both must compute the unbent length in the same way.
            StraightTubeInfo unbendInfo = ModelConvert.MakeStraightInfoFromBentTube(bt);

            Assert.IsNotNull(unbendInfo, "Expect unbend info");

            double l1 = unbendInfo.TubeData.Length;

            double l2 = bt.TotalStraightLenght();

            Assert.AreEqual(l1, l2, "Expect same length");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestFrameWithMiter()
        {

            FEXYZPoints points = MakeXYZPoints();

            // With a miter joint and no bend tool, the frame is expected to split into two base
            // parts at the corner.
            points.PointAt(1).ConnectionType = ConnectionType.Mitter;

            Profile2D p = MaterialDescription.CreateRectangularProfile(40, 40, 3, 0).Profile;
            BendTool tool = null;

            FEFrame frame = FEFrameMaker.MakeFrame(points, p, tool);

            Assert.AreEqual(2, frame.BaseParts.Count, "Expect 2 parts");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestWegeParamLib()
        {
            // A new library starts with one item already selected; assigning an item it does not
            // hold adds it, and assigning null leaves a non-null selection.
            FEWedgeParamLib lib = new FEWedgeParamLib();

            Assert.IsNotNull(lib.Selected, "Expect selected");
            Assert.AreEqual(1, lib.Count, "Expect 1 item");

            var cut = new FECutWedgeParameters();
            lib.Selected = cut;

            Assert.AreEqual(2, lib.Count, "Expect 2 items");

            Assert.IsTrue(lib.ContainsById(cut.ID), "Expect exist by ID");

            lib.Selected = null;

            Assert.IsNotNull(lib.Selected, "Still expect a selected altough its set to null");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void Test_S2000_Roll_bar()
        {
            ImportModel model = ModelFromStepFile("S2000 Roll Bar.STEP");

            List<TubeItem> tubeItems = model.TubeItems.ToList();
            // The 3 bent and 5 straight tubes add up to the 8 tube items; plates are counted
            // separately.
            List<TubeItem> bentTubes = model.BentTubes().ToList();
            List<TubeItem> straights = model.StraightTubes().ToList();
            List<PlateItem> plates = model.Plates.ToList();

            Assert.AreEqual<int>(8, tubeItems.Count, "Expect 6 tubes");
            Assert.AreEqual<int>(3, bentTubes.Count, "Expect 3 bent tubes");
            Assert.AreEqual<int>(5, straights.Count, "Expect 5 straight tubes");
            Assert.AreEqual<int>(6, plates.Count, "Expect 6 plates");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void Test_Rail_posts()
        {
            string fnam = Path.Combine(JD2FilesDir, "Rail posts.jd2job");

            TubeCamModel model = SOLSAREL.Utils.FileLoader.LoadModel<TubeCamModel>(fnam);

            Assert.IsNotNull(model, "Expect cam model");

            Operation oper = model.Operations.FirstChild();

            Assert.IsNotNull(oper, "Expect operation");

            Assert.IsNotNull(oper.Tool, "Expect Tool");

            // The assert passes as long as not every operation carries plasma data.
            Assert.IsFalse(model.Operations.AllHavePlasmaData(), "Expect no plasma data");
        }

        /// <summary>
        /// On .NET Framework this attribute lets the catch block below receive corrupted-state
        /// exceptions from native code while a file loads.
        /// </summary>
        [TestMethod]
        [HandleProcessCorruptedStateExceptions]
        [TestCategory("JD2Models")]
        public void TestFileLoad()
        {
            // Only files directly in the folder are listed, not those in subfolders.
            string[] files = System.IO.Directory.GetFiles(JD2FilesDir, "*.*");

            Assert.IsTrue(files.Length > 0, "Expect test files");

            int failures = 0;

            foreach (string file in files)
            {
                // Failures are counted instead of stopping the loop, so every file is tried and
                // each failing name is printed before the final assert.
                try
                {
                    JD2Node doc = SOLSAREL.Utils.FileLoader.Load(file);

                    // AssertFailedException derives from Exception, so a null result is caught and
                    // counted as a failure like any load error.
                    Assert.IsNotNull(doc);
                }
                catch (Exception exc)
                {
                    failures++;

                    Console.WriteLine("Failed to load file : " + file);
                    Console.WriteLine("Error : " + exc.Message);
                }
            }

            Assert.AreEqual<int>(0, failures, "Expect no fails");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestBendToolLibraryStorage()
        {
            BendTool original = new BendTool { Name = "Bent tool test", OD = 50, Wall = 5, CLR = 100};

            BendToolsLibrary library = new BendToolsLibrary();
            Assert.AreEqual<int>(0, library.Count, "Expect no tools");

            library.Add(original);
            Assert.AreEqual<int>(1, library.Count, "Expect 1 tool");

            BendToolsLibrary clone = library.DeepClone();

            // The comparison uses Equals, so the cloned library must not count as equal to its
            // source.
            Assert.AreNotEqual(clone, library);

            Assert.AreEqual<int>(1, clone.Count, "Expect 1 tool");
        }

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestBendToolStorage()
        {
            BendTool original = new BendTool {Name = "Bent tool test", OD = 50, Wall = 5, CLR = 100};

            Assert.IsTrue(original.IsRoundProfile(), "Expect round profile");

            Assert.IsNotNull(original.GetProfile(), "Expect profile");

            BendTool clone = original.DeepClone();

            Assert.AreNotSame(original, clone, "Expect different instance");

            Assert.IsTrue(clone.IsRoundProfile(), "Expect round profile clone");

            // The clone keeps the same ID as the original instead of getting a new one.
            Assert.AreEqual(original.ID, clone.ID, "ID");
            Assert.AreEqual(original.Name, clone.Name, "Name");
            Assert.AreEqual(original.OD, clone.OD, "OD");
            Assert.AreEqual(original.Wall, clone.Wall, "Wall");
            Assert.AreEqual(original.CLR, clone.CLR, "CLR");

            Assert.IsNotNull(clone.GetProfile(), "Expect profile clone");
        }
    }
}
