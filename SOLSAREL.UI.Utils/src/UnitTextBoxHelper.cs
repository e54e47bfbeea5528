using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    public static class UnitTextBoxHelper
    {
        /// <summary>
        /// Puts a UnitTextBox in the place of a designer TextBox: same parent, bounds, anchor and
        /// tab index.
        /// </summary>
        public static UnitTextBox ReplaceTextWithUnitBox(TextBox textBox)
        {
            var unitTextBox = new UnitTextBox
            {
                LabelText = "",
                Bounds = textBox.Bounds,
                Anchor = textBox.Anchor,
                TabIndex = textBox.TabIndex,
            };
            var parent = textBox.Parent;
            parent.Controls.Remove(textBox);
            parent.Controls.Add(unitTextBox);
            return unitTextBox;
        }
    }
}
