using System;
using System.Collections.Generic;
using SOLSAREL.Config;

namespace VelviZa
{
    /// <summary>
    /// The files opened or saved last, newest first, kept in the user's settings.
    /// </summary>
    public static class RecentFiles
    {
        private const string ID = "RecentFiles";
        private const int MAX_FILES = 10;
        private static List<string> items = new List<string>();

        public static IEnumerable<string> Items => items;

        public static void Load()
        {
            items = ResourceManager.GetTypedObject<List<string>>(ID) ?? new List<string>();
        }

        /// <summary>
        /// A file already in the list moves to the top; the oldest beyond MAX_FILES drop out. The
        /// list is stored at once.
        /// </summary>
        public static void Add(string filename)
        {
            items.RemoveAll(f => string.Equals(f, filename, StringComparison.OrdinalIgnoreCase));
            items.Insert(0, filename);
            if (items.Count > MAX_FILES)
                items.RemoveRange(MAX_FILES, items.Count - MAX_FILES);
            ResourceManager.StoreObject(ID, items);
        }
    }
}
