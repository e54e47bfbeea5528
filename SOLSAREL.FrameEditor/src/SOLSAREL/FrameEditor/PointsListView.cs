/*
 * Lists named points in a single-select details list with a colored icon and a type label per
 * point: green for definition points, blue for reference points and yellow for slave points. Each
 * item's Tag holds its point, and the SelectedPoint property reads and writes the selection
 * through those tags. SelectedChanged is raised when the user selects an item and when
 * SelectedPoint is set to a different point.
 */
using System;

using SOLSAREL.Models;
using System.Windows.Forms;
using SOLSAREL.UI.Utils;
using SOLSAREL.AppFrameWork;
using System.Drawing;

namespace SOLSAREL.FrameEditor
{
    public class PointsListView : ListView
    {
        public PointsListView()
        {
            this.MultiSelect = false;
            this.HideSelection = false;
            this.FullRowSelect = true;
            this.UseCompatibleStateImageBehavior = true;
            this.View = System.Windows.Forms.View.Details;

            imageListColor = new ImageListColor();
            this.SmallImageList = imageListColor.ImageList;

            this.ItemSelectionChanged += PointsListView_ItemSelectionChanged;
            this.Columns.Add("Point").Width = 200;
            this.Columns.Add("Type").Width = 120;
        }

        private void PointsListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                this.SelectedPoint = e.Item.Tag as FEXYZPoint;
                SelectedChanged?.Invoke();
            }
        }

        /// <summary>
        /// Rebuilds every item from the given set; new items are created unselected, so after the
        /// rebuild the list has no selection.
        /// </summary>
        public void SetPoints(FEXYZPoints points)
        {
            if (SelectedPoint != null)
                SelectedPoint.IndexOfMe();
            var p = SelectedPoint;
            Items.Clear();
            foreach (var point in points.Points)
            {
                var item = new ListViewItem(point.Name);
                item.Tag = point;
                item.Selected = false;
                var col = GetColorForItem(point);
                item.ImageIndex = imageListColor.GetColorIndex(col);
                // The state image uses the same color index as the main image.
                item.StateImageIndex = item.ImageIndex;


                string ptType = "Def point";
                if (point.IsReferencePoint)
                    ptType = "Ref point";
                // Checked after the reference flag, so a point that is both is labelled as a slave
                // point.
                if (point.IsSlave())
                    ptType = "Slave point";

                item.SubItems.Add(ptType);

                Items.Add(item);
            }
        }

        private Color GetColorForItem(FEXYZPoint point)
        {
            Color col = Color.Green;
            if (point.IsReferencePoint)
                col = Color.Blue;
            if (point.IsSlave())
                col = Color.Yellow;
            return col;
        }

        private ImageListColor imageListColor;

        public FEXYZPoint SelectedPoint
        {
            get
            {
                return GetSelectedPoint();
            }
            set
            {
                // Compared by reference with the current selection; setting the same point does
                // nothing and raises no event.
                if (value != SelectedPoint)
                {
                    SetSelectedPoint(value);
                    // The point's own index is used as the item index, matching the order in which
                    // SetPoints adds items.
                    if (SelectedPoint != null)
                        this.EnsureVisible(SelectedPoint.IndexOfMe());

                    // Raised even when the value is null or not in this list, in which case the
                    // selection stays as it was.
                    SelectedChanged?.Invoke();
                }
            }
        }

        private FEXYZPoint GetSelectedPoint()
        {
            if (this.SelectedItems.Count == 0)
                return null;
            return this.SelectedItems[0].Tag as FEXYZPoint;
        }

        /// <summary>
        /// Does nothing when called from a thread other than the control's, or with null; otherwise
        /// selects the item whose Tag is the point, provided that item belongs to this list.
        /// </summary>
        private void SetSelectedPoint(FEXYZPoint point)
        {
            if (this.InvokeRequired)
            {
                return;
            }

            if (point == null)
                return;
            var item = ListViewExtensions.LookupItemByTag(this, point);
            try
            {
                if (item != null)
                {
                    if (item.ListView == this)
                        item.Selected = true;
                }
            }
            catch { }
        }

        public event Action SelectedChanged;
    }
}
