using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace VelviZa
{
    /// <summary>
    /// The splash window shown while the program starts. Close may be called more than once.
    /// </summary>
    public static class Splasher
    {
        private static Form splash;

        public static void Show()
        {
            if (splash != null)
                return;
            splash = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new Size(420, 160),
                ShowInTaskbar = false,
                TopMost = true,
            };
            splash.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 16),
                Text = TR.Translate("Cam-A-Lot Rotary") + "\r\n" + TR.Translate("Loading ..."),
            });
            splash.Show();
            // The window is painted now: the main window is built on this thread before it
            // handles messages again.
            splash.Refresh();
        }

        public static void Close()
        {
            if (splash == null)
                return;
            splash.Close();
            splash.Dispose();
            splash = null;
        }
    }
}
