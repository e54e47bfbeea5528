/*
 * Keeps a numeric value and a text box in step in both directions. ShowValue writes the value as
 * text, converting it to the display length unit when HasUnits is set. Typing parses the text back
 * into internal units and raises ValueChanged only when the value differs. The settingText flag
 * stops text written by ShowValue from being parsed again. DoLayout places the label, text box and
 * unit label side by side and reruns on any change to the label, unit, width or placement.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SOLSAREL.Units;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// A labelled number box. Value is held in the internal unit (millimetres); with HasUnits the
    /// text shows and reads it in the length unit of GlobalUnitSystem and follows its changes.
    /// An empty box reads as NaN.
    /// </summary>
    public class UnitTextBox : UserControl
    {
        private readonly Label label = new Label { AutoSize = true };
        private readonly TextBox textBox = new TextBox();
        private readonly Label unitLabel = new Label { AutoSize = true };
        /// <summary>
        /// NaN stands for no value and shows as an empty box.
        /// </summary>
        private double value = double.NaN;
        private bool hasUnits = true;
        private bool showUnit = true;
        private int fixedLeft = -1;
        /// <summary>
        /// True only while ShowValue writes the text, so TextBox_TextChanged ignores that text.
        /// </summary>
        private bool settingText;

        public event Action ValueChanged;
        public new event Action TextChanged;

        public UnitTextBox()
        {
            Controls.Add(label);
            Controls.Add(textBox);
            Controls.Add(unitLabel);
            // The control is two pixels taller than the text box's preferred height.
            Height = textBox.PreferredHeight + 2;
            textBox.TextChanged += TextBox_TextChanged;
            // Leaving rewrites the text from the value, so unparsable text, or an empty box when
            // AllowEmpty is false, is replaced by the last value.
            textBox.Leave += (s, e) => ShowValue();
            label.SizeChanged += (s, e) => DoLayout();
            unitLabel.SizeChanged += (s, e) => DoLayout();
            // A unit change rewrites the text in the new unit; the value itself stays in internal
            // units.
            GlobalUnitSystem.UnitSystemChanged += ShowValue;
            ShowValue();
        }

        public string LabelText
        {
            get => label.Text;
            set { label.Text = value; DoLayout(); }
        }

        /// <summary>
        /// Left edge of the text box; -1 places it right after the label.
        /// </summary>
        public int FixedLeft
        {
            get => fixedLeft;
            set { fixedLeft = value; DoLayout(); }
        }

        /// <summary>
        /// Without units the number is shown and read as it is.
        /// </summary>
        public bool HasUnits
        {
            get => hasUnits;
            set { hasUnits = value; ShowValue(); }
        }

        public bool ShowUnit
        {
            get => showUnit;
            set { showUnit = value; ShowValue(); }
        }

        /// <summary>
        /// When false, leaving an emptied box puts the last value back.
        /// </summary>
        public bool AllowEmpty { get; set; }

        public bool IsEmpty => string.IsNullOrWhiteSpace(textBox.Text);

        public double Value
        {
            get => value;
            set
            {
                // Equals rather than == makes setting NaN over NaN count as no change, so no event
                // is raised.
                bool changed = !this.value.Equals(value);
                this.value = value;
                ShowValue();
                if (changed)
                    ValueChanged?.Invoke();
            }
        }

        public void MakeEmpty()
        {
            // The text goes through the text box, so the value becomes NaN only when AllowEmpty is
            // set; otherwise it is kept.
            textBox.Text = "";
        }

        private void ShowValue()
        {
            settingText = true;
            // Converted values are rounded to 6 decimals, e.g. 0.30000000000000004 shows as 0.3.
            if (double.IsNaN(value))
                textBox.Text = "";
            else
                textBox.Text = Math.Round(hasUnits ? value.ToDisplayLength() : value, 6).ToString(CultureInfo.InvariantCulture);
            settingText = false;
            unitLabel.Text = hasUnits ? GlobalUnitSystem.LengthName() : "";
            DoLayout();
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // TextChanged fires on every text change, including text written by ShowValue, because
            // it comes before the guard.
            TextChanged?.Invoke();
            if (settingText)
                return;
            // A parsed number accepts a comma or a point as separator and is converted from
            // display to internal units; text that does not parse leaves the value unchanged.
            double typed;
            // An empty box becomes NaN only with AllowEmpty; otherwise the value is kept and the
            // Leave handler restores the text.
            if (IsEmpty)
            {
                if (!AllowEmpty)
                    return;
                typed = double.NaN;
            }
            else if (double.TryParse(textBox.Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                typed = hasUnits ? number.ToInternalLength() : number;
            else
                return;
            if (!value.Equals(typed))
            {
                value = typed;
                ValueChanged?.Invoke();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            DoLayout();
        }

        private void DoLayout()
        {
            // The text box starts at FixedLeft when that is 0 or more, otherwise 3 pixels after
            // the label, or at 0 when there is no label.
            int left = fixedLeft >= 0 ? fixedLeft : string.IsNullOrEmpty(label.Text) ? 0 : label.PreferredWidth + 3;
            bool unitShown = showUnit && hasUnits;
            unitLabel.Visible = unitShown;
            int unitWidth = unitShown ? unitLabel.PreferredWidth + 3 : 0;
            label.Location = new Point(0, 3);
            textBox.Location = new Point(left, 0);
            // The text box takes the remaining width less room for the unit label, never under 10
            // pixels, e.g. width 200, left 60 and a 25-pixel unit give 115.
            textBox.Width = Math.Max(10, Width - left - unitWidth);
            unitLabel.Location = new Point(textBox.Right + 3, 3);
        }

        protected override void Dispose(bool disposing)
        {
            // The static event holds a reference to this control until the handler is removed
            // here.
            GlobalUnitSystem.UnitSystemChanged -= ShowValue;
            base.Dispose(disposing);
        }
    }
}
