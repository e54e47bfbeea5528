// Stand-in for the QLM licence wizard (namespace QlmControls): a plain dialog that says the licence
// can't be activated; it activates nothing.
using System.IO;
using System.Windows.Forms;

namespace QlmControls
{
    public class QlmWizardControl : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, Text = "No licence server is available: the licence can't be activated." };

        public QlmWizardControl()
        {
            Controls.Add(label);
        }

        public void PostInitialize()
        {
        }
    }

    public class QlmLicenseWizard : Form
    {
        public QlmWizardControl qlmWizardControl = new QlmWizardControl { Dock = DockStyle.Fill };

        public QlmLicenseWizard()
        {
            Text = "License";
            Width = 420;
            Height = 160;
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(qlmWizardControl);
            Controls.Add(close);
            CancelButton = close;
        }

        /// <summary>
        /// Reads the wizard's settings file; false with a message when it is missing.
        /// </summary>
        public bool LoadSettings(string path, out string message)
        {
            message = File.Exists(path) ? string.Empty : "Settings file not found: " + path;
            return message.Length == 0;
        }
    }
}
