/*
 * Shows a modal notice that a function is not available at the current license level and lets the
 * user ask for an upgrade by mail. Dialog sets the caption and message, shows the form and
 * disposes it when it closes. The Upgrade button builds a mailto link that carries the stored
 * license details.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace SOLSAREL.AppFrameWork
{
    public partial class LicenseUpgradeForm : Form
    {
        public LicenseUpgradeForm()
        {
            InitializeComponent();
        }
        public static void Dialog(string text)
        {
            var feature = LicensedFeatures.GetLicenseLevelName();
            var f = new LicenseUpgradeForm()
            {
                Text = text
            };
            // The message holds the caller's text, the current level name from LicensedFeatures, a
            // blank line and the upgrade request.
            var sb = new StringBuilder();
            sb.AppendLine(text);
            sb.AppendLine(string.Format("This function is not allowed in {0} version", feature));
            sb.AppendLine("");
            sb.AppendLine(string.Format("Please upgrade to full version"));
            
            f.labelInfo.Text = sb.ToString();
            f.ShowDialog();
            f.Dispose();
        }
        private void buttonUpgrade_Click(object sender, EventArgs e)
        {
            var subject = "Upgrade Cam-A-Lot";

            var lf = LicensedFeatures.Instance;
            var sb = new StringBuilder();
            // The %0D%0A sequences are percent-encoded line breaks for the mail body, because the
            // mailto URI is built by plain string formatting.
            sb.AppendLine("Upgrade Cam-A-Lot %0D%0A");
            sb.AppendLine("%0D%0A");
            sb.AppendLine(string.Format("User name: {0} %0D%0A", lf.UserName));
            sb.AppendLine(string.Format("User email: {0} %0D%0A", lf.UserEmail));
            sb.AppendLine(string.Format("ActivationKey: {0} %0D%0A", lf.ActivationKey));
            sb.AppendLine(string.Format("Current feature level: {0} %0D%0A", LicensedFeatures.GetLicenseLevelName()));
            sb.AppendLine(string.Format("Upgrade to: {0} %0D%0A", LicensedFeatures.GetLicenseLevelName(LicensedFeatures.FeatureLevels.FL_INDUSTRIAL)));

            var body = sb.ToString();
            // Process.Start hands the mailto URI to the shell, which opens the default mail
            // handler.
            Process.Start(string.Format("mailto:sales@vendor.example?subject={0}&body={1}",subject,body));
        }
    }
}
