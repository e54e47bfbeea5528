/*
 * Splits a shape into an outer shell, an inner shell and hole side shells, and returns them in a
 * ShellsDetection. The public Detect catches any exception and then returns an undetected result.
 * TryDetectFlat uses the two largest planar faces as seeds, while TryDetectContinious groups the
 * faces into continuous shells and uses the two largest by area. Both then call the private
 * Detect, which sorts the face groups into outer, inner or other, builds the shells and their
 * wires, and turns the connected groups of other faces into holes. The TubeData overload can then
 * replace the inner shell with one from TubeShellDataDetect.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class ShellsDetect
    {
        /// <summary>
        /// The three true flags enable edge unification, face unification and B-spline
        /// concatenation. On any exception the input shape is returned unchanged.
        /// </summary>
        public static OCTopoDS_Shape UnifySameDomain(OCTopoDS_Shape shape)
        {
            try
            {
                var unificator = new OCShapeUpgrade_UnifySameDomain(shape, true, true, true);
                unificator.Build();
                return unificator.Shape();
            }
            catch
            {
                return shape;
            }
        }

        /// <summary>
        /// Any exception during detection, including from shape repair, produces an undetected
        /// result instead of propagating.
        /// </summary>
        public static ShellsDetection Detect(OCTopoDS_Shape shape, bool flatShellOnly = false)
        {
            try
            {
                return TryDetect(shape, flatShellOnly);
            }
            catch
            {
                return new ShellsDetection { IsDetected = false };
            }
        }

        /// <summary>
        /// Runs only when the base detection succeeded and tubeData is given. A non-null inner
        /// shell from TubeShellDataDetect replaces the detected one, and its wires are recomputed.
        /// The outer shell, the holes and IsDetected keep their earlier values, and exceptions here
        /// are not caught.
        /// </summary>
        public static ShellsDetection Detect(OCTopoDS_Shape shape, TubeData tubeData, bool flatShellOnly = false)
        {
            var result = Detect(shape, flatShellOnly);
            if (tubeData != null && result.IsDetected)
            {
                var tubeShellData = TubeShellDataDetect.Detect(tubeData, shape, 0.5);
                if (tubeShellData?.InnerShell != null)
                {
                    result.ShellFeature.InnerShell.Shell = tubeShellData.InnerShell;
                    result.ShellFeature.InnerShell.HoleWires = GetShellWires(result.ShellFeature.InnerShell.Shell);
                    result.ShellFeature.InnerShell.ContourWire = GetContourWire(result.ShellFeature.InnerShell.Shell);
                }
            }

            return result;
        }

        private static ShellsDetection TryDetect(OCTopoDS_Shape s, bool flatShellOnly = false)
        {
            if(flatShellOnly)
            {
                return TryDetectFlat(s);
            }
            else
            {
                return TryDetectContinious(s);
            }
        }

        private static ShellsDetection TryDetectFlat(OCTopoDS_Shape s)
        {
            var shape = s;
            ShellsDetection result = new ShellsDetection { IsDetected = false };
            if (shape == null)
            {
                return result;
            }

            // If the repair returns null, the original shape is kept.
            var fixedShape = OCUtils.EnsureGoodShape(shape);
            if(fixedShape != null)
            {
                shape = fixedShape;
            }

            if (shape == null)
            {
                return result;
            }

            result.Shape = shape;


            var info = new ShapeInfo(shape);


            // The largest planar face is removed from info.Faces before the second search, so
            // plain2 is a different face from plain1.
            var plain1 = info.GetPlanerFaceWithMaxArea();
            if (plain1 != null)
            {
                info.Faces.Remove(plain1);
            }

            var plain2 = info.GetPlanerFaceWithMaxArea();
            if (plain2 != null)
            {
                info.Faces.Remove(plain2);
            }


            if (plain1 != null && plain2 != null)
            {
                // Each face becomes its own ShapeInfo. Detect then gives the outer role to the
                // face matching plain1, the inner role to plain2's face, and puts every other face
                // in the hole pool.
                List<ShapeInfo> shellArea = new List<ShapeInfo>();

                foreach (var item in OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
                {
                    shellArea.Add(new ShapeInfo(item));
                }

                result = Detect(shellArea, shape, plain1.Face, plain2.Face);
            }

            // CalculateNormals also runs when fewer than two planar faces were found and the
            // result is still undetected.
            result.CalculateNormals();

            return result;
        }

        private static ShellsDetection TryDetectContinious(OCTopoDS_Shape s)
        {
            var shape = s;
            ShellsDetection result = new ShellsDetection { IsDetected = false };
            if (shape == null)
            {
                return result;
            }

            var fixedShape = OCUtils.EnsureGoodShape(shape);
            if(fixedShape != null)
            {
                shape = fixedShape;
            }

            if (shape == null)
            {
                return result;
            }

            result.Shape = shape;

            // If fewer than two continuous shells are found, no outer and inner pair can be chosen
            // and the result stays undetected.
            var shellsArea = ContiniousShell.CreateContiniousShells(shape);

            if (shellsArea.Count > 1)
            {
                // The first face of each of the two groups with the largest TotalArea identifies
                // which groups become the outer and inner shells.
                List<ShapeInfo> ordered = shellsArea.OrderByDescending((s1) =>
                {
                    return s1.TotalArea;
                }).ToList();

                result = Detect(shellsArea, shape, ordered[0].Faces.First().Face, ordered[1].Faces.First().Face);
            }
            result.CalculateNormals();


            return result;
        }

        /// <summary>
        /// A group containing face1 becomes the outer candidate. Otherwise a group containing face2
        /// becomes the inner one, and otherwise its faces go to the hole pool. If several groups
        /// match, the last match wins.
        /// </summary>
        private static ShellsDetection Detect(List<ShapeInfo> orderedShells, OCTopoDS_Shape shape, OCTopoDS_Face face1, OCTopoDS_Face face2)
        {

            var shellsArea = orderedShells;

            ShellsDetection result = new ShellsDetection { Shape = shape };
            ShapeInfo outerShell = null;
            ShapeInfo innerShell = null;

            //find shells
            var otherShells = new List<FaceInfo>();
            foreach (var item in shellsArea)
            {
                if (item.ContainsFace(face1))
                {
                    outerShell = item;
                }
                else if (item.ContainsFace(face2))
                {
                    innerShell = item;
                }
                else
                {
                    otherShells.AddRange(item.Faces);
                }
            }


            if (outerShell != null && innerShell != null)
            {
                var area = outerShell.TotalArea;

                // The group with the larger TotalArea is always the outer shell, e.g. areas 80 and
                // 120 are swapped so that the 120 group is outer.
                if (innerShell.TotalArea > area)
                {
                    var swap = outerShell;
                    outerShell = innerShell;
                    innerShell = swap;
                }
            }

            if (outerShell != null)
            {
                // The faces are rebuilt into one repaired shell. Hole wires are its closed free
                // boundaries at Confusion tolerance, and the contour comes from edges used by the
                // outer wire of only one face.
                result.ShellFeature.OuterShell.Shell = OCUtils.EnsureGoodShape(outerShell.BuildShellFromFaces());
                result.ShellFeature.OuterShell.HoleWires = GetShellWires(result.ShellFeature.OuterShell.Shell);
                result.ShellFeature.OuterShell.ContourWire = GetContourWire(result.ShellFeature.OuterShell.Shell);
            }

            if (innerShell != null)
            {
                result.ShellFeature.InnerShell.Shell = OCUtils.EnsureGoodShape(innerShell.BuildShellFromFaces());
                result.ShellFeature.InnerShell.HoleWires = GetShellWires(result.ShellFeature.InnerShell.Shell);
                result.ShellFeature.InnerShell.ContourWire = GetContourWire(result.ShellFeature.InnerShell.Shell);
            }

            //holes
            var shells = ConnectedShell.CreateConnectedShells(otherShells);
            foreach (var hole in shells)
            {
                HoleFeature holeFeature = new HoleFeature();
                holeFeature.SideShell = hole.BuildShellFromFaces();
                // These are the closed free boundaries of the hole wall at a tolerance of 0.001. A
                // wire that shares edges with a shell marks the hole's opening on that shell.
                holeFeature.AllWires = OCUtils.GetClosedFreeBoudedWires(holeFeature.SideShell, 0.001);

                if (outerShell != null)
                {
                    holeFeature.WireOnOuterShell = LookupWire(outerShell, holeFeature.AllWires);
                }
                if (innerShell != null)
                {
                    holeFeature.WireOnInnerShell = LookupWire(innerShell, holeFeature.AllWires);
                }

                // A hole with no opening on one of the shells is a blind hole. A hole with no
                // opening on either shell is left out of Holes; only a DebugShapes record is built
                // for it.
                if (holeFeature.WireOnInnerShell == null || holeFeature.WireOnOuterShell == null)
                {
                    holeFeature.HoleFeatureType = HoleFeatureType.BlindHole;
                }


                if (holeFeature.WireOnInnerShell == null && holeFeature.WireOnOuterShell == null)
                {
                    var debug = new DebugShapes("hole with no outer and no inner");
                    debug.AddShape("hole.SideShell", holeFeature.SideShell);
                    debug.AddWires("hole.AllWires", holeFeature.AllWires);
                    debug.AddShape("total shape", shape);
                }
                else
                {
                    result.Holes.Add(holeFeature);
                }

            }


            // Detection succeeds only when both ShellFeature.InnerShell and
            // ShellFeature.OuterShell are non-null and CheckHoles returns true.
            result.IsDetected = result.ShellFeature.InnerShell != null && result.ShellFeature.OuterShell != null;
            result.IsDetected = result.IsDetected && result.CheckHoles();


            return result;
        }

        private static List<OCTopoDS_Wire> GetShellWires(OCTopoDS_Shape shell)
        {
            return OCUtils.GetClosedFreeBoudedWires(shell, OCPrecision.Confusion());
        }

        /// <summary>
        /// Counts how many face outer wires use each edge. The map gives an edge met from two faces
        /// a single index, so an edge shared by two adjacent faces counts 2 and is dropped. Edges
        /// used once are joined into wires at Confusion tolerance. Edges of inner face wires are
        /// never counted.
        /// </summary>
        private static List<OCTopoDS_Wire> GetContourWire(OCTopoDS_Shape shell)
        {
            List<OCTopoDS_Edge> boundaryEdges = new List<OCTopoDS_Edge>();
            var map = new OCTopTools_IndexedMapOfShape();
            Dictionary<int, int> shareCount = new Dictionary<int, int>(); // edgeIndex-> share count
            foreach (var face in shell.Faces())
            {
                var outerWire = OCBRepTools.OuterWire(face);

                foreach (var edge in outerWire.Edges())
                {
                    var index = map.Add(edge);

                    if (!shareCount.ContainsKey(index))
                    {
                        shareCount.Add(index, 0);
                    }
                    shareCount[index] = shareCount[index] + 1;

                }
            }

            foreach (var item in shareCount)
            {
                if (item.Value < 2)//boudary edge
                {
                    boundaryEdges.Add(map.FindKey(item.Key).AsEdge());
                }
            }

            var wires = new List<OCTopoDS_Wire>();
           
            OCUtils.ConnectEdgesToWires(boundaryEdges, wires, OCPrecision.Confusion(), false);

            var debug = new CCUtils.DebugShapes("edges");
            debug.AddShapes("wires", wires);
            debug.AddShapes("edges", boundaryEdges);
            debug.AddShape("shell", shell);

            return wires;
        }

        /// <summary>
        /// Returns the first wire for which shell.ContainsEdgeOfWire is true, or null if there is
        /// none.
        /// </summary>
        private static OCTopoDS_Wire LookupWire(ShapeInfo shell, List<OCTopoDS_Wire> wires)
        {
            return wires.Where((w) =>
            {
                return shell.ContainsEdgeOfWire(w);
            }).FirstOrDefault();
        }
    }
}
