/*
 * Removes the cuts from the selected frames. DeleteCuts walks a deep copy of the document's
 * CutInfos and collects each cut info whose shapes-to-cut reference a selected frame, or a node
 * beneath one. Those frames are rebuilt, and those cut infos are dropped from the copy. Selected
 * frames that still carry cut parts but were not matched are rebuilt from a clone with the cut
 * parts cleared. FrameUpdater swaps in the rebuilt frames, and the pruned copy replaces CutInfos
 * only if that update succeeds.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using VelviZa.FrameEditor;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    // command to remove all cut's from selected frame's
    internal class FECutRemoveTool : FETool
    {
        private Button buttonSelectTubes;
        private Button buttonDelete;

        public FECutRemoveTool(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Remove Cut's");
            Id = "FECutRemoveTool";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.Delete;
            DropDownParentName = CategoryNames.CutTubes;

            MakePanel();
            // Must run after MakePanel, because UpdateButtonState writes to buttonDelete.
            UpdateButtonState();
        }

        private void MakePanel()
        {
            MakeToolPanel(AppContext.Images);
            buttonSelectTubes = uiBuilder.AddButton("Select Tubes", SelectTubes, ImageIndices.Select);
            uiBuilder.SetToolTip(buttonSelectTubes, "Press CTRL key to multiple select");
            buttonDelete = uiBuilder.AddButton("Delete cuts", DeleteCuts, ImageIndices.Delete);
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            UpdateButtonState();
        }

        protected override void OnSelectionManagerChanged()
        {
            base.OnSelectionManagerChanged();
            UpdateButtonState();
        }

        private void DeleteCuts()
        {
            List<FEFrame> frames = SelectionMgr.ItemsOfType<FEFrame>().ToList();
            List<FEFrame> toDelete = new List<FEFrame>();
            List<FECutInfo> cutInfosToRemove = new List<FECutInfo>();
            List<FEFrame> cutPartsToClear = new List<FEFrame>();
            // Edits go to a clone, so the document's CutInfos stays untouched until the command at
            // the end. Removal is deferred until after the loop, so the Children being enumerated
            // are not changed.
            var updateInfo = Document.CutInfos.DeepClone();
            foreach (FECutInfo cutInfo in updateInfo.Children)
            {
                foreach (FERefInfo child in cutInfo.ShapesToCut.Children)
                {
                    // References whose id no longer resolves to a node are skipped.
                    JD2Node node = Document.FirstByIdDeep(child.ObjectId);
                    if (node != null)
                    {
                        // A reference can point at the frame itself or at a node nested under it,
                        // so both are matched.
                        FEFrame frame = LookupInList(node, frames);
                        if (frame != null)
                        {
                            // A frame referenced by several cut infos is rebuilt only once, and a
                            // cut info with several matching references is removed only once.
                            if (!toDelete.Contains(frame))
                            {
                                toDelete.Add(frame);
                            }
                            if (!cutInfosToRemove.Contains(cutInfo))
                            {
                                cutInfosToRemove.Add(cutInfo);
                            }
                        }
                    }
                }
            }

            // in case of incorrect cut info
            foreach (var frame in frames)
            {
                // These frames are not covered by any cut info entry, so they are rebuilt without
                // their cut parts.
                if (frame.CutPartInfos.Count > 0)
                {
                    if (!toDelete.Contains(frame))
                    {
                        toDelete.Add(frame);
                        cutPartsToClear.Add(frame);
                    }
                }
            }

            // Nothing happens when no selected frame is referenced by a cut info and none has cut
            // parts.
            if (toDelete.Count > 0)
            {
                FEXYZItemUpdateResult update = new FEXYZItemUpdateResult();
                foreach (var frame in toDelete)
                {
                    FEFrame source = frame;
                    if (cutPartsToClear.Contains(frame))
                    {
                        // The cut parts are cleared on a copy, so the document's frame keeps them
                        // for undo.
                        source = frame.DeepClone();
                        source.CutPartInfos.Clear();
                    }
                    FEFrame newframe = FEFrameMaker.RebuildFrame(source);
                    // Frames whose rebuild returns null are left out of the update and keep their
                    // current state.
                    if (newframe != null)
                    {
                        update.Add(frame, newframe);
                    }
                }
                foreach (var item in cutInfosToRemove)
                {
                    updateInfo.RemoveChild(item);
                }
                // If the frame update does not succeed, CutInfos is left as it was.
                if (FrameUpdater.UpdateDocument(Document, update, "Remove cuts"))
                {
                    ChangePropertyCommand cmd = new ChangePropertyCommand(Document, "CutInfos", updateInfo);
                    ExecuteCommand(cmd, true);
                }
            }
        }

        /// <summary>
        /// Returns the item itself when it is in the list. Otherwise it returns the first listed
        /// frame the item descends from, or null. For example, a child node of selected frame F
        /// returns F.
        /// </summary>
        FEFrame LookupInList(JD2Node item, List<FEFrame> frames)
        {
            if (frames.Contains(item))
            {
                return item as FEFrame;
            }
            foreach (var frame in frames)
            {
                if (item.IsAncestor(frame))
                {
                    return frame;
                }
            }
            return null;
        }

        private void SelectTubes()
        {

        }

        private void UpdateButtonState()
        {
            var tubes = SelectionMgr.ItemsOfType<FEFrame>().ToList();
            // With three frames selected the button reads "Delete cuts for 3 tubes" and is
            // enabled. With none selected it is disabled.
            buttonDelete.Text = $"Delete cuts for {tubes.Count} tubes";
            buttonDelete.Enabled = tubes.Count > 0;
        }
    }
}
