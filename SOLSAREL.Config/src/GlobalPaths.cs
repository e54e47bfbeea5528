/*
 * Works out, once on first access, the per-user folders the program uses. These are a root under
 * local application data, a work folder with a Temp subfolder, and script and binary folders whose
 * names carry a version suffix. Each folder is created if it is missing. The filename and IDE
 * fields hold fixed names only and create nothing.
 */
using System;
using System.IO;

namespace SOLSAREL.Config
{
    public static class GlobalPaths
    {
        public static readonly string BinFolder = "";
        public static readonly string LocalAppDataFolder = "";
        public static readonly string ScriptFolder = "";
        public static readonly string LoadedAssembliesFilename = "LoadedAssemblies.json";
        public static readonly string IDEFolder = "ScriptIDE";
        public static readonly string WorkFolder = "";
        public static readonly string ScriptIDEExeFile = "ScriptIDE.exe";
        public static readonly string TempFolder = "";

        /// <summary>
        /// This suffix is appended to the script and Bin folder names, so changing it makes the
        /// program read and write different folders.
        /// </summary>
        private static readonly string ScriptVersion = "v2.19";

        static GlobalPaths()
        {
            LocalAppDataFolder = EnsureFolderExist(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JD2Cam"));
            WorkFolder = EnsureFolderExist(Path.Combine(LocalAppDataFolder, "WorkFolder"));
            // WorkFolder must already be assigned here, because both TempFolder and BinFolder are
            // built from it.
            TempFolder = EnsureFolderExist(Path.Combine(WorkFolder, "Temp"));

            ScriptFolder = EnsureFolderExist(Path.Combine(LocalAppDataFolder, "PPScripts." + ScriptVersion));
            BinFolder = EnsureFolderExist(Path.Combine(WorkFolder, "Bin." + ScriptVersion));

        }

        /// <summary>
        /// Ensure folder exist
        /// </summary>
        /// <param name="folder">Path to folder</param>
        public static string EnsureFolderExist(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder;
        }
    }
}
