/*
 * Modal dialog that takes a new post processor name and offers it to the caller through PostName.
 * The caller subscribes ValidateText before showing it. Enter presses OK and Escape presses
 * Cancel.
 */
using GALRERIO.Cad.Translator;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScriptIDE
{
    /// <summary>
    /// Asks for the name of a new post processor; OK closes the dialog only once ValidateText
    /// accepts the name, otherwise the reason is shown and the dialog stays open.
    /// </summary>
    public class FormAddNewPostName : Form
    {
        private readonly TextBox textBoxName = new TextBox { Location = new Point(12, 12), Width = 276 };
        private readonly Label labelFail = new Label { Location = new Point(12, 40), Size = new Size(276, 20), ForeColor = Color.Red };

        /// <summary>
        /// With several handlers subscribed, only the last one's result counts, as with any
        /// multicast delegate that returns a value.
        /// </summary>
        public event Func<string, ValidateResult> ValidateText;

        public string PostName => textBoxName.Text;

        public FormAddNewPostName()
        {
            Text = TR.Translate("New post processor");
            // The dialog opens at its Location instead of being centred.
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 100);

            var buttonOK = new Button { Text = TR.Translate("OK"), Location = new Point(132, 66) };
            buttonOK.Click += (s, e) => Accept();
            // Cancel closes the dialog through its DialogResult and never calls Accept, so no
            // validation runs on cancel.
            var buttonCancel = new Button { Text = TR.Translate("Cancel"), Location = new Point(213, 66), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { textBoxName, labelFail, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        private void Accept()
        {
            // With no handler subscribed, result is null and any name is accepted, even an empty
            // one.
            var result = ValidateText?.Invoke(PostName);
            if (result != null && !result.Succes)
            {
                labelFail.Text = result.FailReason;
                return;
            }
            // On a dialog shown with ShowDialog, setting DialogResult closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
