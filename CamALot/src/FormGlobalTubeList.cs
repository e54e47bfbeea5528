/*
 * Keeps a list view of the project's tubes in step with the project tree. OnProjectChanged
 * rebuilds the list, and the add, remove and change hooks update it one node at a time. Nodes that
 * share an ID are gathered into one row that shows their count, and the row's icon shows whether
 * their modification stamps agree. Selecting a row activates the view of a model that contains one
 * of its nodes.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VelviZa
{
    public partial class FormGlobalTubeList : AppPanelBase
    {
        /// <summary>
        /// Row state for one node ID: the list view row and every tube node seen with that ID.
        /// </summary>
        class ListItemTag
        {
            public ListViewItem ListViewItem;
            public List<JD2Node> Items = new List<JD2Node>();
        }

        private System.ComponentModel.IContainer components;
        private ListView listViewTubes;
        private ColumnHeader columnHeader1;
        private ImageList imageList1;

        /// <summary>
        /// Maps a node ID to its row, so a second node with the same ID joins the existing row
        /// instead of adding another.
        /// </summary>
        Dictionary<string, ListItemTag> listItems = new Dictionary<string, ListItemTag>();
        /// <summary>
        /// Profile-to-group cache; it must be cleared whenever listViewTubes.Groups is cleared, or
        /// it would hand out groups no longer in the view.
        /// </summary>
        ListViewGroupProfiles groups = new ListViewGroupProfiles();

        public FormGlobalTubeList()
        {
            InitializeComponent();
        }

        protected override void OnProjectChanged()
        {
            base.OnProjectChanged();

          


            // All four collections are cleared together so that the ID map, the rows and the group
            // cache cannot refer to each other's stale entries.
            listItems.Clear();
            listViewTubes.Groups.Clear();
            listViewTubes.Items.Clear();
            groups.Clear();

            listViewTubes.GridLines = true;

            if (Project != null)
            {
                Project.ActionOnMatch(IsTube, AddListItem);
            }
        }

        /// <summary>
        /// A straight part is listed only when its parent is not a bended tube, so the straight
        /// sections of a bend never get rows of their own.
        /// </summary>
        private bool IsTube(JD2Node node)
        {
            if (node is  FEBendedTube) return true;
            if (node is FETubeStraightPart && !(node.Parent is FEBendedTube))
            {
              return true;
            }

            return false;
        }

        protected override void OnDescendentChanged(ItemEventArgs e)
        {
            base.OnDescendentChanged(e);


            // Only IDs that already have a row are handled; a rename rewrites the label as "name
            // (count)".
            if (e.EventType == "Name"
            && listItems.ContainsKey(e.Subject.ID))
            {
                var l = listItems[e.Subject.ID];

                l.ListViewItem.Text = $"{e.Subject.Name} ({l.Items.Count})";
            }
            else if (e.EventType == "Modified"
            && listItems.ContainsKey(e.Subject.ID))
            {
                var l = listItems[e.Subject.ID];

                UpdateModyfiedImage(l);

            }
        }

        void UpdateModyfiedImage(ListItemTag tag)
        {
            if (IsModified(tag))
            {
                tag.ListViewItem.ImageIndex = ImageIndices.OutOfDate;
            }
            else
            {
                tag.ListViewItem.ImageIndex = ImageIndices.UpToDate;
            }
        }

        /// <summary>
        /// Returns true when any node's ModifiedStamp differs from the first node's. For example,
        /// stamps 5, 5, 7 give true. A row with zero or one node always counts as up to date.
        /// </summary>
        bool IsModified(ListItemTag tag)
        {
            if (tag.Items.Count < 2) return false;

            var first = tag.Items[0];

            foreach (var node in tag.Items.Skip(1))
            {
                if (node.ModifiedStamp != first.ModifiedStamp) return true;
            }
            
            return false;
        }

        protected override void OnDescendentAdded(JD2Node subject)
        {
            base.OnDescendentAdded(subject);

            subject.ActionOnMatch(IsTube, AddListItem);
        }

        protected override void OnDescendentRemoved(JD2Node node)
        {
            base.OnDescendentRemoved(node);

            node.ActionOnMatch(IsTube, RemoveListItem);
        }

        /// <summary>
        /// Drops the node from its ID's row. The row is deleted when its last node goes; otherwise
        /// its count and icon are recomputed.
        /// </summary>
        private void RemoveListItem(JD2Node node)
        {
            if (listItems.ContainsKey(node.ID))
            {
                var tag = listItems[node.ID];

                if (tag.Items.Contains(node))
                {
                    tag.Items.Remove(node);

                    if (tag.Items.Count == 0)
                    {
                        listItems.Remove(node.ID);
                        tag.ListViewItem.Remove();
                    }
                    else
                    {
                        tag.ListViewItem.Text = $"{node.Name} ({tag.Items.Count})";

                        UpdateModyfiedImage(tag);
                    }
                }
                
            }
        }

        /// <summary>
        /// Creates the row the first time an ID is seen, then adds the node if it isn't already
        /// present. Passing the same node twice leaves the count unchanged but still refreshes the
        /// icon.
        /// </summary>
        private void AddListItem(JD2Node node)
        {
            if (!listItems.ContainsKey(node.ID))
            {
                listItems.Add(node.ID, new ListItemTag());

                var listViewItem = new ListViewItem(node.Name);
                listViewItem.ImageIndex = ImageIndices.UpToDate;
                listViewItem.Tag = listItems[node.ID];
                listViewItem.Group = GetOrCreateGroup(node, this.listViewTubes);
                listViewTubes.Items.Add(listViewItem);

                listItems[node.ID].ListViewItem = listViewItem;
            }

            var tag = listItems[node.ID];

            if (!tag.Items.Contains(node))
            {
                tag.Items.Add(node);
                tag.ListViewItem.Text = $"{node.Name} ({tag.Items.Count})";
            }

            UpdateModyfiedImage(tag);
        }

        /// <summary>
        /// The rename is applied to the first node of the row, and the edit is always cancelled so
        /// the typed text never replaces the "name (count)" label directly.
        /// </summary>
        private void listViewTubes_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Label))
            {
                var item = listViewTubes.Items[e.Item];

                var listItemTag = item.Tag as ListItemTag;

                listItemTag.Items.First().Name = e.Label;

                e.CancelEdit = true;
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void listViewTubes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowViewForFirstSelected();
        }

        /// <summary>
        /// Scans models in project order and activates the first model that both contains a node of
        /// the row and already has a view. If none has a view, firstModelFound holds the most
        /// recent matching model and that one is activated.
        /// </summary>
        private void ShowViewForFirstSelected()
        {
            if (listViewTubes.SelectedItems.Count > 0)
            {
                Cursor = Cursors.WaitCursor;

                var tag = listViewTubes.SelectedItems[0].Tag as ListItemTag;

                JD2Model firstModelFound = null;

                foreach (var model in Project.Children)
                {
                    foreach (var node in tag.Items)
                    {
                        if (model.HasDecendent(node.ID))
                        {
                            firstModelFound = model;

                            if (ViewManager.FindViewForModel(model) != null)
                            {
                                ViewManager.ActivateView(model);
                                Cursor = Cursors.Default;
                                return;
                            }
                        }
                    }
                }


                if (firstModelFound != null)
                {
                    ViewManager.ActivateView(firstModelFound);
                }
                Cursor = Cursors.Default;
            }
        }

        private void listViewTubes_MouseClick(object sender, MouseEventArgs e)
        {
           
        }

        
        /// <summary>
        /// Disposes the designer container, which owns imageList1.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer's sample groups and items are removed when OnProjectChanged clears the
        /// list. The image list's slot order 0 and 1 must match ImageIndices.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("L1", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("GROEP2", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Group 3", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("yyy");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("xxxx");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("li2");
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("l4");
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("jdj");
            System.ComponentModel.ComponentResourceManager resources = new Properties.Resources(typeof(FormGlobalTubeList));
            this.listViewTubes = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // listViewTubes
            // 
            this.listViewTubes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewTubes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewTubes.GridLines = true;
            listViewGroup1.Header = "L1";
            listViewGroup1.Name = "listViewGroup1";
            listViewGroup2.Header = "GROEP2";
            listViewGroup2.Name = "listViewGroup2";
            listViewGroup3.Header = "Group 3";
            listViewGroup3.Name = "listViewGroup3";
            this.listViewTubes.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3});
            this.listViewTubes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewTubes.HideSelection = false;
            listViewItem1.Group = listViewGroup1;
            listViewItem2.Group = listViewGroup2;
            listViewItem3.Group = listViewGroup3;
            listViewItem5.Group = listViewGroup1;
            this.listViewTubes.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5});
            this.listViewTubes.LabelEdit = true;
            this.listViewTubes.LabelWrap = false;
            this.listViewTubes.Location = new System.Drawing.Point(0, 0);
            this.listViewTubes.Name = "listViewTubes";
            this.listViewTubes.Size = new System.Drawing.Size(379, 356);
            this.listViewTubes.SmallImageList = this.imageList1;
            this.listViewTubes.TabIndex = 0;
            this.listViewTubes.UseCompatibleStateImageBehavior = false;
            this.listViewTubes.View = System.Windows.Forms.View.Details;
            this.listViewTubes.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewTubes_AfterLabelEdit);
            this.listViewTubes.SelectedIndexChanged += new System.EventHandler(this.listViewTubes_SelectedIndexChanged);
            this.listViewTubes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewTubes_MouseClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Tube in project";
            this.columnHeader1.Width = 300;
            // 
            // imageList1
            // 
            this.imageList1.Images.AddRange(Properties.Resources.BlankImages(2));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "dialog-clean.png");
            this.imageList1.Images.SetKeyName(1, "Clearwindowcontent_6304_32.bmp");
            // 
            // FormGlobalTubeList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(379, 356);
            this.Controls.Add(this.listViewTubes);
            this.Name = "FormGlobalTubeList";
            this.Text = "Tubes";
            this.ResumeLayout(false);
        }


        #region group-profiles
        /// <summary>
        /// Gives one list view group per distinct profile, with profiles judged equal by
        /// ProfileInfo.SameProfile.
        /// </summary>
        class ListViewGroupProfiles
        {

            Dictionary<Profile2D, ListViewGroup> dictionary = new Dictionary<Profile2D, ListViewGroup>(new ProfileCompare());

            /// <summary>
            /// A null profile yields no group. A new group is added to lv and cached under its
            /// profile, headed by the profile description.
            /// </summary>
            public ListViewGroup Get(Profile2D p, ListView lv)
            {
                if (p == null)
                    return null;

                if (!dictionary.ContainsKey(p))
                {
                    var grp = new ListViewGroup(p.ProfileInfo.GetProfileDescription());
                    lv.Groups.Add(grp);
                    dictionary.Add(p, grp);
                }

                return dictionary[p];
            }

            public void Clear()
            {
                dictionary.Clear();
            }


            class ProfileCompare : IEqualityComparer<Profile2D>
            {
                /// <summary>
                /// Reference equality is checked first; any other pair falls back to comparing
                /// their ProfileInfo.
                /// </summary>
                public bool Equals(Profile2D x, Profile2D y)
                {
                    if (x == y) return true;


                    return ProfileInfo.SameProfile(x.ProfileInfo, y.ProfileInfo);
                }

                /// <summary>
                /// A constant hash puts every key in one bucket, so lookups depend only on Equals
                /// and stay consistent with SameProfile.
                /// </summary>
                public int GetHashCode(Profile2D obj)
                {
                    return 0;
                }
            }
        }

        #endregion
        #region ImageIndicices
        /// <summary>
        /// Indices into imageList1; they select the icon for rows whose stamps agree or differ.
        /// </summary>
        static class ImageIndices
        {
            public const int UpToDate = 0;
            public const int OutOfDate = 1;
        }
        #endregion
    }
}
