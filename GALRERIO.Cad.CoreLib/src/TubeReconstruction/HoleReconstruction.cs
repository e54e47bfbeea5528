/*
 * Reconstructs a hole cut into a tube by splitting the reconstructed outer and inner tube shells
 * with side shells built along the hole's edges. HoleReconstruction always builds an outer side
 * shell when it is constructed. It builds an inner side shell only when the hole has an inner wire
 * and not all of the outer side edges are normal to the shell. Split must run before IsDone or
 * GetHoleShape. Split stores one HoleSplitResult for the outer shell and one for the inner shell,
 * and it orders the start and end wires by hole type. Through-holes expect one free closed wire on
 * the hole shape, while start and end contours expect two. InitialShapeConstruction supplies the
 * outer and inner shells and their start and end wires, with the wires ordered along the tube
 * axis.
 */
using W = WindMill;
using GALRERIO.Cad.Translator;
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using System.Diagnostics;
using OCTopAbs_ShapeEnum = BELTETRA.OCDotNet.OCTopAbs_ShapeEnum;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.Logger;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction
{
    public class HoleReconstruction
    {
        public TubeHole Hole;
        /// <summary>
        /// Inner.EdgesOnHole and Inner.SideShell are filled only when the hole is not a 2D cut.
        /// Inner.SplitResult is set by Split for every hole type.
        /// </summary>
        public HoleData Inner = new HoleData();
        public HoleData Outer = new HoleData();
        /// <summary>
        /// True when the hole has no inner wire, or when all outer side edges are normal to the
        /// shell. In that case only Outer.SideShell is used to split the shells.
        /// </summary>
        public bool Is2DCut;
        /// <summary>
        /// Written as a side effect of reading IsDone, and also copied from split results on
        /// failure.
        /// </summary>
        public string FailureDescription;
        /// <summary>
        /// Failed splits append their cutting shapes here, and failed start/end splits also append
        /// their free wires to ErrWires. Nothing in this class clears these lists.
        /// </summary>
        public List<OCTopoDS_Shape> ErrShapes = new List<OCTopoDS_Shape>();
        public List<OCTopoDS_Wire> ErrWires = new List<OCTopoDS_Wire>();
        public bool HasInnerContour;

        /// <summary>
        /// Side shells are built at once. Deflection and abscissa are passed through to
        /// CreateEdgesOnHole for both the outer and the inner contour.
        /// </summary>
        public HoleReconstruction(TubeHole h, double deflection, double abscissa)
        {
            Hole = h;
            Init(deflection, abscissa);
        }
        private void Init(double deflection, double abscissa)
        {
            // The same border offset is used for the outer and the inner side shell.
            double outerOffset = GetBorderOffset(Tube);
            var axis = Tube.Axis3.Axis();
            bool forSolid = false;
            var forOuter = true;

            Outer.EdgesOnHole = TubeReconstructionHelpers.CreateEdgesOnHole(Hole, forOuter, deflection, forSolid, abscissa);
            Outer.SideShell = TubeReconstructionHelpers.CreateShellFromEdgesOnHole(Outer.EdgesOnHole, Tube.MaterialDescription.ProfileInfo.Thickness, outerOffset, axis, forOuter);
            Is2DCut = true;
            HasInnerContour = false;
            // Without an inner wire, HasInnerContour stays false, so IsDone will always report
            // failure.
            if (Hole.InnerWire != null)
            {
                HasInnerContour = true;
                Is2DCut = Outer.EdgesOnHole.AllSideEdgesNormalToShell();
                if (!Is2DCut)
                {
                    forOuter = false;
                    Inner.EdgesOnHole = TubeReconstructionHelpers.CreateEdgesOnHole(Hole, forOuter, deflection, forSolid, abscissa);
                    Inner.SideShell = TubeReconstructionHelpers.CreateShellFromEdgesOnHole(Inner.EdgesOnHole, Tube.MaterialDescription.ProfileInfo.Thickness, outerOffset, axis, forOuter);
                }
            }
        }


        /// <summary>
        /// Defaults to 0.8. Non-circular tubes with a positive inner radius use half that radius
        /// instead, so an inner radius of 3.0 gives 1.5. Circular tubes always get 0.8.
        /// </summary>
        private double GetBorderOffset(Tube tube)
        {
            var offset = 0.8;
            if (!tube.MaterialDescription.IsCicular && tube.MaterialDescription.InnerRadius > 0.0)
                offset = 0.5 * tube.MaterialDescription.InnerRadius;
            return offset;
        }

        /// <summary>
        /// Checks run in order, and the first failing check sets FailureDescription and returns
        /// false. Inner split checks are skipped for 2D cuts. Only the outer result must carry a
        /// reconstructed side shell, because only the outer split builds one.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (!HasInnerContour) {
                    FailureDescription = "Hole has no inner contour";
                    return false;
                }
                if (Outer.SplitResult == null) {
                    FailureDescription = "Outer.SplitResult == null";
                    return false;
                }
                if (!Outer.SplitResult.IsDone) {
                    FailureDescription = Outer.SplitResult.FailureDescription;
                    return false;
                }
                if (!Is2DCut) {
                    if (Inner.SplitResult == null) {
                        FailureDescription = "Inner.SplitResult == null";
                        return false;
                    }
                    if (!Inner.SplitResult.IsDone) {
                        FailureDescription = Inner.SplitResult.FailureDescription;
                        return false;
                    }
                }
                if (Outer.SplitResult.ReconstructedSideShell == null) {
                    FailureDescription = "No reconstructed outer shell";
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Splits the given shape at the hole. If splitting fails, the FailureDescription of the result is set.
        /// </summary>
        /// <param name="wire"></param>
        /// <param name="oppsositeWire"></param>
        /// <param name="shapeToSplit"></param>
        /// <param name="isOuter"></param>
        /// <returns></returns>
        public HoleSplitResult SplitWithShape(OCTopoDS_Wire wire, OCTopoDS_Wire oppsositeWire,
                                              OCTopoDS_Shape shapeToSplit, bool isOuter)
        {
            // Only HoleType.Hole takes the single-wire path; every other type (start or end
            // contour) expects two free wires on the hole shape.
            if (Hole.HoleType == HoleType.Hole)
                return SplitHoleWithShape(wire, oppsositeWire, shapeToSplit, isOuter);
            else
                return SplitStartEndHoleWithShape(wire, oppsositeWire, shapeToSplit, isOuter); 
        }

        /// <summary>
        /// Splits the shape with the outer side shell and keeps the faces touching the given wire.
        /// Unless the hole is a 2D cut, it also collects the faces from the inner side shell and
        /// combines the two. It then requires exactly two free closed wires and picks as hole wire
        /// the one that does not contain the input wire's first vertex.
        /// </summary>
        private HoleSplitResult SplitStartEndHoleWithShape(OCTopoDS_Wire wire, OCTopoDS_Wire oppositeWire, OCTopoDS_Shape shapeToSplit, bool isOuter)
        {
            var verifier = new OCShapeAnalysis_ShapeContents();
            // The same tolerance drives face collection and free-wire extraction below.
            var splittingTol = 1e-7;
            var result = new HoleSplitResult();
            result.WireIn = wire;
            result.OppositeWire = oppositeWire;
            //-----------------------
            var splitter = TubeReconstructionHelpers.SplitShapes(shapeToSplit, Outer.SideShell);
            result.SplitterOuter = splitter;
            if (!splitter.IsDone) {
                var dbgShapes = DebugShapes.New("Splitter shapes");
                dbgShapes.AddShape("shapeToSplit", shapeToSplit);
                dbgShapes.AddShape("Outer.SideShell", Outer.SideShell);
                result.FailureDescription = "Could not split shapeToSplit with Outer.SideShell in SplitStartEndHoleWithShape";
                return result;
            }
            // The single input wire is wrapped in a compound, so faces are gathered relative to it
            // rather than to the shell's free wires as in SplitHoleWithShape.
            var wireCompound = OCCBuilder.CreateCompoundShape(new OCTopoDS_Shape[] { wire });
            var facesOnWireOuter = TubeReconstructionHelpers.MakeHoleShapeFromSplitter(splitter, wireCompound, splittingTol, true);
            result.CuttingShapes.Add(facesOnWireOuter);
            OCTopoDS_Shape facesOnWireInner = null;
            OCTopoDS_Shape holeShape;
            if (Is2DCut)
                holeShape = facesOnWireOuter;
            else {
                var splitterInner = TubeReconstructionHelpers.SplitShapes(shapeToSplit, Inner.SideShell);
                result.SplitterInner = splitterInner;
                if (!splitterInner.IsDone) {
                    var dbgShapes = DebugShapes.New("Splitter shapes");
                    dbgShapes.AddShape("shapeToSplit", shapeToSplit);
                    dbgShapes.AddShape("Outer.SideShell", Outer.SideShell);
                    result.FailureDescription = "Could not split shapeToSplit with Inner.SideShell in SplitStartEndHoleWithShape";
                    return result;
                }
                facesOnWireInner = TubeReconstructionHelpers.MakeHoleShapeFromSplitter(splitterInner, wireCompound, splittingTol, true);
                result.HoleShapeInner = facesOnWireInner;
                holeShape = CreateCombinedHoleShape(isOuter, facesOnWireOuter, facesOnWireInner);
                // When no combined shape is produced, the outer faces alone become the hole shape.
                if (holeShape == null)
                    holeShape = facesOnWireOuter; // trial error 2022-08-31
                var dbgtsS = DebugShapes.New("holeShape =TryFuseShapes(facesOnWireOuter, facesOnWireInner)");
                dbgtsS.AddShape("facesOnWireOuter", facesOnWireOuter);
                dbgtsS.AddShape("facesOnWireInner", facesOnWireInner);
                dbgtsS.AddShape("holeShape", holeShape);
                dbgtsS.AddShape("shapeToSplit", shapeToSplit);
                dbgtsS.AddShape("Outer.SideShell", Outer.SideShell);
                dbgtsS.AddShape("Inner.SideShell", Inner.SideShell);
                dbgtsS.AddShape("splitterInner.SplitterTool.Shape()", splitterInner.SplitterTool.Shape());
                dbgtsS.AddShape("splitterOuter.SplitterTool.Shape()", splitter.SplitterTool.Shape());

                dbgtsS.AddShape("wire", wire);

                result.CuttingShapes.Add(facesOnWireInner);
            }
            result.HoleShape = holeShape;
            var wiresOnHoleShape = OCUtils.GetClosedFreeBoudedWires(holeShape, splittingTol);
            // A start or end hole shape should have two free closed wires, one at each end.
            if (wiresOnHoleShape.Count != 2) { // for corner holes we expect a wire for each corner to be generated
                var dbg = new DebugShapes("wires");
                dbg.AddWires("wires", wiresOnHoleShape);
                dbg.AddShape("holeShape", holeShape);
                dbg.AddShape("holeShapeOuter", facesOnWireOuter);
                dbg.AddShape("holeShapeInner", facesOnWireInner);
                // Retry for non-2D cuts only: subtract the inner faces from the outer faces, fuse
                // the inner faces back, and count the free wires again.
                if (facesOnWireInner != null) {
                    holeShape = OCUtils.CutShape(facesOnWireOuter, facesOnWireInner);
                    holeShape = OCUtils.FuseShape(holeShape, facesOnWireInner);
                    wiresOnHoleShape = OCUtils.GetClosedFreeBoudedWires(holeShape, splittingTol);
                }
                // On a second failure the result keeps IsDone false, and the cutting shapes and
                // wires found are kept for inspection.
                if (wiresOnHoleShape.Count != 2) {
                    result.FailureDescription = "No 2 wires found for start or end holeshape in SplitStartEndHoleWithShape";
                    this.ErrShapes.AddRange(result.CuttingShapes);
                    this.ErrWires.AddRange(wiresOnHoleShape);
                    return result;
                }
            }
            // The free wire that holds the input wire's first vertex (under EqualPoint's default
            // tolerance) is taken as the input side, and the other wire becomes the hole wire. If
            // wiresOnHoleShape[0] does not match, it is chosen regardless of wiresOnHoleShape[1].
            var pIn = TubeReconstructionHelpers.GetFirstVertexOnWire(wire);
            OCTopoDS_Wire endWire = null;
            if (IsOnWire(wiresOnHoleShape[0], pIn))
                endWire = wiresOnHoleShape[1];
            else
                endWire = wiresOnHoleShape[0];

            SideShellResult sidesh = null;
            // A side shell is reconstructed only for the outer split, so inner results keep a null
            // ReconstructedSideShell.
            if (isOuter) {
                var axis = this.Tube.Axis3.Axis();
                sidesh = TubeReconstructionHelpers.CreateSideShell(holeShape, endWire, Tube.MaterialDescription.ProfileInfo.Thickness, axis);
            }
            result.HoleWire = endWire;
            // Here Wires holds just the chosen wire, whereas the through-hole path stores a
            // compound of wires.
            result.Wires = endWire;
            result.HoleShape = holeShape;
            result.ReconstructedSideShell = sidesh;
            result.IsDone = true;
            return result;
        }
        //---------------------------------------------------------------------------
        private static OCTopoDS_Shape TryFuseShapes(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape ret = null;
            ret = TryFuseAlgoAPI(shape1, shape2);
            if (ret == null) {
                var shape2Cutted = TryCut(shape1, shape2);
                ret = TryFuseAlgoAPI(shape1, shape2Cutted);
            }
            if (ret == null) // fuse operation seem to be not stable! we tried it with the help of the occ class ... and we failed
                ret = TryFuseAlgo(shape1, shape2);
            if (ret == null) {
                var shape2Cutted = TryCut(shape1, shape2);
                ret = TryFuseAlgo(shape1, shape2Cutted);
            }
            if (ret == null) {
                ret = OCCBuilder.MakeCompound();
                OCCBuilder.Add(ret, OCIt.FaceShapes(shape1));
            }
            return ret;
        }

        private static OCTopoDS_Shape TryCut(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape ret = null;
            try {
                // With OCC cut semantics, the result is shape2 with shape1 removed. Any exception
                // yields null.
                var fuseOperation = new OCBRepAlgoAPI_Cut(shape2, shape1);
                ret = fuseOperation.Shape();
            }
            catch { }
            return ret;
        }
        private static OCTopoDS_Shape TryFuseAlgo(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape ret = null;
            try {
                var fuseOperation = new OCBRepAlgo_Fuse(shape2, shape1);
                // The older fuse result is accepted only when the operation reports done.
                if (fuseOperation.IsDone())
                    ret = fuseOperation.Shape();
            }
            catch { }
            return ret;
        }
        private static OCTopoDS_Shape TryFuseAlgoAPI(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape ret = null;
            try {
                var fuseOperation = new OCBRepAlgoAPI_Fuse(shape2, shape1);
                // The result is taken from Shape() whatever IsDone reports; only a thrown
                // exception leaves ret null.
                var s= fuseOperation.IsDone();
                ret = fuseOperation.Shape();
            }
            catch { }
            return ret;
        }


        /// <summary>
        /// True as soon as any vertex of w matches the point under OCUtils.EqualPoint's default
        /// tolerance.
        /// </summary>
        private static bool IsOnWire(OCTopoDS_Wire w, OCgp_Pnt pOnWire)
        {
            foreach (var v in OCIt.Vertices(w))
                if (OCUtils.EqualPoint(OCUtils.VertextToPnt(v), pOnWire))
                    return true;
            return false;
        }

        /// <summary>
        /// Check, wether connected an outlining face visits at least two of the point of the given vertices.
        /// This is a very weak algorithm.
        /// </summary>
        /// <param name="shapeIn">A set of arbitrary faces or a face himself</param>
        /// <param name="vertices"> A compound of vertices</param>
        /// <returns>a compound of faces connected to vertices </returns>
        private static OCTopoDS_Shape GetFacesConnectedToVertices(OCTopoDS_Shape shapeIn, OCTopoDS_Shape vertices)
        {
            var ret = OCCBuilder.MakeCompound();
            var mapOfVert = OCIt.MapVertex(vertices);//nur zur Analyse
            foreach (var face in OCIt.FaceShapes(shapeIn)) {
                foreach (OCTopoDS_Vertex v in OCIt.Vertices(face)) {// the found vertecies from outline_face
                    var found = false;
                    foreach (OCTopoDS_Vertex pInList in OCIt.Vertices(vertices)) {
                        if (OCUtils.EqualPoint(OCUtils.VertextToPnt(v), OCUtils.VertextToPnt(pInList), 1.0)) {
                            OCCBuilder.Add(ret, face);
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Adds each face of shapeIn that shares at least one edge with the given edges; the break
        /// adds each face at most once.
        /// </summary>
        private static OCTopoDS_Shape GetFacesConnectedToEdges(OCTopoDS_Shape shapeIn, OCTopoDS_Shape edges)
        {
            var ret = OCCBuilder.MakeCompound();
            var mapOfEdges = OCIt.MapEdges(edges);
            foreach (var face in OCIt.Faces(shapeIn, OCTopAbs_ShapeEnum.TopAbs_SHAPE)) {
                foreach (var edge in OCIt.Edges(face)) {
                    if (mapOfEdges.Contains(edge)) {
                        OCCBuilder.Add(ret, face);
                        break;
                    }
                }
            }
            return ret;
        }
        //---------------------------------------------------------------------------

        private HoleSplitResult SplitHoleWithShape(OCTopoDS_Wire endWire1, OCTopoDS_Wire endWire2, //3D Linien
                                                 OCTopoDS_Shape shapeToSplit, bool isOuter)
        {
            var splittingTol = 1e-7;
            var result = new HoleSplitResult();
            OCTopoDS_Compound holeShapeOuter = null;
            OCTopoDS_Compound holeShapeInner = null;
            OCTopoDS_Shape holeShape = null;
            //-----------------------
            var splitter = TubeReconstructionHelpers.SplitShapes(shapeToSplit, Outer.SideShell);
            result.SplitterOuter = splitter;
            if (!splitter.IsDone) {
                var dbgShapes = DebugShapes.New("Splitter shapes");
                dbgShapes.AddShape("shapeToSplit", shapeToSplit);
                dbgShapes.AddShape("Outer.SideShell", Outer.SideShell);
                result.FailureDescription = "Could not split shapeToSplit with Outer.SideShell in SplitHoleWithShape";
                return result;
            }
            // Faces are gathered relative to the free closed wires of shapeToSplit itself, not
            // relative to the wire arguments.
            var wireCompound = OCCBuilder.CreateCompoundShape(OCUtils.GetClosedFreeBoudedWires(shapeToSplit, splittingTol));
            holeShapeOuter = TubeReconstructionHelpers.MakeHoleShapeFromSplitter(splitter, wireCompound, splittingTol, false);
            result.CuttingShapes.Add(holeShapeOuter);
            result.HoleShapeOuter = holeShapeOuter;
            //drei Typen von holeShape: OuterHole, InnerHole und FusedHole                      
            if (Is2DCut) {//wenn der outerRadius gleich dem inneren Radius ist
                // For a 2D cut, the outer hole faces alone are sewn into a shell and used as the
                // hole shape.
                var shell = TubeReconstructionHelpers.BuildShelFromCompound(holeShapeOuter); // OuterHole Wire vom Outer radius
                holeShape = shell;
                var dbgtsS = DebugShapes.New("holeShape");
                dbgtsS.AddShape("holeShape", shell);
            }
            else {
                var splitterInner = TubeReconstructionHelpers.SplitShapes(shapeToSplit, Inner.SideShell);
                result.SplitterInner = splitterInner;
                if (!splitterInner.IsDone) {
                    result.FailureDescription = "Could not split shapeToSplit with Inner.SideShell in SplitHoleWithShape";
                    return result;
                }
                holeShapeInner = TubeReconstructionHelpers.MakeHoleShapeFromSplitter(splitterInner, wireCompound, splittingTol, false);
                result.HoleShapeInner = holeShapeInner;
                // Which of outer, inner or fused faces is used depends on isOuter and the hole's
                // cutting attributes; null falls back to the outer faces.
                holeShape = CreateCombinedHoleShape(isOuter, holeShapeOuter, holeShapeInner);
                if (holeShape == null)
                    holeShape = holeShapeOuter;
                result.CuttingShapes.Add(holeShapeInner);
            }
            // A through-hole must leave exactly one free closed wire. Otherwise the inner hole
            // faces, when present, are tried on their own before failing.
            var wiresOnHoleShape = OCUtils.GetClosedFreeBoudedWires(holeShape, splittingTol); //service liefert für solid nur einen Wire
            DebugShapes.New("holeShape").AddShape("holeShape", holeShape);
            if (wiresOnHoleShape.Count != 1) {
                if (holeShapeInner != null)
                    wiresOnHoleShape = OCUtils.GetClosedFreeBoudedWires(holeShapeInner, splittingTol);
                // wireOnHoleShape kann auch Externe Wires darstellen, die an andere Features angrenzen  
                if (wiresOnHoleShape.Count != 1) {
                    result.FailureDescription = "No single wire found for hole shape in SplitHoleWithShape";
                    this.ErrShapes.AddRange(result.CuttingShapes);
                    return result;
                }
            }
            SideShellResult sidesh = null;
            if (isOuter) {
                var axis = this.Tube.Axis3.Axis();
                // The side shell is built from the hole shape, its single wire, the profile
                // thickness and the tube axis.
                sidesh = TubeReconstructionHelpers.CreateSideShell(holeShape, wiresOnHoleShape[0], Tube.MaterialDescription.ProfileInfo.Thickness, axis);
            }
            result.HoleWire = wiresOnHoleShape[0];
            // Always a compound of exactly one wire here, because any other count returned above.
            result.Wires = OCCBuilder.CreateCompoundShape(wiresOnHoleShape);
            result.HoleShape = holeShape;
            result.ReconstructedSideShell = sidesh;
            result.IsDone = true;
            return result;
        }

    /// <summary>
    /// Combined hole is the combination of outer and inner hole
    /// </summary>
    /// <param name="isOuter"></param>
    /// <param name="holeShapeOuter"></param>
    /// <param name="holeShapeInner"></param>
    /// <returns></returns>
    private OCTopoDS_Shape CreateCombinedHoleShape(bool isOuter, OCTopoDS_Shape holeShapeOuter, OCTopoDS_Shape holeShapeInner)
    {
      OCTopoDS_Shape combinedHoleShape = null;
        if (isOuter && Hole.CuttingAttribute != HoleCuttingAttribute.Combined) {
            if (Hole.CuttingAttribute == HoleCuttingAttribute.Inner)
                combinedHoleShape = holeShapeInner;
            else
                combinedHoleShape = holeShapeOuter;
        }
        else if (Hole.SideFacesAreUniform) {
            combinedHoleShape = holeShapeOuter;
            combinedHoleShape = FuseShape(holeShapeOuter, holeShapeInner);
        }
        else
            combinedHoleShape = holeShapeInner;
      return combinedHoleShape;
    }

    /// <summary>
    /// Inner is passed as TryFuseShapes' shape1, so if every fuse fails, the result is a compound
    /// of the inner hole faces only. An exception yields null, and callers then use the outer
    /// faces.
    /// </summary>
    private static OCTopoDS_Shape FuseShape(OCTopoDS_Shape holeShapeOuter, OCTopoDS_Shape holeShapeInner)
    {
            OCTopoDS_Shape combinedHoleShape = null;
        try {
        combinedHoleShape = TryFuseShapes(holeShapeInner, holeShapeOuter);
            }
        catch {

        }
        return combinedHoleShape;
    }

        private Tube Tube
        {
            get {
                return Hole.Tube;
            }
        }

        /// <summary>
        /// Returns null unless IsDone holds and both split results are done. On success it returns
        /// a compound of the outer reconstructed side shell, the outer hole shape and the inner
        /// hole shape.
        /// </summary>
        public OCTopoDS_Shape GetHoleShape()
        {
            if (!IsDone || !Outer.SplitResult.IsDone || !Inner.SplitResult.IsDone) {
                return null;
            }

            return OCCBuilder.CreateCompoundShape(new OCTopoDS_Shape[] {
                  Outer.SplitResult.ReconstructedSideShell.SideShell,
                  Outer.SplitResult.HoleShape,
                  Inner.SplitResult.HoleShape
          });
}
		/// <summary>
		/// Will set Outer.SplitResult and Inner.SplitResult.
		/// </summary>
		/// <param name="tr"></param>
		internal void Split(TubeReconstructionAlgo tr)
        {
            // Hole and StartContour pass the start wire first. Any other type passes the end wire
            // first, so the contour's own end comes first.
            var data = tr.InitialShapes;
            if (Hole.HoleType == HoleType.Hole) {
                Outer.SplitResult = SplitWithShape(data.Outer.StartWire, data.Outer.EndWire, tr.ReconstructedOuterShell, isOuter: true);
                Inner.SplitResult = SplitWithShape(data.Inner.StartWire, data.Inner.EndWire, tr.ReconstructedInnerShell, isOuter: false);
            }
            else if (Hole.HoleType == HoleType.StartContour) {
                Outer.SplitResult = SplitWithShape(data.Outer.StartWire, data.Outer.EndWire, tr.ReconstructedOuterShell, isOuter: true);
                Inner.SplitResult = SplitWithShape(data.Inner.StartWire, data.Inner.EndWire, tr.ReconstructedInnerShell, isOuter: false);
            }
            else {
                Outer.SplitResult = SplitWithShape(data.Outer.EndWire, data.Outer.StartWire, tr.ReconstructedOuterShell, isOuter: true);
                Inner.SplitResult = SplitWithShape(data.Inner.EndWire, data.Inner.StartWire, tr.ReconstructedInnerShell, isOuter: false);
            }
 
        }
    }


    /// <summary>
    /// Represents initial and final shapes which describe the inner and outer contour
    /// of a tube.
    /// </summary>
  
    public class InitialShapeConstruction
    {

        /// <summary>
        /// Filled by Init; if Init throws, the shells and wires set before the failure remain and
        /// the rest stay null.
        /// </summary>
        public InitialShapeData Inner = new InitialShapeData();
        public InitialShapeData Outer = new InitialShapeData();
   

        public InitialShapeConstruction(StraightTube tube, bool useTriangulatedShapes, double triangularDeflection)
        {
            Init(tube, useTriangulatedShapes, triangularDeflection);
        }

        private void Init(StraightTube tube, bool useTriangulatedShapes, double triangularDeflection)
        {
            try {
                var height = 500.0;
       
                // The same height of 500.0 is passed for both GetInfiniteShell extents, and the
                // result is sewn into a shell.
                Outer.Shell = TubeReconstructionHelpers.BuildShelFromCompound(tube.GetInfiniteShell(true, height, height));
                Inner.Shell = TubeReconstructionHelpers.BuildShelFromCompound(tube.GetInfiniteShell(false, height, height));
                // Optionally swaps every face for its triangulated representation at
                // triangularDeflection, then sews the result back into a shell.
                if (useTriangulatedShapes) {
                    Outer.Shell = TubeReconstructionHelpers.BuildShelFromCompound(TubeReconstructionHelpers.ReplaceAllFacesWithTriangleRepresentations(
                      Outer.Shell, triangularDeflection));
                    Inner.Shell = TubeReconstructionHelpers.BuildShelFromCompound(TubeReconstructionHelpers.ReplaceAllFacesWithTriangleRepresentations(
                      Inner.Shell, triangularDeflection));
                }
                BuildStartEndWires(tube);
            }
            catch (Exception ex) {
                Logger.Logger.LogError(ex.StackTrace);
                Logger.Logger.LogError(ex.Message);
            }

        }

        private void BuildStartEndWires(StraightTube tube)
        {
            // Assumes each shell has at least two free closed wires at tolerance 1e-3; only the
            // first two are used.
            var wires = OCUtils.GetClosedFreeBoudedWires(Inner.Shell, 1e-3);
            Inner.EndWire = wires[1];
            Inner.StartWire = wires[0];

            //assume: every inner hole wire has a corresponding parameter on tube
            //make sure the wire with the smaller parameter is the first wire,
            //so we can start slicing the tube at the first wire.
            var pStart1 = TubeReconstructionHelpers.GetFirstVertexOnWire(wires[0]);
            // A positive tube parameter at the first wire means it lies past the origin, so the
            // wires are swapped and StartWire comes first along the axis.
            if (tube.GetParam(pStart1) > 0) {
                TCUtils.Swap(ref Inner.StartWire, ref Inner.EndWire);
            }
            // The outer wires are ordered independently of the inner ones, using the same
            // parameter test.
            wires = OCUtils.GetClosedFreeBoudedWires(Outer.Shell, 1e-3);
            Outer.EndWire = wires[1];
            Outer.StartWire = wires[0];
            //assume: every inner hole wire has a corresponding parameter on tube
            //make sure the wire with the smaller parameter is the first wire,
            //so we can start slicing the tube at the first wire.
            var pStart2 = TubeReconstructionHelpers.GetFirstVertexOnWire(wires[0]);
            if (tube.GetParam(pStart2) > 0) {
                TCUtils.Swap(ref Outer.StartWire, ref Outer.EndWire);
            }
        }
       
    }
    
    /// <summary>
    /// Holds one contour's shell with its start and end wires, as set by BuildStartEndWires.
    /// </summary>
    public class InitialShapeData
    {
        public OCTopoDS_Shape Shell;
        public OCTopoDS_Wire StartWire;
        public OCTopoDS_Wire EndWire;
    }
}
