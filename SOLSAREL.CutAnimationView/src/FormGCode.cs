/*
 * Displays G-code in a read-only, non-wrapping, fixed-width text box that fills a dialog opening
 * centred on its parent.
 */
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.CutAnimationView
{
    /// <summary>
    /// Shows the G-code of the animated nest, read-only.
    /// </summary>
    public class FormGCode : Form
    {
        private readonly TextBox textBox = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Dock = DockStyle.Fill,
            Font = new Font("Courier New", 9),
        };

        public FormGCode()
        {
            Text = TR.Translate("GCode");
            Size = new Size(600, 700);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(textBox);
        }

        /// <summary>
        /// Backed directly by the text box, so setting it replaces the shown code and getting it
        /// returns what is shown.
        /// </summary>
        public string GCode
        {
            get => textBox.Text;
            set => textBox.Text = value;
        }
    }
}
