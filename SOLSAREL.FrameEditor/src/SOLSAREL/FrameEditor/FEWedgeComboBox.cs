/*
 * A drop-down list of the wedge parameter sets in FEWedgeParamLib.Instance, each shown by its
 * Name. Getting and setting Selected match entries by ID rather than by reference, so an equal-ID
 * object from elsewhere finds its entry. UpdateItems rebuilds the list and restores the previous
 * selection when its ID is still present, falling back to the library's own Selected.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using SOLSAREL.Dxf;
using SOLSAREL.UI.Utils;
using SOLSAREL.Models;
using System;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.FrameEditor
{
    public class FEWedgeComboBox : ComboBox
    {
        /// <summary>
        /// Wrapper whose ToString supplies the text the combo box displays.
        /// </summary>
        class ComboItem
        {
            public FECutWedgeParameters Parameters;

            public ComboItem(FECutWedgeParameters parameters)
            {
                Parameters = parameters;
            }

            public override string ToString()
            {
                return Parameters.Name;
            }
        }

        /// <summary>
        /// Gets or sets the selected wedge parameters.
        /// </summary>
        public FECutWedgeParameters Selected
        {
            get
            {
                return GetSelected();
            }
            set
            {
                SetSelected(value);
            }
        }

        public FEWedgeComboBox()
        {
            // DropDownList allows only the listed entries to be chosen.
            DropDownStyle = ComboBoxStyle.DropDownList;
            UpdateItems();
            this.SelectedValueChanged += FEWedgeComboBox_SelectedValueChanged;
        }

        private void FEWedgeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if( update.IsInUpdate)
            {
                return;
            }
        }

        FECutWedgeParameters GetSelected()
        {
            if(SelectedItem == null)
            {
                return null;
            }
            return (SelectedItem as ComboItem).Parameters;
        }

        /// <summary>
        /// A null or unknown value leaves the current selection unchanged.
        /// </summary>
        void SetSelected(FECutWedgeParameters wp)
        {
            ComboItem item = Lookup(wp);
            if( item != null)
            {
                SelectedItem = item;
            }
        }

        /// <summary>
        /// Returns the first entry whose parameters have the same ID, or null.
        /// </summary>
        ComboItem Lookup(FECutWedgeParameters wp)
        {
            if( wp == null) { return null; }
            foreach (ComboItem item in Items)
            {
                if (item.Parameters.ID == wp.ID)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts as in update during UpdateItems, so the change handler returns early on selection
        /// changes caused by the rebuild.
        /// </summary>
        UpdateCounter update = new UpdateCounter();

        public void UpdateItems()
        {
            update.BeginUpdate();
            // Read before Items.Clear, which drops the current selection.
            FECutWedgeParameters selected = Selected;
            Items.Clear();
            foreach (FECutWedgeParameters item in FEWedgeParamLib.Instance.Children)
            {
                Items.Add(new ComboItem(item));
            }

            // If neither the previous selection nor the library's selection is found, nothing
            // stays selected.
            SelectedItem = Lookup(selected);
            if (SelectedItem == null)
            {
                // Lookup returned null, try the FEWedgeParamLib Singleton instance as last resort.
                SelectedItem = Lookup(FEWedgeParamLib.Instance.Selected);
            }
            update.EndUpdate();
        }
    }
}
