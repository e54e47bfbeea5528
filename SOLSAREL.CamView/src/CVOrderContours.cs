/*
 * A CAM view tool for choosing contours of the active tube and changing their order. Contours can
 * be picked in the 3D view by click or window selection, or in a ContourListView. The selection
 * lives in contourSelection, and each change to it is copied into the list and into the buttons'
 * enabled state and captions by UpdateButtonState. Each reordering action (drag and drop in the
 * list, move up or down, order, reverse, move to index) builds one BatchCommand, runs it through
 * Execute, and then calls SetSelected. SetSelected rebuilds the list from the model while keeping
 * the same contours selected. Undo and redo take the same SetSelected path, so the list follows
 * the model.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.View.Visualizers;

namespace SOLSAREL.CamView
{
    class CVOrderContours : CVToolBase       
    {
        Button buttonSetOrder;
        Button buttonReverse;
        ContourListView listView;
        /// <summary>
        /// The contours that every button acts on, drawn in red with text labels; the list view's
        /// highlight is always refreshed from this set.
        /// </summary>
        ContoursVisuals contourSelection;
        /// <summary>
        /// Highlight for the contour under the mouse; it is reset to null whenever the selection
        /// changes or the tool is reactivated.
        /// </summary>
        ContourVisuals hoverShape;
        Button buttonMoveUp;
        Button buttonMoveDown;
        TextBox textboxIndex;
        Button buttonSetToIndex;
        Button buttonSelectAll;

        public CVOrderContours(IViewToolContext context) : base(context)
        {            
            this.Name = TR.Translate("Order Contours");
            this.Id = "ToolOrderContours.ID";
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Contours;
            ToolCategory.ImageIndex = ImageIndices.Contours;
            ImageIndex = ImageIndices.OrderContours;
            contourSelection = new ContoursVisuals(RootVisuals, Color.Red, 0);
            contourSelection.ShowTextLabels = true;
            hoverShape = new ContourVisuals(RootVisuals, Color.Aqua, 0, OCAspect_TypeOfLine.Aspect_TOL_SOLID, 3);
            hoverShape.DiplayBoxFaces = true;
            MakePanel();
        }

        void MakePanel()
        {
            MakeToolPanel(AppContext.Images);
            UiVBuilder a = uiBuilder.AddGroupBox("Contours", 180);
            listView = a.AddControl<ContourListView>(new ContourListView(), 150);
            listView.SelectedChanged += ListView_SelectedChanged;
            listView.OrderChanged += ListView_OrderChanged;
            uiBuilder.SetToolTip(listView, TR.Translate("Drag and drop to order"));
            uiBuilder.AddSpace(2);
            buttonSelectAll = uiBuilder.AddButton("Select all", SelectAll, ImageIndices.SelectAll, 26);

            uiBuilder.AddSpace(2);
            a = uiBuilder.AddGroupBox("Move items up or down", 90);
            buttonMoveUp = a.AddButton("Move up", MoveUp, ImageIndices.Up, 26);
            buttonMoveDown = a.AddButton("Move Down", MoveDown, ImageIndices.Down, 26);

            uiBuilder.AddSpace(2);
            a = uiBuilder.AddGroupBox("Order selected items", 90);
            buttonSetOrder = a.AddButton("Order", DoOrder , ImageIndices.Back, 26);
            buttonReverse = a.AddButton("Reverse", DoReverse, ImageIndices.Forward, 26);

            uiBuilder.AddSpace(2);
            a = uiBuilder.AddGroupBox("Move to index", 90);
            textboxIndex = a.AddControl(new TextBox(), 25);
            // The index box is one-based for the user; SetToIndex subtracts one before ordering.
            textboxIndex.Text = "1";
            buttonSetToIndex = a.AddButton("Order", SetToIndex, ImageIndices.Apply, 26);
            uiBuilder.SetToolTip(buttonSetToIndex, TR.Translate("Order from start index"));
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // The list sees the key first, and the base tool still receives it afterwards; only
            // the base decides the return value.
            listView.HandleKeyDown(e);
            return base.HandleKeyDown(e);
        }

        private void ListView_OrderChanged()
        {
            // Without an active tube there is no container to rewrite, so the list's new order is
            // ignored.
            if (CamModel.ActiveTube == null)
                return;

            // The list's full order after the drag becomes the new order of the model.
            var list = listView.AllContours().ToList();

            BatchCommand BatchCommand = new BatchCommand(TR.Translate("Order contours"));
            var ContourContainer = CamModel.ActiveTube.Contours;

            // The container's children are all removed and then added again in list order, both
            // inside one BatchCommand, so the new order comes from the add sequence.
            BatchCommand.AddCommand(RemoveCommand.Batch(ContourContainer, ContourContainer.Children));
            BatchCommand.AddCommand(AddCommand.Batch(ContourContainer, list, "Add items"));
            Execute(BatchCommand);
            // Reapplies the current selection so the list is rebuilt from the reordered model and
            // the same contours stay selected.
            SetSelected(contourSelection.Items().ToList());
        }

        private void ListView_SelectedChanged()
        {            
            View.BeginUpdate();            
            var newListofContours = listView.GetSelected().ToList();
            // The index box follows only a single selection, showing its one-based position: a
            // contour with IndexOfMe 4 shows "5". With several contours selected the box keeps its
            // text.
            if(newListofContours.Count == 1)
            {
                textboxIndex.Text = (newListofContours[0].IndexOfMe() + 1).ToString();
            }
            hoverShape.Item = null;
            contourSelection.SetRange(newListofContours);
            UpdateButtonState();
            View.EndUpdate();
        }
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            hoverShape.Item = View.LookupSelectedObject<ContourItem>();
        }
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            View.BeginUpdate();
            // A plain click replaces the selection. With Ctrl or Shift the clicked contour is
            // toggled into or out of the existing selection. A plain click on empty space clears
            // everything.
            if (!param.Ctrl && !param.Shift)
            {
                contourSelection.Clear();
            }

            var contour = View.LookupSelectedObject<ContourItem>();
            if (contour != null)
            {
                ToggleSelected(contour);
            }
            listView.UpdateSelection(contourSelection.Items());
            UpdateButtonState();
            hoverShape.Item = null;
            View.EndUpdate();
        }

        void ToggleSelected(ContourItem contour)
        {
            contourSelection.Toggle(contour);            
            listView.UpdateSelection(contourSelection.Items());
        }

        protected override void OnWindowSelect(GALRERIO.Cad.View.MouseListeners.WindowSelectEventArgs args)
        {
            // Window selection only ever adds to the existing selection and never clears it first.
            var newContours = View.LookupSelectedObjects<ContourItem>(args.StartPoint, args.EndPoint);
            View.BeginUpdate();
            if (newContours != null)
            {                
                AddSelected(newContours);
            }
            hoverShape.Item = null;
            UpdateButtonState();
            View.EndUpdate();
        }

        void AddSelected(IEnumerable<ContourItem> contours)
        {
            contourSelection.AddRange(contours);            
            listView.UpdateSelection(contourSelection.Items());
            UpdateButtonState();
        }

        void UpdateButtonState()
        {
            // All five action buttons share one rule: enabled only when at least one contour is
            // selected.
            buttonSetOrder.Enabled = contourSelection.Count > 0;
            buttonReverse.Enabled = contourSelection.Count > 0;
            buttonMoveUp.Enabled = contourSelection.Count > 0;
            buttonMoveDown.Enabled = contourSelection.Count > 0;
            buttonSetToIndex.Enabled = contourSelection.Count > 0;
            // Captions carry the selection count, for example three selected contours give "Move 3
            // items up".
            buttonMoveUp.Text = $"Move {contourSelection.Count} items up";
            buttonMoveDown.Text = $"Move {contourSelection.Count} items down";
            buttonSetOrder.Text = $"Order {contourSelection.Count} items";
            buttonReverse.Text = $"Reverse Order {contourSelection.Count} items";
            buttonSetToIndex.Text = $"Order {contourSelection.Count} items";
        }

        protected override void OnActiveTubeChanged()
        {
            // Switching tubes rebuilds the list from the model and drops the old selection along
            // with the hover highlight.
            listView.UpdateList(CamModel);
            contourSelection.Clear();
            hoverShape.Item = null;
            UpdateButtonState();
        }
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();            
            // On activation the tool switches to the CamItem view and clears both its own
            // selection and the model's contour selection.
            CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
            contourSelection.Clear();
            listView.UpdateList(CamModel);
            hoverShape.Item = null;
            CamModel.UnselectAllContours();
            UpdateButtonState();
        }

        private void DoOrder()
        {
            Order(false);
        }

        private void DoReverse()
        {
            var selected = contourSelection.Items().ToList();
            if (selected.Count == 0)
                return;
            Order(true);
        }

        private void SetToIndex()
        {
            // Text that is not a number does nothing. A value of 1 becomes index 0. A value of 0
            // becomes -1, which Order treats as the start as well.
            if (int.TryParse(textboxIndex.Text, out int index))
            {
                Order(false, index - 1);
            }
        }

        /// <summary>
        /// Gives the selected contours consecutive target indices starting at index, in the order
        /// contourSelection returns them, or reversed. For example, contours A, B, C with index 2
        /// become A→2, B→3, C→4; reversed with the default start they become C→0, B→1, A→2. Each
        /// move is a ChangeIndexCommand run inside one batch.
        /// </summary>
        private void Order(bool reverse, int index = -1)
        {
            var contours = contourSelection.Items().ToList();
            if (contours.Count == 0)
                return;

            if (reverse)
                contours.Reverse();

            // -1 is the default meaning "from the start of the list".
            if (index == -1)
                index = 0;

            View.BeginUpdate();
            BatchCommand batch = new BatchCommand("Order contours");
            foreach (var contour in contours)
            {
                batch.AddCommand(new ChangeIndexCommand(contour, index));
                index += 1;
            }
            Execute(batch);
            // Keeps the reordered contours selected and rebuilds the list in the new model order.
            SetSelected(contours);
            View.EndUpdate();
        }

        private void SelectAll()
        {
            if (CamModel.ActiveTube == null)
                return;

            View.BeginUpdate();
            // Selects every contour of the active tube and rebuilds the list with all of them
            // highlighted.
            var children = CamModel.ActiveTube.Contours.Children;
            contourSelection.SetRange(children);
            listView.UpdateAll(CamModel, contourSelection.Items());
            UpdateButtonState();
            View.EndUpdate();
        }
        
        protected override void OnCommandManagerUndoRedo()
        {
            base.OnCommandManagerUndoRedo();
            // Undo or redo may have changed the model order, so the list is rebuilt and the
            // selection reapplied.
            SetSelected(contourSelection.Items().ToList());
        }

        /// <summary>
        /// Replaces the selection, rebuilds the list from the model with that selection, and
        /// refreshes the buttons. Callers such as Order already sit inside their own
        /// BeginUpdate/EndUpdate pair, so this pair nests inside theirs.
        /// </summary>
        void SetSelected(IEnumerable<ContourItem> contours)
        {
            View.BeginUpdate();
            contourSelection.SetRange(contours);
            listView.UpdateAll(CamModel, contourSelection.Items());
            UpdateButtonState();
            View.EndUpdate();
        }

        private void MoveDown()
        {
            UpOrDown(false);
        }

        private void MoveUp()
        {
            UpOrDown(true);
        }

        private void UpOrDown(bool up)
        {
            var list = contourSelection.Items().ToList();
            if (list.Count == 0)
                return;

            // Moving up handles the lowest index first, and moving down handles the highest first.
            // For selected items at 2 and 3 moving up, the item at 2 is queued before the one at
            // 3; moving down, 3 is queued first.
            if(up)
                list.Sort((a,b) => a.IndexOfMe() - b.IndexOfMe());
            else
                list.Sort((a, b) => b.IndexOfMe() - a.IndexOfMe());

            BatchCommand batch = new BatchCommand("Order contours");
            foreach (var item in list)
            {
                batch.AddCommand(new MoveItemUpDown(item, up));
            }
            Execute(batch);
            SetSelected(list);

        }

    }
}
