/*
 * Shows the tubes of the attached tube CAM model as a details list, one row per tube, with its
 * name, how many times nestings use it, its length in the current display unit, and its desired
 * number. The Tubes property moves the collection's add, remove and change subscriptions from the
 * old collection to the new one and rebuilds the rows, and attaching to or detaching from the
 * model drives it. Each row keeps its tube in Tag, and UpdateListItem rewrites all four cells from
 * that tube. Cell edits become ChangePropertyCommand runs, menu and button actions pass the
 * selected tubes to TubeCamView, and selection is kept in step with SelectionMgr.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;

namespace SOLSAREL.CamView
{
    public partial class TubesPanel : TubaCamModelPanel
    {
        /// <summary>
        /// The collection whose events this panel listens to; assign it only through Tubes so the
        /// handlers move with it.
        /// </summary>
        TubeCamItems tubes;
        TubeImageList tubeImageList;
        /// <summary>
        /// Column indexes follow the designer's column order, and index 0 is the row's own text.
        /// ID_DESIRED_NUMBER is 3, the fourth column, "DesiredNumber".
        /// </summary>
        static int ID_NAME = 0;
        static int ID_NUMBER = 1;
        static int ID_LENGTH = 2;
        static int ID_DESIRED_NUMBER = 3;

        /// <summary>
        /// Built in code and appended after the designer's menu items.
        /// </summary>
        ToolStripMenuItem cloneToolStripMenuItem;

        public TubesPanel() : base()
        {
            tubeImageList = new TubeImageList(new Size(60, 60));
            InitializeComponent();
            showDebugShapesToolStripMenuItem.Visible = false;
            cloneToolStripMenuItem = new ToolStripMenuItem("Clone tube");
            cloneToolStripMenuItem.Click += CloneToolStripMenuItem_Click;
            contextMenuStrip1.Items.Add(cloneToolStripMenuItem);
            // Overrides the designer's false, so a double click opens the editor of the clicked
            // cell; only the name and desired-number columns get one.
            listViewItems.DoubleClickActivation = true;
            listViewItems.SetEditor(ID_DESIRED_NUMBER, new TextBox());
            listViewItems.SetEditor(ID_NAME, new TextBox());

            listViewItems.SubItemEndEditing += ListViewItems_SubItemEndEditing;
            listViewItems.ItemDrag += ListViewItems_ItemDrag;

            toolStripButtonDelete.Text = GALRERIO.Cad.Translator.TR.Translate("Delete active tube");
            toolStripButtonDelete.ToolTipText = GALRERIO.Cad.Translator.TR.Translate("Delete active tube");
            // The unit name is written into the header only here; OnUnitSystemChanged refreshes
            // the cell values but not this header text.
            columnHeaderLength.Text = string.Format("Length {0}", GlobalUnitSystem.LengthName());
            listViewItems.SmallImageList = tubeImageList.ImageList;
            listViewItems.LargeImageList = tubeImageList.ImageList;
        }

        /// <summary>
        /// Updates every row so the length cells use the new unit.
        /// </summary>
        protected override void OnUnitSystemChanged()
        {
            UpdateListItems();
        }

        /// <summary>
        /// Empty text cancels the edit in any column. A changed desired number refreshes the row at
        /// once so its colour is recomputed, and a rename activates the tube again.
        /// </summary>
        private void ListViewItems_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            TubeCamItem tube = e.Item.Tag as TubeCamItem;
            var str = e.DisplayText;
            if (string.IsNullOrEmpty(str))
            {
                e.Cancel = true;
                return;
            }
            else if (e.SubItem == ID_DESIRED_NUMBER)
            {
                int desiredNumber;
                // Text that does not parse as an integer cancels the edit, so the cell reverts
                // and the tube keeps its previous desired number.
                if (int.TryParse(str, out desiredNumber))
                {
                    ExecuteCommand(new ChangePropertyCommand(tube, "DesiredNumber", desiredNumber));
                    UpdateListItem(tube);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else if (e.SubItem == ID_NAME)
            {
                ExecuteCommand(new ChangePropertyCommand(tube, "Name", str));
                TubeCamModel.Activate(tube);
            }
            
        }

        /// <summary>
        /// The whole list of selected tubes is the drag data, offered as a copy; nothing is dragged
        /// when no row is selected.
        /// </summary>
        private void ListViewItems_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var selected = listViewItems.GetSelected<TubeCamItem>();
            if(selected.Count > 0)
            {
                DoDragDrop(selected, DragDropEffects.Copy);
            }
        }



        public TubeCamItems Tubes
        {
            get
            {
                return tubes;
            }
            set
            {
                // Assigning the same instance again does nothing, which avoids subscribing the
                // handlers twice.
                if (value != tubes)
                {
                    // Unsubscribing first stops the old collection from editing this list after it
                    // is replaced.
                    if (tubes != null)
                    {
                        tubes.ChildAdded -= Tubes_ItemAdded;
                        tubes.ChildRemoved -= Tubes_ItemRemoved;
                        tubes.ChildChanged -= Tubes_ItemChanged;
                    }

                    tubes = value;
                    ClearList();

                    // Setting null leaves an empty list, with the button state refreshed by
                    // ClearList.
                    if (tubes != null)
                    {
                        tubes.ChildAdded += Tubes_ItemAdded;
                        tubes.ChildRemoved += Tubes_ItemRemoved;
                        tubes.ChildChanged += Tubes_ItemChanged;

                        FillListView();

                        UpdateButtonState();
                    }
                }

            }
        }

        private void UpdateButtonState()
        {
            // Depends on the model's active tube, not on the list selection, although a click
            // deletes the selected rows.
            toolStripButtonDelete.Enabled = TubeCamModel!= null && TubeCamModel.ActiveTube != null;
        }

        private void FillListView()
        {
            foreach (TubeCamItem tube in Tubes.Children)
            {
                AddListItem(tube);
            }
        }

        private void ClearList()
        {
            listViewItems.Items.Clear();
            UpdateButtonState();
        }

        private void Tubes_ItemChanged(ItemEventArgs obj)
        {
            TubeCamItem tube = obj.Subject as TubeCamItem;
            if (tube != null)
            {
                UpdateListItem(tube);
            }
        }

        /// <summary>
        /// Rows are found by their tube in Tag, so a tube without a row is ignored. If 3 tubes are
        /// in use and 3 are desired, the row turns green; 2 against 3 turns it red. Every call sets
        /// the name column back to 180 wide.
        /// </summary>
        private void UpdateListItem(TubeCamItem tube)
        {
            ListViewItem item = listViewItems.LookupItemByTag(tube);
            if (item != null)
            {
                item.SubItems[ID_NAME].Text = tube.Name;
                int nbrUsed = TubeCamModel.GetNumberOfUses(tube);   // calculation intensive
                item.SubItems[ID_NUMBER].Text = nbrUsed.ToString();
                item.SubItems[ID_LENGTH].Text = SOLSAREL.Units.GlobalUnitSystem.ToDisplayLengthString(tube.Length, 1);
                int desiredNumber = tube.DesiredNumber;
                item.SubItems[ID_DESIRED_NUMBER].Text = desiredNumber.ToString();

                Color color = (nbrUsed == desiredNumber) ? Color.Green : Color.Red;
                item.ForeColor = color;
                item.ImageIndex = tubeImageList.GetImageIndex(tube);
                columnHeaderTubes.Width = 180;
            }
        }

        private void Tubes_ItemRemoved(TubeCamItem obj)
        {
            ListViewItem viewItem = listViewItems.LookupItemByTag(obj);
            if (viewItem != null)
            {
                viewItem.Remove();
                UpdateButtonState();
            }
        }

        private void Tubes_ItemAdded(TubeCamItem obj)
        {
            AddListItem(obj);
            UpdateButtonState();
        }
        private void AddListItem(TubeCamItem tube)
        {

            // The three empty sub-items give the row indexes 0 to 3 for UpdateListItem to write.
            // The row must be in the list before that call, because it is looked up by Tag.
            var item = new ListViewItem(tube.Name);
            item.Tag = tube;
            item.ImageIndex = 0;
            item.SubItems.Add("");
            item.SubItems.Add("");
            item.SubItems.Add("");
            listViewItems.Items.Add(item);
            item.ImageIndex = tubeImageList.GetImageIndex(tube);
            UpdateListItem(tube);
        }

        /// <summary>
        /// Setting Tubes to null unsubscribes from the collection and empties the list.
        /// </summary>
        protected override void DetachFromModel()
        {
            base.DetachFromModel();
            Tubes = null;
        }
        protected override void AttachToToModel()
        {
            base.AttachToToModel();

            if (TubeCamModel != null)
            {
                // Assigning the model's collection subscribes to it and fills the rows.
                Tubes = TubeCamModel.Tubes;
            }
        }

        protected override void Model_DescendentChanged(ItemEventArgs e)
        {
            base.Model_DescendentChanged(e);

            // A change in a nesting reference or nest tube can alter the use count of any tube, so
            // every row is refreshed, not just one.
            if (e.Subject is TubeCamItemNestRef ||
               e.Subject is TubeCamNestTube)
            {
                // tube/Nesting usage has changed, update all tubes
                UpdateListItems();
            }
        }

        /// <summary>
        ///  Update all items in the list
        /// </summary>
        private void UpdateListItems()
        {
            foreach (ListViewItem item in listViewItems.Items)
            {
                UpdateListItem(item.Tag as TubeCamItem);
            }
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            TubeCamView.DeleteTubes(GetSelectedTubes());
        }

        private void listViewTubes_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Only selecting changes the active tube, not deselecting; with several rows selected,
            // the last one selected wins.
            if (e.IsSelected)
            {
                TubeCamModel.ActiveTube = e.Item.Tag as TubeCamItem;
            }

        }

        protected override void SelectionMgr_SelectionChanged()
        {
            base.SelectionMgr_SelectionChanged();

            // The list selection is replaced only when the global selection holds tubes; otherwise
            // the list keeps its own.
            var selTubes = SelectionMgr.ItemsOfType<TubeCamItem>().ToList();
            if (selTubes.Count > 0)
            {
                listViewItems.UnselectAll();
                listViewItems.SelectByTags(selTubes);
            }
        }

        JD2ViewManager GetViewManager()
        {
            return TubeCamView.ViewMgr;
        }

        JD2Project GetActiveProject()
        {
            return TubeCamView.Project;
        }
        TubeCamItem ActiveItem { get => TubeCamModel.ActiveTube; }

        /// <summary>
        /// A click on a row switches to the CamItem view and activates that tube. Afterwards the
        /// list selection is copied to SelectionMgr, even when the click hit no row.
        /// </summary>
        private void listViewTubes_MouseClick(object sender, MouseEventArgs e)
        {
            var tube = ((ListView)sender).HitTest(e.Location).Item;
            if (tube != null)
            {
                var item = tube.Tag as TubeCamItem;
                if (item != null)
                {
                    TubeCamView.ShowView(CamModelViewBase.ViewType.CamItem);
                    TubeCamModel.Activate(item);
                }
            }
            SelectionMgr.SetSelected(GetSelectedTubes());
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        private void DeleteSelected()
        {
            TubeCamView.DeleteTubes(GetSelectedTubes());
        }

        private void showDebugShapesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item is hidden in the constructor, but the handler still works and shows the
            // active tube's shape.
            if (TubeCamModel.ActiveTube == null)
            {
                return;
            }
            GALRERIO.Cad.CCUtils.DebugShapes ds = new GALRERIO.Cad.CCUtils.DebugShapes("Test");
            ds.AddShape("Model.ActiveTube.Shape", TubeCamModel.ActiveTube.Shape);
            GALRERIO.Cad.CCUtils.DebugShapeView.ShowDebugShapes(ds);
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            TubeCamView.PrintActiveItem();
        }

        private List<TubeCamItem> GetSelectedTubes()
        {
            return listViewItems.GetSelected<TubeCamItem>();
        }

        private void removeFromNestingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TubeCamView.RemoveFromNesting(GetSelectedTubes());
        }

        private void editDesiredNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the desired-number editor on the first selected row only.
            if (listViewItems.SelectedItems.Count > 0)
            {
                var item = listViewItems.SelectedItems[0];
                listViewItems.StartEditing(item, ID_DESIRED_NUMBER);
            }
        }

        private void CloneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (TubeCamModel.ActiveTube == null)
            {
                return;
            }
            // The copy gets new ids, and its name is "clone_" followed by the original's ToString
            // text. It is added through AddCommand and then made the active tube.
            var clone = TubeCamModel.ActiveTube.DeepCloneNewIds<TubeCamItem>();

            clone.Name = "clone_" + TubeCamModel.ActiveTube?.ToString();
            AddCommand cmd = new AddCommand(TubeCamModel.Tubes, clone, "Clone tube");
            ExecuteCommand(cmd);
            TubeCamModel.ActiveTube = clone;
        }

        private void exportToStepFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (TubeCamModel.ActiveTube == null)
            {
                return;
            }
            string fileName = StepFileOpenFileDlg.SaveStepFileNameDlg();
            // A null file name means nothing is written and no message is shown.
            if (fileName != null)
            {
                GALRERIO.Cad.CCUtils.OCSerialize.ShapeToStepFile(TubeCamModel.ActiveTube.Shape, fileName);
                MessageBox.Show("Step file saved");
            }
        }

    }
}
