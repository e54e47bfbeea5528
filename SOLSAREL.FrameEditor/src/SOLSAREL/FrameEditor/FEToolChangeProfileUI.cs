/*
 * Builds a fixed-width vertical panel with three selection buttons, a two-column name/value list
 * and an apply button. Each control is exposed as a get-only property, so the owning tool can
 * attach click handlers and fill the list.
 */
using System.Windows.Forms;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// Options panel of FEToolChangeProfile: the buttons the tool hooks up and the list of the
    /// selection's die and profile.
    /// </summary>
    internal class FEToolChangeProfileUI : UserControl
    {
        public FEToolChangeProfileUI()
        {
            Width = 350;
            var builder = new UiVBuilder(this, null);
            ButtonSelectProfile = builder.AddButton("Select active profile", null);
            ButtonSelectBends = builder.AddButton("Select bends", null);
            ButtonSelectAllSameProfile = builder.AddButton("Select all with same profile", null);
            // The list is added with 160 as its size in the builder. Details view with the two
            // columns added below shows one name/value pair per row, and FullRowSelect highlights
            // the whole row.
            ListViewProfile = builder.AddControl(new ListView { View = View.Details, FullRowSelect = true, GridLines = true }, 160);
            ListViewProfile.Columns.Add("Name");
            ListViewProfile.Columns.Add("Value");
            ButtonApply = builder.AddButton("Apply to selected Tubes", null);
        }

        public ListView ListViewProfile { get; }
        public Button ButtonSelectProfile { get; }
        public Button ButtonSelectBends { get; }
        public Button ButtonSelectAllSameProfile { get; }
        public Button ButtonApply { get; }
    }
}
