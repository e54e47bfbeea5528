/*
 * MSTest tests that load tube models from STEP resources through TubeFromStep, run offsetting,
 * flattening and winding segmentation on their holes, and collect the results in DebugShapes for
 * visual inspection. Most tests check nothing beyond finishing without an exception;
 * TestTubeHoleFaces asserts only that a tube was loaded. Private helpers trim edges or points that
 * lie on the borders of an unrolled strip whose height is wl. Other helpers build, for a point on
 * a hole outline, a surface normal, a side-face normal and an edge tangent from OCC curve and
 * surface derivatives.
 */
using System;
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.WindingMaking;
using GALRERIO.Cad.CoreLib.Algorithms;
using GALRERIO.Cad.Tests.Resources;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.IO;
using System.Linq;
using GALRERIO.Cad.Utils;
using Shapes = GALRERIO.Cad.Tests.Resources.Shapes;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class PathMakerTest : CADTestBase
    {
        /// <summary>
        /// Runs once before any test in this class and hands the test context to the shared base
        /// setup, which the loading helpers depend on.
        /// </summary>
        [ClassInitialize]
        public static void InitPathMakerTest(TestContext testContext)
        {
            InitTest(testContext);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestOffsetShell()
        {
            var tube = TubeFromStep(Shapes.Rectangular);
            var ds = new DebugShapes("TestOffsetShell");
            ds.AddShape("tube.Shape", tube.Shape, System.Drawing.Color.Gray, 0.7);
            foreach (var hole in tube.TubeHoles)
            {
                var shells = hole.SideFacesCompound;
                // Offsets the side faces of each hole by 0.5. A hole whose offset does not finish
                // is skipped without failing the test.
                var offset = new OCBRepOffset_MakeOffset();
                offset.Initialize(shells, 0.5);
                offset.MakeOffsetShape();
                if (offset.IsDone())
                {
                    ds.AddShape("offset wire", offset.Shape(), System.Drawing.Color.Red);
                }
            }
        }
        private OCgp_Trsf GetTransformationToLocal(Tube tube)
        {
            return tube.TransformationToLocal;
        }
        
        [TestMethod]
        [TestCategory("Tubes")]
        public void TestFlatPattern()
        {
            var tube = TubeFromStep(Shapes.SquareTube_SegmentRequirements_step);
            ShellMakerInputParams shellMakerInputParams = new ShellMakerInputParams();
            // Flattens the tube with default shell parameters; each entry in FlatHoles carries its
            // cut edges and winding points.
            var result = new FlattMaker().Make(tube, shellMakerInputParams);
            var ds = new DebugShapes("TestFlatPattern");
            ds.AddShape("tube.Shape", tube.Shape, System.Drawing.Color.Gray, 0.7);

            var i = 0;
            foreach (var hole in result.FlatHoles)
            {
                i++;
                // Sub-shapes are numbered from 1 (hole1, hole2, ...) in the order FlatHoles yields
                // them.
                var h = ds.AddSubShape("hole" + i);
                h.AddEdges("CutEdges", hole.CutPointMakerResult.CutEdges, System.Drawing.Color.Blue);
                var wire = TopoCast.WireFromPoints(hole.WindingPoints.Windings);
                // The label shows whether the wire built from the winding points is closed, so an
                // open winding can be spotted in the viewer.
                h.AddShape($"WindingPoints [{wire.Closed()}]", wire, System.Drawing.Color.Black);

            }
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestWindingsOfTube()
        {
            // Each resource must load as a StraightTube, because TestTubeWinding uses the cast
            // result without a null check.
            TestTubeWinding(TubeFromStep(Shapes.round_tube_mitter_both_step));
            TestTubeWinding(TubeFromStep(Shapes.Round1));
            TestTubeWinding(TubeFromStep(Shapes.SquareTube_SegmentRequirements_step));
            TestTubeWinding(TubeFromStep(Shapes.Rectangular));
            TestTubeWinding(TubeFromStep(Shapes.round_tube_1_5));
            TestTubeWinding(TubeFromStep(Shapes.buis_met_gravering));
            TestTubeWinding(TubeFromStep(Shapes.ronde_buis_18_gaten_stepfile));
            TestTubeWinding(TubeFromStep(Shapes.small_tube_30_30_2_38_multipul_4x_oke));
        }


        [TestMethod]
        [TestCategory("Tubes")]
        public void TestNCView()
        {
            // These inputs are absolute paths outside the test resources; ShowNCView returns at
            // once when a file is absent, so the test passes without them.
            ShowNCView(@"C:\develop\jd2git\TubeCam2018_11_16\TubeCam\JD2Cam\TestData\buggie_frame.step");
            ShowNCView(@"C:\develop\jd2git\TubeCam2018_11_16\TubeCam\JD2Cam\TestData\Go Kart.step");
        }

        /// <summary>
        /// Builds a project from the STEP file and passes each StraightTube to the overload; tubes
        /// of any other type are skipped.
        /// </summary>
        private static void ShowNCView(string filename)
        { 
            if (!File.Exists(filename))
            {
                return;
            }

            var project = ProjectFromStepFile.MakeProject(filename);

            foreach (var tube in project.Tubes)
            {
                var straightTube = tube as StraightTube;
                if (straightTube == null)
                {
                    continue;
                }

                ShowNCView(straightTube);
            }
        }
        private static void ShowNCView(Tube tube)
        {
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestHolefacesOfTubes()
        {
            // Each tube goes through TestTubeHoleFaces, which asserts only that TubeFromStep
            // returned a non-null tube.
            TestTubeHoleFaces(TubeFromStep(Shapes.round_tube_mitter_both_step));
            TestTubeHoleFaces(TubeFromStep(Shapes.Round1));
            TestTubeHoleFaces(TubeFromStep(Shapes.SquareTube_SegmentRequirements_step));
            TestTubeHoleFaces(TubeFromStep(Shapes.Rectangular));
            TestTubeHoleFaces(TubeFromStep(Shapes.round_tube_1_5));
        }

        private void TestTubeHoleFaces(Tube t)
        {
            Assert.IsTrue(t != null);
        }

        /// <summary>
        /// Trims border edges from a wire in an unrolled strip of height wl. Leading edges that lie
        /// on y=0 or y=wl are removed until the first one that does not. The same is then done from
        /// the other end. Then one vertical edge on x=0 or x=wl is removed, and the points of the
        /// rebuilt wire come back in 2D in the original order. Example with wl=100: an edge
        /// (0,100)-(30,100) is horizontal, and an edge (0,0)-(0,100) is vertical.
        /// </summary>
        private List<OCgp_Pnt2d> RemovePointsBorders(OCTopoDS_Wire wire, double wl)
        {
            // An absolute tolerance of 5 model units is used for every border test in this method.
            var tolerance = 5;

            var edges = new List<OCTopoDS_Edge>(OCIt.EdgesOfWire(wire).ToList());
            var pattern = TopoCast.WireFromPoints(TopoCast.To2D(TopoCast.PointsOfWire(ToWire(edges))).ToList());

            // Enumerating a copy lets edges.Remove run inside the loop without invalidating the
            // enumerator.
            foreach (var edge in edges.ToList())
            {
                if (!IsHorizontal(edge, wl, tolerance))
                {
                    break;
                }

                edges.Remove(edge);
            }

            // Reversing lets the same front-to-back loop strip the trailing border edges.
            edges.Reverse();

            foreach (var edge in edges.ToList())
            {
                if (!IsHorizontal(edge, wl, tolerance))
                {
                    break;
                }

                edges.Remove(edge);
            }

            // The scan starts at the end of the original order, since the list is still reversed.
            // The break removes at most one vertical edge, the first match found.
            foreach (var edge in edges.ToList())
            {
                if (!IsVertical(edge, wl,  tolerance))
                {
                    continue;
                }

                edges.Remove(edge);
                break;
            }

            // Restores the original edge order before the wire is rebuilt.
            edges.Reverse();

            return TopoCast.To2D(TopoCast.PointsOfWire(ToWire(edges))).ToList();
        }

        /// <summary>
        /// Adds the edges to the builder in enumeration order and returns null when the builder
        /// reports that it did not finish.
        /// </summary>
        public OCTopoDS_Wire ToWire(IEnumerable<OCTopoDS_Edge> edges)
        {
            var makeWire = new OCBRepBuilderAPI_MakeWire();
            foreach (var edge in edges)
            {
                makeWire.Add(edge);
            }


            if (makeWire.IsDone())
            {
                return makeWire.Wire();
            }

            return null;
        }
        /// <summary>
        /// An edge counts as vertical only if its length is within tolerance of wl and both end
        /// vertices have X near wl or both near 0. The same wl is used as the length and as the
        /// right border's X.
        /// </summary>
        private bool IsVertical(OCTopoDS_Edge e, double wl, double tolerance)
        {
            if (e.Length().EqualValue(wl, tolerance) == false)
            {
                return false;
            }

            if (e.FirstVertex().ToPoint().X().EqualValue(wl, tolerance) && e.LastVertex().ToPoint().X().EqualValue(wl, tolerance))
            {
                return true;
            }

            if (e.FirstVertex().ToPoint().X().EqualValue(0, tolerance) && e.LastVertex().ToPoint().X().EqualValue(0, tolerance))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only the Y of the end vertices: both must be near wl or both near 0. An edge from
        /// y=0 to y=wl is not horizontal.
        /// </summary>
        private bool IsHorizontal(OCTopoDS_Edge e, double wl, double tolerance)
        {
            if (e.FirstVertex().ToPoint().Y().EqualValue(wl, tolerance) && e.LastVertex().ToPoint().Y().EqualValue(wl, tolerance))
            {
                return true;
            }

            if (e.FirstVertex().ToPoint().Y().EqualValue(0, tolerance) && e.LastVertex().ToPoint().Y().EqualValue(0, tolerance))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops points whose X is within 0.1 of the bounding box's max X (start true) or min X
        /// (start false). It then strips points in level runs at the front and at the back of the
        /// sequence.
        /// </summary>
        private List<OCgp_Pnt2d> RemovePointsAtX(IEnumerable<OCgp_Pnt2d> inPoints, bool start)
        {
            var wirePoints = new List<OCgp_Pnt2d>(inPoints);
            var lst = new List<OCgp_Pnt2d>();
            var bounds = new BoundsXYZ();
            // Bounds are taken over the points lifted to 3D; only the X range is read.
            bounds.Join(TopoCast.To3D(wirePoints));

            var tolerance = 0.1;
            foreach (var p in wirePoints)
            {
                if (start)
                {
                    if (OCUtils.EqualValue(bounds.X.Max, p.X(), tolerance))
                    {
                        continue;
                    }
                }
                else if (OCUtils.EqualValue(bounds.X.Min, p.X(), tolerance))
                {
                    continue;
                }

                lst.Add(p);
            }

            // Walking from the front, a point is removed while it has the same Y as the next
            // point; the first pair that differs stops the walk. The last point of a run stays.
            // For (0,0),(5,0),(5,3), only (0,0) is removed.
            for (var i = 0; i < wirePoints.Count; i++)
            {
                var p = wirePoints[i];

                // The last point has no successor, so it is never compared or removed here.
                if (i < wirePoints.Count - 1)
                {
                    var pnext = wirePoints[i + 1];
                    if (!IsHorizontal(p, pnext, tolerance))
                    {
                        break;
                    }

                    lst.Remove(p);
                }
            }


            // Reversing the working copy, not lst, lets the same walk handle the level run at the
            // end of the sequence.
            wirePoints.Reverse();

            for (var i = 0; i < wirePoints.Count; i++)
            {
                var p = wirePoints[i];
                if (i < wirePoints.Count - 1)
                {

                    var pnext = wirePoints[i + 1];
                    if (!IsHorizontal(p, pnext, tolerance))
                    {
                        break;
                    }

                    lst.Remove(p);
                }
            }

            return lst;
        }

        private bool IsHorizontal(OCgp_Pnt2d p1, OCgp_Pnt2d p2, double tolerance)
        {
            return p1.Y().EqualValue(p2.Y(), tolerance);
        }

        /// <summary>
        /// A point on a hole outline with the three directions that GetPointOnTubeHole computes for
        /// it.
        /// </summary>
        public class PointOnTubeHole 
        {
            public OCgp_Pnt PointOnHole;

            public OCgp_Dir NormalToSurface;
            public OCgp_Dir NormalToSide;
            public  OCgp_Dir EdgeTangent;
        }

        /// <summary>
        /// Draws each point's three directions as axes of the given size from that point. Each kind
        /// goes into its own compound: red for the surface normal, green for the side normal and
        /// blue for the tangent. The DebugShapes object is returned to the caller.
        /// </summary>
        public DebugShapes MakeFromPointsOnTubeHole(IEnumerable<PointOnTubeHole> points, string name, double size)
        {
            var us = new DebugShapes(name);
            var comp = OCCBuilder.MakeCompound();
            var comp2 = OCCBuilder.MakeCompound();
            var comp3 = OCCBuilder.MakeCompound();

            foreach (var item in points)
            {
                var loc = new OCgp_Ax1(item.PointOnHole, item.NormalToSide);
                OCCBuilder.Add(comp2, DebugShapes.MakeSimpleAxis(loc, size));

                loc = new OCgp_Ax1(item.PointOnHole, item.NormalToSurface);
                OCCBuilder.Add(comp, DebugShapes.MakeSimpleAxis(loc, size));


                loc = new OCgp_Ax1(item.PointOnHole, item.EdgeTangent);
                OCCBuilder.Add(comp3, DebugShapes.MakeSimpleAxis(loc, size));
            }

            us.AddShape("NormalToSurface", comp, System.Drawing.Color.Red);
            us.AddShape("NormalToSide", comp2, System.Drawing.Color.Green);
            us.AddShape("EdgeTangent", comp3, System.Drawing.Color.Blue);

            return us;
        }

        /// <summary>
        /// Finds the edge of the hole's outer wire closest to p, together with the curve parameter
        /// of the projection. The edge is then evaluated on its first adjacent face in the tube
        /// shell and on its first adjacent side face of the hole. The two normals come from the
        /// cross products of the surface partial derivatives, and the tangent from the first
        /// derivative of the edge curve.
        /// </summary>
        private static PointOnTubeHole GetPointOnTubeHole(TubeHole hole, OCgp_Pnt p)
        {
            var point = new PointOnTubeHole {PointOnHole = p};


            // Edges are mapped to their adjacent faces both in the shell that
            // GetInnerOrOuterShellOfShape(true) returns and in the hole's side faces. Only these
            // two maps are used for the lookups below.
            var shells = hole.Tube.TubeShapeSorter.GetInnerOrOuterShellOfShape(true);

            var face2Edges = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(shells, OCTopAbs_ShapeEnum.TopAbs_EDGE,  OCTopAbs_ShapeEnum.TopAbs_FACE, face2Edges);

            var face2EdgesFromComp = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(hole.SideFacesCompound, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, face2EdgesFromComp);


            var lastDist = 0.0;
            OCTopoDS_Edge resultEdge = null;
            var result = 0.0;

            foreach (var edge in hole.OuterWire.Edges())
            {
                double f;
                double l;
                var curve = edge.Curve(out f, out l);
                // The projection is limited to the edge's own parameter range [f, l]; edges onto
                // which p cannot be projected are skipped.
                var projection = new OCGeomAPI_ProjectPointOnCurve(p, curve, f, l);
                if (projection.NbPoints()>0)
                {
                    var newDist = projection.LowerDistance();
                    // The null check makes the first edge that projects win regardless of the
                    // initial lastDist of 0; later edges replace it only when they are strictly
                    // closer.
                    if (resultEdge == null || newDist < lastDist)
                    {
                        resultEdge = edge;
                        lastDist = newDist;
                        result = projection.LowerDistanceParameter();
                    }
                }
            }

            var face = face2Edges.FindFromKey(resultEdge).First().AsFace();
            var face2 = face2EdgesFromComp.FindFromKey(resultEdge).First().AsFace();
            var surface = face.Surface();
            var s = face2.Surface();


            double first = 0;
            double last = 0;
            var pc1 = OCBRep_Tool.CurveOnSurface(resultEdge, face, ref first, ref last);
            var pcgetonface2 = OCBRep_Tool.CurveOnSurface(resultEdge, face2, ref first, ref last);

            // The parameter found on the 3D curve is reused on both curves on surface. This relies
            // on the edge's curve representations sharing one parameterisation.
            var pcPoint = pc1.Value(result);
            var pcPoint2 = pcgetonface2.Value(result);

            var uv1 = GetUVVector(surface, pcPoint);
            var uv2 = GetUVVector(s, pcPoint2);

            var currEdgeCurve = resultEdge.Curve();

            var currEdgePnt = new OCgp_Pnt();
            var currEdgeVector = new OCgp_Vec();
            currEdgeCurve.D1(result, currEdgePnt, currEdgeVector);


            // The cross product of dS/du and dS/dv follows the surface parameterisation; the face
            // orientation is not taken into account.
            point.NormalToSide = uv2.U.Crossed(uv2.V).ToDir();
            point.NormalToSurface = uv1.U.Crossed(uv1.V).ToDir();
            point.EdgeTangent = currEdgeVector.ToDir();

            return point;
        }

        /// <summary>
        /// Holds a surface point and its first partial derivatives in u and v, as filled by
        /// Geom_Surface.D1.
        /// </summary>
        public class UVVector
        {
            public OCgp_Pnt Point = new OCgp_Pnt();

            public OCgp_Vec U = new OCgp_Vec();
            public OCgp_Vec V = new OCgp_Vec();
        }

        /// <summary>
        /// Reads the X of uv as u and the Y as v.
        /// </summary>
        private static UVVector GetUVVector(OCGeom_Surface surface, OCgp_Pnt2d uv)
        {
            var x = new UVVector();
            surface.D1(uv.X(),uv.Y(), x.Point, x.U, x.V);
            return x;
        }

        /// <summary>
        /// Maps each 2D point to a 3D point through the tube's surface coordinates. Points for
        /// which GetSurfaceCoordinate returns null are dropped, so the result can be shorter than
        /// the input. An empty input throws from First.
        /// </summary>
        private List<OCgp_Pnt> ConvertTo3DTubePoints(Tube tube, IEnumerable<OCgp_Pnt2d> points2D)
        {
            var firstPoint = points2D.First();
            var lastPoint = points2D.Last();

            var convert = new List<OCgp_Pnt>();
            foreach (var uv in points2D)
            {
                var s3Dpoint = tube.GetSurfaceCoordinate(uv);
                if (s3Dpoint == null)
                {
                    continue;
                }

                convert.Add(s3Dpoint.Point);
            }

            return convert;
        }



        /// <summary>
        /// Draws the tube and the two boundary lines of the unrolled strip. A WindingMaker built on
        /// the tube's surface calculator then segments each hole's wires and draws them in 2D as
        /// arrows, so their direction is visible.
        /// </summary>
        private void TestTubeWinding(Tube t)
        {
            var tube = t as StraightTube;

            var output = new DebugShapes("TestTubeWinding");

            tube.EnsureTubeHoles();
            output.AddShape("tube", tube.Shape, System.Drawing.Color.Gray, 0.7);

            // The strip spans X from 0 to the cut length; the black line sits at Y equal to the
            // outer contour's period and the red line at Y=0. Both are named zeroLine.
            var zeroLine = OCUtils.MakeEdge(new OCgp_Pnt(0, tube.Profile.OuterContour.Period, 0), new OCgp_Pnt(tube.GetCutLength(), tube.Profile.OuterContour.Period, 0));
            output.AddShape("zeroLine", zeroLine, System.Drawing.Color.Black);

            zeroLine = OCUtils.MakeEdge(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(tube.GetCutLength(), 0, 0));
            output.AddShape("zeroLine", zeroLine, System.Drawing.Color.Red);

            var count = 0;
            var parameters = new SegmentationParameters(0.05, true);
            var maker = new WindingMaker(tube.GetSurfaceCalculator(), parameters);

            var shells = ShellsDetect.Detect(t.Shape);
            var outerShell = shells.ShellFeature.OuterShell;
            var innerShell = shells.ShellFeature.InnerShell;
            foreach (var hole in tube.TubeHoles)
            {

                var shh = output.AddSubShape("hole" + (++count));
                // Only holes that have an inner wire get the red inner outline. That wire is first
                // projected by the maker, then segmented and converted to 2D.
                if (hole.InnerWire != null)
                {
                    var innerwire = hole.InnerWire.Closed();
                    System.Drawing.Color color = System.Drawing.Color.Red;
                    var projected = maker.GetProjectedInnerWire(hole.InnerWire);
                    List<OCgp_Pnt> innerPoints = (maker.SegmentateWire(projected));
                    List<OCgp_Pnt2d> innerPoints2D = (maker.To2D(innerPoints));
                    OCTopoDS_Wire innerPoints2DWire = TopoCast.WireFromPoints(innerPoints);

                    OCTopoDS_Wire wireInner2D = TopoCast.WireFromPoints(innerPoints2D);
                    OCTopoDS_Compound arrowsInner = CADTestBase.MakeArrows(wireInner2D);
                    shh.AddShape("In_Wire_2D", arrowsInner, color);
                }

                System.Drawing.Color colorOuter = System.Drawing.Color.Blue;
                // The outer wire is segmented directly, without the projection step used for the
                // inner wire.
                var points = maker.SegmentateWire(hole.OuterWire);
                List<OCgp_Pnt2d> points2D = (maker.To2D(points));

                TopoCast.WireFromPoints(points);

                var wire3 = TopoCast.WireFromPoints(points2D);
                OCTopoDS_Compound arrows3 = CADTestBase.MakeArrows(wire3);
                shh.AddShape("Out_Wire_2D", arrows3, colorOuter);
            }
        }




    }
}
