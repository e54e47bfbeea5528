/*
 * Exercises Contour2D and the 2D wire helpers: building circular and rectangular contours,
 * checking their edge and vertex counts and bounding corners, saving and reloading them through a
 * stream, and testing the winding order and offsets of wires built from points. Each test builds
 * its own inputs, so tests share no state. The two private GetWireEdges helpers collect a wire's
 * edges into a list.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System.Linq;
using System.Collections.Generic;

namespace GALRERIO.Cad.Tests
{

    [TestClass]
    public class Contour2DTest : CADTestBase
    {
        public TestContext MyTestContext { get; set; }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestStoreSegmentsToStream()
        {
            // Round trip: a radius-10 circle is written to a memory stream and read into a fresh
            // Contour2D, and only the vertex counts are compared.
            GALRERIO.Cad.CoreLib.Contour2D profile = GALRERIO.Cad.CoreLib.Contour2D.CreateCircularContour(10);
            var ms = new System.IO.MemoryStream();
            profile.StoreToStream(ms);
            var profile2 = new GALRERIO.Cad.CoreLib.Contour2D();
            // Rewinds the stream after writing; left at its end, the load would start past the
            // stored data.
            ms.Position = 0;
            profile2.LoadFomStream(ms);
            Assert.IsNotNull(profile2);
            Assert.AreEqual(profile2.Vertices.Length, profile.Vertices.Length);
        }

        [TestMethod]
        [TestCategory("ClockWise")]
        public void TestClockWisePoints()
        {
            // Square traced (10,10), (10,20), (20,20), (20,10): up, then right, then down, which
            // with Y pointing up turns clockwise; reversing the list must flip the result.
            var points = new List<OCgp_Pnt2d>()
            {
                Pnt2D(10,10), Pnt2D(10,20), Pnt2D(20,20), Pnt2D(20, 10)
            };
            Assert.IsTrue(points.IsClockWise(), "Expect clockwise");
            points.Reverse();
            Assert.IsFalse(points.IsClockWise(), "Expect NOT clockwise");
        }

        [TestMethod]
        [TestCategory("ClockWise")]
        public void TestOpenAndClosedWire()
        {
            // Four corners without repeating the first give an open wire; appending (10,10) closes
            // it, and the winding test must report clockwise in both cases.
            var points = new List<OCgp_Pnt2d>()
            {
                Pnt2D(10,10), Pnt2D(10,20), Pnt2D(20,20), Pnt2D(20, 10)
            };
            var wireOpen = TopoCast.WireFromPoints(points);
            Assert.IsFalse(wireOpen.Closed(), "Expect open wire");
            Assert.IsTrue(TopoCast.IsClockWise(points), "Expect clockwise");
            // Add last point, to close wire
            points.Add(Pnt2D(10, 10));
            wireOpen = TopoCast.WireFromPoints(points);
            Assert.IsTrue(wireOpen.Closed(), "Expect closed wire");
            Assert.IsTrue(TopoCast.IsClockWise(points), "Expect clockwise");


            // Offsets the closed wire by 1.0; since the wire is closed, the third argument is
            // false. The offset wire must keep the clockwise winding.
            OCTopoDS_Wire wire1 = Wire2DOffsetEx.MakeOffset(wireOpen, 1.0, !wireOpen.Closed());
            Assert.IsTrue(TopoCast.IsClockWise(TopoCast.PointsOfWire(wire1).To2D()), "Expect clockwise");
            double l1 = WindingCoordinates.LengthOfWire(wire1);

            // Reversing the closed wire flips its winding to counter-clockwise; offsetting it by
            // the same 1.0 must keep that winding and give the same length as the clockwise
            // offset, within 0.001.
            var reversedWire = TopoCast.AsWire(wireOpen.Reversed());
            Assert.IsTrue(reversedWire.Closed(), "Expect closed wire");
            Assert.IsFalse(TopoCast.IsClockWise(TopoCast.PointsOfWire(reversedWire).To2D()), 
                "Expect NOT clockwise");
            OCTopoDS_Wire wire2 = Wire2DOffsetEx.MakeOffset(reversedWire, 1.0, !reversedWire.Closed());
            Assert.IsFalse(TopoCast.IsClockWise(TopoCast.PointsOfWire(wire2).To2D()), "Expect NOT clockwise");

            double l2 = WindingCoordinates.LengthOfWire(wire2);
            Assert.AreEqual(l1, l2, 0.001, "Expect same length");


        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestCreateRectangularContour()
        {
            GALRERIO.Cad.CoreLib.Contour2D profile = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 10, 2);
            Assert.IsNotNull(profile);
            var wire = profile.Wire;
            Assert.IsNotNull(wire);
            Assert.IsTrue(wire.Closed());
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestCreateCircularContour()
        {
            var profile = GALRERIO.Cad.CoreLib.Contour2D.CreateCircularContour(10);
            Assert.IsNotNull(profile);
            var wire = profile.Wire;
            Assert.IsNotNull(wire);
            Assert.IsTrue(wire.Closed());
        }

        private static void GetWireEdges(OCTopoDS_Wire w, List<OCTopoDS_Edge> edges)
        {
            // Walks the wire's edges in the order the explorer yields them, appending each to the
            // caller's list.
            var explorer = new OCBRepTools_WireExplorer(w);
            while (explorer.More())
            {
                edges.Add(explorer.Current());
                explorer.Next();
            }
        }

        /// <summary>
        /// Overload that returns a new list filled by the overload above.
        /// </summary>
        private static List<OCTopoDS_Edge> GetWireEdges(OCTopoDS_Wire w)
        {
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            GetWireEdges(w, edges);
            return edges;
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestCircularEdges()
        {
            var profile = GALRERIO.Cad.CoreLib.Contour2D.CreateCircularContour(10);
            // A circular contour is expected to be a single edge, and TestCircularVertices expects
            // a single vertex.
            Assert.AreEqual(1, profile.Edges.Length);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestRectangularEdges()
        {
            var profile = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 10, 2);
            // A 10 by 10 rectangle with 2 as its third argument is expected to have 8 edges;
            // TestRectangularVertices expects 8 vertices too.
            Assert.AreEqual(8, profile.Edges.Length);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestConstructFromWire()
        {
            var profile1 = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 10, 2);
            // Rebuilding a contour from another contour's wire must keep all 8 edges.
            var profile2 = new GALRERIO.Cad.CoreLib.Contour2D(profile1.Wire);
            Assert.AreEqual(8, profile2.Edges.Length);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestCircularVertices()
        {
            var profile = GALRERIO.Cad.CoreLib.Contour2D.CreateCircularContour(100);
            Assert.AreEqual(1, profile.Vertices.Length);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestRectangularVertices()
        {
            var profile = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 8, 2);
            Assert.AreEqual(8, profile.Vertices.Length);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestMax()
        {
            // Max of (5,4) for a 10 by 8 rectangle shows the contour is centred on the origin,
            // spanning half its width and half its height on each side.
            var profile = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 8, 2);
            var max = profile.Max;
            Assert.AreEqual(5.0, max.X());
            Assert.AreEqual(4.0, max.Y());
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestWireMax()
        {
            GALRERIO.Cad.CoreLib.Contour2D profile1 = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 8, 2);
            // A contour rebuilt from the wire must report the same Max as the one made by the
            // factory.
            var profile2 = new GALRERIO.Cad.CoreLib.Contour2D(profile1.Wire);

            var max1 = profile1.Max;
            var max2 = profile2.Max;
            Assert.AreEqual(max1.X(), max2.X(), "X");
            Assert.AreEqual(max1.Y(), max2.Y(), "Y");
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestMin()
        {
            var contour = GALRERIO.Cad.CoreLib.Contour2D.CreateRectangularContour(10, 8, 2);
            // Moving the centred 10 by 8 rectangle by (5,5) shifts Min from (-5,-4) to (0,1).
            contour.Move(new OCgp_Vec2d(5.0, 5.0));
            var min = contour.Min;
            Assert.AreEqual(0.0, min.X());
            Assert.AreEqual(1.0, min.Y());
        }
    }
}
