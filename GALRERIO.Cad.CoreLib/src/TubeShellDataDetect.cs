/*
 * Splits a tube's solid shape into an outer shell, an optional inner shell and one group of side
 * faces for each cut or hole. The profile decides which faces lie on it. Detect runs the whole
 * analysis inside the private constructor and returns the finished TubeShellData. Faces on the
 * outer profile form the outer shell. Faces on the inner profile, if there is one, form the inner
 * shell, and all remaining faces are side faces. Side faces are grouped into edge-connected
 * shells, and each group's closed boundary wires are sorted by whether they touch the inner or the
 * outer shell.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    /// <summary>
    /// Holds the classified parts of one tube shape. The hole list is copied at construction, and
    /// InnerShell may be null.
    /// </summary>
    public class TubeShellData
    {
        public TubeShellData(OCTopoDS_Shape tubeShape, OCTopoDS_Shell outerShell, OCTopoDS_Shell innerShell, IEnumerable<HoleShapes> holeShapes)
        {
            this.TubeShape = tubeShape;
            this.OuterShell = outerShell;
            this.InnerShell = innerShell;
            this.HoleShapes = holeShapes.ToList();
        }

        public OCTopoDS_Shape TubeShape { get; }

        public OCTopoDS_Shell OuterShell { get; }

        public OCTopoDS_Shell InnerShell { get; }

        public IEnumerable<HoleShapes> HoleShapes { get; }

        /// <summary>
        /// Builds a named tree of debug shapes. Holes are named Hole1, Hole2, … in list order
        /// because the counter is incremented before use.
        /// </summary>
        public DebugShapes MakeDebugShapes()
        {
            var result = new DebugShapes("ShellData");
            result.AddShape("TubeShape", TubeShape);
            result.AddShape("InnerShell", InnerShell);
            result.AddShape("OuterShell", OuterShell);
            var debugHoles = result.AddSubShape("Holes");
            int iHole = 0;
            foreach (var holeShape in HoleShapes)
            {
                var dHole = debugHoles.AddSubShape("Hole" + (++iHole));
                dHole.AddShape("SideShell", holeShape.SideShell);
                dHole.AddShape("OuterWire", holeShape.OuterWire);
                dHole.AddShape("InnerWire", holeShape.InnerWire);
            }

            return result;
        }
    }

    /// <summary>
    /// OuterWire is the first of OutWires, or null when that list is empty. InnerWire stays null
    /// when no inner wire is given.
    /// </summary>
    public class HoleShapes
    {
        public HoleShapes(OCTopoDS_Shell sideShell, IEnumerable<OCTopoDS_Wire> outerWires, OCTopoDS_Wire innerWire = null)
        {
            this.SideShell = sideShell;
            this.OutWires = outerWires.ToList();
            this.InnerWire = innerWire;
            this.OuterWire = OutWires.FirstOrDefault();
        }

        public IEnumerable<OCTopoDS_Wire> OutWires { get; }

        public OCTopoDS_Shell SideShell { get; }

        public OCTopoDS_Wire OuterWire { get; }

        public OCTopoDS_Wire InnerWire { get; }
    }

    public class TubeShellDataDetect
    {
        private TubeData tubeData;
        private OCTopoDS_Shape tubeShape;
        /// <summary>
        /// Distance a point may lie from the profile and still count as on it; Detect's parameter
        /// overrides this value.
        /// </summary>
        private double tolerancePointOnProfile = 0.5;

        /// <summary>
        /// Creates a one-off calculator that does all its work in the constructor.
        /// </summary>
        public static TubeShellData Detect(TubeData tubeData, OCTopoDS_Shape tubeShape, double tolerancePointOnProfile = 0.5)
        {
            var calculator = new TubeShellDataDetect(tubeData, tubeShape, tolerancePointOnProfile);
            return calculator.Result;
        }

        public TubeShellData Result { get; private set; }

        private TubeShellDataDetect(TubeData tubeData, OCTopoDS_Shape tubeShape, double tolerancePointOnProfile)
        {
            this.tolerancePointOnProfile = tolerancePointOnProfile;
            this.tubeData = tubeData;
            this.tubeShape = tubeShape;
            Calculate();
        }

        private void Calculate()
        {
            var outerShellFaces = new List<OCTopoDS_Face>();
            var innerShellFaces = new List<OCTopoDS_Face>();
            var sideFaces = new List<OCTopoDS_Face>();
            // pwcInner stays null for a profile without an inner contour, which sends every face
            // not on the outer profile to the side faces.
            var pwc = new ProfileWindingCalculator(tubeData, ProfileWindingCalculator.InnerOrOuterType.Outer);
            ProfileWindingCalculator pwcInner = null;
            if (tubeData.Profile.HasInnerContour)
            {
                pwcInner = new ProfileWindingCalculator(tubeData, ProfileWindingCalculator.InnerOrOuterType.Inner);
            }

            var faces = tubeShape.Faces().ToList();
            foreach (var face in faces)
            {
                var surf = face.Surface();
                // The outer test runs first, so a face that would also pass the inner test ends up
                // in the outer shell.
                if (IsFaceOnContour(face, pwc))
                {
                    outerShellFaces.Add(face);
                }
                else if (pwcInner != null)
                {
                    if (IsFaceOnContour(face, pwcInner))
                    {
                        innerShellFaces.Add(face);
                    }
                    else
                    {
                        sideFaces.Add(face);
                    }
                }
                else
                {
                    sideFaces.Add(face);
                }
            }

            // The outer shell is built even when no face matched, so OuterShell is never null.
            // innerShell is built only when at least one inner face exists.
            var outerShell = OCCBuilder.MakeShell();
            OCCBuilder.Add(outerShell, outerShellFaces);

            OCTopoDS_Shell innerShell = null;
            if (innerShellFaces.Count > 0)
            {
                innerShell = OCCBuilder.MakeShell();
                OCCBuilder.Add(innerShell, innerShellFaces);
            }

            var holeShapes = new List<HoleShapes>();
            var connections = new ConnectFacesToShells(sideFaces);
            foreach (var shell in connections.Shells)
            {
                // For each side group, takes the closed boundary wires at tolerance 0.001 and
                // keeps those that share an edge with the inner or the outer shell. A wire
                // touching both shells lands in both lists, and only the first inner wire is kept.
                // Without an inner shell, FindWires returns an empty list and InnerWire is null.
                var cwires = OCUtils.GetClosedFreeBoudedWires(shell, 0.001);
                var innerWires = FindWires(cwires, innerShell);
                var outerWires = FindWires(cwires, outerShell);
                var holeShape = new HoleShapes(shell, outerWires, innerWires.FirstOrDefault());
                holeShapes.Add(holeShape);
            }

            Result = new TubeShellData(tubeShape, outerShell, innerShell, holeShapes);
        }

        private bool IsFaceOnContour(OCTopoDS_Face face, ProfileWindingCalculator calc)
        {
            bool onContour = true;
            // Solid profiles are tested with random points inside the face, and hollow profiles
            // with the face's vertices.
            if (IsSolidProfile())
            {
                onContour = IsFaceOnCountour_UseSamplePoints(face, calc);
            }
            else
            {
                onContour = IsFaceOnCountour_UseVertices(face, calc);
            }

            return onContour;
        }

        private bool IsSolidProfile()
        {
            return !tubeData.Profile.HasInnerContour;
        }

        /// <summary>
        /// Every vertex must lie on the profile within tolerancePointOnProfile, and the first miss
        /// stops the loop. A face with no vertices counts as on the contour.
        /// </summary>
        private bool IsFaceOnCountour_UseVertices(OCTopoDS_Face face, ProfileWindingCalculator calc)
        {
            bool onContour = true;
            var vertices = OCIt.Vertices(face);
            foreach (var vertex in vertices)
            {
                if (!IsOnContour(vertex.ToPoint(), calc, face))
                {
                    onContour = false;
                    break;
                }
            }

            return onContour;
        }


        /// <summary>
        /// Checks up to 10 random interior points, and the face counts as on the contour only if
        /// all of them lie on the profile. If the sampler finds no interior point, the face counts
        /// as off the contour. Random is unseeded, so the points differ between runs.
        /// </summary>
        private bool IsFaceOnCountour_UseSamplePoints(OCTopoDS_Face face, ProfileWindingCalculator calc)
        {
            bool onContour = true;
            var sampler = new RandomPointsOnFace(face);
            for (int i = 0; i < 10; i++)
            {
                var pnt = sampler.GetRandomPointOnFace();
                if (pnt == null)
                {
                    return false;
                }

                if (!IsOnContour(pnt, calc))
                {
                    onContour = false;
                    break;
                }
            }

            return onContour;
        }

        /// <summary>
        /// Draws points uniformly in the face's UV bounding box and keeps the first one the
        /// classifier places inside the trimmed face. This rejects points in holes and trimmed-away
        /// corners.
        /// </summary>
        private class RandomPointsOnFace
        {
            double uMin, uMax, vMin, vMax;
            OCGeom_Surface surface;
            private double dlu;
            private double dlv;
            private Random rnd;
            private OCBRepClass_FaceClassifier faceClassifier;

            public RandomPointsOnFace(OCTopoDS_Face face)
            {
                Face = face;
                faceClassifier = new OCBRepClass_FaceClassifier();
                uMin = 0;
                uMax = 0;
                vMin = 0;
                vMax = 0;
                surface = face.Surface();
                // dlu and dlv are the spans of the parameter box. For example, u in [0, 2] gives
                // dlu = 2, so u = 0 + r·2 for r in [0, 1).
                OCBRepTools.UVBounds(face, ref uMin, ref uMax, ref vMin, ref vMax);
                dlu = uMax - uMin;
                dlv = vMax - vMin;

                rnd = new Random();
            }

            /// <summary>
            /// Marks the surface points at the (uMin, vMin) and (uMax, vMax) corners and at the
            /// centre of the UV box, for inspection.
            /// </summary>
            public DebugShapes MakeDebugShapes()
            {
                var result = new DebugShapes("RandomPointsOnFace");
                result.AddShape("Face", Face);
                result.AddPoint("Min", surface.Value(uMin, vMin), 2, System.Drawing.Color.Green);
                result.AddPoint("Max", surface.Value(uMax, vMax), 2, System.Drawing.Color.Red);
                double uMid = 0.5 * (uMin + uMax);
                double vMid = 0.5 * (vMin + vMax);
                result.AddPoint("Mid", surface.Value(uMid, vMid), 2, System.Drawing.Color.Yellow);
                return result;
            }

            public OCgp_Pnt GetRandomPointOnFace()
            {
                OCgp_Pnt result = null;
                int count = 0;
                while (result == null)
                {
                    double u = uMin + rnd.NextDouble() * dlu;
                    double v = vMin + rnd.NextDouble() * dlv;
                    var pnt = surface.Value(u, v);
                    // Points within 0.001 of the boundary classify as ON rather than IN and are
                    // rejected.
                    faceClassifier.Perform(Face, pnt, 0.001);
                    if (faceClassifier.State() == OCTopAbs_State.TopAbs_IN)
                    {
                        result = pnt;
                    }

                    // Gives up and returns null after about a thousand draws. This happens, for
                    // example, when the trimmed area is a tiny part of the UV box.
                    if (count++ > 1000)
                    {
                        return null;
                    }
                }

                return result;
            }

            OCTopoDS_Face Face { get; set; }
        }


        /// <summary>
        /// Returns the wires that share at least one edge with shell; a null shell gives an empty
        /// list.
        /// </summary>
        private List<OCTopoDS_Wire> FindWires(List<OCTopoDS_Wire> wires, OCTopoDS_Shell shell)
        {
            var result = new List<OCTopoDS_Wire>();
            if (shell == null)
            {
                return result;
            }

            var edgesOnShell = shell.MapEdges();
            foreach (var w in wires)
            {
                if (ContainsEdge(w, edgesOnShell))
                {
                    result.Add(w);
                }
            }

            return result;
        }

        private bool ContainsEdge(OCTopoDS_Wire wire, OCTopTools_IndexedMapOfShape edgesOnShell)
        {
            var edges = wire.EdgesOfWire();
            foreach (var edge in edges)
            {
                if (edgesOnShell.Contains(edge))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the vertex-based test passes a face.
        /// </summary>
        private bool IsOnContour(OCgp_Pnt vertex, ProfileWindingCalculator calc, OCTopoDS_Face face = null)
        {
            return calc.IsOnProfile(vertex, this.tolerancePointOnProfile, face);
        }
    }
}
