/*
 * Adds in-place cell editing to a details list view, where each column index can be given its own
 * editor control. The editor is laid over the clicked cell and filled with the cell's text. When
 * editing ends, the edit is either dropped or written back, after SubItemEndEditing handlers have
 * had the chance to change or cancel the text. Only one editor is open at a time, and its item and
 * column are held in fields between StartEditing and EndEditing. Enter or losing focus accepts the
 * edit; Escape discards it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace System.Windows.Forms
{
    public enum InsertionMode { Before, After }

    public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);

    public class SubItemEndEditingEventArgs : EventArgs
    {
        public SubItemEndEditingEventArgs(ListViewItem item, int subItem, string displayText)
        {
            Item = item;
            SubItem = subItem;
            DisplayText = displayText;
        }

        public ListViewItem Item { get; }
        public int SubItem { get; }
        /// <summary>
        /// Handlers may replace this to change what is written into the cell.
        /// </summary>
        public string DisplayText { get; set; }
        /// <summary>
        /// Set by a handler to keep the cell's old text.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A details list view whose cells can be edited in place with an editor control set per
    /// column, opened by a click (or a double click with DoubleClickActivation) or StartEditing.
    /// </summary>
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Editor controls keyed by column index; a later SetEditor for the same column replaces
        /// the earlier entry.
        /// </summary>
        private readonly Dictionary<int, Control> editors = new Dictionary<int, Control>();
        /// <summary>
        /// The open editor, or null when no cell is being edited.
        /// </summary>
        private Control editor;
        private ListViewItem editItem;
        private int editSubItem;

        public event SubItemEndEditingEventHandler SubItemEndEditing;

        public bool DoubleClickActivation { get; set; }

        /// <summary>
        /// The editor is hidden and hooked so that losing focus accepts the edit and Enter or
        /// Escape end it; it is added to this list view only when first used.
        /// </summary>
        public void SetEditor(int subItem, Control editor)
        {
            editors[subItem] = editor;
            editor.Visible = false;
            editor.Leave += (s, e) => EndEditing(true);
            editor.KeyDown += Editor_KeyDown;
        }

        public void StartEditing(ListViewItem item, int subItem)
        {
            if (!editors.TryGetValue(subItem, out var control))
                return;
            // Any open edit is accepted first, so its text is written before the fields move to
            // the new cell.
            EndEditing(true);
            item.EnsureVisible();
            // The cell's left edge is the row's left plus the widths of all earlier columns, e.g.
            // columns 80 and 120 wide put sub-item 2 at row.Left + 200.
            var row = item.GetBounds(ItemBoundsPortion.Entire);
            int x = row.Left;
            for (int i = 0; i < subItem; i++)
                x += Columns[i].Width;
            if (control.Parent != this)
                Controls.Add(control);
            control.Bounds = new Rectangle(x, row.Top, Columns[subItem].Width, row.Height);
            // A row with fewer sub-items than the column index opens the editor with empty text.
            control.Text = item.SubItems.Count > subItem ? item.SubItems[subItem].Text : "";
            editor = control;
            editItem = item;
            editSubItem = subItem;
            control.Visible = true;
            control.BringToFront();
            // Focus lets the editor's Leave fire later, which ends the edit.
            control.Focus();
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndEditing(e.KeyCode == Keys.Enter);
                // Marking the key handled and suppressed stops the editor from processing the
                // Enter or Escape itself.
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        private void EndEditing(bool accept)
        {
            var control = editor;
            if (control == null)
                return;
            // The field is cleared before anything else, so a re-entrant call, for instance from a
            // focus change while hiding, returns at the null check.
            editor = null;
            control.Visible = false;
            if (!accept)
                return;
            var args = new SubItemEndEditingEventArgs(editItem, editSubItem, control.Text);
            SubItemEndEditing?.Invoke(this, args);
            if (!args.Cancel)
            {
                // Sub-items are padded with empty ones up to the edited column so that the index
                // below exists.
                while (editItem.SubItems.Count <= editSubItem)
                    editItem.SubItems.Add("");
                editItem.SubItems[editSubItem].Text = args.DisplayText;
            }
        }

        /// <summary>
        /// A single click, seen on mouse up, opens the editor unless double clicks are required.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!DoubleClickActivation)
                EditAt(e.Location);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (DoubleClickActivation)
                EditAt(e.Location);
        }

        private void EditAt(Point location)
        {
            var hit = HitTest(location);
            if (hit.Item == null || hit.SubItem == null)
                return;
            // The column index is the hit sub-item's position in its item; StartEditing ignores
            // cells whose column has no registered editor.
            StartEditing(hit.Item, hit.Item.SubItems.IndexOf(hit.SubItem));
        }
    }
}
