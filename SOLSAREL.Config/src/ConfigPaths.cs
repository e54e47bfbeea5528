/*
 * Works out, on first use, a per-user folder under local application data and a Resource folder
 * inside it, and creates either one if it is missing.
 */
using System;
using System.IO;

namespace SOLSAREL.Config
{
    public static class ConfigPaths
    {
        public static readonly string LocalAppDataFolder = "";

        public static readonly string ResourceFolder = "";

        static ConfigPaths()
        {
            LocalAppDataFolder = EnsureFolderExist(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JD2Cam"));
            // This is built from LocalAppDataFolder, so it must be assigned after that field.
            ResourceFolder = EnsureFolderExist(Path.Combine(LocalAppDataFolder, "Resource"));
        }

        private static string EnsureFolderExist(string name)
        {
            if(!Directory.Exists(name))
                Directory.CreateDirectory(name);
            return name;
        }
    }
}
