/*
 * Serializable record of one compile error: message and source line.
 */
using System;

namespace ScriptIDE
{
    [Serializable]
    public class ScriptCompileError
    {
        public string ErrorText;
        public int Line;
    }
}
