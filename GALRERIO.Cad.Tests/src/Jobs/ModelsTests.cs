/*
 * Tests tube and plate jobs end to end: a straight tube part becomes a CAM model with cut
 * contours, its parts are nested onto raw tubes and turned into a cut trajectory, plates are
 * nested on a sheet, and frames and projects are saved and loaded back. Also tests Clipper unit
 * scaling and splitting frames where other frames cross them. The tube tests share one chain: Ring
 * builds circle wires, MakeTubePart turns them into a cam item, MakeTubeModel builds the job and
 * its paths, and Nest places the parts. Every nesting call uses the same three constants, so the
 * assertions can check gaps and lengths against them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ModelsTests
    {
        /// <summary>
        /// The gap before the first part on a raw tube, the gap between parts, and the raw tube
        /// length used when no stock lengths are given. Nest passes them, and the tests compare
        /// placements against them.
        /// </summary>
        const double FrontSpace = 50.8, Spacing = 25.4, MaxLength = 6000;

        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits with no hyphens, so each call gets its
        /// own file name in the temp folder.
        /// </summary>
        static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), "ModelsTests" + Guid.NewGuid().ToString("N") + extension);

        static OCTopoDS_Wire Ring(double x, double radius)
        {
            // The circle's axis is X (OCgp.DX), so the ring lies in the YZ plane at the given x. A
            // radius of 20 matches the 40 mm profile, so the rings sit on the tube's surface.
            var edge = new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), OCgp.DX()), radius)).Edge();
            return new OCBRepBuilderAPI_MakeWire(edge).Wire();
        }

        /// <summary>
        /// A round 40x2 tube part along X. The kernel stand-in sweeps no solids, so the tube's shape
        /// is its two end circles; cut rings 5 from both ends stand for the end cuts.
        /// </summary>
        static TubeCamItem MakeTubePart(string name, double length)
        {
            // The shape is only the two end circles, at 0 and at the part's length.
            var shape = OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0, 20), Ring(length, 20) });
            var part = new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(length, 0, 0), OCgp.DZ(), shape,
                MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = name };
            // The two marker rings, at 5 and length - 5, become the part's contours. For a 600
            // part they lie at 5 and 595, which the trajectory test checks.
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(5, 20)));
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(length - 5, 20)));
            // The part is wrapped as a tube item first, then converted to the cam item that the
            // model takes.
            return ModelConvert.ToTubeCamItem(ModelConvert.MakeTubeItem(part));
        }

        /// <summary>A tube job with an operation on every layer and the cut paths made.</summary>
        static TubeCamModel MakeTubeModel(params TubeCamItem[] items)
        {
            // Model item types are registered before any model is built; every test that builds
            // models calls this first.
            RegisterModelItems.Register();
            // The model takes its profile from the first item, so the helper needs at least one
            // item.
            var model = new TubeCamModel(items[0].ProfileInfo);
            model.AddUniqueCamItems(items);
            // Operations are added before UpdateContours, so every layer has an operation by the
            // time the cut paths are made.
            foreach (var layer in model.Layers.Children)
                model.Operations.AddChild(new Operation { LayerID = layer.ID });
            model.UpdateContours();
            return model;
        }

        static List<TubeCamNestTube> Nest(TubeCamModel model)
        {
            // An empty stock list makes the nesting use raw tubes of MaxLength, as the nesting
            // test asserts through RawLength.
            var nesting = new TubeNestOptimized(new List<double>(), model.Tubes.Children, MaxLength, FrontSpace, Spacing, null, 20);
            // A null NestTubes means the nesting failed; the assertion stops the test here rather
            // than at a later null reference.
            Assert.IsNotNull(nesting.NestTubes, "nesting failed");
            return nesting.NestTubes.ToList();
        }

        [TestMethod]
        public void TubeCamModelOfAStraightTubeGetsItsNestTubeAndCutPathPoints()
        {
            var part = MakeTubePart("Rail", 600);
            var model = MakeTubeModel(part);
            // One contour for each marker ring.
            Assert.AreEqual(2, part.Contours.Count);
            Assert.IsTrue(model.AllItemsHaveContours() && part.Contours.Children.All(c => c.HasPath));

            // The nests must be in the model before CamTrajectMaker runs, because it works from a
            // nest of this model.
            model.NestTubes.AddChilds(Nest(model));
            var nest = model.NestTubes.Nestings.Single();
            var placed = nest.Tubes.Single();
            Assert.AreEqual(part.ID, placed.RefId);
            // The part's position plus the nest offset gives its distance from the raw tube's
            // start, which must equal FrontSpace.
            Assert.AreEqual(FrontSpace, placed.Position + nest.Offset, 1e-6, "front space behind the raw tube's start");
            Assert.IsTrue(nest.FitTubes());

            var traject = (TubeCamTraject)CamTrajectMaker.Make(nest, model);
            Assert.AreEqual(2, traject.PathResults.Count);
            // AllPoints is every path's points joined in order, so its count is the sum over the
            // paths.
            Assert.AreEqual(traject.PathResults.Sum(p => p.Path.Points.Count), traject.AllPoints.Count);
            // The last path's EndPointIndex equals the total count, so end indices are exclusive.
            Assert.AreEqual(traject.AllPoints.Count, traject.PathResults.Last().EndPointIndex);
            // The cuts lie on the placed part: the rings at 5 and 595 along it, on the 40 tube.
            var cutXs = traject.AllPoints.Where(p => p.MotionType == MotionType.Feed).Select(p => p.Point.X() - placed.Position).ToList();
            Assert.IsTrue(cutXs.All(x => Math.Abs(x - 5) < 1e-6 || Math.Abs(x - 595) < 1e-6));
            // Feed points lie on the 20 radius: sqrt(y² + z²) is within 1e-3 of 20.
            Assert.IsTrue(traject.AllPoints.Where(p => p.MotionType == MotionType.Feed)
                .All(p => Math.Abs(Math.Sqrt(p.Point.Y() * p.Point.Y() + p.Point.Z() * p.Point.Z()) - 20) < 1e-3));
        }

        [TestMethod]
        public void TubeNestingPlacesThePartsOnRawTubesWithinTheMaximumLength()
        {
            // Three A parts at 2000 and two B parts at 1500 total 9000, more than one 6000 raw
            // tube can hold, so at least two raw tubes are needed.
            var parts = new[] { MakeTubePart("A", 2000), MakeTubePart("B", 1500) };
            parts[0].DesiredNumber = 3;
            parts[1].DesiredNumber = 2;
            var nests = Nest(MakeTubeModel(parts));

            Assert.IsTrue(nests.Count >= 2);
            // Count sums to five placements, so every desired copy was placed.
            Assert.AreEqual(5, nests.Sum(n => n.Count));
            Assert.AreEqual(3, nests.Sum(n => n.Tubes.Count(t => t.RefId == parts[0].ID)));
            foreach (var nest in nests)
            {
                // With no stock list, every raw tube has MaxLength.
                Assert.AreEqual(MaxLength, nest.RawLength);
                Assert.IsTrue(nest.FitTubes() && nest.Length <= MaxLength);
                var placed = nest.Tubes.OrderBy(t => t.Position).ToList();
                Assert.AreEqual(FrontSpace, placed[0].Position + nest.Offset, 1e-6);
                // Sorted by position, each part must start at least Spacing after the end of the
                // part before it, with a 1e-6 tolerance.
                for (int i = 1; i < placed.Count; i++)
                    Assert.IsTrue(placed[i].Position >= placed[i - 1].Position + placed[i - 1].Length + Spacing - 1e-6, "parts overlap");
            }
        }

        [TestMethod]
        public void TubeNestingPlacesAPartThatHasNoCuts()
        {
            // This part has no marker wires, so it has no cut contours; it must still be placed
            // once.
            var shape = OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0, 20), Ring(800, 20) });
            var part = ModelConvert.ToTubeCamItem(ModelConvert.MakeTubeItem(new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(800, 0, 0), OCgp.DZ(), shape,
                MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = "Bar" }));
            var nests = Nest(MakeTubeModel(part));
            Assert.AreEqual(1, nests.Sum(n => n.Count));
        }

        [TestMethod]
        public void TubeNestingLeavesNoEmptyRawTubeWhenTheFirstStockIsTooShort()
        {
            var part = MakeTubePart("Rail", 600);
            var model = MakeTubeModel(part);
            // Stock of 500 cannot hold a 600 part, let alone 50.8 + 600, so only the 3000 stock
            // can be used.
            var nesting = new TubeNestOptimized(new List<double> { 500, 3000 }, model.Tubes.Children, MaxLength, FrontSpace, Spacing, null, 20);
            Assert.IsNotNull(nesting.NestTubes, "nesting failed");

            // Single fails if an empty 500 raw tube was left in the result.
            var nest = nesting.NestTubes.Single();
            Assert.AreEqual(3000, nest.RawLength);
            Assert.AreEqual(1, nest.Count);
        }

        [TestMethod]
        public void PlateNestingPlacesPartOutlinesOnTheSheetWithoutOverlap()
        {
            RegisterModelItems.Register();
            // The rectangle's first point is repeated at the end to close the wire.
            var rect = new[] { new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(300, 0, 0), new OCgp_Pnt(300, 200, 0), new OCgp_Pnt(0, 200, 0), new OCgp_Pnt(0, 0, 0) };
            var plate = PlateMaker.MakePlate("Plate", new[] { rect.WireFromPoints() }, 2);
            plate.DesiredNumber = 4;
            var sheet = PlateMaker.MakeBinFace(1000, 600);
            // The nest runs with a two-second time limit and two rotations.
            var nest = new PlateNest(sheet, new[] { plate }, new NestOptions { TimeOutInSeconds = 2, Rotations = 2 });
            // On a 1000 x 600 sheet there is room for six 300 x 200 rectangles (three across, two
            // high), so all four copies fit.
            nest.StartNesting();

            var placements = nest.Nestings.Single().Plates.ToList();
            Assert.AreEqual(4, placements.Count);
            // Each placement's box comes from transforming the rectangle's corners by that
            // placement's transformation.
            var boxes = placements.Select(p => new BoundsXYZ(rect.Select(c => c.Transformed(p.Transformation)).ToList())).ToList();
            foreach (var box in boxes)
                Assert.IsTrue(box.X.Min >= -1e-6 && box.Y.Min >= -1e-6 && box.X.Max <= 1000 + 1e-6 && box.Y.Max <= 600 + 1e-6, "outside the sheet");
            // Two boxes do not overlap when they are apart on X or on Y. Touching within 1e-3 is
            // allowed.
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    Assert.IsTrue(boxes[i].X.Max <= boxes[j].X.Min + 1e-3 || boxes[j].X.Max <= boxes[i].X.Min + 1e-3
                        || boxes[i].Y.Max <= boxes[j].Y.Min + 1e-3 || boxes[j].Y.Max <= boxes[i].Y.Min + 1e-3, "outlines overlap");
        }

        [TestMethod]
        public void FrameSavedAndLoadedBackIsEqual()
        {
            RegisterModelItems.Register();
            var points = new FEXYZPoints(new[] { new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(0, 0, 800) });
            // A straight frame 800 long along Z.
            var frame = FEFrameMaker.MakeFrame(points, MaterialProfile2D.CreateRectangularProfile(40, 30, 2, 4, 2));
            var doc = new FEDocument();
            doc.AddChild(frame);
            var file = TempFile(".jd2f");
            // The file is saved and then read back through FrameSerialize.
            doc.Save(file);

            var loaded = FrameSerialize.Load(file).Document;
            var back = loaded.Children.Single() as FEFrame;
            Assert.IsNotNull(back);
            Assert.AreEqual(frame.ID, back.ID);
            // The document numbers its frames.
            Assert.AreEqual("S1", back.Name);
            // Only the Z coordinates are compared, since the frame varies only along Z.
            CollectionAssert.AreEqual(frame.XyzPoints.GetPoints().Select(p => p.Z()).ToArray(), back.XyzPoints.GetPoints().Select(p => p.Z()).ToArray());
            var part = back.AllStraightParts().Single();
            // The loaded part keeps its 800 length.
            Assert.AreEqual(800, part.Lenght(), 1e-9);
            Assert.AreEqual(ProfileType.Rectangular, part.Profile.ProfileInfo.ProfileType);
            Assert.AreEqual(40, part.Profile.ProfileInfo.SizeX, 1e-9);
            File.Delete(file);
        }

        [TestMethod]
        public void ProjectSavedAndLoadedBackIsEqual()
        {
            var part = MakeTubePart("Rail", 600);
            var model = MakeTubeModel(part);
            model.NestTubes.AddChilds(Nest(model));
            var project = new JD2Project();
            project.AddChild(model);
            var file = TempFile(".jd2");
            ProjectSerialize.Save(project, file);

            var result = ProjectSerialize.Load(file);
            // The load error is used as the assertion message.
            Assert.IsFalse(result.HasError(), result.Error?.ToString());
            var back = result.Project.Children.Single() as TubeCamModel;
            Assert.IsNotNull(back);
            Assert.AreEqual(model.Name, back.Name);
            Assert.IsTrue(back.MatchProfile(model.Profile));
            var backPart = back.Tubes.Children.Single();
            Assert.AreEqual(part.ID, backPart.ID);
            Assert.AreEqual(600, backPart.Length);
            // The point counts are compared contour by contour, in order.
            CollectionAssert.AreEqual(part.Contours.Children.Select(c => c.Path.Points.Count).ToArray(), backPart.Contours.Children.Select(c => c.Path.Points.Count).ToArray());
            Assert.AreEqual(model.Operations.Count, back.Operations.Count);
            var nest = model.NestTubes.Nestings.Single();
            var backNest = back.NestTubes.Nestings.Single();
            // The loaded model's active nest must be the one nest that was loaded.
            Assert.AreSame(backNest, back.NestTubes.ActiveNest);
            Assert.AreEqual(nest.RawLength, backNest.RawLength);
            Assert.AreEqual(nest.Offset, backNest.Offset);
            Assert.AreEqual(nest.Tubes.Single().Position, backNest.Tubes.Single().Position);
            // The origin is moved by each placement's transformation, so the X shift along the
            // tube must survive saving.
            Assert.AreEqual(new OCgp_Pnt().Transformed(nest.Tubes.Single().Transformation).X(), new OCgp_Pnt().Transformed(backNest.Tubes.Single().Transformation).X(), 1e-9);
            File.Delete(file);
        }

        [TestMethod]
        public void ClipperUnitsKeepTheFractionOfAMillimetre()
        {
            // ToClipper scales by 100, so 2.5 becomes 250 and -1.25 becomes -125.
            Assert.AreEqual(250L, 2.5.ToClipper());
            Assert.AreEqual(-125L, (-1.25).ToClipper());
            // The square form scales by 100 squared, so 2.25 becomes 22500.
            Assert.AreEqual(22500L, 2.25.ToClipperSqr());
        }

        /// <summary>A frame of a round 30 x 2 tube through the points, with the given joint at its inner points.</summary>
        static FEFrame MakeFrame(ConnectionType joint, params OCgp_Pnt[] points)
        {
            var xyz = new FEXYZPoints(points);
            // Skip(1).Take(Length - 2) leaves out the first and last points. With three points,
            // only the middle point gets the joint.
            foreach (var p in xyz.Points.Skip(1).Take(points.Length - 2))
                p.ConnectionType = joint;
            var tool = new BendTool(30, 2, 90, "ModelsTests 30x2");
            return FEFrameMaker.MakeFrame(xyz, tool.GetProfile(), tool);
        }

        /// <summary>The points of the pieces the tube is split into where the tools cross it, as "x,y" texts.</summary>
        static string[] SplitPieces(FEFrame tube, params FEFrame[] tools) =>
            FESplitTubeAlgo.SplitTubes(FESplitTubeAlgo.GetIntersections(new[] { tube }, tools)).Single().Modified.Cast<FEFrame>()
                .Select(f => string.Join(" ", f.XyzPoints.GetPoints().Select(p => $"{p.X():0.###},{p.Y():0.###}"))).ToArray();

        /// <summary>
        /// Crossings right at the end of a straight part: the next piece starts at the corner once,
        /// and where a bend follows, the piece keeps the bend's corner.
        /// </summary>
        [TestMethod]
        public void TubeSplitAtTheEndOfAStraightPartKeepsTheCornerOnce()
        {
            // Types are registered before FEFrameMaker builds the frames.
            RegisterModelItems.Register();
            // An L with a plain corner at 500, 0 and a post standing through that corner.
            var plain = MakeFrame(ConnectionType.None, new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(500, 0, 0), new OCgp_Pnt(500, 300, 0));
            // A post through the plain corner gives two pieces, and 500,0 appears once in each of
            // them.
            CollectionAssert.AreEqual(new[] { "0,0 500,0", "500,0 500,300" },
                SplitPieces(plain, MakeFrame(ConnectionType.None, new OCgp_Pnt(500, 0, -200), new OCgp_Pnt(500, 0, 200))));

            // An L bent at 500, 0, whose bend starts at 410, 0: one post stands there, one on the
            // other leg at 500, 400.
            var bent = MakeFrame(ConnectionType.Bend, new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(500, 0, 0), new OCgp_Pnt(500, 500, 0));
            // The first straight part ends at 410, where the bend begins, so the post at 410
            // crosses right at that part's end.
            Assert.AreEqual(410, bent.AllStraightParts().First().P2.X(), 1e-6);
            // The middle piece runs from the crossing at 410,0 through the corner at 500,0 to the
            // second post at 500,400, so it keeps the bend's corner.
            CollectionAssert.AreEqual(new[] { "0,0 410,0", "410,0 500,0 500,400", "500,400 500,500" },
                SplitPieces(bent, MakeFrame(ConnectionType.None, new OCgp_Pnt(410, 0, -200), new OCgp_Pnt(410, 0, 200)),
                    MakeFrame(ConnectionType.None, new OCgp_Pnt(500, 400, -200), new OCgp_Pnt(500, 400, 200))));
        }
    }
}
