/*
 * Groups frame-editor helpers: extension methods that read and write an OCgp point or vector
 * through a CtrlXYZInput and compare geometry with null handling, FEFrameUpdater which applies
 * geometry changes to an FEDocument, a type-to-icon mapping for tree items, and a tool context.
 * FEFrameUpdater's task-based operations share one pattern: the first delegate given to
 * SingleThreadTask.StartTask computes an FEXYZItemUpdateResult into a captured local, and the
 * second passes it to UpdateDocument, which turns its items into one BatchCommand run through the
 * CommandManager, followed by a joined reference-transformation command.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SOLSAREL.FrameEditor
{
    public static class CtrlXYZInputExtensions
    {
        /// <summary>
        /// Two nulls count as the same vector, because == is checked first; exactly one null counts
        /// as different; otherwise EqualVec decides.
        /// </summary>
        public static bool SameVector(this OCgp_Vec p1, OCgp_Vec p2)
        {
            if (p1 == p2) return true;

            if (p1 == null || p2 == null) return false;

            return p1.EqualVec(p2);
        }

        /// <summary>
        /// Two nulls count as the same point and one null as different; otherwise EqualPoint
        /// compares within the given tolerance, 1e-3 by default.
        /// </summary>
        public static bool SamePoint(this OCgp_Pnt p1, OCgp_Pnt p2, double tolerance = 1e-3)
        {
            if (p1 == null || p2 == null) return p1 == p2;

            return p1.EqualPoint(p2, tolerance);
        }

        public static bool SamePoint(this OCgp_Pnt2d p1, OCgp_Pnt2d p2, double tolerance = 1e-3)
        {
            if (p1 == null || p2 == null) return p1 == p2;

            return p1.EqualPoint(p2, tolerance);
        }

        /// <summary>
        /// Returns null unless all three fields hold a value, so a partly filled panel yields no
        /// point.
        /// </summary>
        public static OCgp_Pnt GetPoint(this CtrlXYZInput panel)
        {
            if (panel.Valid)
            {
                return new OCgp_Pnt(panel.X, panel.Y, panel.Z);
            }
            else
            {
                return null;
            }
        }

        public static OCgp_Vec GetVector(this CtrlXYZInput panel)
        {
            OCgp_Pnt p = GetPoint(panel);
            if (p != null)
            {
                return new OCgp_Vec(p.XYZ());
            }

            return null;
        }

        /// <summary>
        /// A null point leaves the panel unchanged rather than clearing it. When the panel is
        /// empty, GetPoint returns null and SamePoint(null, point) is false, so the fields are
        /// filled; when the panel already holds the point within 1e-3, nothing is written.
        /// </summary>
        public static void SetPoint(this CtrlXYZInput panel, OCgp_Pnt point)
        {
            if (point != null)
            {
                var p = panel.GetPoint();
                if (!p.SamePoint(point))
                {
                    panel.X = point.X();
                    panel.Y = point.Y();
                    panel.Z = point.Z();
                }
            }
        }

        /// <summary>
        /// Same rules as SetPoint, but the comparison uses SameVector, which takes no tolerance.
        /// </summary>
        public static void SetVector(this CtrlXYZInput panel, OCgp_Vec vector)
        {
            if (vector != null)
            {
                var v = GetVector(panel);
                if (!v.SameVector(vector))
                {
                    panel.X = vector.X();
                    panel.Y = vector.Y();
                    panel.Z = vector.Z();
                }
            }
        }

    }

    public class FEFrameUpdater
    {
        public FEFrameUpdater(SingleThreadTask singleThreadTask, CommandManager commandManager)
        {
            SingleThreadTask = singleThreadTask;
            CommandManager = commandManager;
        }

        /// <summary>
        /// The frames list passed in is extended in place by UpdateMitters with the connected
        /// frames. documentFrames is captured before the task starts, so the work delegate sees the
        /// document's frames as they were at call time.
        /// </summary>
        public void ChangeProfile(FEDocument doc, List<FEFrame> frames, BendTool tool, 
            Action finish = null, Action<Exception> error = null)
        {
            var document = doc;
            List<FEFrame> newFrames = null;
            var documentFrames = document.Frames().ToList();

            FEXYZItemUpdateResult result = null;
            SingleThreadTask.StartTask(
                () => {
                    var x = FEFrameMaker.ChangeProfile(frames, tool);
                    newFrames = x.Cast<FEFrame>().ToList();
                 
                    // Connected neighbours are added and mitered before cut information is
                    // recomputed, so the cuts are computed on the mitered frames.
                    UpdateMitters(frames, newFrames, documentFrames);
                    result = FECutInfoUpdater.UpdateCuts(document, newFrames);
                    },
                () => 
                {
                    if (result != null)
                    {
                        UpdateDocument(document, result);
                    }

                    finish?.Invoke();
                }, 
                error
                );

        }

        /// <summary>
        /// Adds the frames connected to "oldFrames" to "oldFrames" and clones of them to "newFrames", then miters "newFrames".
        /// </summary>
        public static void UpdateMitters(
            List<FEFrame> oldFrames,
            List<FEFrame> newFrames,
            List<FEFrame> documentFrames)
        {
            var connectedFrames = FEXYZConnected.Connected(oldFrames, documentFrames);
            oldFrames.AddRange(connectedFrames);
            newFrames.AddRange(connectedFrames.Clone());

            FEXYZMitterFrames.Miter(newFrames);
        }



        /// <summary>
        /// Recomputes cut information for the given frames, optionally from supplied cutInfos, and
        /// applies it to the document; finished receives the result, which may be null.
        /// </summary>
        internal void UpdateCuts(FEDocument document, IEnumerable<FEFrame> frames, Action<FEXYZItemUpdateResult> finished = null, FECutInfos cutInfos = null)
        {
            FEXYZItemUpdateResult result = null;
            SingleThreadTask.StartTask(
                () => {
                    result = FECutInfoUpdater.UpdateCuts(document, frames, cutInfos);
                },
                () => {
                    if (result != null)
                    {
                        UpdateDocument(document, result);
                    }
                    finished?.Invoke(result);
                },
                error);

            void error(Exception e)
            {
            }

        }

        /// <summary>
        /// framesInDocument is read from the document before the task starts, and the work delegate
        /// runs the static overload with it.
        /// </summary>
        public void Update(FEDocument document, FEXYZPoints oldPoints, FEXYZPoints newPoints, Action<FEXYZItemUpdateResult> finished = null)
        {
            List<FEFrame> framesInDocument = document.ItemsOfType<FEFrame>().ToList();

            FEXYZItemUpdateResult result = null;
            SingleThreadTask.StartTask(
                () => {
                    result = Update(oldPoints, newPoints, framesInDocument);
                },
                () => {
                    if (result != null)
                    {
                        UpdateDocument(document, result);
                    }
                    finished?.Invoke(result);
                },
                error);

            void error(Exception e)
            {
            }
        }
        /// <summary>
        /// FEXYZFrameUpdater.Update takes the new points before the old ones. The rebuilt frames
        /// are mitered, then cut information is recomputed against the document found as an
        /// ancestor of the first frame; with no frames, or no FEDocument ancestor, the mitered
        /// result is returned without a cut update.
        /// </summary>
        private static FEXYZItemUpdateResult Update(FEXYZPoints oldPoints, FEXYZPoints newPoints, List<FEFrame> framesInDocument)
        {
            var updater = new FEXYZFrameUpdater();
            var result = updater.Update(framesInDocument, newPoints, oldPoints);
            FEXYZMitterFrames.Miter(result.NewFrames());

            var frame = framesInDocument.FirstOrDefault();
            if (frame != null)
            {
                var document = frame.AncestorOfType<FEDocument>();
                if (document != null)
                {
                    result = FECutInfoUpdater.UpdateCuts(document, result.NewFrames(), null);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false and does nothing when result is null or has no items. Otherwise the main
        /// batch runs first, then FERefTransformationUpdater.Update inspects the updated document
        /// and any command it returns runs with joinWithPrevious set, so the command manager can
        /// merge it with the batch. One BeginUpdate/EndUpdate pair wraps both steps.
        /// </summary>
        public bool UpdateDocument(FEDocument document, FEXYZItemUpdateResult result, string description = null)
        {
            if (result != null && result.Items.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(description))
                {
                    description = GALRERIO.Cad.Translator.TR.Translate("Tube's change");
                }
                document.BeginUpdate();
                var cmd = MakeBatchCommand(description, document, result);

                Execute(document, cmd);

                var cmdmiters = FERefTransformationUpdater.Update(document);
                if (cmdmiters != null)
                {
                    Execute(document, cmdmiters, true);
                }
                document.EndUpdate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty batches are skipped. After each executed command, point names are recomputed over
        /// all frames in the document; this BeginUpdate/EndUpdate pair nests inside the one in
        /// UpdateDocument.
        /// </summary>
        private void Execute(FEDocument document, BatchCommand cmd, bool joinWithPrevious = false)
        {
            if (cmd.Count > 0)
            {
                document.BeginUpdate();
                CommandManager.ExecuteCommand(cmd, joinWithPrevious);
                UpdatePointNames.Update(document.ItemsOfType<FEFrame>());
                document.EndUpdate();
            }
        }

        /// <summary>
        /// Null input gives null and an existing FEFrame is returned as is. Any other tube is
        /// converted with FEFrameMaker.MakeFrameBaseTube and swapped into the document through a
        /// ReplaceItemCommand; if the conversion gives null, the document is untouched and null is
        /// returned.
        /// </summary>
        public FEFrame EnsureFrame(FEDocument document, FETubeBase item)
        {
            if (item == null) return null;
            if (item is FEFrame) return (FEFrame)item;


            var frame = FEFrameMaker.MakeFrameBaseTube(item);

            if (frame != null)
            {
                CommandManager.ExecuteCommand(new VelviZa.FrameEditor.ReplaceItemCommand(document, item, frame));
            }

            return frame;
        }

        private SingleThreadTask SingleThreadTask;
        private CommandManager CommandManager;

        /// <summary>
        /// Each result item becomes one command, in item order: no old item means add the new one,
        /// no new item means remove the old one, and both means replace old with new.
        /// </summary>
        public static BatchCommand MakeBatchCommand(string commandDescription, FEDocument document, FEXYZItemUpdateResult result)
        {
            BatchCommand updateCommand = new BatchCommand(commandDescription);
            foreach (var item in result.Items)
            {
                if (item.OldItem == null)
                {
                    updateCommand.AddCommand(new VelviZa.FrameEditor.AddItemCommand(document, item.NewItem));
                }
                else if (item.NewItem == null)
                {
                    updateCommand.AddCommand(new RemoveCommand(document, item.OldItem));
                }
                else
                {
                    var cmd = new VelviZa.FrameEditor.ReplaceItemCommand(document, item.OldItem, item.NewItem);
                    updateCommand.AddCommand(cmd);
                }
            }

            return updateCommand;
        }

        /// <summary>
        /// Nothing happens, and finished is not called, when the slave is null, is itself a
        /// reference point, or no master is found among the candidates.
        /// </summary>
        internal void SetMaster(
            FEDocument document,
            List<FEXYZPoint> candidates,
            FEXYZPoint xyzSlave,
            Action<FEXYZPoint>  finished)
        {
            if (xyzSlave != null && !xyzSlave.IsReferencePoint)
            {
                var rp = FEXYZSlaves.FindMasterFromCandidates(candidates, xyzSlave);
                if (rp != null)
                {
                    SetMaster(document, xyzSlave, rp, finished);
                }
            }
        }

        /// <summary>
        /// The slave is not changed directly: the whole FEXYZPoints collection holding it is
        /// cloned, the clone of the slave is found by ID and given the master, and the old and new
        /// collections go through Update, which rebuilds the affected frames. onFinish receives the
        /// cloned point, not the original. A null master does nothing.
        /// </summary>
        internal void SetMaster(FEDocument document, FEXYZPoint xyzSlave, FEXYZPoint master, Action<FEXYZPoint> onFinish)
        {
            if (master != null)
            {
                var old = xyzSlave.AncestorOfType<FEXYZPoints>();
                var @new = old.Clone();
                var clone = @new.GetPointById(xyzSlave.ID);
                clone.SetMaster(master);
                

                void x (FEXYZItemUpdateResult r)
                {
                    onFinish?.Invoke(clone);
                }

                Update(document, old, @new, x);
            }

        }

        /// <summary>
        /// Cuts theframes against every FEFrame in the document; unlike Update, the document's
        /// frames are read inside the work delegate rather than before the task starts.
        /// UpdateDocument returns false without changes if the result is null.
        /// </summary>
        internal void CutWithOthers(FEDocument document, IEnumerable<FEFrame> theframes, Action<FEXYZItemUpdateResult> finished = null)
        {
            FEXYZItemUpdateResult result = null;
            SingleThreadTask.StartTask(
                () => {
                    result = FEXYZCutWithOthers.Cut(theframes, document.ItemsOfType<FEFrame>());
                },
                () => {
                    UpdateDocument(document, result);                    
                    finished?.Invoke(result);
                },
                error);

            void error(Exception e)
            {
            }

        }

    }

    public static class FEImages
    {
        public static int DefaultGetImageIndex()
        {
            return ImageIndices.IM_BLACK_DOT;
        }
        /// <summary>
        /// The exact runtime type is looked up in ImageTypes first, so a subclass of a listed type
        /// falls through to the checks below. For points the slave check comes first, so a point
        /// that is both slave and reference point gets the yellow icon.
        /// </summary>
        public static int GetImageIndex(JD2Node item)
        {
            if (ImageTypes.ContainsKey(item.GetType()))
            {
                return ImageTypes[item.GetType()];
            }

            if (item is FEXYZPoint)
            {
                var xyz = (FEXYZPoint)item;
                if (xyz.IsSlave()) return ImageIndices.IM_POINT_YELLOW;
                if (xyz.IsReferencePoint) return ImageIndices.IM_POINT_BLUE;

                return ImageIndices.IM_POINT_GREEN;
            }
            else if (item is FEItem)
            {
                var feItem = (FEItem)item;
                if (feItem.IsEdge()) return ImageIndices.IM_LINE;
                if (feItem.IsVertex()) return ImageIndices.IM_BLACK_DOT;
            }

            return ImageIndices.IM_BLACK_DOT;
        }

        /// <summary>
        /// Keys are matched by exact type; FEBendedTube and FETubeBendPart share the bend-tube
        /// icon.
        /// </summary>
        static Dictionary<Type, int> ImageTypes = new Dictionary<Type, int>()
        {
            { typeof(FEFrame), ImageIndices.IM_POINT_FRAME },
            { typeof(FEBendedTube), ImageIndices.IM_BEND_TUBE },
            { typeof(FETubeStraightPart), ImageIndices.IM_STRAIGHT_TUBE },
            { typeof(FETubeBendPart), ImageIndices.IM_BEND_TUBE }
        };

        private static class ImageIndices
        {
            public const int IM_RED_DOT = 0;
            public const int IM_BEND_TUBE = 1;
            public const int IM_STRAIGHT_TUBE = 2;
            public const int IM_LINE = 3;
            public const int IM_BLACK_DOT = 4;
            public const int IM_POINT_BLUE = 5;
            public const int IM_POINT_GREEN = 6;
            public const int IM_POINT_YELLOW = 7;
            public const int IM_POINT_FRAME = 8;
        }
    }

    /// <summary>
    /// Frame-editor tool context that adds the SingleThreadTask and the owning FormFrameEditor to
    /// what the base ToolContext receives.
    /// </summary>
    public class FEToolContext : ToolContext 
    {
        public FEToolContext(VelviZa.FrameEditor.FormFrameEditor formFrameEditor, SingleThreadTask task, IJD2AppContext appContext, GALRERIO.Cad.View.View3D view, CommandManager commandManager, SelectionMgr selectionMgr, ToolsManager toolsManager) : base(appContext, view, commandManager, selectionMgr, toolsManager)
        {
            this.Task = task;
            this.FormFrameEditor = formFrameEditor;
        }

        public SingleThreadTask Task { get; }
        public VelviZa.FrameEditor.FormFrameEditor FormFrameEditor { get; }
    }

}
