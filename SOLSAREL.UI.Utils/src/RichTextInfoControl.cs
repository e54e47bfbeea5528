/*
 * Writes formatted read-only text into a rich text box one line at a time. Each helper builds a
 * line and passes it to AppendLine, which appends it at the end with its own color and font.
 * Property lines pad the name to NameLength characters in a monospace font, so the values form a
 * column. Numbers are printed with the invariant culture and rounded; lengths are converted to the
 * display unit and followed by the unit's name.
 */
using System.Drawing;
using System.Globalization;
using SOLSAREL.Units;

namespace System.Windows.Forms
{
    /// <summary>
    /// A read-only info text: headings and "name  value" lines, names padded to NameLength so the
    /// values line up. Lengths are shown in the global length unit.
    /// </summary>
    public class RichTextInfoControl : RichTextBox
    {
        /// <summary>
        /// A monospace font is what lets padded names line the values up.
        /// </summary>
        public static readonly Font FontRegular = new Font(FontFamily.GenericMonospace, 9f);
        public static readonly Font FontRegularBold = new Font(FontFamily.GenericMonospace, 9f, FontStyle.Bold);

        public RichTextInfoControl()
        {
            ReadOnly = true;
            BackColor = SystemColors.Window;
            Font = FontRegular;
        }

        /// <summary>
        /// PadRight does not cut longer names, so a name over this length pushes its value to the
        /// right.
        /// </summary>
        public int NameLength { get; set; } = 20;

        public void BeginUpdate()
        {
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
        }

        public void AppendLine(string text, Color color, Font font)
        {
            // The caret moves to the end with an empty selection, so the color and font set next
            // apply to the text appended after it.
            SelectionStart = TextLength;
            SelectionLength = 0;
            SelectionColor = color;
            SelectionFont = font;
            AppendText(text + "\n");
        }

        public void Spacer()
        {
            AppendLine("", Color.Black, FontRegular);
        }

        public void Head(string text)
        {
            AppendLine(text, Color.Black, FontRegularBold);
        }

        /// <summary>
        /// Sub-headings are indented two spaces and drawn bold in gray.
        /// </summary>
        public void AddSub(string text)
        {
            AppendLine("  " + text, Color.DimGray, FontRegularBold);
        }

        public void AddO(string name, object value)
        {
            // A null value shows as an empty string.
            Prop(name, value?.ToString() ?? "");
        }

        public void Prop(string name, string value)
        {
            Prop(name, value, Color.Black);
        }

        public void Prop(string name, string value, Color color)
        {
            // E.g. with NameLength 20, "Width" becomes "Width" plus 15 spaces, then one more space
            // and the value.
            AppendLine((name ?? "").PadRight(NameLength) + " " + value, color, FontRegular);
        }

        public void Prop(string name, double value, int digits)
        {
            Prop(name, Number(value, digits));
        }

        public void Prop(string name, double value, Color color)
        {
            Prop(name, Number(value, 3), color);
        }

        public void Prop(string name, double value, string unit)
        {
            Prop(name, Number(value, 3) + " " + unit);
        }

        /// <summary>
        /// The length is converted with two digits and followed by its unit.
        /// </summary>
        public void PropLenght(string name, double length)
        {
            PropLenght(name, length, Color.Black);
        }

        public void PropLenght(string name, double length, Color color)
        {
            Prop(name, length.ToDisplayLengthStringWithUnits(2), color);
        }

        public void PropLengthXY(string name, double x, double y)
        {
            Prop(name, Lengths(x, y));
        }

        public void PropLengthXYZ(string name, double x, double y, double z)
        {
            Prop(name, Lengths(x, y, z));
        }

        public void PropOk(string name, string value)
        {
            Prop(name, value, Color.Green);
        }

        public void PropWarning(string name, string value)
        {
            Prop(name, value, Color.OrangeRed);
        }

        private static string Number(double value, int digits)
        {
            // Rounds, then prints with a point and no trailing zeros, e.g. 1.23456 with 3 digits
            // gives "1.235" and 2.5 stays "2.5".
            return Math.Round(value, digits).ToString(CultureInfo.InvariantCulture);
        }

        private static string Lengths(params double[] values)
        {
            // Each value is converted with two digits and the unit name appears once at the end,
            // as in "x ; y [unit]".
            var shown = Array.ConvertAll(values, v => v.ToDisplayLengthString(2));
            return string.Join(" ; ", shown) + " [" + GlobalUnitSystem.LengthName() + "]";
        }
    }
}
