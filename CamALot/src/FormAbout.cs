/*
 * Shows a fixed-size About dialog with the program name from the update manager, the assembly
 * version, the licence level name, and the licence holder's name and e-mail from the
 * LicensedFeatures instance. A single Close button ends the dialog with OK.
 */
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using QLM;
using SOLSAREL.AppFrameWork;
using UpdateLib;

namespace VelviZa
{
    /// <summary>
    /// The program's name and version, the licensed feature level and the licence holder.
    /// </summary>
    public class FormAbout : Form
    {
        public FormAbout(UpdateManager updateManager, LicenseValidator licenseValidator)
        {
            Text = TR.Translate("About");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 150);
            var features = LicensedFeatures.Instance;
            var close = new Button { Text = TR.Translate("Close"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = string.Format("{0}\r\n{1}: {2}\r\n{3}: {4}\r\n{5} {6}", updateManager.AppName,
                    TR.Translate("Version"), typeof(FormAbout).Assembly.GetName().Version,
                    TR.Translate("Licensed features"), LicensedFeatures.GetLicenseLevelName(),
                    features.UserName, features.UserEmail),
            });
            // The button is added after the filling label so it docks first and takes the bottom
            // strip; the label then fills only the space that is left.
            Controls.Add(close);
            // Enter and Escape both press the same button, so either key closes the dialog with
            // OK.
            AcceptButton = CancelButton = close;
        }
    }
}
