/*
 * Drop-down list of three rule kinds, each shown by a display name and mapped to its CamRule
 * subclass, so callers can read or preselect the chosen Type.
 */
using System;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    internal class ComboBoxRuleTypes : ComboBox
    {

        // for item list in ComboBox
        private class ComboItem
        {
            public string Name;
            public Type RuleType;
            public override string ToString()
            {
                return Name;
            }
        }


        /// <summary>
        /// The getter gives null when nothing is selected. The setter matches by exact Type and
        /// leaves the selection unchanged if no item has that type.
        /// </summary>
        public Type SelectedRuleType
        {
            get
            {
                if (SelectedItem == null)
                {
                    return null;
                }
                var item = SelectedItem as ComboItem;
                return item.RuleType;
            }

            set
            {
                foreach (ComboItem item in Items)
                {
                    if (item.RuleType == value)
                    {
                        SelectedItem = item;
                        return;
                    }
                }
            }
        }

        public ComboBoxRuleTypes()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;

            Items.Add(new ComboItem() { Name = "On small shapes", RuleType = typeof(SOLSAREL.Models.CamRuleSmallShape) });
            Items.Add(new ComboItem() { Name = "On small circles", RuleType = typeof(SOLSAREL.Models.CamRuleSmallCircle) });
            Items.Add(new ComboItem() { Name = "On arcs", RuleType = typeof(SOLSAREL.Models.CamRuleSmallArcs) });

            // Preselects the third entry, the arcs rule, which matches the default rule
            // FormEditOrAddRule creates when it is given none.
            SelectedItem = Items[2];
        }
    }
}
