using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;

namespace UpdateLib
{
    /// <summary>
    /// Starts, checks for updates of and uninstalls the installed program. The program is installed
    /// in the folder of this library, as AppName.exe. The update server publishes a file "version.txt"
    /// under UpdateUrl: its first line is the version, the rest the description. The address comes
    /// from the setting "UpdateUrl" of the running program's configuration unless it is given.
    /// </summary>
    public class UpdateManager
    {
        private const string DEFAULT_UPDATE_URL = "http://localhost:8765/{0}/";

        public UpdateManager(string appName, string updateUrl)
        {
            AppName = appName;
            UpdateUrl = updateUrl ?? ConfigurationManager.AppSettings["UpdateUrl"] ?? string.Format(DEFAULT_UPDATE_URL, appName);
        }

        public string AppName { get; private set; }

        public string UpdateUrl { get; private set; }

        private static string InstallFolder
        {
            get { return Path.GetDirectoryName(typeof(UpdateManager).Assembly.Location); }
        }

        public string GetStartupExePath()
        {
            return Path.Combine(InstallFolder, AppName + ".exe");
        }

        /// <summary>
        /// Starts the installed program; the arguments are handed on as one startup file. Without an
        /// installed program nothing is started.
        /// </summary>
        public void StartLocalExecutable(string[] args)
        {
            var exe = GetStartupExePath();
            if (!File.Exists(exe))
            {
                Console.Error.WriteLine("{0} is not installed: {1} is missing", AppName, exe);
                return;
            }
            var arguments = args == null ? string.Empty : "\"" + string.Join(" ", args) + "\"";
            Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false, WorkingDirectory = InstallFolder });
        }

        /// <summary>
        /// Removes the installed files, all but the running launcher and this library.
        /// </summary>
        public void UnInstall()
        {
            // The launcher's own file: under Mono the process's main module is the runtime.
            var running = Assembly.GetEntryAssembly().Location;
            foreach (var file in Directory.GetFiles(InstallFolder, "*", SearchOption.AllDirectories))
            {
                if (string.Equals(file, running, StringComparison.OrdinalIgnoreCase) || file == typeof(UpdateManager).Assembly.Location)
                    continue;
                try { File.Delete(file); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        /// <summary>
        /// Update when the server offers a newer version than the installed one; a server that can't
        /// be reached means a local start.
        /// </summary>
        public StartType GetStartType()
        {
            try
            {
                var summery = GetUpdateSummery();
                return summery.RemoteVersion.Version > summery.LocalVersion.Version ? StartType.Update : StartType.Local;
            }
            catch (Exception)
            {
                return StartType.Local;
            }
        }

        public UpdateSummery GetUpdateSummery()
        {
            var request = WebRequest.Create(new Uri(new Uri(UpdateUrl), "version.txt"));
            request.Timeout = 5000;
            string text;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                text = reader.ReadToEnd();
            var lines = text.Split(new[] { '\n' }, 2);
            var exe = GetStartupExePath();
            var local = File.Exists(exe) ? AssemblyName.GetAssemblyName(exe).Version : new Version(0, 0);
            return new UpdateSummery
            {
                LocalVersion = new VersionInfo { Version = local },
                RemoteVersion = new VersionInfo { Version = new Version(lines[0].Trim()), Description = lines.Length > 1 ? lines[1].Trim() : string.Empty }
            };
        }
    }
}
