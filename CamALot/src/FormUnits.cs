/*
 * Lists every LengthUnit value in a drop-down, shows each by its display name, and starts on the
 * unit now in use. OK builds a new global UnitSystem from the chosen length and the current volume
 * unit; Cancel leaves the units as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using SOLSAREL.Units;

namespace VelviZa
{
    /// <summary>
    /// Picks the length unit the program shows. OK sets it for the whole program at once; the
    /// main window stores it when it closes.
    /// </summary>
    public class FormUnits : Form
    {
        private readonly ComboBox comboBoxLength = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 160, Name = "comboBoxLength" };

        public FormUnits()
        {
            Text = TR.Translate("Units");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(280, 90);
            foreach (LengthUnit unit in Enum.GetValues(typeof(LengthUnit)))
                comboBoxLength.Items.Add(unit);
            // The items stay LengthUnit values and only their shown text is replaced, so
            // SelectedItem can be compared with and cast back to LengthUnit.
            comboBoxLength.Format += (s, e) => e.Value = Converter.LenghtNames[(LengthUnit)e.ListItem];
            // The boxed enum matches an item by value, so the current unit is preselected.
            comboBoxLength.SelectedItem = GlobalUnitSystem.Units.Length;
            var buttonOK = new Button { Text = TR.Translate("OK"), DialogResult = DialogResult.OK, Location = new Point(100, 52) };
            var buttonCancel = new Button { Text = TR.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(185, 52) };
            // The volume unit is copied from the current system so only the length changes; the
            // handler runs before DialogResult closes the form.
            buttonOK.Click += (s, e) => GlobalUnitSystem.Units = new UnitSystem { Length = (LengthUnit)comboBoxLength.SelectedItem, Volume = GlobalUnitSystem.Units.Volume };
            Controls.Add(new Label { Text = TR.Translate("Length"), Location = new Point(12, 15), AutoSize = true });
            Controls.Add(comboBoxLength);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }
    }
}
