/*
 * Unit tests for straight tubes and the frames built from point lists: creation and length, a
 * serialize and deserialize round trip through a project, conversion to job and CAM items, point
 * lengths, bent and mitred frames from polar coordinates, point displacement, and the tube surface
 * calculator. Tests build their geometry in code through MaterialDescription, CadModelBuilder and
 * FEFrameMaker and share no state; class setup runs once through InitCadTests. Lengths and
 * coordinates are compared within small tolerances to absorb rounding.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BELTETRA.OCDotNet;
using WindMill.Archive;
namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TubeTests : CADTestBase
    {
        /// <summary>
        /// A circular profile tube from the origin to x=100 must have a shape and a length within
        /// 0.01 of 100, the distance between its end points.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void CreateTubeTest()
        {
            var length = 100d;
            var origin = OCgp.Origin();
            var end = XPnt(length);
            var tubeGeom = MaterialDescription.CreateCircularProfile(10, 1, "test");
            var tube = new StraightTube(YDir(), tubeGeom.Profile, tubeGeom.MaterialDescription, origin, end);
            Assert.IsNotNull(tube);
            Assert.IsNotNull(tube.Shape, "shape is null");
            Assert.AreEqual(length, tube.Length, 0.01, "length not same");
        }

        /// <summary>
        /// Uses InitCadTests, where the other test classes call InitTest.
        /// </summary>
        [ClassInitialize]
        public static void Init(TestContext testContext)
        {
            InitCadTests(testContext);
        }

        /// <summary>
        /// Round-trips a 1000-long tube through a project written to memory and read into a new
        /// project, then finds it again by Id.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void SeralizeProjectTest()
        {
            var length = 1000d;
            var origin = OCgp.Origin();
            var end = XPnt(length);
            var tubeGeom = MaterialDescription.CreateCircularProfile(100, 10, "test");
            var tube = new StraightTube(YDir(), tubeGeom.Profile, tubeGeom.MaterialDescription, origin, end);
            Assert.IsNotNull(tube);
            Assert.AreEqual(length, tube.Length, 0.1);
            
            Project project = new Project();
            project.AddTube(tube);

            MemoryStream ms = new MemoryStream();
            project.Serialize(ms, StorageOptions.Default);
            // Writing advances the stream position, so it is rewound before DeSerialize reads it.
            ms.Position = 0;
            Project project2 = new Project();
            project2.DeSerialize(ms);
            // The as cast gives null for anything but a StraightTube, so the next assert also
            // checks that the type survives.
            Tube tube2 = project2.GetTubeById(tube.Id) as StraightTube;
            Assert.IsNotNull(tube2);
            // The copy must not compare equal with == yet keep the same Id and a length within 0.1
            // of 1000.
            Assert.IsFalse(tube2 == tube );
            Assert.IsTrue(tube2.Id == tube.Id );
            Assert.AreEqual(tube2.Length, length, 0.1);

        }

        /// <summary>
        /// Square tubes are expected to report both the square flag and the square profile type.
        /// </summary>
        private void AssertTubeIsSquare(Tube tube)
        {
            Assert.IsTrue(tube.MaterialDescription.IsSquare);
            Assert.AreEqual(ProfileType.Square,tube.MaterialDescription.ProfileInfo.ProfileType);
        }
        /// <summary>
        /// A square tube from (1000,0,0) to (0,1000,0) becomes a named job item and then a CAM item
        /// with two contours.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestConvertTube()
        {
            var tube = CadModelBuilder.CreateSmallSquareStraightTube(XPnt(1000), YPnt(1000));
            Assert.IsNotNull(tube);

            TubeItem jobTube = ModelConvert.MakeTubeItem(tube, "AName");
            Assert.IsNotNull(jobTube);
            Assert.AreEqual(jobTube.Name, "AName");
            
            TubeCamItem camItem = ModelConvert.ToTubeCamItem(jobTube);
            Assert.IsNotNull(jobTube);

            Assert.AreEqual(camItem.Contours.Count, 2, "Expect 2 contours");
            Assert.IsNull(camItem.Contours[0].Path);
            Assert.IsNull(camItem.Contours[1].Path);

            // Contour paths stay null until UpdateContours fills them, which the asserts check
            // before and after.
            camItem.UpdateContours();

            Assert.IsNotNull(camItem.Contours[0].Path);
            Assert.IsNotNull(camItem.Contours[1].Path);
        }

        /// <summary>
        /// The second point's Length reads 0 until UpdatePoints sets it to its distance from the
        /// first, 1000 for points at x=0 and x=1000.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestXYZPoinWithLength()
        {
            var origin = new OCgp_Pnt();
            var x = new OCgp_Pnt(1000.0, 0, 0);

            var p1 = new FEXYZPoint(origin, null);
            
            var p2 = new FEXYZPoint(x, null);

            var xyz = new FEXYZPoints(new List<FEXYZPoint> {p1, p2});
            Assert.AreEqual(0, xyz.GetPointByIndex(1).Length, 0.001);
            xyz.UpdatePoints();
            Assert.AreEqual(1000, xyz.GetPointByIndex(1).Length, 0.001);


        }

        /// <summary>
        /// Three polar points, 500 then 1000 long with a 90° inclination on the last, are solved
        /// and joined with a Bend connection using a tool of CLR 100 and OD 50; the frame must hold
        /// a bent tube and count as a single bent tube.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestBentTubeWithPolarCoord()
        {
            var origin =  new FEXYZPoint(OCgp.Origin(), null) ;

            var p2 = FEXYZPoint.New();
            p2.UsePolarCoordinates = true;
            p2.Length = 500;
            p2.ConnectionType = ConnectionType.Bend;

            var p3 = FEXYZPoint.New();
            p3.UsePolarCoordinates = true;
            p3.Length = 1000;
            p3.InclinationAngleRad = 90.0.DegreesToRadians();

            var tool = new BendTool { CLR = 100, Wall = 5, OD = 50};

            var pnts = new FEXYZPoints(new List<FEXYZPoint> {origin, p2,  p3},true);
            pnts.SolvePoints();
            var frame = FEFrameMaker.MakeFrame(pnts, null, tool , false);

            Assert.IsNotNull(frame.BentTubes().FirstOrDefault());
            Assert.IsTrue(frame.IsSingleBentTube());
            
        }

        /// <summary>
        /// Same points as the bend test but joined with a Mitter connection: no bent tube is made,
        /// and the two straight parts keep the 500 and 1000 lengths given.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestMitterFrameWithPolarCoord()
        {
            var origin = new FEXYZPoint(OCgp.Origin(), null);

            var p2 = FEXYZPoint.New();
            p2.UsePolarCoordinates = true;
            p2.Length = 500;
            p2.ConnectionType = ConnectionType.Mitter;

            var p3 = FEXYZPoint.New();
            p3.UsePolarCoordinates = true;
            p3.Length = 1000;
            p3.InclinationAngleRad = 90.0.DegreesToRadians();

            var tool = new BendTool { CLR = 100, Wall = 5, OD = 50 };

            var points = new FEXYZPoints(new List<FEXYZPoint> { origin, p2, p3 }, true);
          
            var frame = FEFrameMaker.MakeFrame(points, null, tool, false);
          
            Assert.IsNull(frame.BentTubes().FirstOrDefault());
            Assert.IsFalse(frame.IsSingleBentTube());

            var parts = frame.AllStraightParts().ToList();
            Assert.AreEqual(2,parts.Count,"Expect 2 parts");
            Assert.AreEqual(500,parts[0].Lenght());
            Assert.AreEqual(1000, parts[1].Lenght());

        }

        /// <summary>
        /// Moves a frame's first point by a relative X of 200 and checks that only that point
        /// moves.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestFrameDisplacePoints()
        {
            var tube = CadModelBuilder.CreateSmallSquareStraightTube(XPnt(1000), YPnt(1000));
            var frame = FEFrameMaker.MakeFromTube(tube);
            var start = frame.XyzPoints.FirstPoint();
            
            var info = new FEXYZDisplacementInfo();
            // A displacement with no axis checked is not valid; checking relative X with value 200
            // makes it valid.
            Assert.IsFalse(info.IsValid(),"Expect not valid");
            info.Relative.X.IsChecked = true;
            info.Relative.X.Value = 200;
            Assert.IsTrue(info.IsValid(), "Expect valid");

            var result = FEDisplacePoints.Apply(new List<FEXYZPoint> {start}, info);
            Assert.IsNotNull(result);
            // Applying it yields one new frame whose first point has X larger by 200 within 0.001,
            // while its last point equals the original frame's last point.
            Assert.AreEqual(result.Items.Count,1,"Expect one new frame");
            var f2 = result.Items[0].NewItem as FEFrame;
            var oldX = start.GetPoint().X();
            
            Assert.AreEqual(f2.XyzPoints.FirstPoint().GetPoint().X()-oldX, 200, 0.001,"Expect 200");
            Assert.IsTrue(f2.XyzPoints.LastPoint().EqualPoint(frame.XyzPoints.LastPoint()),"Expect same points");
            Assert.IsFalse(f2.XyzPoints.FirstPoint().EqualPoint(frame.XyzPoints.FirstPoint()), "Expect not same points");

        }

        /// <summary>
        /// The surface calculator's 3D origin must map to (0,0) in 2D and back to within 0.01, and
        /// the direction from the tube's Point(0) to that origin must equal the tube's UpVector.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestNeutralPoint()
        {
            var tube = CadModelBuilder.CreateSmallSquareStraightTube(XPnt(1000), YPnt(1000));
            Assert.IsNotNull(tube);
            AssertTubeIsSquare(tube);
            var s = tube.GetSurfaceCalculator();
            Assert.IsNotNull(s);

            var orgin = s.GetOrigin3D();
            var op = s.To2D(orgin);
            Assert.AreEqual(op.Y(), 0, 0.001, "Expect y =0");
            Assert.AreEqual(op.X(), 0, 0.001, "Expect x=0");
            Assert.IsTrue(s.To3D(op).Point.EqualPoint(orgin, 0.01), "Expect same point");
            var tubeDir = tube.Point(0).Direction(orgin);  
            Assert.IsTrue(  tube.UpVector.EqualDir(tubeDir),"Expect same direction");
        }

        /// <summary>
        /// The small square builder must give a profile that is both flagged and typed square.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestCreateSmallSquareStraightTube()
        {
            var tube = CadModelBuilder.CreateSmallSquareStraightTube(Origin(), XPnt(1000));
            Assert.IsNotNull(tube);
            AssertTubeIsSquare(tube);
        }

        /// <summary>
        /// Same check for the large square builder.
        /// </summary>
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestCreateLargeSquareStraightTube()
        {
            var tube = CadModelBuilder.CreateLargeSquareStraightTube(Origin(), XPnt(1000));
            Assert.IsNotNull(tube);
            AssertTubeIsSquare(tube);
        }
    }
}
