/*
 * Unit tests for the straight-tube geometry: length, neutral and winding coordinates, membership
 * on the tube or its infinite line, parameters, intersections, splitting, cloning and editing the
 * tube's points or profile. Further tests round-trip projects through in-memory archives and
 * serialize contour wires to a stream. A small IFile implementation, FileStream, wraps a
 * System.IO.Stream with a BinaryReader and BinaryWriter, and Persistor builds a new one on each
 * call to save or load a string or byte array. Tests of these helpers must rewind the stream
 * between writing and reading.
 */
using BELTETRA.OCDotNet;

using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;

using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.IO;

using WindMill.Archive;
using WindMill.StructStorage;
using BELTETRA.OCDotNet.Foundation;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class StraightTubeTest : CADTestBase
    {
		#region additional test initialization like external path
		/// <summary>
		/// Runs once before the tests in this class and passes the MSTest context to the base
		/// class's InitTest setup.
		/// </summary>
		[ClassInitialize()]
        public static new void InitTests(
            TestContext testContext)
        {
            InitTest(testContext);
        }
		#endregion additional test initialization attributes

        /// <summary>
        /// Builds a tube from the origin along +X, so for example length 100 gives a tube ending at
        /// XPnt(100) and Length 100.
        /// </summary>
        StraightTube CreateTubeWithLengthXDir(double length)
        {
            return CreateStraightCircularTube(
                 Origin(), XPnt(length)
               );
        }

        /// <summary>
        /// Derives the wall thickness as a tenth of the radius, so radius 50 gives thickness 5, and
        /// builds the tube from the origin to XPnt(length) with that explicit circular profile.
        /// </summary>
        StraightTube CreateCircularTubeWithLengthXDir(double length, double radius)
         {
             var thickness = radius / 10.0;
             var profile = CadMaterialBuilder.CircularMaterialProfile(radius, thickness);

             return CadModelBuilder.CreateStraightTube(
                Origin(), XPnt(length), profile
              );
         }


        /// <summary>
        /// Checks that the neutral point maps to winding coordinate (0,0) within 0.01, and that
        /// both that computed coordinate and a literal (0,0) map back onto the neutral point within
        /// 0.1.
        /// </summary>
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TestTubeNeutralPoint()
        {
            var tube = CreateTubeWithLengthXDir(1000);

            OCgp_Pnt np = tube.NeutralPoint;
            OCgp_Pnt2d wPnt = tube.GetWindingCoordinate(np);

            Assert.AreEqual(wPnt.X(), 0.0, 0.01, "Expect X zero");
            Assert.AreEqual(wPnt.Y(), 0.0, 0.01, "Expect Y zero");

            Assert.IsTrue(tube.GetSurfaceCoordinate(wPnt).Point.EqualPoint(np, 0.1), "Expect neutral point equal sc");
            Assert.IsTrue(tube.GetSurfaceCoordinate(new OCgp_Pnt2d(0.0, 0.0)).Point.EqualPoint(np, 0.1), "Expect neutral point equal surface");
        }

        /// <summary>
        /// Round-trips a one-tube project through a memory archive: the loaded project and tube are
        /// new instances, but the tube keeps its Id and its 100-unit length.
        /// </summary>
        [TestMethod()]
        [TestCategory("Project")]
        public void ArchiveProjectTest()
        {
            var project = new Project();
            var tube = CreateStraightCircularTube(XPnt(0), XPnt(100.0));

            project.AddTube(tube);
            var arch = Project.CreateProjectMemoryArchive();
            // The archive is expected to count as a CAD archive as soon as it is created, before
            // anything is stored in it.
            Assert.IsTrue(Project.IsCADArchive(arch.Info));

            project.StoreToArchive(arch);
            var project2 = Project.FromArchive(arch);

            Assert.IsNotNull(project2);
            Assert.IsFalse(project == project2);
            Assert.IsTrue(project2.TubeCount == project.TubeCount);

            Tube tube2 = project2.GetTubeById(tube.Id);
            Assert.IsFalse(tube == tube2);
            Assert.IsTrue(tube.Id == tube2.Id);
            Assert.AreEqual(tube.Length, tube2.Length, delta:0.01);

            arch.CloseArchive();
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void LengthTest()
        {
            var tube = CreateTubeWithLengthXDir(100.0);

            Assert.AreEqual(100.0, tube.Length, delta: 0.01);

            tube = CreateStraightCircularTube(Origin(), Pnt(30.0, 40.0));

            Assert.AreEqual(50.0, tube.Length, delta: 0.01);

            tube = CreateStraightCircularTube(Origin(), Pnt(-30.0, -40.0));

            Assert.AreEqual(50.0, tube.Length, delta: 0.01);
        }

        [TestMethod()]
        [TestCategory("Tubes")]
        public void ContourSerialize()
        {
            var circle = Contour2D.CreateCircularContour(100.0);
            var rect = Contour2D.CreateRectangularContour(100.0, 50.0, 3.0);

            MemoryStream ms = new MemoryStream();

            OCSerialize.ShapeToStream(circle.Wire, ms);
            var pos1 = ms.Position;
            OCSerialize.ShapeToStream(rect.Wire, ms);
            var pos2 = ms.Position;

            // The stream must be rewound, otherwise the first read would start after the second
            // wire.
            ms.Position = 0;

            var circle2 = OCTopoDS.Wire( OCSerialize.ShapeFromStream(ms) );
            Assert.AreEqual(pos1, ms.Position);
            var rect2 = OCTopoDS.Wire(OCSerialize.ShapeFromStream(ms));
            Assert.AreEqual(pos2, ms.Position);
        }

        /// <summary>
        /// HardClone keeps the runtime type, StraightTube, and the length of the source tube.
        /// </summary>
        [TestMethod()]
        [TestCategory("Project")]
        public void HardCloneTube()
        {
            var tube = CreateTubeWithLengthXDir(100.0);

            Assert.AreEqual(100.0, tube.Length, delta: 0.1);

            var hc = tube.HardClone();

            Assert.IsTrue(hc is StraightTube);

            Assert.AreEqual(hc.Length, tube.Length, delta: 0.1);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void LineTest()
        {
            var tube = CreateTubeWithLengthXDir(100.0);

            Assert.IsNotNull(tube.Line);

            var ax1 = tube.Line.Position();

            AssertEqual(Origin(), ax1.Location());
            AssertEqual(XDir(), ax1.Direction());
        }

        /// <summary>
        /// The tube's line is unbounded, so points beyond either end, at 101 and -1, still count as
        /// on it; only the point moved sideways in Y fails.
        /// </summary>
        [TestMethod()]
        [TestCategory("Project")]
        public void IsOnTubeLineTest()
        {
            var tube = CreateTubeWithLengthXDir(100.0);

            Assert.IsTrue(tube.IsOnTubeLine(Origin()), "0");
            Assert.IsTrue(tube.IsOnTubeLine(XPnt(100.0)), "100");
            Assert.IsTrue(tube.IsOnTubeLine(XPnt(101.0)), "101");
            Assert.IsTrue(tube.IsOnTubeLine(XPnt(-1.0)), "-1");

            Assert.IsFalse(tube.IsOnTubeLine(Pnt(0.0, 10.0, 0.0)), "Y");
        }

        /// <summary>
        /// Unlike IsOnTubeLine, IsOnTube is bounded by the end points: 0 and 100 pass, 101 and -1
        /// fail.
        /// </summary>
        [TestMethod()]
        [TestCategory("Project")]
        public void IsOnTubeTest()
        {
            var tube = CreateTubeWithLengthXDir(100.0);

            Assert.IsTrue(tube.IsOnTube(Origin()), "0");
            Assert.IsTrue(tube.IsOnTube(XPnt(100.0)), "100");
            Assert.IsFalse(tube.IsOnTube(XPnt(101.0)), "101");
            Assert.IsFalse(tube.IsOnTube(XPnt(-1.0)), "-1");
            Assert.IsFalse(tube.IsOnTube(Pnt(0.0, 10.0, 0.0)), "Y");
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void GetSurfaceCoordinateTest()
        {
            var tube = CreateCircularTubeWithLengthXDir(1000, 50);
            var wc = new OCgp_Pnt2d(10.0, 10.0);
            Assert.IsTrue(tube.GetSurfaceCoordinate(wc, out OCgp_Pnt pnt, out OCgp_Dir dir));
            Assert.IsTrue(dir.IsNormal(tube.Dir, OCUtils.ANG_TOLERANCE), "IsNormal");
            var wc2 = tube.GetWindingCoordinate(pnt);

            double U1 = pnt.X();
            double V1 = pnt.Y();

            Assert.AreEqual(wc.X(), wc2.X(), 0.01, "Expect X equal");
            Assert.AreEqual(wc.Y(), wc2.Y(), 0.01, "Expect Y equal");

        }

        [TestMethod()]
        [TestCategory("Project")]
        public void GetShellTest()
        {
            var tube = CreateTubeWithLengthXDir(100.0);

            Assert.IsNotNull(tube.GetInfiniteShell(true));
        }

        /// <summary>
        /// GetPointOnTube takes a distance along the line rather than a fraction: on a 200-long
        /// tube, 100 gives XPnt(100), not the end. It extrapolates too, so 300 and -50 give points
        /// beyond the ends.
        /// </summary>
        [TestMethod()]
        [TestCategory("Project")]
        public void GetPointOnTubeTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);

            AssertEqual(Origin(), tube.GetPointOnTube(0.0));
            AssertEqual(XPnt(100.0), tube.GetPointOnTube(100.0));
            AssertEqual(XPnt(200.0), tube.GetPointOnTube(200.0));
            AssertEqual(XPnt(300.0), tube.GetPointOnTube(300.0));
            AssertEqual(XPnt(-50.0), tube.GetPointOnTube(-50.0));
        }

        /// <summary>
        /// GetParam, in contrast, returns a fraction of the length: on a 200-long tube, x = 100
        /// gives 100 / 200 = 0.5.
        /// </summary>
        [TestMethod()]
        [TestCategory("Project")]
        public void GetParamTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);

            var param0 = tube.GetParam(Origin());
            var param1 = tube.GetParam(XPnt(100.0));
            var param2 = tube.GetParam(XPnt(200.0));

            Assert.AreEqual(param0, 0.0, 0.001);
            Assert.AreEqual(param1, 0.5, 0.001);
            Assert.AreEqual(param2, 1.0, 0.001);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void GetIntersectionPointTest()
        {
            var tube = CreateStraightCircularTube(Origin(), XPnt(100.0));
            var tube2 = CreateStraightCircularTube(Origin(), YPnt(100.0));

            var pnt = tube.GetIntersectionPoint(tube2);

            Assert.IsNotNull(pnt);
            AssertEqual(Origin(), pnt);

            tube = CreateStraightCircularTube(XPnt(-10.0), XPnt(100.0));
            tube2 = CreateStraightCircularTube(YPnt(-20.0), YPnt(100.0));

            pnt = tube.GetIntersectionPoint(tube2);
            Assert.IsNotNull(pnt);
            AssertEqual(Origin(), pnt);

			// ambigue
            tube = CreateStraightCircularTube(Pnt(10.0, 0.0, 0.0), XPnt(100.0));
            tube2 = CreateStraightCircularTube(Pnt(0.0, 0.0, 10.0), YPnt(100.0));

			pnt = tube.GetIntersectionPoint(tube2);
            Assert.IsNull(pnt);
		}

        [TestMethod()]
        [TestCategory("Project")]
        public void CreateSubShapeTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);
            var shape = tube.CreateSubShape(0.0, 1.0);
            Assert.IsNotNull(shape);

        }

        [TestMethod()]
        [TestCategory("Project")]
        public void CreateSolidSubShapeTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);
            var shape = tube.CreateSolidSubShape(0.0, 1.0, true, 0.0);

            Assert.IsNotNull(shape);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void CreateBaseShapeTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);
            var shape = tube.BaseShape;

            Assert.IsNotNull(shape);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void CloneTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);

            var newTube = tube.Clone(keepId: false);

            Assert.IsNotNull(newTube);
            Assert.AreNotSame(newTube, tube);
            Assert.AreNotEqual(tube.Id, newTube.Id);

            newTube = tube.Clone(keepId: true);
            Assert.IsNotNull(newTube);
            Assert.AreNotSame(newTube, tube);
            Assert.AreEqual(tube.Id, newTube.Id);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void ChangeProfileOfTubeTest()
        {
            var tube = CreateTubeWithLengthXDir(200.0);
            var profile = CadMaterialBuilder.CircularMaterialProfile(25, 5);

            tube.ChangeProfileAndTransform(profile);

            Assert.AreEqual(tube.MaterialDescription.Diameter, 25.0, 0.001);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void ChangePointTest()
        {
            int num;
            var tube = CreateTubeWithLengthXDir(100.0);

            AssertEqual(XPnt(0.0), tube.Point(0));
            AssertEqual(XPnt(100.0), tube.Point(1));
            num = 0;

            tube.ChangePoint(XPnt(200.0), num);
            AssertEqual(XPnt(200.0), tube.Point(0));
            AssertEqual(XPnt(100.0), tube.Point(1));
            num = 1;

            tube.ChangePoint(Origin(), num);
            AssertEqual(XPnt(200.0), tube.Point(0));
            AssertEqual(XPnt(0.0), tube.Point(1));
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void CanBeSplittedByTest()
        {
            // split in the middle
            double param1 = 0.0, param2 = 0.0;
            var tube1 = CreateStraightCircularTube(
                XPnt(-100.0), XPnt(100.0)
                );

            var tube2 = CreateStraightCircularTube(
                YPnt(-100.0), YPnt(100.0)
                );

            Assert.IsTrue(tube1.CanBeSplittedBy(tube2, out param1, out param2));
            Assert.AreEqual<double>(0.5, param1);
            Assert.AreEqual<double>(0.5, param2);

            // tubes end before their crossing point, no split
            tube1 = CreateStraightCircularTube(XPnt(100.0), XPnt(200.0));
            // Both tubes run from 100 to 200 along their own axes, so their lines meet at the
            // origin, which lies outside both tubes.
            tube2 = CreateStraightCircularTube(YPnt(100.0), YPnt(200.0));

            Assert.IsFalse(tube1.CanBeSplittedBy(tube2, out param1, out param2));
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void SimpleTubeTest()
        {
            double length = 100.0;
            var tube = CreateTubeWithLengthXDir(length);

            Assert.IsNotNull(tube);
            Assert.AreEqual(length, tube.Length, delta: 0.01);
            AssertEqual(Origin(), tube.Point(0));
            AssertEqual(XPnt(length), tube.Point(1));
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void StraightTubeConstructorIdTest()
        {
            var tube = new StraightTube(String.Empty);
            Assert.IsNotNull(tube);
            Assert.AreEqual(String.Empty, tube.Id);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void StraightTubeConstructorTest()
        {
            var dir = YDir();
            var matDesc = new MaterialProfile2D();
            var P1 = Origin();
            var P2 = XPnt(100.0);
            var tube = new StraightTube(dir, matDesc, P1, P2);

            Assert.IsNotNull(tube);
            Assert.IsNotNull(tube.Profile);
            Assert.IsNull(tube.MaterialDescription);
        }
    }

	/// <summary>
	/// Stream-backed IFile that writes values as raw binary in call order; values must be loaded in
	/// the same order and types in which they were stored, since nothing marks their boundaries or
	/// types.
	/// </summary>
	public class FileStream : IFile
	{
		private System.IO.Stream _stream;
		private System.IO.BinaryReader _reader;
		private System.IO.BinaryWriter _writer;

		public FileStream(System.IO.Stream stream)
		{
			_stream = stream;
			_reader = new BinaryReader(stream);
			_writer = new BinaryWriter(stream);
		}

	    /// <summary>
	    /// Returns null because no archive entry backs this stream.
	    /// </summary>
	    public IArchiveEntry Entry => null;

	    public void LoadFromArchive(out bool value)
		{
			value = _reader.ReadBoolean();
		}

		/// <summary>
		/// Reads the Int32 length prefix that StoreToArchive(byte[]) writes and then exactly that
		/// many bytes; for { 1, 2 } this is the 4-byte length 2 followed by the 2 data bytes.
		/// </summary>
		public void LoadFromArchive(out byte[] value)
		{
			value = _reader.ReadBytes(_reader.ReadInt32());
		}

		public void LoadFromArchive(out double value)
		{
			value = _reader.ReadDouble();
		}

		public void LoadFromArchive(out long value)
		{
			value = _reader.ReadInt64();
		}

        public void LoadFromArchive(out int value)
        {
            value = _reader.ReadInt32();
        }

		/// <summary>
		/// BinaryReader.ReadString reads the length-prefixed string format that
		/// BinaryWriter.Write(string) produces.
		/// </summary>
		public void LoadFromArchive(out string value)
		{
			value = _reader.ReadString();
		}

		public void StoreToArchive(bool value)
		{
			_writer.Write(value);
		}

		/// <summary>
		/// The length is written first so that LoadFromArchive(out byte[]) knows how many bytes to
		/// read back.
		/// </summary>
		public void StoreToArchive(byte[] value)
		{
			_writer.Write(value.Length);
			_writer.Write(value);
		}

		public void StoreToArchive(double value)
		{
			_writer.Write(value);
		}

		public void StoreToArchive(long value)
		{
			_writer.Write(value);
		}

        public void StoreToArchive(int value)
        {
            _writer.Write(value);
        }

		public void StoreToArchive(string value)
		{
			_writer.Write(value);
		}

		/// <summary>
		/// Does nothing, so the wrapped stream stays open and usable; TestFileStream depends on
		/// this when it rewinds and reads after Close.
		/// </summary>
		public void Close()
		{
		}

        /// <summary>
        /// The flag is ignored; this overload simply calls Close().
        /// </summary>
        public void Close(bool b)
        {
            Close();
        }
    }

    /// <summary>
    /// Static helpers that wrap the stream in a new FileStream on each call, so the only state
    /// between Save and Load is the stream's position, which the caller must reset.
    /// </summary>
    public class Persistor
    {
        public static void Save(Stream s, string o)
        {
            var file = new FileStream(s);
            file.StoreToArchive(o);
        }

        public static void Load(Stream s, out string value)
        {
            var file = new FileStream(s);
            file.LoadFromArchive(out value);
        }

        public static void Save(System.IO.Stream s, byte[] value)
        {
            var file = new FileStream(s);
            file.StoreToArchive(value);
        }

        public static void Load(System.IO.Stream s, out byte[] value)
        {
            var file = new FileStream(s);
            file.LoadFromArchive(out value);
        }
    }

    [TestClass]
    public class StreamTests : CADTestBase
    {
        [ClassInitialize()]
        public static new void InitTests(
            TestContext testContext)
        {
            InitTest(testContext);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void TestFileStream()
        {
            // Stores a string through one FileStream, rewinds the shared memory stream and reads
            // it back through a second FileStream over the same stream.
            var memStream = new System.IO.MemoryStream();

            var file = new FileStream(memStream);

            Assert.IsNotNull(file);

            file.StoreToArchive("test");

            file.Close();

            memStream.Position = 0;

            var file2 = new FileStream(memStream);
            string content;
            file2.LoadFromArchive(out content);
            memStream.Close();


            Assert.AreEqual("test", content);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void TestPersistString()
        {
            // Rewinding between Save and Load is required because Save leaves the position after
            // the written string.
            var stream = new System.IO.MemoryStream();

            Persistor.Save(stream, "test");

            stream.Position = 0;
            string value;
            Persistor.Load(stream, out value);

            Assert.AreEqual<string>("test", value);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void TestPersistBytes()
        {
            // Checks that the length prefix and both bytes survive, in order.
            var stream = new System.IO.MemoryStream();

            var bytes = new byte[] { 1, 2 };

            Persistor.Save(stream, bytes);

            stream.Position = 0;

            byte[] value;
            Persistor.Load(stream, out value);

            Assert.AreEqual<int>(2, value.Length);
            Assert.AreEqual<int>(1, (int)value[0]);
            Assert.AreEqual<int>(2, (int)value[1]);
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void ArchiveTest()
        {
            // A new memory archive keeps the ID given in its ArchiveInfo and reports open until
            // CloseArchive is called.
            var info = new ArchiveInfo("test");
            var arch = ArchiveProvider.Instance.CreateNewMemoryArchive(info);

            Assert.IsNotNull(arch);
            Assert.IsTrue(arch.Info.ArchiveID == "test");
            Assert.IsFalse(arch.IsClosed());

            arch.CloseArchive();
            Assert.IsTrue(arch.IsClosed());
        }

        [TestMethod()]
        [TestCategory("Project")]
        public void ArchiveProjectTest()
        {
            // Stores an empty project; unlike the tube test above, the CAD-archive check comes
            // after storing, and the empty project must still load back as a non-null instance.
            var project = new Project();
            var arch = Project.CreateProjectMemoryArchive();

            project.StoreToArchive(arch);
            Assert.IsTrue(Project.IsCADArchive(arch.Info));

            var project2 = Project.FromArchive(arch);

            Assert.IsNotNull(project2);

            arch.CloseArchive();
        }
    }




}
