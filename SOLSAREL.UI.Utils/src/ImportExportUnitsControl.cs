/*
 * Shows the stored ImportExportParameters in a unit combo box and a check box; GetParameters
 * builds a new object from their current values, and ShowDialog wraps the control in a small modal
 * form for one import or export.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Units;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Edits ImportExportParameters: the drawing unit and whether to ask for it every time.
    /// </summary>
    public class ImportExportUnitsControl : UserControl
    {
        private readonly ComboBox comboBoxUnit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 8), Width = 140 };
        private readonly CheckBox checkBoxAsk = new CheckBox { Text = "Always ask for units", AutoSize = true, Location = new Point(10, 40) };

        public ImportExportUnitsControl()
        {
            Controls.Add(new Label { Text = "Drawing unit", AutoSize = true, Location = new Point(10, 11) });
            Controls.Add(comboBoxUnit);
            Controls.Add(checkBoxAsk);
            // Items are the LengthUnit values themselves, so setting SelectedItem to the stored
            // unit finds its entry by Equals and SelectedItem casts straight back to LengthUnit.
            foreach (LengthUnit unit in Enum.GetValues(typeof(LengthUnit)))
                comboBoxUnit.Items.Add(unit);
            var current = ImportExportParameters.Instance;
            comboBoxUnit.SelectedItem = current.Unit;
            checkBoxAsk.Checked = current.AlwaysAskForUnits;
            Size = new Size(280, 70);
        }

        public ImportExportParameters GetParameters()
        {
            // Returns a fresh object and stores nothing; ImportExportParameters.ChangeAndStore is
            // what writes settings.
            return new ImportExportParameters
            {
                Unit = (LengthUnit)comboBoxUnit.SelectedItem,
                AlwaysAskForUnits = checkBoxAsk.Checked,
            };
        }

        /// <summary>
        /// Asks for the unit of one import or export; null when cancelled.
        /// </summary>
        public static ImportExportParameters ShowDialog()
        {
            using (var form = new Form())
            {
                var control = new ImportExportUnitsControl { Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(120, 76) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(200, 76) };
                form.Text = "Units";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(285, 110);
                form.Controls.AddRange(new Control[] { control, ok, cancel });
                // Enter and Escape act as OK and Cancel, and each button's DialogResult closes the
                // form on click with that result.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // GetParameters runs before the using block disposes the form, so the edited
                // values are read while the controls still exist.
                return form.ShowDialog() == DialogResult.OK ? control.GetParameters() : null;
            }
        }
    }
}
