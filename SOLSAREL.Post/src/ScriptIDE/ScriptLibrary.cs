/*
 * Holds the full paths of post-processor scripts: the .cs files directly in one folder, read once
 * at construction, plus any added later through AddScriptFile, which raises ScriptAdded for new
 * paths only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScriptIDE
{
    public class ScriptLibrary
    {

        private List<string> _scriptFiles = new List<string>();
        /// <summary>
        /// Public delegate field; ComboPP attaches to it to list added scripts.
        /// </summary>
        public Action<string> ScriptAdded;

        public ScriptLibrary(string folder)
        {
            _scriptFiles.AddRange(Directory.GetFiles(folder, "*.cs", SearchOption.TopDirectoryOnly));
        }

        public IEnumerable<string> Scripts => _scriptFiles;

        /// <summary>
        /// Compile state of the first listed script, or null for an empty list.
        /// </summary>
        public ScriptState GetDefaultScript()
        {
            if (_scriptFiles.Count == 0) return null;
            return ScriptState.LoadState(_scriptFiles[0]);
        }

        public bool HasScrips => _scriptFiles.Count > 0;

        public void AddScriptFile(string fullScriptFilename)
        {
            if (!ContainsScript(fullScriptFilename))
            {
                _scriptFiles.Add(fullScriptFilename);
                ScriptAdded?.Invoke(fullScriptFilename);
            }
        }

        public bool ContainsScript(string fullScriptName)
        {
            if (string.IsNullOrEmpty(fullScriptName)) return false;
            // Full paths are compared ignoring case; null or empty input is never reported as
            // contained.
            return _scriptFiles.FirstOrDefault(p => p.ToLower() == fullScriptName.ToLower()) != null;
        }
    }
}
