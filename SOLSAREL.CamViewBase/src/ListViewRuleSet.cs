/*
 * Single-column details view listing the rules of the library's active set, with each item holding
 * its CamRule in Tag. It rebuilds when the library reports an "ActiveSet" change or when the
 * owning form calls UpdateRulesList. A double-click opens the edit dialog for the selected rule.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// List of all rules in the active set of the library
    /// </summary>
    internal class ListViewRuleSet : ListView
    {
        CamRulesLibrary library;
        IJD2AppContext context;

        public ListViewRuleSet(CamRulesLibrary lib, IJD2AppContext context)
        {
            library = lib;
            this.context = context;
            MultiSelect = false;
            View = View.Details;
            // Keeps the selection highlighted when the list loses focus, since the form's Delete
            // rule button reads it.
            HideSelection = false;

            // header
            ColumnHeader header = new ColumnHeader() { Width = 500, Text = "" };
            Columns.Add(header);

            // Unsubscribed in Dispose so the library holds no reference to a disposed list.
            library.Changed += Library_Changed;

            UpdateRulesList();
        }

        protected override void Dispose(bool disposing)
        {
            if (library != null)
            {
                library.Changed -= Library_Changed;
                library = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            EditRule();
        }

        private void EditRule()
        {
            CamRule selectedRule = SelectedRule;
            if (selectedRule != null)
            {
                // The dialog returns an edited copy, and ReplaceCommand swaps it in for the
                // original. A cancel returns null and leaves the rule as it was.
                CamRule newRule = FormEditOrAddRule.ShowEditOrAddRuleDlg(context, selectedRule);
                if (newRule != null)
                {
                    new ReplaceCommand(selectedRule, newRule, "").Execute();
                    UpdateRulesList();
                }
            }
        }


        private void Library_Changed(ItemEventArgs obj)
        {
            // Other kinds of library change are ignored here.
            if (obj.EventType== "ActiveSet")
            {
                UpdateRulesList();
            }
        }

        internal void UpdateRulesList()
        {
            CamRulesSet set = library.ActiveSet;
            
            Items.Clear();
            if (set != null)
            {
                foreach (CamRule rule in set.Children)
                {
                    ListViewItem item = new ListViewItem();
                    item.Tag = rule;
                    item.Text = rule.ToString();
                    Items.Add(item);
                }
            }
            
            // Selecting the first item lets SelectedRule return a rule before the user clicks.
            if (Items.Count>0)
            {
                Items[0].Selected = true;
            }
        }

        public CamRule SelectedRule
        {
            get
            {
                if (SelectedItems.Count > 0)
                {
                    return SelectedItems[0].Tag as CamRule;
                }
                return null;
            }
        }
    }
}
