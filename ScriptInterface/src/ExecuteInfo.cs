/*
 * Message types passed over the transmission pipes; several are empty, so their type alone is the
 * message. Each object travels with its full type name, which the receiving side resolves to
 * rebuild it, so renaming a class or its namespace changes what the other end can decode.
 */
using System.Collections.Generic;

namespace ScriptInterface
{
    public class ScriptInfo
    {
        public string AssemblyFile;
        public string ScriptFile;
    }
    public class StartExecuteScripInfo : ScriptInfo
    {
    }

    public class ExecuteScriptFinishInfo : ScriptInfo
    {
    }

    public class RequestRunningScripts
    {

    }

    public class BringIDEToFront
    {

    }

    public class DebugWrite
    {
        public string Message;
    }
    public class DebugWriteLine : DebugWrite
    {

    }

    public class OpenScript
    {
        public string ScriptFile;
    }

    public class StopRunningScript
    {
        public string ScriptFile;
    }

    public class RunningScriptsRespone
    {
        public List<ScriptInfo> RunningScripts;
    }

    public class CloseIDE
    {

    }
}
