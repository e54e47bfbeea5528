/*
 * Launcher entry point that builds an UpdateManager for a fixed application name and dispatches on
 * the first argument. With no arguments it starts the local executable. "uninstall" asks for
 * confirmation before uninstalling, and "uninstall_silent" uninstalls without asking. For any
 * other arguments, they are passed on only if, joined with spaces, they name an existing file.
 * Both uninstall paths do nothing while another copy of this launcher is running.
 */
using System;
using System.Windows.Forms;
using UpdateLib;
using System.IO;

namespace StartApp
{
    static class Program
    {
        private static string APP_NAME = "CamALot";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            UpdateManager updateManager;

            updateManager = new UpdateManager(APP_NAME, null);

            //Normal start a local EXE...
            if (args == null || args.Length == 0)
            {
                updateManager.StartLocalExecutable(null);
                return;
            }

            if (args[0].Trim()=="uninstall")
            {
                if (ProcessInfo.IsAllreadyRunning()==false)
                    if (MessageBox.Show(String.Format("Uninstall {0}?", updateManager.AppName), "Uninstall " + updateManager.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        updateManager.UnInstall();
                        MessageBox.Show(String.Format("{0} is uninstalled?", updateManager.AppName));
                    }
            }
            else if (args[0].Trim() == "uninstall_silent")
            {
                if (ProcessInfo.IsAllreadyRunning() == false)
                {
                    updateManager.UnInstall();
                }
            }
            else
            {

                // Arguments split at spaces are rejoined, so a path such as My Files\a.cam passed
                // unquoted still matches an existing file.
                if (File.Exists(GetStartUpFile(args)))
                    updateManager.StartLocalExecutable(args);
                else
                    updateManager.StartLocalExecutable(null);
            }
        }

        private static string GetStartUpFile(string[] args)
        {

            return string.Join(" ", args);

        }




    }
}
