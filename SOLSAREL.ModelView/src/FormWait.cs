using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VelviZa
{
    /// <summary>
    /// Small window that shows a text while work runs in the background; the completion step runs
    /// on the UI thread afterwards. It lives here, below the views that start such work.
    /// </summary>
    public class FormWait : Form
    {
        private static readonly List<FormWait> jobs = new List<FormWait>();

        private readonly Action after;
        private Task task;
        private bool cancelled;

        private FormWait(string text, Action after)
        {
            this.after = after;
            Text = text;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 60);
            Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        /// <summary>
        /// Shows the text, runs work on a worker thread and then after on this thread, unless the
        /// job was cancelled. An exception of the work is shown and after is skipped.
        /// </summary>
        public static void RunAsync(string text, Action work, Action after)
        {
            var form = new FormWait(text, after);
            jobs.Add(form);
            form.Show();
            var ui = TaskScheduler.FromCurrentSynchronizationContext();
            form.task = Task.Run(work);
            // HideScheduler: tasks that after starts (e.g. the script pipes' endless loops) go to
            // the thread pool, not onto this thread through TaskScheduler.Current.
            form.task.ContinueWith(form.Finish, CancellationToken.None, TaskContinuationOptions.HideScheduler, ui);
        }

        public static bool HasJobs()
        {
            return jobs.Count > 0;
        }

        /// <summary>
        /// Waits for the running work to end and drops the completion steps.
        /// </summary>
        public static void CancelWaitingJobs()
        {
            foreach (var form in jobs.ToList())
            {
                form.cancelled = true;
                try
                {
                    form.task.Wait();
                }
                catch (AggregateException)
                {
                }
                form.Close();
            }
            jobs.Clear();
        }

        private void Finish(Task done)
        {
            jobs.Remove(this);
            if (!IsDisposed)
                Close();
            if (cancelled)
                return;
            if (done.Exception != null)
                MessageBox.Show(done.Exception.GetBaseException().Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                after?.Invoke();
        }
    }
}
