/*
 * Drop-down that mirrors the rule sets of a CamRulesLibrary and passes the user's choice to the
 * library's ActiveSet. It rebuilds its items from library.Children when the library reports a set
 * added or removed, and drops those subscriptions on Dispose.
 */
using SOLSAREL.Models;
using System;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// Combobox for selecting a rules-set
    /// </summary>
    internal class ComboBoxRulesSet : ComboBox
    {
        CamRulesLibrary library;

        public ComboBoxRulesSet(CamRulesLibrary lib)
        {
            DropDownStyle = ComboBoxStyle.DropDownList;

            library = lib;
            UpdateComboItems();
            // Subscribed after the first fill, so the selection made by UpdateComboItems during
            // construction is not written back to the library.
            SelectedValueChanged += new EventHandler(ComboBoxRulesSet_SelectedValueChanged);
            library.ChildAdded += Lib_ChildAdded;
            library.AfterChildRemoved += Lib_ChildRemoved;
        }

        private void ComboBoxRulesSet_SelectedValueChanged(object sender, EventArgs e)
        {
            library.ActiveSet = SelectedSet;
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooks from the library so its events no longer reach this disposed control.
            if (library != null)
            {
                library.ChildAdded -= Lib_ChildAdded;
                library.AfterChildRemoved -= Lib_ChildRemoved;
                library = null;
            }
            base.Dispose(disposing);
        }

        private void Lib_ChildRemoved(CamRulesSet obj)
        {
            UpdateComboItems();
        }

        private void Lib_ChildAdded(CamRulesSet obj)
        {
            UpdateComboItems();
        }

        /// <summary>
        /// Rebuilds the items from scratch and reselects the library's ActiveSet. The items are
        /// CamRulesSet objects, so their ToString supplies the shown text.
        /// </summary>
        internal void UpdateComboItems()
        {
            Items.Clear();
            foreach (CamRulesSet item in library.Children)
            {
                Items.Add(item);
            }
            SelectedItem = library.ActiveSet;
        }

        public CamRulesSet SelectedSet
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem as CamRulesSet;
                }
                return null;
            }
        }
    }
}
