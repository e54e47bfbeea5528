/*
 * Rebuilds a straight tube's geometry around its holes and writes the results back onto the tube
 * and its holes. BuildAndApply checks the tube's orientation once, regenerates its holes, builds
 * initial inner and outer shapes in the constructor, then calls Build and, on success,
 * ApplyToTube. Build clears earlier state and creates one HoleReconstruction per non-ignored hole
 * in SplitHoles. Only when the debug shape is requested does it then check every hole, cut the
 * holes out of the shells and assemble a compound. Failures are appended as text to
 * FailureDescription rather than thrown, except in ApplyToTube.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.TubeReconstruction;
using GALRERIO.Cad.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GALRERIO.Cad.CoreLib.TubeReconstruction
{
    /// <summary>
    /// Side shell of one hole with its two bounding wires; ApplyToTube copies all three into the
    /// hole's result.
    /// </summary>
    public class SideShellResult
    {
        public bool IsDone;
        public OCTopoDS_Shape SideShell;
        public OCTopoDS_Wire OuterWire;
        public OCTopoDS_Wire InnerWire;
    }

    public class TubeReconstructionAlgo
    {
        /// <summary>
        /// Built once in the constructor; ClearBuild resets both reconstructed shells from it, so
        /// every Build starts from uncut shells.
        /// </summary>
        public InitialShapeConstruction InitialShapes;
        public StraightTube Tube;
        /// <summary>
        /// Equals InitialShapes.Inner.Shell after ClearBuild and is replaced by the cut result only
        /// in RebuildShells, so without the debug shape it stays uncut.
        /// </summary>
        public OCTopoDS_Shape ReconstructedInnerShell;
        public OCTopoDS_Shape ReconstructedOuterShell;
        public OCTopoDS_Shape WysiwygShape;
        public bool IsDone=false;
        /// <summary>
        /// Reset to "" by ClearBuild; every append prefixes a newline, so non-empty text always
        /// starts with a line break.
        /// </summary>
        public string FailureDescription;
        /// <summary>
        /// Used only by the single-argument constructor, which also turns triangulated shapes off.
        /// </summary>
        public static double DEFAULT_DEFLECTION_TRINGULATION=0.2;
        public TubeReconstructionAlgo(StraightTube tube)
            :this(tube, false, 
                  TubeReconstructionAlgo.DEFAULT_DEFLECTION_TRINGULATION)
        {

        }

        /// <summary>
        /// One entry per non-ignored hole, filled by SplitHoles; the dictionary is cleared at the
        /// start of each Build so earlier results do not carry over.
        /// </summary>
        public Dictionary<TubeHole, HoleReconstruction> HoleReconstructions
            = new Dictionary<TubeHole, HoleReconstruction>();
        /// <summary>
        /// Exceptions from Init are caught, not rethrown: the stack trace is appended before the
        /// message and InitialShapes stays unassigned.
        /// </summary>
        public TubeReconstructionAlgo(StraightTube tube, bool useTriangulatedShapes, double triangularDeflection)
        {
            Tube = tube;
            try
            {
                Init(useTriangulatedShapes, triangularDeflection);
            }
            catch (Exception err)
            {
                AppendFailureDescription(err.StackTrace);
                AppendFailureDescription(err.Message);
            }
        }

        private void Init(bool useTriangulatedShapes, double triangularDeflection)
        {
            InitialShapes=
                new InitialShapeConstruction(this.Tube, useTriangulatedShapes, triangularDeflection);
        }

        /// <summary>
        /// Remembered from Build so ApplyToTube knows whether whole-tube shells and the compound
        /// exist to publish.
        /// </summary>
        public bool BuildWysiwigShape { get; private set; }
        /// <summary>
        ///  example:deflection = 1.0, abscissa = 1.0
        /// </summary>
        /// <param name="deflection">defl for abscissa segment definition (tessellation), great val=low quality</param>
        /// <param name="abscissa">segment on X-Axis/Tube Surface curve </param>
        /// <param name="buildWysiwigShape">build debug shape</param>
        public bool Build(double deflection, double abscissa, bool buildWysiwigShape)
        {
            try
            {
                // Must run first: it clears failure text, IsDone and the reconstruction map so a
                // repeated Build sees nothing from the last call.
                ClearBuild();
                BuildWysiwigShape = buildWysiwigShape;
                IsDone =
                    SplitHoles(deflection, abscissa);
                if (BuildWysiwigShape)
                {
                    // Short-circuits, so ReBuild never runs after a failed split pass.
                    IsDone = IsDone && ReBuild();
                }
                return IsDone;
            }
            catch (Exception err)
            {
                // The exception message is appended after ClearBuild's reset, so it is the reason
                // reported.
                AppendFailureDescription(err.Message);
                IsDone = false;
                return false;
            }
        }

        private bool SplitHoles(double deflection, double abscissa)
        {
            // Set to false when a hole's outer split fails; the remaining checks still run later
            // in AllHolesAreDone, which only runs when the debug shape is requested.
            bool result = true;
            foreach (TubeHole hole in Tube.TubeHoles)
            {
                // Ignored holes get no reconstruction entry, so ApplyToTube, ReBuild and the debug
                // shapes never see them.
                if (hole.CuttingAttribute == HoleCuttingAttribute.Ignore)
                    continue;
                // Registers the reconstruction in HoleReconstructions before splitting, so a hole
                // whose split fails is still kept for later checks and debug output.
                HoleReconstruction hr = HoleReconstruction(hole, deflection, abscissa);
                hr.Split(this);
                if (!hr.Outer.SplitResult.IsDone)
                {
                    AppendFailureDescription(hr.Outer.SplitResult.FailureDescription);
                    result = false;
                }
                // Runs after every hole, not once at the end.
                TubeHoles.GCCollect();
            }
            return result;
         }

        /// <summary>
        /// The &amp;&amp; chain runs in order and stops at the first false: validation, then shell
        /// cutting, then the compound.
        /// </summary>
        private bool ReBuild()
        {
            return 
                AllHolesAreDone() &&
                RebuildShells() &&
                BuildWysiwygShape();
        }

        private void ClearBuild()
        {
            FailureDescription = "";
            IsDone = false;
            this.HoleReconstructions.Clear();
            this.ReconstructedInnerShell = InitialShapes.Inner.Shell;
            this.ReconstructedOuterShell = InitialShapes.Outer.Shell;
            this.WysiwygShape = null;
        }

        private void AppendFailureDescription(string line)
        {
            FailureDescription += Environment.NewLine + line;
        }

        /// <summary>
        /// Stops at the first failing hole, so only that hole's reason is appended. Inner contour
        /// and inner split are required only for holes that are not 2D cuts.
        /// </summary>
        private bool AllHolesAreDone()
        {
            foreach(var hr in HoleReconstructions.Values)
            {
                if (! hr.Outer.SplitResult.IsDone)
                {
                    AppendFailureDescription(hr.Outer.SplitResult.FailureDescription);
                    return false;
                }
                if (!hr.Is2DCut)
                {
                    if (!hr.HasInnerContour)
                    {
                        AppendFailureDescription("Hole has no inner contour");
                        return false;
                    }
                    if (!hr.Inner.SplitResult.IsDone)
                    {
                        AppendFailureDescription(hr.Inner.SplitResult.FailureDescription);
                        return false;
                    }
                }
                if (!hr.IsDone)
                {
                    AppendFailureDescription(hr.FailureDescription);
                    return false;
                }
            }
            return true;
        }

        private bool BuildWysiwygShape()
        {
            // The compound holds both shells plus each hole's outer side shell; the method has no
            // failure path and returns true.
            WysiwygShape = OCCBuilder.MakeCompound();
            OCCBuilder.Add(WysiwygShape, ReconstructedOuterShell);
            OCCBuilder.Add(WysiwygShape, ReconstructedInnerShell);
            foreach(HoleReconstruction hr in this.HoleReconstructions.Values)
            {
                OCCBuilder.Add( WysiwygShape, hr.Outer.SplitResult.ReconstructedSideShell.SideShell);
            }
            return true;
        }

        /// <summary>
        /// Cuts are chained on local copies: each hole's cutting shapes are removed from the result
        /// of the previous cut, outer shapes from the outer shell and inner ones from the inner
        /// shell. A failed cut is recorded but the loop goes on, and the fields are replaced once
        /// at the end.
        /// </summary>
        private bool RebuildShells()
        {
            OCTopoDS_Shape innerShape = ReconstructedInnerShell;
            OCTopoDS_Shape outerShape = ReconstructedOuterShell;
            bool allCutted=true;

            foreach(HoleReconstruction hr in HoleReconstructions.Values)
            {
                CutHoleFromShape(ref outerShape, ref allCutted, hr.Outer);
                CutHoleFromShape(ref innerShape, ref allCutted, hr.Inner);
            }

            this.ReconstructedInnerShell = innerShape;
            this.ReconstructedOuterShell = outerShape;
            return allCutted;
        }

        /// <summary>
        /// Serves both shells despite the parameter name. Holes whose split is not done are skipped
        /// without any message. A failed cut keeps the previous shape: with three cutting shapes
        /// where the second fails, the result has the first and third removed and allCutted becomes
        /// false.
        /// </summary>
        private void CutHoleFromShape(ref OCTopoDS_Shape outerShape, ref bool allCutted, HoleData holeData)
        {
            if (holeData.SplitResult.IsDone)
            {
                foreach (OCTopoDS_Shape i in holeData.SplitResult.CuttingShapes)
                {
                    var reconstructedOuterShape = OCUtils.CutShape(outerShape, i);
                    if (reconstructedOuterShape != null)
                    {
                        outerShape = reconstructedOuterShape;
                    }
                    else
                    {
                        allCutted = false;
                        AppendFailureDescription("Failed to outer cut shape");
                    }
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws if the hole is already a key, for example a hole listed twice in
        /// Tube.TubeHoles; Build catches that.
        /// </summary>
        private HoleReconstruction HoleReconstruction(TubeHole h, double deflection, double abscissa)
        {
            HoleReconstruction result= new HoleReconstruction(h, deflection, abscissa);
            HoleReconstructions.Add(h, result);  
            return result;
        }

        /// <summary>
        /// Reads what Build stored, so it must follow a successful Build. A non-ignored hole
        /// without a reconstructed side shell throws, naming the hole's index in its parent and its
        /// type.
        /// </summary>
        public void ApplyToTube()
        {
            foreach(HoleReconstruction hr in HoleReconstructions.Values)
            {
                HoleReconstructionResult r = new HoleReconstructionResult();
                if (hr.Hole.CuttingAttribute != HoleCuttingAttribute.Ignore)
                {
                    if (hr.Outer.SplitResult.ReconstructedSideShell == null)
                    {
                        int holeNr = hr.Hole.Parent.IndexOf(hr.Hole);
                        throw new Exception(String.Format("h.Outer.SplitResult.ReconstructedSideShell is null: hole nr {0}, type {1}", holeNr, hr.Hole.HoleType));
                    }
                }
                // The four fields come from the outer split only; the inner split is not copied to
                // the hole.
                r.InnerWire = hr.Outer.SplitResult.ReconstructedSideShell.InnerWire;
                r.OuterWire = hr.Outer.SplitResult.ReconstructedSideShell.OuterWire;
                r.HoleShape = hr.Outer.SplitResult.HoleShape;
                r.SideShell = hr.Outer.SplitResult.ReconstructedSideShell.SideShell;
                hr.Hole.ReconstructionResult = r;
            }
            // Shells and compound are published only when Build made the debug shape; otherwise
            // the tube's result is left untouched.
            if (BuildWysiwigShape)
            {
                var wysiwygResult = new TubeReconstructionResult();
                wysiwygResult.InnerShell=ReconstructedInnerShell;
                wysiwygResult.OuterShell=ReconstructedOuterShell;
                wysiwygResult.WysiwygShape=WysiwygShape;
                Tube.ReconstructionResult = wysiwygResult;
            }
        }

        public static bool BuildAndApply(StraightTube straightTube )
        {
            var result = false;
            var x = straightTube.TubeHoles;
            /// Check and reverse tube
            if (!straightTube.ReverseIsChecked)
            {
                if (CheckTubeSide.MustReverse(straightTube))
                {
                    straightTube.ReverseStartEnd();
                }
                // Set whether or not the tube was reversed, so later calls never test or reverse
                // it again.
                straightTube.ReverseIsChecked = true;
            }
            
            // Holes are recreated after any reversal so they match the tube's current start and
            // end.
            var holes = TubeHoles.CreateHoles(straightTube);
            straightTube.TubeHoles = holes;
            if (straightTube.TubeHoles == null)
            {
                // Returns without logging or marking holes as failed.
                return false;
            }
            // Default deflection and no triangulation for the initial shapes; deflection and
            // abscissa for splitting come from the tube itself.
            var algo = new TubeReconstructionAlgo(straightTube);
            var deflection= ReconstructionDeflection.Deflection(straightTube);
            var abscissa = ReconstructionDeflection.Abscissa(straightTube);
            // Without the debug shape, IsDone reflects only the split pass, which reports
            // failure when a hole's outer split fails or an exception is thrown.
            algo.Build(deflection, abscissa, false);
            if (algo.IsDone)
            {
                algo.ApplyToTube();
                // Runs only after every hole has its result from ApplyToTube.
                straightTube.TubeHoles.CalcualteCuttingPoints();
                result = true;
            }
            else
            {
                Logger.Logger.LogError(algo.FailureDescription);
                // On any failure every hole is marked failed, not only the hole that caused it.
                straightTube.TubeHoles.SetFailureForAllHoles();
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Holes are numbered from 1 in dictionary order, and a not-done hole gets "(IsDone
        /// =false)" added to its label.
        /// </summary>
        public DebugShapes CreateDebugShapes()
        {
            var result = DebugShapes.New("TubeReconstructionAlgo");
            var iniShapes = result.AddSubShape("InitialShapes");
            this.AddDebugShapes(iniShapes, "InitialShapes.Inner", this.InitialShapes.Inner);
            this.AddDebugShapes(iniShapes, "InitialShapes.Outer", this.InitialShapes.Outer);
            var holeRecons = result.AddSubShape("HoleReconstructions");
            int i = 1;
            foreach(HoleReconstruction h in this.HoleReconstructions.Values)
            {
                string p = "HoleReconstruction" + i.ToString();
                if (!h.IsDone)
                {
                    p += "(IsDone =false)";
                }
                this.AddDebugShapes(holeRecons, p, h);
                i++;
            }
            return result;
        }

        /// <summary>
        /// A null reconstruction adds no node at all; otherwise Inner and Outer each get a node of
        /// their own.
        /// </summary>
        private void AddDebugShapes(DebugShapes i, string p, HoleReconstruction hr)
        {
            if (hr == null)
                return;
            var hrShape = i.AddSubShape(p);
            AddDebugShapes(hrShape.AddSubShape("Inner"), "Inner", hr.Inner);
            AddDebugShapes(hrShape.AddSubShape("Outer"), "Outer", hr.Outer);
        }

        /// <summary>
        /// Missing data is recorded as a named null shape, so the gap shows in the debug tree
        /// instead of being skipped.
        /// </summary>
        private void AddDebugShapes(DebugShapes i, string p, HoleData holeData)
        {
            if (holeData == null)
            {
                i.AddShape("HoleData=null", null);
                return;
            }
            i.AddShape(p + ".SideShell", holeData.SideShell);
            i.AddShape(p + ".SingleWire", holeData.SingleWire);
            var subShape = i.AddSubShape("EdgesOnHole");
            if (holeData.EdgesOnHole != null)
            {
                int j = 1;
                // Each edge key gets its own numbered node holding the edge and the shell and side
                // faces stored for it.
                foreach (var e in holeData.EdgesOnHole.EdgeHoles)
                {
                    EdgeOnHole eh = e.Value;
                    var ehs = subShape.AddSubShape("EdgeOnHole" + j.ToString());
                    ehs.AddShape("Edge", e.Key);
                    ehs.AddShape("ShellFace", eh.ShellFace);
                    ehs.AddShape("SideFace", eh.SideFace);
                    j++;
                }
            }
            if (holeData.SplitResult != null)
            {
                var srs = i.AddSubShape("SplitResult");
                srs.AddShapes("CuttingShapes", holeData.SplitResult.CuttingShapes);
                srs.AddShape("HoleShape", holeData.SplitResult.HoleShape);
                srs.AddShape("HoleShapeInner", holeData.SplitResult.HoleShapeInner);
                srs.AddShape("HoleShapeOuter", holeData.SplitResult.HoleShapeOuter);
                srs.AddShape("HoleWire", holeData.SplitResult.HoleWire);
                if (holeData.SplitResult.ReconstructedSideShell != null)
                {
                    srs.AddShape("ReconstructedSideShell.InnerWire", holeData.SplitResult.ReconstructedSideShell.InnerWire);
                    srs.AddShape("ReconstructedSideShell.OuterWire", holeData.SplitResult.ReconstructedSideShell.OuterWire);
                    srs.AddShape("ReconstructedSideShell.SideShell", holeData.SplitResult.ReconstructedSideShell.SideShell);
                }                
                AddDebugShapes("SplitResult.SplitterInner", holeData.SplitResult.SplitterInner, srs);
                AddDebugShapes("SplitResult.SplitterOuter", holeData.SplitResult.SplitterOuter, srs);
            }
            else
            {
                i.AddShape("SplitResult ==null", null);
            }
        }

        /// <summary>
        /// Static, and takes the name first to tell it apart from the instance overloads; a null
        /// split result adds a "==null" placeholder.
        /// </summary>
        private static void AddDebugShapes(string name, SplitResult sr, DebugShapes i)
        {
            if (sr != null)
            {
                var splitterInner = i.AddSubShape(name);
                splitterInner.AddShape("NewFaces", sr.NewFaces);
                splitterInner.AddShape("NewWires", sr.NewWires);
                splitterInner.AddShape("EdgesOnShapeToSplit", sr.EdgesOnShapeToSplit);
                splitterInner.AddShape("EdgesOnSplitterShape", sr.EdgesOnSplitterShape);
            }
            else
            {
                i.AddShape(name + "==null", null);
            }
        }

        /// <summary>
        /// No null check, so it throws when InitialShapes was never built.
        /// </summary>
        private void AddDebugShapes(DebugShapes i, string name, InitialShapeData init)
        {
            i.AddShape(name + ".EndWire", init.EndWire);
            i.AddShape(name + ".Shell", init.Shell);
            i.AddShape(name + ".StartWire", init.StartWire);
        }
    }
}
