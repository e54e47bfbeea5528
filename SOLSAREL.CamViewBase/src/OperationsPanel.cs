/*
 * Keeps a checkbox list view in step with the model's Operations collection, one row per
 * Operation, with each row's Tag holding that Operation. Attaching to a model assigns the
 * Operations property, which unhooks the old collection, clears the rows, hooks child added,
 * removed and changed events plus the collection's own Changed event, then rebuilds the rows. User
 * actions flow back into the model: a click activates the operation's layer and the operation,
 * double click or Edit opens the operation dialog, renaming and deleting run commands through
 * ExecuteCommand, dragging reorders the collection, and ticking a box sets Enabled. Rows are found
 * again by Tag, so each Tag must stay the Operation it was built from.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    public partial class OperationsPanel : ModelPanel
    {
        /// <summary>
        /// Backing field for the Operations property; null while no collection is attached.
        /// </summary>
        Operations operations;

        #region Win Form stuff
        public OperationsPanel()
        {
            this.InitializeComponent();
            // Uses the first image of the list's image list, the same index every row uses.
            this.columnHeaderOperations.ImageIndex = 0;
        }
        #endregion

        #region Model Stuff
        Operations Operations
        {
            get => operations;
            set
            {
                // Assigning the same instance again does nothing, so handlers are never subscribed
                // twice.
                if (value != operations)
                {
                    if (operations != null)
                    {
                        // The old collection is unhooked first so its events no longer touch these
                        // rows.
                        this.operations.ChildAdded -= this.Operations_ItemAdded;
                        this.operations.ChildRemoved -= this.Operations_ItemRemoved;
                        this.operations.ChildChanged -= this.Operations_ItemChanged;
                        this.operations.Changed -= this.Operations_Changed;
                    }

                    operations = value;
                    // Runs even when the new value is null, so detaching leaves an empty list.
                    this.ClearList();
                    if (operations != null)
                    {
                        this.operations.ChildAdded += this.Operations_ItemAdded;
                        this.operations.ChildRemoved += this.Operations_ItemRemoved;
                        this.operations.ChildChanged += this.Operations_ItemChanged;
                        this.operations.Changed += this.Operations_Changed;

                        this.FillListView();
                    }
                }
            }
        }

        private void Operations_Changed(ItemEventArgs obj)
        {
            // Only an "OrderChanged" event rebuilds the rows; since rows are appended in Children
            // order, the rebuild is what makes a reorder visible.
            if (obj.EventType == "OrderChanged")
            {
                this.FillListView();
            }
        }

        private void Operations_ItemChanged(ItemEventArgs obj)
        {
            var op = obj.Subject as Operation;
            // Only a "Name" change updates the row; other child changes, such as Enabled, leave
            // the row untouched.
            if (obj.EventType == "Name")
            {
                this.listViewItems.LookupItemByTag(op).Text = op.Name;
            }
        }

        protected override void DetachFromModel()
        {
            base.DetachFromModel();

            // Clearing the property unhooks every collection handler and empties the list.
            this.Operations = null;
        }

        protected override void AttachToToModel()
        {
            base.AttachToToModel();
            // With no model, the property is left as it was rather than set to null.
            if (this.Model != null)
            {
                this.Operations = this.Model.Operations;
            }
        }

        private void ClearList()
        {
            this.listViewItems.Items.Clear();
        }

        private void FillListView()
        {
            // Reads Operations without a null check, so callers must have attached a collection
            // first, as the property setter does.
            this.listViewItems.Items.Clear();

            foreach (var op in Operations.Children)
            {
                this.AddListItem(op);
            }
        }

        private void Operations_ItemRemoved(Operation o)
        {
            var item = this.listViewItems.LookupItemByTag(o);
            // Rows leave the list here, in response to the collection's ChildRemoved event, not in
            // the delete handlers.
            item.Remove();
        }

        private void Operations_ItemAdded(Operation obj)
        {
            AddListItem(obj);
        }

        private void AddListItem(Operation obj)
        {
            var item = new ListViewItem(obj.Name);
            item.Tag = obj;
            item.ImageIndex = 0;
            item.Checked = obj.Enabled;
            this.listViewItems.Items.Add(item);
        }
        #endregion

        private void toolStripButtonAddOperation_Click(object sender, EventArgs e)
        {
            this.AddOperation();
        }

        /// <summary>
        /// adds operation via dialog
        /// </summary>
        private void AddOperation()
        {
            this.ModelView.ShowAddOperationDlg();
        }

        Solsarel.Tech.Plasma.PlasmaTechRepository GetPlasmaTechRepo()
        {
            return this.ModelView.GetPlasmaTechRepo();
        }

        private void listViewOperations_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // HitTest gives a null item over empty space; EditItem ignores null.
            var item = ((ListView)sender).HitTest(e.Location).Item;

            this.EditItem(item);
        }

        /// <summary>
        /// Edits the given item
        /// </summary>
        private void EditItem(ListViewItem item)
        {
            if (item != null)
            {
                var techRepo = this.GetPlasmaTechRepo();
                var op = item.Tag as Operation;
                // A null result leaves the row and model unchanged; otherwise the row takes the
                // returned operation's name, then it is activated, contours are updated, G-code is
                // invalidated and nest visuals are redrawn, in that order.
                var newOp = FormOperation.ShowDlg(ModelView, techRepo, op);
                if (newOp != null)
                {
                    item.Text = newOp.Name;
                    this.Model.Activate(newOp);

                    this.Model.UpdateContours();
                    this.Model.InvalidateGCode();

                    this.ModelView.RefreshNestVisuals();
                }
            }
        }

        private void listViewOperations_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                var op = e.Item.Tag as Operation;
                var layer = this.Model.Layers.GetFirstById(op.LayerID);
            }
        }

        private void listViewOperations_MouseClick(object sender, MouseEventArgs e)
        {
            var item = ((ListView)sender).HitTest(e.Location).Item;
            if (item != null)
            {
                var op = item.Tag as Operation;
                if (op != null)
                {
                    // The operation's layer is activated before the operation itself.
                    var layer = this.Model.Layers.GetFirstById(op.LayerID);

                    this.Model.Activate(layer);
                    this.Model.Activate(op);

                    SelectionMgr.SingleSelected = op;
                }

            }

        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            this.DeleteSelected();
        }

        /// <summary>
        /// Deletes the selected operation
        /// </summary>
        private void DeleteSelected()
        {
            // Takes the first selected row's Operation, or null when nothing is selected.
            var op = this.listViewItems.GetFirstSelectedOrNull<Operation>();

            if (op != null)
            {
                // The row itself is removed later by Operations_ItemRemoved when the collection
                // raises ChildRemoved.
                var rem = new RemoveCommand(Operations, op);
                this.ExecuteCommand(rem);
                this.ModelView.RefreshNestVisuals();
            }

        }

        private void lvOperations_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // A null or empty label cancels the edit so the row keeps its old text and no command
            // runs.
            if (!string.IsNullOrEmpty(e.Label))
            {
                var op = ((ListView)sender).Items[e.Item].Tag as Operation;
                var cmd = new ChangeNameCmd(op, e.Label);
                this.ExecuteCommand(cmd);
                this.Model.Activate(op);
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void changeNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = this.listViewItems.GetSelectedItemOrNull();
            // BeginEdit depends on LabelEdit, which the designer turns on; the new name is then
            // handled by lvOperations_AfterLabelEdit.
            item?.BeginEdit();
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = this.listViewItems.GetSelectedItemOrNull();
            this.EditItem(item);
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DeleteSelected();
        }

        private void lvOperations_DragEnter(object sender, DragEventArgs e)
        {
            // Any drag is accepted as a move here; the drop handler rejects items that are not
            // rows of this list.
            e.Effect = DragDropEffects.Move;
        }

        private void lvOperations_DragDrop(object sender, DragEventArgs e)
        {
            var item = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;

            // Drops of foreign data or rows from another list are ignored.
            if (item != null && this.listViewItems.Items.Contains(item))
            {
                // Retrieve the client coordinates of the drop location.
                Point targetPoint = this.listViewItems.PointToClient(new Point(e.X, e.Y));

                // Retrieve the item at the drop location.
                ListViewHitTestInfo info = this.listViewItems.HitTest(targetPoint);

                if (info.Item != null)
                {
                    // Dropping a row on itself or on empty space changes nothing.
                    if (info.Item != item)
                    {
                        // move the item.
                        var op = item.Tag as Operation;
                        var opTarget = info.Item.Tag as Operation;

                        // The dragged operation is moved to the target's current index; dragging
                        // the first of three rows onto the third passes index 2. The rows refresh
                        // only through the resulting "OrderChanged" event.
                        int newIndex = this.operations.IndexOf(opTarget);
                        this.operations.ChangeOrder(op, newIndex);
                        e.Effect = DragDropEffects.Move;
                    }
                }
            }


        }

        /// <summary>
        /// item drag
        /// </summary>
        private void lvOperations_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Starts a move drag with the ListViewItem as the data, which lvOperations_DragDrop
            // reads back by that type.
            if (e.Item != null)
            {
                ((ListView)sender).DoDragDrop(e.Item, DragDropEffects.Move);
            }

        }

        private void listViewItems_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            var op = e.Item.Tag as Operation;
            // Rows whose Tag is not an Operation are skipped.
            if (op != null)
            {
                // Writes Enabled directly on the operation, without a command through
                // ExecuteCommand.
                op.Enabled = e.Item.Checked;
            }

        }
    }
}
