/*
 * Tests that turn text into outline shapes and map planar curves onto a tube's surface, sending
 * every result to a DebugShapes view. TestMakeSketch loads a rectangular tube, samples its outer
 * profile into 2D points and draws a line from each point along the tube's length. It then passes
 * a circle, the edges of an arrow wire and the edges of text wires through one SketchWindingMaker,
 * taking each result's 2D and 3D point lists. The surface calculator and segmentation parameters
 * feed both the profile sampling and the sketching, so both steps use the same settings.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.WindingMaking;
using GALRERIO.Cad.Tests.Resources;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class SketchTests : CADTestBase
    {
        [ClassInitialize]
        public static void SketchTestsInit(TestContext testContext)
        {
            InitTest(testContext);
        }

        [TestMethod]
        [TestCategory("Sketch")]
        public void TestShapeFromText()
        {
            // The faces from ShapeFromText are merged into one compound so their edges can be
            // gathered in a single call for display.
            var surfacePieces = OCIt.ToCompound(ShapeFromText.Make("My test", ShapeFromText.FontTypes.Segoeui, true, 100, 1));
            Assert.IsNotNull(surfacePieces);
            new DebugShapes(nameof(TestShapeFromText)).AddEdges("Text", OCIt.Edges(surfacePieces), Color.Black);
        }

        [TestMethod]
        [TestCategory("Sketch")]
        public void TestShapeFromTextWithTab()
        {
            // A tab draws no outline; the glyphs around it are still made.
            var faces = ShapeFromText.Make("My\ttest", ShapeFromText.FontTypes.Segoeui, true, 100, 1);
            // Only a non-empty result is required; the glyph count is not checked.
            Assert.IsTrue(faces.Count > 0);
        }

        [TestMethod]
        [TestCategory("Sketch")]
        public void TestMakeSketch()
        {
            var debugShows = new DebugShapes(nameof(TestMakeSketch));
            var tube = TubeFromStep(Shapes.Rectangular);
            debugShows.AddShape("tube", tube.Shape, Color.Gray, 0.7);
            var factor = 0.05;
            // This one parameters object is reused by the profile sampling below and by the sketch
            // maker.
            var segmentationParameters = new SegmentationParameters(factor, true);
            var pnts = GetProfilePoints2D(tube, segmentationParameters);
            var edges = new List<OCTopoDS_Edge>();
            foreach (var pnt in pnts)
            {
                // Each edge runs from the profile point to the same Y at X equal to the tube
                // length, so it is parallel to the X axis.
                edges.Add(pnt.MakeEdgeTo(OC.Pnt(tube.Length, pnt.Y())));
            }

            debugShows.AddEdges("TubeLines", edges, Color.LightGray);

            // The circle is centred halfway along the tube at Y 20, has radius 40 and lies in the
            // plane normal to Z.
            var pnt0 = OC.Pnt(0.5 * tube.Length, 20).To3D();
            var edgeOnTube = OC.Edge(new OCGeom_Circle(new OCgp_Ax2(pnt0, OC.Dir(0, 0, 1)), 40));
            var sketchMaker = new SketchWindingMaker(tube.GetSurfaceCalculator(), segmentationParameters);
            var sketchOfEdge = sketchMaker.Make(edgeOnTube);
            var pntsOfEdge = sketchOfEdge.PointsOfEdge2D;
            var pntsOnTube = sketchOfEdge.PointsOfEdge3D;
            debugShows.AddEdgesRandomColor("pointsOfEdge2D", OCIt.ToCompound(pntsOfEdge.EdgesFromPoints()));
            debugShows.AddEdgesRandomColor("pointsOnTube3D", OCIt.ToCompound(pntsOnTube.EdgesFromPoints()));
            // The arrow starts from the same centre as the circle, so both shapes are sketched
            // over the same area of the tube.
            var wire = new FlatArrow(pnt0, OC.Dir(1, 1, 0), OC.Dir(1, 0, 0), 2).Wire;
            var edList = OCIt.Edges(wire).ToList();
            foreach (var edgeOnSurface in edList)
            {
                sketchOfEdge = sketchMaker.Make(edgeOnSurface);
                pntsOfEdge = sketchOfEdge.PointsOfEdge2D;
                pntsOnTube = sketchOfEdge.PointsOfEdge3D;
                debugShows.AddEdgesRandomColor("pointsOfEdge2D", OCIt.ToCompound(pntsOfEdge.EdgesFromPoints()));
                debugShows.AddEdgesRandomColor("pointsOnTube3D", OCIt.ToCompound(pntsOnTube.EdgesFromPoints()));
            }

            // Every edge of every text wire is sketched one at a time and drawn in black, unlike
            // the random colours used above.
            var wires = OCIt.Wires(OCIt.ToCompound(ShapeFromText.Make("My Test", ShapeFromText.FontTypes.Segoeui, true, 1, 1)));
            foreach (var w in wires)
            {
                var wireEdges = OCIt.Edges(w);
                foreach (var edgeOnSurface in wireEdges)
                {
                    sketchOfEdge = sketchMaker.Make(edgeOnSurface);
                    pntsOfEdge = sketchOfEdge.PointsOfEdge2D;
                    pntsOnTube = sketchOfEdge.PointsOfEdge3D;
                    debugShows.AddEdges("pointsOfEdge2D", pntsOfEdge.EdgesFromPoints(), Color.Black);
                    debugShows.AddEdges("pointsOnTube3D", pntsOnTube.EdgesFromPoints(), Color.Black);
                }
            }
        }

        /// <summary>
        /// Places the profile's outer contour at the tube's first point, oriented by its direction
        /// and up vector, then segments that wire and converts the points to 2D.
        /// </summary>
        private static List<OCgp_Pnt2d> GetProfilePoints2D(Tube tube, SegmentationParameters segmentationParameters)
        {
            OCTopoDS_Wire wire = tube.Profile.OuterContour.GetWireAt(tube.Point(0), tube.Dir, tube.UpVector);
            var wm = new WindingMaker(tube.GetSurfaceCalculator(), segmentationParameters);
            var newPnts = wm.SegmentateWire(wire);
            return wm.To2D(newPnts);
        }
    }
}
