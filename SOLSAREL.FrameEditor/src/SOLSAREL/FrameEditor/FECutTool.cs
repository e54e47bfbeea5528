/*
 * Lets the user pick shapes to cut and cutting shapes in the view, shows each pick as a coloured
 * overlay, and applies or removes cuts on the document's frames through undoable commands. A click
 * goes into one of two ShapePartnerLists, chosen by selectionMode. Apply turns both lists (or the
 * "cut with all others" flag) into an FECutInfo and runs FECutAlgo. The two remove actions rebuild
 * the affected frames. Each action updates the document through FrameUpdater and then records the
 * new CutInfos. Undo and redo handlers are attached on activation and detached on deactivation;
 * they reset the selection and redraw the grey overlays.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.FrameEditor
{
    public class FECutTool : FETool
    {
        #region Variables

        private enum SelectionMode
        {
            SelectTool,
            SelectShapesToCut
        }

        /// <summary>
        /// Decides which list a click edits, and which button shows the SelectImage marker; the
        /// tool starts in shapes-to-cut mode.
        /// </summary>
        private SelectionMode selectionMode = SelectionMode.SelectShapesToCut;
        private Button buttonSelectShapesToCut;
        private CheckBox checkBoxCutWithAll;
        private Button buttonCutWith;
        private Button buttonApply;
        private Button buttonRemoveSelected;
        private Button buttonRemoveAllCuts;
        private Button buttonUpdateAllCuts;
        private UiVBuilder groupBox;
        private static int SelectImage = 42;

        /// <summary>
        /// A shape sits in at most one of these two lists, because the click path removes it from
        /// the other list before toggling it in the active one.
        /// </summary>
        private ShapePartnerList toolShapesList = new ShapePartnerList();
        private ShapePartnerList cutShapesList = new ShapePartnerList();

        #endregion

        #region Constructor

        public FECutTool(IViewToolContext context)
            : base(context)
        {
            Name = TR.Translate("Cut Tubes");
            Id = "FECutTool";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.BreakLineTool;
            DropDownParentName = CategoryNames.CutTubes;
            // The panel must exist before UpdateButtonState, which reads its buttons and checkbox.
            MakePanel();
            UpdateButtonState();

        }

        private void MakePanel()
        {
            MakeToolPanel(AppContext.Images);

            buttonSelectShapesToCut = uiBuilder.AddButton("Select Shapes to Cut", SetModeSelectShapesToCut, SelectImage);
            uiBuilder.SetToolTip(buttonSelectShapesToCut, "Press CTRL key to multiple select");

            buttonCutWith = uiBuilder.AddButton("Select Cutting Shapes", SetModeSelectTools, SelectImage);
            uiBuilder.SetToolTip(buttonCutWith, "Press CTRL key to multiple select");

            checkBoxCutWithAll = uiBuilder.AddCheckbox("Cut With All Others", false, UpdateCutWithAll);
            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);

            groupBox = uiBuilder.AddGroupBox("Nr of cuts", 150);
            buttonRemoveSelected = groupBox.AddButton("Remove Selected Cuts", RemoveSelected, ImageIndices.Delete);
            buttonRemoveAllCuts = groupBox.AddButton("Remove All Cuts", RemoveAllCuts, ImageIndices.Delete);

        }

        /// <summary>
        /// When checked, every other shape acts as a cutter, so any picked cutting shapes are
        /// dropped; UpdateButtonState then disables the cutting-shape button.
        /// </summary>
        private void UpdateCutWithAll()
        {
            if (CutWithAllOthers())
            {
                ClearList(toolShapesList);
            }
            UpdateButtonState();
        }

        private void CheckBoxCutWithAll_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateCutWithAll();
        }

        private void SetModeSelectTools()
        {
            selectionMode = SelectionMode.SelectTool;
            UpdateButtonState();
        }

        private void SetModeSelectShapesToCut()
        {
            selectionMode = SelectionMode.SelectShapesToCut;
            UpdateButtonState();
        }

        /// <summary>
        /// Does nothing when no frame is collected from the current cut infos. Otherwise it
        /// rebuilds those frames and, only if the document update succeeds, replaces CutInfos with
        /// an empty collection.
        /// </summary>
        private void RemoveAllCuts()
        {
            List<FEFrame> oldFrames = FECutInfoMaker.CollectFrames(Document, Document.CutInfos);
            if (oldFrames.Count > 0)
            {
                View.BeginUpdate();
                List<FEFrame> newFrames = FEFrameMaker.RebuildFrames(oldFrames);

                FECutInfos newCutInfos = new FECutInfos();

                FEXYZItemUpdateResult result = new FEXYZItemUpdateResult(Document.Frames(), newFrames);

                if (FrameUpdater.UpdateDocument(Document, result, TR.Translate("Remove all cits")))
                {
                    Execute(new ChangePropertyCommand(Document, nameof(FEDocument.CutInfos), newCutInfos), true);
                }

                View.EndUpdate();
            }
        }

        /// <summary>
        /// Builds a cut info from the current selection, rebuilds the frames it touches, and
        /// removes the matching entries from a copy of CutInfos. The rebuilt frames and the reduced
        /// list then go to FECutInfoUpdater.UpdateCuts to form the update result.
        /// </summary>
        private void RemoveSelected()
        {
            FECutInfo cutInfo = MakeCutInfo();

            List<FEFrame> oldFrames = FECutInfoMaker.CollectFramesToCut(Document, cutInfo);

            if (oldFrames.Count > 0)
            {
                View.BeginUpdate();
                List<FEFrame> newFrames = FEFrameMaker.RebuildFrames(oldFrames);

                // Works on a clone, so the document's own CutInfos is replaced only through the
                // undoable ChangePropertyCommand below.
                FECutInfos newCutInfos = Document.CutInfos.DeepClone();
                newCutInfos.RemoveItems(cutInfo);

                var result = FECutInfoUpdater.UpdateCuts(Document, newFrames, newCutInfos);
                if (FrameUpdater.UpdateDocument(Document, result, TR.Translate("Remove cuts")))
                {
                    Execute(new ChangePropertyCommand(Document, nameof(FEDocument.CutInfos), newCutInfos), true);
                }

                View.EndUpdate();
            }
        }

        /// <summary>
        /// Changes nothing unless the cut algorithm reports IsDone. The new cut info is appended to
        /// a cloned CutInfos, and the result pairs the document's current children with the
        /// modified items.
        /// </summary>
        private void Apply()
        {
            FECutInfo cutInfo = MakeCutInfo();

            FECutAlgo cutAlgo = new FECutAlgo(cutInfo, Document);

            if (cutAlgo.IsDone)
            {
                View.BeginUpdate();

                FECutInfos newCutInfos = Document.CutInfos.DeepClone();
                newCutInfos.AddChild(cutInfo);
                var cutItems = cutAlgo.ModifiedItems;
                FEXYZItemUpdateResult result = MakeResult(Document.Children, cutItems);
                if (FrameUpdater.UpdateDocument(Document, result, TR.Translate("Cut items")))
                {
                    Execute(new ChangePropertyCommand(Document, nameof(FEDocument.CutInfos), newCutInfos), true);
                }

                View.EndUpdate();
            }
        }

        /// <summary>
        /// After the command runs, both selection lists are emptied, the grey overlays are redrawn
        /// from the updated document, and the mode returns to shapes-to-cut.
        /// </summary>
        private void Execute(UndoCommand cmd, bool joinWithPrevious = false)
        {
            ExecuteCommand(cmd, joinWithPrevious);
            ClearAll();
            ShowAllFramePartsFromDoc();
            SetModeSelectShapesToCut();
        }

        private FEXYZItemUpdateResult MakeResult(IEnumerable<FEItem> oldItems, IEnumerable<FEItem> modified)
        {
            return new FEXYZItemUpdateResult(oldItems, modified);
        }

        FECutInfo MakeCutInfo()
        {
            return FECutInfoMaker.Make(toolShapesList, cutShapesList, Document, CutWithAllOthers());
        }

        bool CutWithAllOthers()
        {
            return checkBoxCutWithAll.Checked;
        }

        /// <summary>
        /// Ctrl or Shift appends to the active list; a plain click first clears it. So a plain
        /// click on an already selected shape clears it and then toggles it back in, leaving it as
        /// the only selection. A plain click on empty space clears the active list; a modified
        /// click there changes nothing.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            var shape = LookupFirstShape(param.SelectedObjects);
            bool appendSelection = param.Ctrl || param.Shift;
            var list = GetActiveList();

            if (shape != null)
            {
                if (!appendSelection)
                {
                    ClearList(list);
                }

                ToggleSelection(shape);
            }
            else if (!appendSelection)
            {
                ClearList(list);
            }
            UpdateButtonState();
        }

        private ShapePartnerList GetActiveList()
        {
            if (selectionMode == SelectionMode.SelectShapesToCut)
                return cutShapesList;
            return toolShapesList;
        }

        /// <summary>
        /// Cut shapes are drawn red and cutting shapes green.
        /// </summary>
        private void ToggleSelection(OCTopoDS_Shape shape)
        {
            if (selectionMode == SelectionMode.SelectShapesToCut)
            {
                RemoveVisuals(toolShapesList.Get(shape));
                toolShapesList.Remove(shape);
                ToggleSelection(cutShapesList, shape, Color.Red);
            }
            else
            {
                RemoveVisuals(cutShapesList.Get(shape));
                cutShapesList.Remove(shape);
                ToggleSelection(toolShapesList, shape, Color.Green);
            }
            UpdateButtonState();
        }

        /// <summary>
        /// Each pass toggles the first shape, which is always in the list, so it is removed along
        /// with its overlay and the loop ends when the list is empty.
        /// </summary>
        private void ClearList(ShapePartnerList list)
        {
            while (list.Count > 0)
            {
                ToggleSelection(list, list.Shapes.First());
            }
        }

        /// <summary>
        /// Removes the shape and its overlay if present, otherwise adds it with an overlay,
        /// defaulting to black when no colour is given.
        /// </summary>
        void ToggleSelection(ShapePartnerList list, OCTopoDS_Shape shape, Color? color = null)
        {
            if (list.Contains(shape))
            {
                RemoveVisuals(list.Get(shape));
                list.Remove(shape);
            }
            else
            {
                if (color == null)
                    color = Color.Black;

                AddVisuals(shape, color.Value);
                list.Add(shape);
            }
        }

        void AddVisuals(OCTopoDS_Shape shape, Color color)
        {
            if (shape == null)
                return;

            VisualNode vNode = GetOrCreateVisuals(shape);
            vNode.AddShape(shape, color, 0.8);
            vNode.Show();
        }

        /// <summary>
        /// Checks the tree first, so that GetOrCreateVisuals is not called just to remove a node
        /// for a shape that was never drawn.
        /// </summary>
        void RemoveVisuals(OCTopoDS_Shape shape)
        {
            if (shape == null)
                return;

            if (RootVisuals.ContainsSubjectDeep(shape))
            {
                GetOrCreateVisuals(shape).Remove();
            }

        }

        /// <summary>
        /// Each subscription here is paired with an unsubscription in OnMouseListenerDeactivate; if
        /// that pairing breaks, repeated activations would stack duplicate handlers.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            CommandManager.OnRedo += CommandManager_UndoRedo;
            CommandManager.OnUndo += CommandManager_UndoRedo;
            SelectionMgr.UnSelectAll();
            ShowAllFramePartsFromDoc();
            SetModeSelectShapesToCut();
            base.OnMouseListenerActivate();
        }

        public override void OnMouseListenerDeactivate()
        {
            CommandManager.OnRedo -= CommandManager_UndoRedo;
            CommandManager.OnUndo -= CommandManager_UndoRedo;

            // Frames were hidden by ShowAllFramePartsFromDoc, so leaving the tool shows them again
            // after dropping the overlays.
            View.BeginUpdate();
            ClearAll();
            foreach (var frame in Document.Children)
            {
                frame.Show();
            }
            View.EndUpdate();
            base.OnMouseListenerDeactivate();
        }

        private void CommandManager_UndoRedo()
        {
            ClearAll();
            ShowAllFramePartsFromDoc();
            UpdateButtonState();
        }

        /// <summary>
        /// Hides every frame and redraws each of its sub-shapes in grey inside RootVisuals, so the
        /// tool's overlays stand in for the frames' own display while it is active.
        /// </summary>
        private void ShowAllFramePartsFromDoc()
        {
            List<FEItem> frames = Document.Children.ToList();
            View.BeginUpdate();
            RootVisuals.Remove();
            foreach (FEItem frame in frames)
            {
                frame.Hide();
                foreach (var part in frame.GetSubShapes())
                {
                    RootVisuals.AddShape(part, Color.Gray, 0.9);
                }
            }
            RootVisuals.Show();
            View.EndUpdate();
        }

        /// <summary>
        /// Empties the lists directly instead of toggling, so it does not call RemoveVisuals per
        /// shape; RootVisuals.Clear is the only visual step here.
        /// </summary>
        void ClearAll()
        {
            toolShapesList.Clear();
            cutShapesList.Clear();
            RootVisuals.Clear();
        }

        /// <summary>
        /// The empty override replaces the base selection handling; clicks are handled in
        /// OnViewMouseClick instead.
        /// </summary>
        protected override void HandleSelection(MouseListenerParams param)
        {
        }

        /// <summary>
        /// Example: with the checkbox checked, no cutting shapes and two shapes to cut, Apply is
        /// enabled, because the flag stands in for cutting shapes. Remove Selected needs at least
        /// one shape in either list.
        /// </summary>
        private void UpdateButtonState()
        {
            if (selectionMode == SelectionMode.SelectShapesToCut)
            {
                buttonCutWith.Image = null;
                buttonSelectShapesToCut.Image = GetAppImage(SelectImage);
            }
            else
            {
                buttonCutWith.Image = GetAppImage(SelectImage);
                buttonSelectShapesToCut.Image = null;
            }
            buttonCutWith.Enabled = !checkBoxCutWithAll.Checked;

            buttonApply.Enabled = (toolShapesList.Count > 0 || CutWithAllOthers()) && cutShapesList.Count > 0;

            buttonRemoveSelected.Enabled = toolShapesList.Count > 0 || cutShapesList.Count > 0;
            // Stays disabled without a document; otherwise the group box caption shows the cut
            // count and the button is enabled only when that count is above zero.
            buttonRemoveAllCuts.Enabled = false;
            if (Document != null)
            {
                groupBox.ParentControl.Text = $"Nr of cuts : {Document.CutInfos.Count}";
                buttonRemoveAllCuts.Enabled = Document.CutInfos.Count > 0;
            }
        }
        #endregion
    }
}
