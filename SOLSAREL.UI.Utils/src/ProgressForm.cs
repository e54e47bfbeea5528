using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// A modal window with a running bar while work runs on a background thread.
    /// </summary>
    public class ProgressForm : Form
    {
        private ProgressForm(string message)
        {
            Text = message;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new Size(360, 70);
            Controls.Add(new Label { Text = message, AutoSize = true, Location = new Point(10, 10) });
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(10, 36), Width = 340 });
        }

        /// <summary>
        /// Runs work off the UI thread, then ready on the UI thread once the window has closed. If
        /// work throws, its message is shown and ready is not run.
        /// </summary>
        public static void ShowProgressAction(Action work, Action ready, string message = "")
        {
            Exception failure = null;
            using (var form = new ProgressForm(message))
            {
                form.Shown += (s, e) => Task.Run(work).ContinueWith(t =>
                {
                    failure = t.Exception?.InnerException;
                    form.BeginInvoke(new Action(form.Close));
                });
                form.ShowDialog();
            }
            if (failure != null)
                MessageBox.Show(failure.Message, message);
            else
                ready?.Invoke();
        }
    }
}
