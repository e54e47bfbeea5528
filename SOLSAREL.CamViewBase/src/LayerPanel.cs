/*
 * Shows the model's layers as a checkable, renamable, drag-reorderable list and keeps that list in
 * sync with the layer collection through its events. When the base class attaches a model, the
 * Layers property hooks the collection's add, remove, change and reorder events and builds one row
 * per layer; each row's Tag holds its Layer, which every lookup depends on. User edits go the
 * other way: checking sets visibility, renaming runs a ChangeNameCmd, and dragging calls
 * ChangeOrder. Adding and deleting change the collection itself, so rows appear or vanish only
 * through the subscribed handlers.
 */
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    public partial class LayerPanel : ModelPanel
    {
        private Layers layers;
        public LayerPanel()
        {
            // The menu texts are replaced after InitializeComponent, so the translated text wins
            // over the designer's text.
            this.InitializeComponent();
            this.columnHeaderLayer.ImageIndex = 0;
            this.renameToolStripMenuItem.Text = TR.Translate("Rename");
            this.deleteToolStripMenuItem.Text = TR.Translate("Delete");
        }
        protected override void DetachFromModel()
        {
            if (Model != null)
            {
                Model.Changed -= Model_Changed;
            }

            // Setting Layers to null unhooks the collection events and empties the list before the
            // base class drops its own subscription.
            Layers = null;

            base.DetachFromModel();
        }
        protected override void AttachToToModel()
        {
            // The base class subscribes first, then this panel hooks Changed and loads the layers
            // of the new model.
            base.AttachToToModel();

            if (Model != null)
            {
                Model.Changed += Model_Changed;
                Layers = Model.Layers;
            }
        }

        private void Model_Changed(ItemEventArgs obj)
        {
            // When an operation is activated, the row of the layer whose id matches the
            // operation's LayerID is selected; nothing happens if no layer or row matches.
            if (obj.EventType == "Activate")
            {
                if (obj.Subject is Operation newOp)
                {
                    Layer lay = this.Layers.GetFirstById(newOp.LayerID);
                    if (lay != null)
                    {
                        var item = this.listViewItems.LookupItemByTag(lay);
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
        }
        private SOLSAREL.Models.Layers Layers
        {
            get
            {
                return layers;
            }
            set
            {
                // Assigning the same collection again is skipped, so handlers are never subscribed
                // twice.
                if (layers != value)
                {
                    if (layers != null)
                    {
                        layers.ChildAdded -= Layers_ItemAdded;
                        layers.ChildRemoved -= Layers_ItemRemoved;
                        layers.ChildChanged -= Layers_ItemChanged;
                        layers.Changed -= Layers_Changed;
                    }

                    layers = value;

                    // The list is cleared even when the new value is null, so a detached panel
                    // shows no rows.
                    listViewItems.Items.Clear();

                    if (layers != null)
                    {
                        layers.ChildAdded += Layers_ItemAdded;
                        layers.ChildRemoved += Layers_ItemRemoved;
                        layers.ChildChanged += Layers_ItemChanged;
                        layers.Changed += Layers_Changed;

                        AddLayerItems();
                    }
                }
            }
        }

        private void Layers_Changed(ItemEventArgs obj)
        {
            // Only a reorder rebuilds the whole list; additions and removals are handled row by
            // row.
            if (obj.EventType == "OrderChanged")
            {
                this.AddLayerItems();
            }
        }

        private void Layers_ItemChanged(ItemEventArgs obj)
        {
            Layer l = obj.Subject as Layer;
            var item = this.listViewItems.LookupItemByTag(l);
            // The row is found through its Tag, so the layer's visibility and name are copied back
            // onto it.
            item.Checked = l.Visible;
            item.Text = l.Name;
            UpdateButtonState();
        }

        private void Layers_ItemRemoved(Layer obj)
        {
            this.RemoveLayer(obj);
        }

        private void Layers_ItemAdded(Layer obj)
        {
            this.AddLayer(obj);
        }

        private void AddLayerItems()
        {
            // Clearing first means the rows always follow the current order of Layers.Children,
            // such as after a drag reorder.
            this.listViewItems.Items.Clear();
            foreach (Layer l in Layers.Children)
            {
                this.AddLayer(l);
            }
        }
        private void RemoveLayer(Layer obj)
        {
            ListViewItem item = this.listViewItems.LookupItemByTag(obj);
            if (item != null)
            {
                item.Remove();
                UpdateButtonState();
            }
        }

        private void AddLayer(Layer l)
        {
            ListViewItem item = new ListViewItem(l.Name);
            // The Tag is the only link from a row back to its Layer; LookupItemByTag and every
            // event handler read it.
            item.Tag = l;
            item.Checked = l.Visible;
            item.ImageIndex = 0;
            this.listViewItems.Items.Add(item);

            UpdateButtonState();
        }
        private void listViewLayers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            Layer l = e.Item.Tag as Layer;
            // Checking or unchecking a row sets the layer's Visible flag and makes that layer the
            // active item of the model.
            l.Visible = e.Item.Checked;
            Model.Activate(l);
        }

        private void listViewLayers_MouseClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = this.listViewItems.HitTest(e.Location).Item;
            if (item != null)
            {
                Layer l = item.Tag as Layer;
                Model.Activate(l);
                // Clicking a row both activates its layer and makes it the single selection shared
                // through SelectionMgr.
                this.SelectionMgr.SingleSelected = l;
            }
        }

        private void listViewLayers_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void listViewLayers_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {

        }

        private void listViewLayers_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // A null or empty label cancels the edit, so a layer is never renamed to an empty
            // name.
            if (!string.IsNullOrEmpty(e.Label))
            {
                Layer l = this.listViewItems.Items[e.Item].Tag as Layer;
                // The rename runs as a command through the ModelView instead of setting the name
                // directly.
                ChangeNameCmd cmd = new ChangeNameCmd(l, e.Label);
                this.ExecuteCommand(cmd);
                this.Model.Activate(l);
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            Layer l = new Layer();
            // The name counts from the current size: with 3 layers the new one is named "Layer 4".
            l.Name = $"Layer {Layers.Count + 1}";
            // No row is added here; the list relies on the ChildAdded handler to show the new
            // layer.
            Layers.AddChild(l);
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        private void DeleteSelected()
        {
            Layer selectedLayer = this.listViewItems.GetFirstSelectedOrNull<Layer>();
            if (selectedLayer != null)
            {
                // Deletion goes through the ModelView; the row is removed by the ChildRemoved
                // handler.
                this.ModelView.DeleteLayer(selectedLayer);
            }
        }

        private void UpdateButtonState()
        {
            // Delete and rename are enabled only while at least one layer exists.
            this.toolStripButtonDelete.Enabled = this.Layers.Count > 0;
            this.renameToolStripMenuItem.Enabled = this.Layers.Count > 0;
            this.deleteToolStripMenuItem.Enabled = this.Layers.Count > 0;
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = this.listViewItems.GetSelectedItemOrNull();
            if (item != null)
            {
                item.BeginEdit();
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        private void listViewLayers_DragDrop(object sender, DragEventArgs e)
        {
            // ItemDrag passes the ListViewItem itself as the drag data, so only rows from this
            // list are accepted.
            ListViewItem draggedItem = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
            if (draggedItem != null)
            {
                // Check if the dragged item exists in the ListView
                if (this.listViewItems.Items.Contains(draggedItem))
                {
                    // Convert the screen coordinates to client coordinates
                    Point clientPoint = this.listViewItems.PointToClient(new Point(e.X, e.Y));

                    // Find out where to drop
                    ListViewHitTestInfo hitTestInfo = this.listViewItems.HitTest(clientPoint);

                    // Check if the drop position is valid and not the same as the current position of the dragged item
                    if (hitTestInfo.Item != null && hitTestInfo.Item != draggedItem)
                    {
                        // Save the data of the items
                        Layer draggedLayer = draggedItem.Tag as Layer;
                        Layer hitTestLayer = hitTestInfo.Item.Tag as Layer;

                        // Insert at the drop position
                        int index = Layers.IndexOf(hitTestLayer);
                        // The dragged layer takes the target's index: dropping the first layer on
                        // the row at index 2 calls ChangeOrder with 2.
                        Layers.ChangeOrder(draggedLayer, index);

                        e.Effect = DragDropEffects.Move;
                    }
                }
            }
        }

        private void listViewLayers_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over the list is offered as a move; DragDrop decides whether anything
            // changes.
            e.Effect = DragDropEffects.Move;
        }

        private void listViewLayers_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item != null)
            {
                // Starting the drag with the row itself lets DragDrop read it back by type.
                this.listViewItems.DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }
    }
}
