/*
 * Splits tubes where they cross other tubes. A left click puts the picked frame into one of two
 * highlighted lists: tubes to split in red, or cutting tubes in green. The mode buttons on the
 * tool panel choose the list. After each click the intersections between the two lists are
 * computed again and drawn as black rings. Apply is enabled only while at least one intersection
 * exists. Apply splits the tubes with FESplitTubeAlgo, records the removals and additions as one
 * batch undo command and then clears the selection.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using System.Linq;
using VelviZa.FrameEditor.Tools;
using static VelviZa.FrameEditor.Tools.FEToolBase;
using GALRERIO.Cad.View.Visualizers;


namespace SOLSAREL.FrameEditor
{
    internal class FEToolSplitTubes : FETool
    {
        /// <summary>
        /// Marks the button of the active selection mode and is also the start icon of both select
        /// buttons.
        /// </summary>
        private const int EditModeImageIndex = 3;

        private Button buttonSelectTubesToSplit;
        private Button buttonSelectTools;
        private Button buttonApply;
        private VisualItemList tubesToSplit;
        private VisualItemList tubesTools;
        /// <summary>
        /// Chooses which list a left click edits; activation does not reset it, so the last mode is
        /// kept.
        /// </summary>
        private SelectionMode selectionMode = SelectionMode.Tube;
        /// <summary>
        /// Holds either null or a non-empty list, never an empty one; ValidData and
        /// ShowIntersections rely on that.
        /// </summary>
        private List<FEFrameIntersections> intersections;

        public FEToolSplitTubes(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Split Tubes");
            Id = "FEToolSplitTubes";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.SplitTool;
            ImageIndex = ImageIndices.BreakLineTool;
            tubesToSplit = new VisualItemList(RootVisuals, Color.Red);
            tubesTools = new VisualItemList(RootVisuals, Color.Green);
            // MakePanel must come before UpdateButtonState, which uses the buttons it creates.
            MakePanel();
            UpdateButtonState();
        }


        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            // Every activation starts with both lists empty and no intersections.
            ResetSelection();
            UpdateButtonState();
            SelectionMgr.UnSelectAll();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            // Other mouse buttons go straight to the base class and leave both lists unchanged.
            if (param.MouseButton != MouseButtons.Left)
            {
                base.OnViewMouseClick(param);
                return;
            }
            View.BeginUpdate();
            FEFrame selectedFrame = View.LookupSelectedObject<FEFrame>();
            bool add = param.Ctrl;
            // The picked frame goes into the list of the current mode and is removed from the
            // other list, so a frame never sits in both.
            if (selectionMode == SelectionMode.Tool)
            {
                SetFrame(add, selectedFrame, tubesTools, tubesToSplit);
            }
            else
            {
                SetFrame(add, selectedFrame, tubesToSplit, tubesTools);
            }
            // Computed from scratch on every click; an empty result is stored as null.
            var intersections = FESplitTubeAlgo.GetIntersections(TubesToSplit(), TubesTools());
            if (intersections.Count > 0)
            {
                this.intersections = intersections;
            }
            else
            {
                this.intersections = null;
            }
            ShowIntersections();
            UpdateButtonState();
            View.EndUpdate();
            base.OnViewMouseClick(param);
        }

        private void ShowIntersections()
        {
            // The same named node is cleared and refilled each time, so rings from an earlier
            // click disappear.
            VisualNode vn = GetOrCreateVisuals("INTERSECTIONS");
            View.BeginUpdate();
            vn.Clear();
            if (intersections != null)
            {
                foreach (var tubeIntersection in intersections)
                {
                    foreach (var intersection in tubeIntersection.Intersections)
                    {
                        var pnt = intersection.Info.Edges.IntersectionPoint;
                        vn.AddPoint(pnt, FEToolBase.ASPECT_RING_BLACK);
                    }
                }
            }
            vn.Show();
            View.EndUpdate();
        }

        /// <summary>
        /// Without Ctrl the target list is emptied first. A click on empty space (frame null)
        /// without Ctrl therefore just clears that list. With Ctrl the list keeps its contents and
        /// only the picked frame is toggled.
        /// </summary>
        private void SetFrame(bool ctrl, FEFrame frame, VisualItemList listToAdd, VisualItemList listToRemove)
        {
            if (!ctrl)
            {
                listToAdd.Clear();
            }
            if (frame != null)
            {
                listToAdd.Toggle(frame);
                listToRemove.Remove(frame);
            }
        }


        protected override void HandleSelection(MouseListenerParams param)
        {

        }

        /// <summary>
        /// Shows the edit icon only on the button of the active mode and enables Apply only when
        /// ValidData holds.
        /// </summary>
        private void UpdateButtonState()
        {
            if (selectionMode == SelectionMode.Tube)
            {
                buttonSelectTubesToSplit.Image = GetAppImage(EditModeImageIndex);
                buttonSelectTools.Image = null;
            }
            else
            {
                buttonSelectTubesToSplit.Image = null;
                buttonSelectTools.Image = GetAppImage(EditModeImageIndex);
            }
            buttonApply.Enabled = ValidData();
        }



        private void MakePanel()
        {
            MakeToolPanel(AppContext.Images);

            buttonSelectTubesToSplit = uiBuilder.AddButton("Select Tubes to Split", SetSelectModeTube, EditModeImageIndex, 26);
            uiBuilder.SetToolTip(buttonSelectTubesToSplit, "Use CTRL to multi selcet tubes");
            buttonSelectTools = uiBuilder.AddButton("Select Tubes to Split with", SetSelectModeTool, EditModeImageIndex, 26);
            uiBuilder.SetToolTip(buttonSelectTools, "Use CTRL to multi selcet tubes");
            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply, 26);
        }

        private void SetSelectModeTool()
        {
            selectionMode = SelectionMode.Tool;
            UpdateButtonState();
        }

        private void SetSelectModeTube()
        {
            selectionMode = SelectionMode.Tube;
            UpdateButtonState();
        }



        /// <summary>
        /// ValidData is checked again here. If the split gives no results, no command runs and the
        /// selection stays as it was.
        /// </summary>
        private void Apply()
        {
            if (ValidData())
            {
                var results = FESplitTubeAlgo.SplitTubes(intersections);
                if (results.Count > 0)
                {
                    UndoCommand undoCommand = MakeCommandFromResults(results, TR.Translate("Split tubes"));
                    ExecuteCommand(undoCommand, false);
                    ResetSelection();
                }
            }
        }

        /// <summary>
        /// For each result, a remove of the original and an add of the modified items go into one
        /// BatchCommand, so a single undo restores all split tubes.
        /// </summary>
        protected UndoCommand MakeCommandFromResults(IEnumerable<FEModifiedItems> results, string name)
        {
            BatchCommand undoCommand = new BatchCommand(name);
            foreach (var result in results)
            {
                undoCommand.AddCommand(new RemoveCommand(Document, result.Orginal));
                undoCommand.AddCommand(AddCommand.Batch(Document, result.Modified, "Add items"));
            }
            return undoCommand;
        }

        /// <summary>
        /// Clears the visuals, the intersections and both lists, then refreshes the buttons.
        /// </summary>
        private void ResetSelection()
        {
            RemoveAllVisuals();
            intersections = null;
            tubesToSplit.Clear();
            tubesTools.Clear();
            UpdateButtonState();
        }

        /// <summary>
        /// Filters the highlighted list down to its FEFrame entries.
        /// </summary>
        private IEnumerable<FEFrame> TubesToSplit()
        {
            return tubesToSplit.OfType<FEFrame>();
        }

        private IEnumerable<FEFrame> TubesTools()
        {
            return tubesTools.OfType<FEFrame>();
        }

        private bool ValidData()
        {
            return intersections != null && intersections.Count > 0;
        }

        enum SelectionMode
        {
            Tube,
            Tool
        }
    }
}
