using System;
using System.Collections.Generic;
using System.IO;

namespace VelviZa
{
    public static class FileExtensionCollector
    {
        /// <summary>
        /// The files grouped by their extension as Path.GetExtension gives it (with the dot),
        /// ignoring case, in the order the extensions first appear.
        /// </summary>
        public static Dictionary<string, List<string>> Collect(IEnumerable<string> files)
        {
            var result = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var file in files)
            {
                var extension = Path.GetExtension(file);
                if (!result.TryGetValue(extension, out var list))
                    result.Add(extension, list = new List<string>());
                list.Add(file);
            }
            return result;
        }
    }
}
