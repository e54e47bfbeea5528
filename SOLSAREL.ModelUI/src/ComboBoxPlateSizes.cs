/*
 * Lists the plate sizes of the PlateSizes singleton in a list-only combo box and keeps its
 * selection in step with PlateSizes.Instance.ActiveSize. UpdateItems rebuilds the items and
 * reselects the active size, and picking an entry writes its size back. A unit-system change
 * rebuilds the list so the item text uses the new units.
 */
using System;
using System.Windows.Forms;
using SOLSAREL.Models;
using SOLSAREL.Units;

namespace SOLSAREL.ModelUI
{
    public class ComboBoxPlateSizes : ComboBox
    {
        public ComboBoxPlateSizes()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            GlobalUnitSystem.UnitSystemChanged += GlobalUnitSystem_UnitSystemChanged;
            UpdateItems();
        }

        void GlobalUnitSystem_UnitSystemChanged()
        {
            UpdateItems();
        }

        protected override void Dispose(bool disposing)
        {
            GlobalUnitSystem.UnitSystemChanged -= GlobalUnitSystem_UnitSystemChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wraps a PlateSize so that the combo box takes its text from ToString, which reads the
        /// global unit system on every call.
        /// </summary>
        class ComboItem
        {
           public PlateSize Size;
           public ComboItem(PlateSize size)
           {
               Size = size;
           }
           public override string ToString()
           {
               double width = GlobalUnitSystem.ToDisplayLength(Size.Width,3);
               double height = GlobalUnitSystem.ToDisplayLength(Size.Height,3);
               return String.Format("{0} x {1} [{2}]", width, height,GlobalUnitSystem.LengthName());
           }
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            SetActiveSize();
            base.OnSelectedIndexChanged(e);
        }
        void SetActiveSize()
        {
            // The as-cast gives null when nothing is selected, as after Items.Clear, and the
            // active size is then left unchanged.
            ComboItem item = SelectedItem as ComboItem;
            if (item != null)
                PlateSizes.Instance.ActiveSize = item.Size;
        }
        public void UpdateItems()
        {
            Items.Clear();
            foreach (PlateSize size in PlateSizes.Instance.Children)
            {
                ComboItem ci = new ComboItem(size);
                Items.Add(ci);
            }
            // An unset active size falls back to the first child. Selecting it below raises
            // SelectedIndexChanged, which writes the same size back.
            if (PlateSizes.Instance.ActiveSize == null)
                PlateSizes.Instance.ActiveSize = PlateSizes.Instance.FirstChild();
            SelectedItem = Lookup(PlateSizes.Instance.ActiveSize);
        }
        public void AddItem(double width, double height)
        {
            PlateSizes.Instance.Add(width, height);
            UpdateItems();
            
        }
        /// <summary>
        /// Compares with ==. A null result leaves nothing selected.
        /// </summary>
        ComboItem Lookup(PlateSize size)
        {
            foreach (ComboItem ci in Items)
            {
                if (ci.Size == size)
                    return ci;
            }
            return null;
        }
    }
}
