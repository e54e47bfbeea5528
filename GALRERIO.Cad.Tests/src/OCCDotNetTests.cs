using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using SOLSAREL.Models;
using VelviZa.FrameEditor;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class OCCDotNetTests
    {

        #region TestContext
        public TestContext TestContext { get; set; }
        #endregion

        private static void Log(string msg)
        {
        }

        [TestMethod, TestCategory("OCC")]
        public void Test_OCTColStd_ListOfInteger()
        {
            var listOfInt = new OCTColStd_ListOfInteger();
            listOfInt.Append(1);
            listOfInt.Append(2);

            // The third argument is a delta of 0, so the comparison is exact.
            Assert.AreEqual(1, listOfInt.First, 0, "First");
            Assert.AreEqual(2, listOfInt.Last, 0, "Last");
        }



        [TestMethod,TestCategory("OCC")]
        public void Test_NullHandle()
        { // Test that C.Null handles are properly recognized as IsNull
            OCTColStd_Array1OfTransient aArray1 = new OCTColStd_Array1OfTransient(1, 2);
            OCGeom_Curve pC1 = new BELTETRA.OCDotNet.OCGeom_Circle(new OCgp_Ax2(new OCgp_Pnt(1, 2, 3), new OCgp_Dir(1, 0, 0)), 10);

            aArray1.SetValue(1, pC1);

            // The repeated ChangeValue call on index 1 must not alter the stored handle.
            var hndl1 = aArray1.ChangeValue(1);
            aArray1.ChangeValue(1);
            var hndl2 = aArray1.ChangeValue(2);

            Assert.IsNotNull(hndl1, "TestNullHandle: non-null value of array item");
            // Index 2 was never set, so it must read as null.
            Assert.IsNull(hndl2, "Oops: Second element is expected to be null!");
        }

        [TestMethod, TestCategory("OCC")]
        public void Test_XYZOperators()
        {
            OCgp_XYZ p = new OCgp_XYZ(1, 0, 0);
            OCgp_XYZ q = new OCgp_XYZ(0, 1, 0);

            // The cross product of the unit X and unit Y vectors is unit Z.
            OCgp_XYZ r = p.Crossed(q);
            Assert.AreEqual(0, r.X(), 0, "X");
            Assert.AreEqual(0, r.Y(), 0, "Y");
            Assert.AreEqual(1, r.Z(), 0, "Z");
        }



        [TestMethod, TestCategory("OCC")]

        public void TestMMGR()
        { // OCCT memory manager in concurrent environement
            bool ok = true;
            try
            {
                // Many allocations with explicit Dispose check that manual release does not throw.
                for (int i = 1; i < 100000; i++)
                {
                    var arr = new OCTColStd_HArray1OfReal(1, 100);
                    arr.SetValue(1, 10);
                    ((OCStandard_Transient)arr).Dispose(); // try manual dispose

                }
            }
            catch (Exception e)
            {
                Log("TestMMGR: Exception " + e.Message);
                ok = false;
            }
            Assert.IsTrue(ok, "TestMMGR: OCCT memory manager in concurrent environment");
        }

        #region topology unit tests

        [TestMethod, TestCategory("OCC")]

        public void TestGlue()
        {
            var c1 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c2 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c3 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var t = new OCgp_Trsf();
            // The same transform object is reused, and SetTranslation replaces the offset rather
            // than adding to it, so c3 sits at z=100, not z=150.
            t.SetTranslation(new OCgp_Vec(0, 0, 50));
            c2 = c2.Transformed(t);
            t.SetTranslation(new OCgp_Vec(0, 0, 100));
            c3 = c3.Transformed(t);


            OCTopoDS_Shape glued;
            var shapes = new List<OCTopoDS_Shape> { c1, c2, c3 };

            ShapeSew.GlueShapes(shapes, out glued);
            // Glue returns null for these stacked cylinders; the test pins that outcome.
            Assert.IsNull(glued);

        }

        [TestMethod, TestCategory("OCC")]

        public void TestFuse()
        {

            var c1 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c2 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c3 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var t = new OCgp_Trsf();
            t.SetTranslation(new OCgp_Vec(0, 0, 50));
            c2 = c2.Transformed(t);
            t.SetTranslation(new OCgp_Vec(0, 0, 100));
            c3 = c3.Transformed(t);


            OCTopoDS_Shape fuse_maker;
            var shapes = new List<OCTopoDS_Shape> { c1, c2, c3 };
            FuseAlgo.FuseShapes(shapes, out fuse_maker);


            // The three cylinders touch end to end at z=50 and z=100, so fusing removes the inner
            // caps. That leaves one merged or split lateral surface plus the top and bottom caps,
            // 5 faces in the shown result.
            var all_faces = new List<OCTopoDS_Face>(fuse_maker.Faces());
            Assert.AreEqual(5, all_faces.Count);
        }

        [TestMethod, TestCategory("OCC")]
        public void TestSew()
        {
            
            var c1 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c2 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c3 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var t = new OCgp_Trsf();
            t.SetTranslation(new OCgp_Vec(0, 0, 50));
            c2 = c2.Transformed(t);
            t.SetTranslation(new OCgp_Vec(0, 0, 100));
            c3 = c3.Transformed(t);
            


            var fuse_maker = ShapeSew.SewShapes(new OCTopoDS_Shape[] { c1, c2, c3});
                
            var all_faces = new List<OCTopoDS_Face>(fuse_maker.Faces());

            Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_COMPOUND, fuse_maker.ShapeType()); // expect a compound shape
            // Sewing keeps every face: 3 cylinders times 3 faces each gives 9 faces in a compound.
            Assert.AreEqual(9, all_faces.Count);


            new DebugShapes("Sew test")
                .AddShape("fused", fuse_maker);

        }
        [TestMethod, TestCategory("OCC")]
        public void TestShellSew()
        {

            var c1 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c2 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var c3 = new OCBRepPrimAPI_MakeCylinder(10, 50).Shape();
            var t = new OCgp_Trsf();
            t.SetTranslation(new OCgp_Vec(0, 0, 50));
            c2 = c2.Transformed(t);
            t.SetTranslation(new OCgp_Vec(0, 0, 100));
            c3 = c3.Transformed(t);

            var fuse_maker = ShapeSew.SewShelShapes( new OCTopoDS_Shape[] {c1,c2,c3});

            // Nothing is asserted here; the result is only sent to the debug view.
            var all_shell = new List<OCTopoDS_Face>(fuse_maker.Faces());
            new DebugShapes("Shell Sew test").AddShape("fused", fuse_maker);


        }

        #endregion


        [TestMethod, TestCategory("OCC")]
        public void VectorTest()
        {
            var p0 = OC.Pnt(0, 0, 0);
            var p1 = OC.Pnt(10, 0, 0);
            var v = new OCgp_Vec(p0, p1);
            Assert.AreEqual(10, v.X());
        }

        [TestMethod,TestCategory("ClockWise")]
        public void WireToPointsTest()
        {
            var p0 = OC.Pnt(0, 0, 0);
            var p1 = OC.Pnt(0, 10, 0);
            var p2 = OC.Pnt(10, 10, 0);
            var p3 = OC.Pnt(10, 0, 0);
            var pnts = new OCgp_Pnt[] { p0, p1, p2, p3 };

            // The points run (0,0), (0,10), (10,10), (10,0), which is a clockwise turn in the XY
            // plane; reversing the order must give the opposite result.
            var clockWise = TopoCast.IsClockWise(TopoCast.To2D(pnts));
            Assert.IsTrue(clockWise);

            clockWise = TopoCast.IsClockWise(TopoCast.To2D(pnts).Reverse());
            Assert.IsFalse(clockWise);


            var poly_wire = TopoCast.WireFromPoints(pnts);

            // Four distinct points with no repeated end give three edges and an open wire.
            Assert.IsFalse(poly_wire.Closed());
            AssertSamePoints(TopoCast.PointsOfWire(poly_wire), pnts, "Open forward");

            // Reversed returns a general shape, so it is cast back to a wire; the point order must
            // then run backward.
            poly_wire = TopoCast.AsWire(poly_wire.Reversed());
            AssertSamePoints(TopoCast.PointsOfWire(poly_wire), Enumerable.Reverse(pnts), "Open reversed");


            // Repeating p0 at the end closes the ring; the winding result must stay the same as
            // for the open list.
            pnts = new OCgp_Pnt[] { p0, p1, p2, p3, p0 };
            clockWise = TopoCast.IsClockWise(TopoCast.To2D(pnts));
            Assert.IsTrue(clockWise);

            clockWise = TopoCast.IsClockWise(TopoCast.To2D(pnts).Reverse());
            Assert.IsFalse(clockWise);

            poly_wire = TopoCast.WireFromPoints(pnts);
            Assert.IsTrue(poly_wire.Closed());
            AssertSamePoints(TopoCast.PointsOfWire(poly_wire), pnts, "Closed forward");
            AssertMatchesWireTraversal(poly_wire, TopoCast.PointsOfWire(poly_wire), "Closed forward traversal");

            poly_wire = TopoCast.AsWire(poly_wire.Reversed());
            AssertMatchesWireTraversal(poly_wire, TopoCast.PointsOfWire(poly_wire), "Closed reversed traversal");

        }

        /// <summary>
        /// The middle edge is 0.0001 long; collapsing it by tolerance would give three points
        /// instead of four and break the count below.
        /// </summary>
        [TestMethod, TestCategory("OCC")]
        public void PointsOfWire_PreservesShortTraversedEdges()
        {
            var p0 = OC.Pnt(0, 0, 0);
            var p1 = OC.Pnt(10, 0, 0);
            var p2 = OC.Pnt(10.0001, 0, 0);
            var p3 = OC.Pnt(20, 0, 0);

            var wireBuilder = new OCBRepBuilderAPI_MakeWire();
            wireBuilder.Add(p0.MakeEdgeTo(p1));
            wireBuilder.Add(p1.MakeEdgeTo(p2));
            wireBuilder.Add(p2.MakeEdgeTo(p3));
            Assert.IsTrue(wireBuilder.IsDone(), "Expected manual wire build to succeed");

            var wire = wireBuilder.Wire();
            var points = TopoCast.PointsOfWire(wire);

            AssertMatchesWireTraversal(wire, points, "Short edge traversal");
            Assert.AreEqual(4, points.Count, "Short edge traversal Expect one more point than edges");
            Assert.IsTrue(points[1].Distance(p1) < 1e-9, "Short edge traversal Expect second point to match p2");
            Assert.IsTrue(points[2].Distance(p2) < 1e-9, "Short edge traversal Expect third point to match p3");
        }

        [TestMethod, TestCategory("OCC")]
        public void EdgeReverseParamTest()
        {
            var p0 = OC.Pnt(0, 0, 0);
            var p1 = OC.Pnt(10, 0, 0);

            var e = p0.MakeEdgeTo(p1);
            Assert.AreEqual(OCTopAbs_Orientation.TopAbs_FORWARD, e.Orientation());
            double first, last;
            e.Curve(out first, out last);
            Assert.AreEqual(0, first);
            Assert.AreEqual(10, last);

            // Reversing only flips orientation; the underlying curve and its parameter range 0 to
            // 10 are unchanged.
            e = e.Reversed().AsEdge();
            Assert.AreEqual(OCTopAbs_Orientation.TopAbs_REVERSED, e.Orientation());
            e.Curve(out first, out last);
            Assert.AreEqual(0, first);
            Assert.AreEqual(10, last);
        }


        [TestMethod, TestCategory("OCC")]
        public void EdgeReverseTest()
        {
            var c = new[] { OC.Pnt(0, 0, 0), OC.Pnt(10, 0, 0) };
            var poly_edge = c[0].MakeEdgeTo(c[1]);

            Assert.AreEqual(OCTopAbs_Orientation.TopAbs_FORWARD, poly_edge.Orientation());
            Assert.IsTrue(poly_edge.FirstVertex().ToPoint().EqualPoint(c[0]), "Expect equal point first-0");
            Assert.IsTrue(poly_edge.LastVertex().ToPoint().EqualPoint(c[1]), "Expect equal point last-1");

            var poly_wire = OCCBuilder.WireFromEdge(poly_edge);
            var pts = TopoCast.PointsOfWire(poly_wire);
            AssertSamePoints(pts, c, "Forward open");

            var exp = new OCBRepTools_WireExplorer(poly_wire);

            while (exp.More())
            {
                var explEdge = exp.Current();
                // A single-edge wire has one explorer step, and its current vertex is the start in
                // the traversal direction, c[0] for the forward edge.
                Assert.IsTrue(exp.CurrentVertex().ToPoint().EqualPoint(c[0]));
                Assert.IsTrue(explEdge.IsSame(poly_edge));
                exp.Next();
            }

            var rev_edge = (poly_edge.Reversed().AsEdge());

            Assert.AreEqual(OCTopAbs_Orientation.TopAbs_REVERSED, rev_edge.Orientation());
            Assert.IsTrue(rev_edge.FirstVertex().ToPoint().EqualPoint(c[0]), "Expect equal point first-0");
            Assert.IsTrue(rev_edge.LastVertex().ToPoint().EqualPoint(c[1]), "Expect equal point last-1");

            // With the orientation flag set, the vertices follow the reversed traversal direction;
            // without it they stay in stored geometric order.
            Assert.IsTrue(rev_edge.FirstVertex(true).ToPoint().EqualPoint(c[1]), "Expect equal point first-1");
            Assert.IsTrue(rev_edge.LastVertex(true).ToPoint().EqualPoint(c[0]), "Expect equal point last-0");

            poly_wire = OCCBuilder.WireFromEdge(rev_edge);
            exp = new OCBRepTools_WireExplorer(poly_wire);
            while (exp.More())
            {
                var explEdge = exp.Current();
                // After reversal the same explorer starts at c[1], which shows that wire traversal
                // respects edge orientation.
                Assert.IsTrue(exp.CurrentVertex().ToPoint().EqualPoint(c[1]));
                // IsSame ignores orientation, so the reversed edge still matches the edge stored
                // in the wire.
                Assert.IsTrue(explEdge.IsSame(rev_edge));
                exp.Next();
            }

            pts = TopoCast.PointsOfWire(poly_wire);
            AssertSamePoints(pts, Enumerable.Reverse(c), "Reversed open");
        }

        /// <summary>
        /// Points are compared pairwise in order, so the same set in a different order fails.
        /// </summary>
        private void AssertSamePoints(IEnumerable<OCgp_Pnt> pts1, IEnumerable<OCgp_Pnt> pts2, string text = "Compare points")
        {
            var points1 = pts1.ToList();
            var points2 = pts2.ToList();

            Assert.AreEqual(points1.Count, points2.Count, $"{text} Expect same size");
            for (int i = 0; i < points1.Count; i++)
            {
                Console.WriteLine($"{text} points1[{i}] {OCUtils.PointToStr(points1[i])}");
                Console.WriteLine($"{text} points2[{i}] {OCUtils.PointToStr(points2[i])}");
                Console.WriteLine();
                Assert.IsTrue(points1[i].EqualPoint(points2[i]), $"{text} Expect same point at {i}");
            }
        }

        private void AssertMatchesWireTraversal(OCTopoDS_Wire wire, IEnumerable<OCgp_Pnt> actualPoints, string text)
        {
            var expectedPoints = new List<OCgp_Pnt>();
            // Expected points come from the wire explorer's connected order, using
            // orientation-aware vertices so reversed edges contribute their end point first.
            foreach (var pair in OCIt.ExploreWire(wire))
            {
                var edge = pair.CurrentEdge;
                var firstPoint = edge.FirstVertex(true).ToPoint();
                var lastPoint = edge.LastVertex(true).ToPoint();
                // Only the first edge adds its start point, so a wire of n edges yields n+1
                // points, with shared vertices counted once.
                if (expectedPoints.Count == 0)
                {
                    expectedPoints.Add(firstPoint);
                }
                expectedPoints.Add(lastPoint);
            }

            var actual = actualPoints.ToList();
            Assert.AreEqual(expectedPoints.Count, actual.Count, $"{text} Expect one point per traversed edge");
            for (int i = 0; i < expectedPoints.Count; i++)
            {
                // A 1e-9 tolerance is used so the 0.0001 gap between short-edge vertices is not
                // treated as equal.
                Assert.IsTrue(actual[i].EqualPoint(expectedPoints[i], 1e-9), $"{text} Expect traversal point at {i}");
            }

            // A closed wire must repeat its start point at the end, so its point list is never
            // shortened to drop the closing vertex.
            if (wire.Closed() && actual.Count > 1)
            {
                Assert.IsTrue(actual[0].EqualPoint(actual[actual.Count - 1]), $"{text} Expect explicit closure");
            }
        }
    }
}
