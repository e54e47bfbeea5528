/*
 * Lists the contours of the active tube in a one-column details list whose rows carry their
 * ContourItem in Tag, and lets the user reorder rows by dragging. During a drag begun in this
 * list, OnDragOver tracks an insertion index and mode, and WndProc paints a red marker line there
 * after each paint. OnDragDrop then moves the rows and raises OrderChanged. User selection changes
 * are collapsed by a 200 ms timer into one SelectedChanged event. The update counter mutes
 * selection events while the list is refilled or reselected from code, so model-driven changes do
 * not echo back.
 */
namespace SOLSAREL.CamView
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using SOLSAREL.AppFrameWork;
    using SOLSAREL.Models;
    using SOLSAREL.UI.Utils;
    using ItemDragEventArgs = System.Windows.Forms.ItemDragEventArgs;
    using ListViewItem = System.Windows.Forms.ListViewItem;



    /// <summary>
    /// Represents a custom ListView control for displaying and managing contour items.
    /// </summary>
    public class ContourListView : ListView
    {
        /// <summary>
        /// The timer fires once per burst: selection events only enable it and Timer_Tick disables
        /// it, so several changes within the interval produce one SelectedChanged.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Win32 WM_PAINT message code, checked in WndProc.
        /// </summary>
        private const int WM_PAINT = 15;
        public event Action SelectedChanged;
        public event Action OrderChanged;
        /// <summary>
        /// Row index the insertion line is drawn against, or -1 when no line is shown.
        /// </summary>
        private int InsertionIndex
        {
            get;
            set;
        }

        private InsertionMode InsertionMode
        {
            get;
            set;
        }

        /// <summary>
        /// True only while a drag started in this list is running, so drags from elsewhere neither
        /// move rows nor draw a line.
        /// </summary>
        private bool IsRowDragInProgress
        {
            get;
            set;
        }

        private Color InsertionLineColor
        {
            get;
            set;
        }

        /// <summary>
        /// Marks updates made from code; the selection overrides and RaiseSelectedChanged return
        /// early while it is in update.
        /// </summary>
        private UpdateCounter update = new UpdateCounter();

        /// <summary>
        /// Initializes a new instance of the <see cref="ContourListView"/> class.
        /// </summary>
        public ContourListView()
        {
            this.View = System.Windows.Forms.View.Details;

            this.Columns.Add("Contours").Width = 250;
            this.MultiSelect = true;
            this.HideSelection = false;
            this.HeaderStyle = ColumnHeaderStyle.None;
            this.DoubleBuffered = true;
            this.InsertionLineColor = Color.Red;

            this.InsertionIndex = -1;
            this.AllowDrop = true;

            this.timer = new Timer();
            this.timer.Tick += this.Timer_Tick;
            this.timer.Enabled = false;
            this.timer.Interval = 200;
        }



        /// <summary>
        /// Raises the <see cref="ItemDrag"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ItemDragEventArgs"/> instance containing the event data.</param>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            // Reordering needs at least two rows. DoDragDrop returns only when the drag ends, so
            // the flag stays set through every OnDragOver and OnDragDrop of that drag.
            if (this.Items.Count > 1)
            {
                this.IsRowDragInProgress = true;
                this.DoDragDrop(e.Item, DragDropEffects.Move);
                this.IsRowDragInProgress = false;
            }

            base.OnItemDrag(e);
        }

        /// <summary>
        /// Raises the <see cref="DragOver"/> event.
        /// </summary>
        /// <param name="drgevent">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (this.IsRowDragInProgress)
            {
                int insertionIndex;
                InsertionMode insertionMode;

                var loc = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                // Y is clamped to one pixel above the bottom of the last row, so a pointer in the
                // empty space below the rows still targets the last row; X is fixed at 0 so the
                // horizontal position does not matter.
                var dropTargetItem = GetItemAt(0, Math.Min(loc.Y, Items[Items.Count - 1].GetBounds(ItemBoundsPortion.Entire).Bottom - 1));

                if (dropTargetItem != null)
                {
                    var boundRect = dropTargetItem.GetBounds(ItemBoundsPortion.Entire);

                    insertionIndex = dropTargetItem.Index;
                    // The upper half of the row means Before and the lower half After; for a row
                    // with Top 40 and Height 20, Y below 50 gives Before.
                    insertionMode =
                        loc.Y < (boundRect.Top + boundRect.Height / 2)
                        ? InsertionMode.Before
                        : InsertionMode.After;

                    drgevent.Effect = DragDropEffects.Move;

                    // The neighbouring row on the insertion side is scrolled into view, so holding
                    // the pointer near an edge scrolls the list.
                    if (insertionMode == InsertionMode.After)
                    {
                        if (insertionIndex < (Items.Count - 1))
                        {
                            this.EnsureVisible(insertionIndex + 1);
                        }
                    }
                    else
                    {
                        if (insertionIndex > 0)
                        {
                            this.EnsureVisible(insertionIndex - 1);
                        }
                    }
                }
                else
                {
                    // With no row under the pointer the line is hidden and the drop refused; the
                    // previous mode is kept, so only the index change triggers a repaint.
                    insertionIndex = -1;
                    insertionMode = this.InsertionMode;
                    drgevent.Effect = DragDropEffects.None;
                }

                // Repainting only when index or mode changes avoids a redraw on every drag-over
                // event.
                if (insertionIndex != this.InsertionIndex ||
                    insertionMode != this.InsertionMode)
                {
                    this.InsertionMode = insertionMode;
                    this.InsertionIndex = insertionIndex;
                    // Redraw the line
                    this.Invalidate();
                }
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Raises the <see cref="DragLeave"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnDragLeave(EventArgs e)
        {
            // Leaving the control hides the line; the drag flag stays set because the pointer may
            // come back in.
            this.InsertionIndex = -1;
            this.Invalidate();
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Raises the <see cref="DragDrop"/> event.
        /// </summary>
        /// <param name="drgevent">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (this.IsRowDragInProgress)
            {
                // The target comes from the last OnDragOver, not from the drop coordinates.
                var dropTargetItem = this.InsertionIndex != -1 ? this.Items[this.InsertionIndex] : null;

                if (dropTargetItem != null)
                {
                    var dragItem = (ListViewItem)drgevent.Data.GetData(typeof(ListViewItem));
                    // dropIndex is converted to an index in the list without dragItem. Example: A
                    // B C D E, drag B (1) onto D (3). Before gives 3 − 1 = 2, so the result is A C
                    // B D E. After gives 2 + 1 = 3, so the result is A C D B E. When dropIndex is
                    // already the last position, After adds nothing.
                    int dropIndex = dropTargetItem.Index;
                    if ((dragItem.Index < dropIndex))
                    {
                        dropIndex--;
                    }

                    if ((this.InsertionMode == InsertionMode.After) &&
                        (dropIndex < (this.Items.Count - 1)))
                    {
                        dropIndex++;
                    }

                    // A drop that works out to the dragged row's own index changes nothing and
                    // raises no OrderChanged.
                    if (dropIndex != dragItem.Index)
                    {
                        this.DoDrop(dragItem, dropIndex);
                    }
                }

                // Reset even when there was no target, so the line disappears after every drop.
                this.InsertionIndex = -1;
                this.IsRowDragInProgress = false;
                this.Invalidate();
            }
            base.OnDragDrop(drgevent);
        }

        private void DoDrop(ListViewItem dragItem, int dropIndex)
        {
            int minIndex = dropIndex;

            List<ListViewItem> selectedItems = this.GetSelectedItemsList();
            // Each other selected row is removed and reinserted at dropIndex, from the last
            // selected row to the first. The dragged row is placed after them, and OrderChanged is
            // raised once after all moves.
            selectedItems.Reverse();

            foreach (var selItem in selectedItems)
            {
                if (selItem != dragItem)
                {
                    Items.Remove(selItem);
                    Items.Insert(minIndex, selItem);
                }
            }

            Items.Remove(dragItem);
            Items.Insert(dropIndex, dragItem);

            OrderChanged?.Invoke();
        }


        /// <summary>
        /// A copy is taken because DoDrop removes and reinserts these rows, which changes
        /// SelectedItems while it would be iterated.
        /// </summary>
        private List<ListViewItem> GetSelectedItemsList()
        {
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (ListViewItem item in this.SelectedItems)
            {
                items.Add(item);
            }

            return items;
        }


        private void Timer_Tick(object sender, EventArgs e)
        {
            // Disabling first means the tick runs once until the next selection event enables the
            // timer again.
            this.timer.Enabled = false;
            this.RaiseSelectedChanged();
        }

        internal IEnumerable<ContourItem> AllContours()
        {
            return this.AllItem<ContourItem>();
        }

        /// <summary>
        /// Raises the <see cref="SelectedIndexChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // During updates from code the event is dropped entirely, including the base event,
            // and the timer is not started.
            if (this.update.IsInUpdate)
            {
                return;
            }

            base.OnSelectedIndexChanged(e);
            this.timer.Enabled = true;
        }

        /// <summary>
        /// Raises the <see cref="OnItemSelectionChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ListViewItemSelectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            if (this.update.IsInUpdate)
            {
                return;
            }

            base.OnItemSelectionChanged(e);
            this.timer.Enabled = true;
        }

        /// <summary>
        /// Returns a collection of selected contour items.
        /// </summary>
        /// <returns>A collection of selected contour items.</returns>
        public IEnumerable<ContourItem> GetSelected()
        {
            return this.GetSelected<ContourItem>();
        }

        private void RaiseSelectedChanged()
        {
            if (this.update.IsInUpdate)
            {
                return;
            }

            // The handler runs inside an update, so selection it sets back on this list, for
            // example through UpdateSelection, does not restart the timer and loop.
            this.update.BeginUpdate();
            this.SelectedChanged?.Invoke();
            this.update.EndUpdate();
        }

        private void PopulateListView(ContoursItems contours)
        {
            // Rows are cleared even for null input, so a missing tube leaves an empty list.
            this.Items.Clear();
            if (contours == null)
            {
                return;
            }

            this.update.BeginUpdate();
            int i = 1;
            foreach (var contour in contours.Children)
            {
                var item = new ListViewItem(GetContourDisplayText(contour));
                // UpdateSelection reads the contour back from Tag to match rows against the given
                // selection.
                item.Tag = contour;
                this.Items.Add(item);
                i++;
            }

            this.update.EndUpdate();
        }

        private static string GetContourDisplayText(ContourItem contour)
        {
            // Numbering is 1-based from IndexOfMe; for example IndexOfMe 2 on a closed sketch
            // reads "3 Contour (Sketch) (Closed Contour)".
            var text = (contour.IndexOfMe() + 1).ToString() + " Contour";
            if (contour.IsSketch)
            {
                text += " (Sketch)";
            }

            if (contour.IsOpenContour)
            {
                text += " (Open Contour)";
            }
            else
            {
                text += " (Closed Contour)";
            }

            return text;
        }

        private void FillListView(TubeCamItem activeTube)
        {
            // A null active tube, like a null model in UpdateList, empties the list.
            if (activeTube != null)
            {
                this.PopulateListView(activeTube.Contours);
            }
            else
            {
                this.PopulateListView(null);
            }
        }

        internal void UpdateList(TubeCamModel camModel)
        {
            if (camModel != null)
            {
                FillListView(camModel.ActiveTube);
            }
            else
            {
                FillListView(null);
            }
        }

        internal void UpdateSelection(IEnumerable<ContourItem> selectedContours)
        {
            this.update.BeginUpdate();
            // Materialised once so the input is not enumerated again for each row.
            List<ContourItem> contours = selectedContours.ToList();
            foreach (ListViewItem item in this.Items)
            {
                ContourItem tubeContour = item.Tag as ContourItem;
                // Every row is assigned, so rows whose contour is not in the input become
                // deselected.
                item.Selected = contours.Contains(tubeContour);
            }

            // Scrolls to the row of the first given contour; an empty input leaves the scroll
            // position as it was.
            if (contours.Count > 0)
            {
                var lastIndex = this.LookupItemByTag(contours.First());
                this.EnsureVisible(lastIndex.Index);
            }

            this.update.EndUpdate();
        }

        /// <summary>
        /// Lets the owner forward key presses into the list's own key handling.
        /// </summary>
        internal void HandleKeyDown(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        public void UpdateAll(TubeCamModel camModel, IEnumerable<ContourItem> selection)
        {
            // The rows must be rebuilt first, because UpdateSelection works on the rows present at
            // call time.
            this.UpdateList(camModel);
            this.UpdateSelection(selection);
        }

        private void DrawInsertionLine()
        {
            // Any exception while drawing the overlay is swallowed, so it never leaves WndProc.
            try
            {
                _DrawInsertionLine();
            }
            catch
            {
            }
        }

        private void _DrawInsertionLine()
        {
            if (InsertionIndex != -1)
            {
                int insertionIndex = InsertionIndex;
                // The range check also covers an index left over after the rows changed.
                if (insertionIndex >= 0 && insertionIndex < Items.Count)
                {
                    var boundRect = Items[insertionIndex].GetBounds(ItemBoundsPortion.Entire);

                    int x = 0;
                    // Before draws on the row's top edge, After on its bottom edge.
                    int y = (int)InsertionMode == (int)InsertionMode.Before ?
                             boundRect.Top : boundRect.Bottom;
                    // Width is the row width minus its left offset, capped at the client width.
                    int width = Math.Min(boundRect.Width - boundRect.Left, ClientSize.Width);
                    DrawInsertionLine(x, y, width);
                }
            }
        }


        /// <summary>
        /// Overrides the WndProc method of the Control class and triggers 
        /// OnPaint() when a WM_PAINT message is received.
        /// </summary>
        /// <param name="m">A Windows Message object.</param>
        [System.Diagnostics.DebuggerStepThrough]
        protected override void WndProc(ref Message m)
        {
            // The line is drawn after the base paint so it lies on top of the rows; each repaint
            // wipes it and this WM_PAINT check draws it again.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                DrawInsertionLine();
            }
        }


        private void DrawInsertionLine(int x1, int y, int width)
        {
            // Drawing uses a Graphics created on the control outside OnPaint and disposed at the
            // end.
            using (var g = this.CreateGraphics())
            {
                int x2 = x1 + width;
                int arrowSize = 7;

                // arrowSize / 2 is 3 in integer math, so each head is a triangle 7 wide and 6
                // tall; the one at x1 points right and the one at x2 points left, both toward the
                // line.
                Point[] arrow1 = {
                new Point(x1, y - arrowSize/2),
                new Point(x1 + arrowSize, y),
                new Point(x1, y + arrowSize/2)};
                Point[] arrow2 = {
                new Point(x2, y - arrowSize/2),
                new Point(x2 - arrowSize, y),
                new Point(x2, y + arrowSize/2)};

                using (Pen pen = new Pen(InsertionLineColor))
                {
                    g.DrawLine(pen, x1, y, x2 - 1, y);

                }
                using (Brush brush = new SolidBrush(InsertionLineColor))
                {
                    g.FillPolygon(brush, arrow1);
                    g.FillPolygon(brush, arrow2);
                    return;

                }
            }
        }
    }
}
