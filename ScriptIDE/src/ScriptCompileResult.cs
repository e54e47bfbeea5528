/*
 * Holds the outcome of compiling one script: its file name, the path of the built assembly and the
 * errors found, and decides from these whether the assembly can be run.
 */
using SOLSAREL.Config;
using System;
using System.Collections.Generic;
using System.IO;

namespace ScriptIDE
{
    [Serializable]
    public class ScriptCompileResult
    {
        public string ScriptFilename;
        public string PathToAssembly;

        public List<ScriptCompileError> Errors { get; } = new List<ScriptCompileError>();

        public bool HasErrors => Errors.Count > 0;

        /// <summary>
        /// True only when an assembly path is set, that file still exists, and no errors were
        /// recorded.
        /// </summary>
        public bool CanExecute()
        {
            if (string.IsNullOrEmpty(PathToAssembly))
                return false; // No dll compiled
            if (!File.Exists(PathToAssembly))
                return false; // No dll compiled
            if (HasErrors)
                return false;
            return true;
        }
    }
}
