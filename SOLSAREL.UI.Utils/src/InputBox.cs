/*
 * Shows a small fixed-size modal dialog with a label, one text box and OK and Cancel buttons, all
 * built in code by Show. The public helpers differ only in what they pass as the window title, the
 * label and the starting text. On OK the string helpers return the box's text exactly as typed,
 * untrimmed. GetDouble instead reopens the dialog with the last answer until that answer parses as
 * a number.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Small modal prompts; each returns null when cancelled.
    /// </summary>
    public static class InputBox
    {
        public static string GetString(string prompt, string defaultValue = null)
        {
            // The prompt serves as both the window title and the label text.
            return Show(prompt, prompt, defaultValue);
        }

        /// <summary>
        /// Here text is the starting content, and caption is both the window title and the label.
        /// </summary>
        public static string GetText(string text, string caption)
        {
            return Show(caption, caption, text);
        }

        /// <summary>
        /// Asks until the answer is a number or the prompt is cancelled.
        /// </summary>
        public static double? GetDouble(string prompt, double defaultValue)
        {
            // The default is written with the invariant culture so the invariant parse below reads
            // it back, e.g. 2.5 shows as "2.5".
            string text = defaultValue.ToString(CultureInfo.InvariantCulture);
            // A failed parse shows the dialog again holding the user's own text, so it can be
            // corrected; only a null result from Cancel ends the loop without a number.
            while ((text = Show(prompt, prompt, text)) != null)
            {
                // Commas become points before parsing, so " 3,5 " and "3.5" both read as 3.5.
                if (double.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    return value;
            }
            return null;
        }

        private static string Show(string caption, string prompt, string text)
        {
            using (var form = new Form())
            {
                var label = new Label { Text = prompt, AutoSize = true, Location = new Point(10, 10) };
                var textBox = new TextBox { Text = text ?? "", Location = new Point(10, 32), Width = 300 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(154, 64) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 64) };
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ClientSize = new Size(320, 98);
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // AcceptButton and CancelButton make Enter and Escape act like the buttons;
                // closing by the title bar also gives a non-OK result and thus null.
                return form.ShowDialog() == DialogResult.OK ? textBox.Text : null;
            }
        }
    }
}
