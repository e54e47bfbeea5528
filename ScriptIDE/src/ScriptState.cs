/*
 * Saves per-script IDE state, meaning the last compile result and the breakpoint lines, as JSON in
 * a .state file beside the script. LoadState returns null when no such file exists. CanExecute
 * treats a missing result as not runnable.
 */
using SOLSAREL.Config;
using System;
using System.Collections.Generic;
using System.IO;

namespace ScriptIDE
{
    [Serializable]
    public class BreakPoint
    {
        public int LineNumber;
    }

    /// <summary>
    /// Holds the compile result and breakpoints of a script
    /// </summary>
    [Serializable]
    public class ScriptState
    {
        public ScriptCompileResult Result;
        public List<BreakPoint> BreakPoints = new List<BreakPoint>();

        public bool CanExecute()
        {
            if (Result == null)
                return false;
            return Result.CanExecute();
        }

        public static ScriptState LoadState(string fullScriptFilename)
        {
            string f = GetStateFile(fullScriptFilename);
            if (File.Exists(f))
            {
                var str = File.ReadAllText(f);
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ScriptState>(str);
                return obj;
            }
            return null;
        }

        public static string GetStateFile(string fullScriptFilename)
        {
            // For example, a script Run.cs maps to Run.state in the same folder, so each script
            // has exactly one state file.
            return Path.Combine(Path.GetDirectoryName(fullScriptFilename), Path.GetFileNameWithoutExtension(fullScriptFilename) + ".state");
        }

        /// <summary>
        /// Overwrites any existing file at this path; pass GetStateFile of the script so that
        /// LoadState finds it later.
        /// </summary>
        public void Save(string stateFleName)
        {
            var serialized = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            File.WriteAllText(stateFleName, serialized);
        }
    }
}
