/*
 * WinForms views for the selection view models. Setting ViewModel builds one label and drop-down
 * pair per choice, followed by one label for the text lines. Every PropertyChanged of the view
 * model refills all the lists and the lines. A pick in a list is sent to the matching choice's
 * SelectedIndex.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Solsarel.Tech.Plasma.Gui.Selection.Winforms
{
    /// <summary>
    /// Shows a selection view model: a label and a drop-down list for each choice, then its text
    /// lines. Picking an entry selects it through the view model; every change of the view model
    /// refills the lists.
    /// </summary>
    public class SelectionView<TVm> : UserControl where TVm : SelectionVmBase
    {
        private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        private readonly Label lines = new Label { AutoSize = true };
        private TVm viewModel;
        /// <summary>
        /// True while RefreshValues fills the lists. While it is set, the SelectedIndexChanged
        /// events that the fill itself raises are not sent back to the choices as picks.
        /// </summary>
        private bool refreshing;

        public SelectionView()
        {
            Controls.Add(table);
        }

        public TVm ViewModel
        {
            get { return viewModel; }
            set
            {
                if (viewModel != null)
                    viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel = value;
                // The new view model must not be null.
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                // Rebuilds all rows, since the new view model may have different choices.
                Build();
            }
        }

        private void Build()
        {
            table.Controls.Clear();
            foreach (var choice in viewModel.Choices)
            {
                var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
                combo.SelectedIndexChanged += (s, e) =>
                {
                    // Writing an index that is already selected, or -1, does nothing in ChoiceVm.
                    if (!refreshing)
                        choice.SelectedIndex = combo.SelectedIndex;
                };
                // Each label goes in before its combo, so the combo of choice i sits at control
                // index 2*i+1. RefreshValues depends on this order.
                table.Controls.Add(new Label { Text = choice.Caption, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(combo);
            }
            // Added after all the pairs and spread over both columns.
            table.Controls.Add(lines);
            table.SetColumnSpan(lines, 2);
            RefreshValues();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshValues();
        }

        private void RefreshValues()
        {
            refreshing = true;
            for (int i = 0; i < viewModel.Choices.Count; i++)
            {
                var choice = viewModel.Choices[i];
                // For example, choice 1 (Thickness) has its combo at index 3, right after its
                // label at index 2.
                var combo = (ComboBox)table.Controls[2 * i + 1];
                combo.Items.Clear();
                foreach (var text in choice.Texts)
                    combo.Items.Add(text);
                // When nothing is selected, SelectedIndex is -1, which leaves the list with no
                // selection.
                combo.SelectedIndex = choice.SelectedIndex;
            }
            lines.Text = string.Join("\n", viewModel.Lines);
            refreshing = false;
        }
    }

    public class MaterialSelectionView : SelectionView<MaterialSelectionVm> { }

    public class ConsumableSelectionView : SelectionView<ConsumableSelectionVm> { }

    public class CutSettingSelectionView : SelectionView<CutSettingSelectionVm> { }
}
