using ScriptInterface;
using System;
using System.Windows.Forms;

namespace ScriptIDE
{
    static class Program
    {
        /// <summary>
        /// The one argument is the host's process id (IDEStarter.StartIDE), which keys the pipes to
        /// the host.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // log4net puts the file beside this program.
            Logger.Setup("ScriptIDELog.txt");
            Application.EnableVisualStyles();
            Application.Run(new FormScriptIDE(int.Parse(args[0])));
        }
    }
}
