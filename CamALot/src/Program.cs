using System;
using System.Windows.Forms;

namespace VelviZa
{
    static class Program
    {
        /// <summary>
        /// The splash shows while the main window is built; the window closes it when it loads. The
        /// first argument is the file the window opens once it is shown.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Splasher.Show();
            var form = new FormMain();
            if (args.Length > 0)
                form.StartupFilename = args[0];
            Application.Run(form);
        }
    }
}
