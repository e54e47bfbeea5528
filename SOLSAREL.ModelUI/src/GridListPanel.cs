/*
 * Panel that lets the user store named grid settings of a View3D, switch between them and remove
 * them, all through one combo box. The combo box mirrors the FEGridDataList assigned to
 * GridDataList. Adding and removing go to that list, and its ChildAdded and ChildRemoved events
 * update the combo box items. Choosing an entry, by hand or through an "ActiveGrid" change event,
 * writes a clone of that entry's grid description into the view. Both button handlers go through
 * GridDataList, so the list is expected to be assigned before they are used.
 */
using System;
using System.Windows.Forms;
using GALRERIO.Cad.View;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.ModelUI
{
    public class GridListPanel : UserControl
    {

        private ComboBox comboBox;
        private Button buttonAddGrid;
        private Button buttonRemoveSelected;

        private FEGridDataList gridDataList;
        private View3D view;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Used by the designer; this constructor leaves view null and builds none of the combo box
        /// or buttons, which only the second constructor adds.
        /// </summary>
        public GridListPanel()
        {

            InitializeComponent();
        }

        public GridListPanel(ImageList images, View3D view) : this()
        {
            this.view = view;
            BuildUI(images);
        }

        private void BuildUI(ImageList images)
        {
            var vb = new UiVBuilder(this, images);

            comboBox = vb.AddControl(new ComboBox(), 18);
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.SelectedIndexChanged += combobox_SelectedIndexChanged;
            comboBox.ContextMenu = new ContextMenu();
            comboBox.ContextMenu.MenuItems.Add("Change name").Click += (s, e) => { ChangeName(); };

            vb.SetToolTip(comboBox, "Right click to change the name");

            buttonAddGrid = vb.AddButton("Add current grid", AddCurrentGrid, ImageIndices.Apply);
            vb.SetToolTip(buttonAddGrid, "Store the current grid settings");

            buttonAddGrid.FlatStyle = FlatStyle.Standard;

            buttonRemoveSelected = vb.AddButton("Remove selected", RemoveSelected, ImageIndices.Remove);
            vb.SetToolTip(buttonRemoveSelected, "Remove selected grid settings");
            buttonRemoveSelected.FlatStyle = FlatStyle.Standard;
        }
        private void ChangeName()
        {
            if (!(comboBox.SelectedItem is FEGridData gd)) return;
            // A null answer from the input box is skipped, so the name stays unchanged when the
            // user cancels.
            if (InputBox.GetString("Grid Name", gd.Name) is string res)
            {
                gd.Name = res;
                // Removing the item and inserting it again at the same index makes the combo box
                // draw it with the new name. Selecting it again keeps the user's choice.
                var index = comboBox.Items.IndexOf(comboBox.SelectedItem);
                comboBox.Items.RemoveAt(index);
                comboBox.Items.Insert(index, gd);
                comboBox.SelectedItem = gd;
            }
        }
    
        private void ListViewItems_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            var liGridData = e.Item.Tag as FEGridData;
            string displayText = e.DisplayText;
            // An empty entry cancels the edit, so a grid never gets an empty name; only sub item 0
            // changes the name.
            if (string.IsNullOrEmpty(displayText))
            {
                e.Cancel = true;
                return;
            }

            if (e.SubItem == 0)
            {
                liGridData.Name = displayText;
            }
        }

        #region aktive Grid
        private void combobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox.SelectedItem is FEGridData gd)
            {
                // Selection is also set from code in AddCurrentGrid, ChangeName and
                // GridDataList_Changed, so each of those paths updates the view through this
                // handler as well.
                view.GridDescription = gd.GridDescription.Clone();
            }
        }

        #endregion

        #region Grid remove

        private void RemoveSelected()
        {
            comboBox.BeginUpdate();
            if (comboBox.SelectedItem is FEGridData omodelSnapItem)
            {
                // The combo box item is not removed here; the list's ChildRemoved event reaches
                // RemoveListItem, which removes it.
                GridDataList.RemoveChild(omodelSnapItem);
            }

            comboBox.EndUpdate();
        }

        #endregion

        #region Grid hinzufügen

        private void AddCurrentGrid()
        {
            // The default name counts the stored grids, so with two grids stored the box offers
            // "Grid3". A null answer means the user cancelled.
            var name = SOLSAREL.UI.Utils.InputBox.GetString("Grid Name", "Grid" + (GridDataList.Count+1));

            if (name == null)
                return;
            FEGridData gd = new FEGridData(view.GridDescription.Clone())
            {
                Name = name,
            };

            // The combo box gets the new item only through the ChildAdded handler, so selecting it
            // below relies on AddChild having raised that event.
            GridDataList.AddChild(gd);

            comboBox.SelectedItem = gd;
        }

        #endregion

        #region GridDataList ListView
        public FEGridDataList GridDataList
        {
            get => gridDataList;
            set
            {
                // Assigning the same list again does nothing. Otherwise the old list's handlers
                // are removed so it no longer updates this panel, and the combo box is refilled
                // from the new list's children. A null value leaves the combo box empty.
                if(value != gridDataList)
                {
                    if(gridDataList != null)
                    {
                        gridDataList.Changed -= GridDataList_Changed;
                        gridDataList.ChildRemoved -= RemoveListItem;
                        gridDataList.ChildAdded -= AddListItem;
                        gridDataList = null;
                    }
                    comboBox.Items.Clear();
                    gridDataList = value;
                    if(gridDataList != null)
                    {
                        gridDataList.Changed += GridDataList_Changed;
                        gridDataList.ChildRemoved += RemoveListItem;
                        gridDataList.ChildAdded += AddListItem;
                        foreach(var child in gridDataList.Children)
                        {
                            AddListItem(child);
                        }
                    }
                }
            }
        }

        private void AddListItem(FEGridData griddateItem)
        {
            comboBox.Items.Add(griddateItem);
        }

        private void RemoveListItem(FEGridData obj)
        {
            comboBox.Items.Remove(obj);
        }

        private void GridDataList_Changed(SOLSAREL.AppFrameWork.ItemEventArgs obj)
        {
            // Setting the selection also runs combobox_SelectedIndexChanged, so the view follows
            // the active grid.
            if (obj.EventType == "ActiveGrid")
            {
                comboBox.SelectedItem = obj.Subject;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GridListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GridListPanel";
            this.Size = new System.Drawing.Size(265, 284);
            this.ResumeLayout(false);

        }
    }
    /// <summary>
    /// Indices into the ImageList given to the constructor, used as images for the add and remove
    /// buttons.
    /// </summary>
    static class ImageIndices
    {
        internal static readonly int Apply = 50;
        internal static readonly int Remove = 41;
        internal static readonly int ItemImage = 1;
    }
}
