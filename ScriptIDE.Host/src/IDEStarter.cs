/*
 * Runs a single shared instance that connects this process to a separate script IDE process over
 * an IPC channel, forwarding console and Debug output to the IDE and running post-processor
 * scripts when asked. The IDE is launched with this process's id as its argument, and the server
 * channel is created with that same id. Messages from the IDE go through OnDataRecieved: a start
 * request builds a post-processor from the named assembly, records it in RunningJobs and passes it
 * to ScriptExecuter, which runs it on a background task. The executer's start and finish callbacks
 * send the job list and a finish notice back to the IDE and raise this class's events. RunningJobs
 * is touched from several threads, and every access locks it.
 */
using SOLSAREL.Config;
using SOLSAREL.Models;
using SOLSAREL.NCCode;
using SOLSAREL.Post;
using log4net;
using ScriptInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ScriptIDE
{
    public class IDEStarter
    {
        static ILog Log = LogManager.GetLogger(typeof(IDEStarter));
        static IDEStarter instance;
        /// <summary>
        /// Creates the instance on first read. The constructor has side effects (console
        /// redirection, a Debug listener and the IPC server), so all of them happen on that first
        /// read.
        /// </summary>
        public static IDEStarter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IDEStarter();
                }
                return instance;
            }
        }

        /// <summary>
        /// Forwards Debug.Write and Debug.WriteLine text to the IDE as DebugWrite and
        /// DebugWriteLine messages; text written while no IDE is running is discarded.
        /// </summary>
        class MyDebugListener : TraceListener
        {
            public override void Write(string message)
            {
                if (IDEStarter.Instance.IDEIsRunning())
                {
                    // send debugWrite via ipc
                    IDEStarter.Instance.Send(new DebugWrite { Message = message });
                }
            }
            public override void WriteLine(string message)
            {
                if (IDEStarter.Instance.IDEIsRunning())
                {
                    // send debugWrite via ipc
                    IDEStarter.Instance.Send(new DebugWriteLine { Message = message });
                }
            }
        }

        /// <summary>
        /// Console.Out is replaced by this writer in the constructor, so Console.Write(string) text
        /// reaches the IDE as DebugWrite messages while it runs.
        /// </summary>
        class MyStringWriter : StringWriter
        {
            public override void Write(string value)
            {
                if (IDEStarter.Instance.IDEIsRunning())
                {
                    // send debugWrite via ipc
                    IDEStarter.Instance.Send(new DebugWrite { Message = value });
                }
            }
        }


        /// <summary>
        /// The server end of the IPC channel. It is identified by this process's id, which is the
        /// same value StartIDE passes to the IDE on its command line.
        /// </summary>
        DataTransmission transmission;
        ScriptExecuter executer;
        string PluginFolder;
        string IDEFolder;
        PostInfo _postData;

        /// <summary>
        /// The PostInfo used when the IDE itself requests a run (see OnDataRecieved). ExecuteScript
        /// overwrites it with each post it runs, so later IDE-initiated runs reuse the last one.
        /// </summary>
        public PostInfo PostData
        {
            get { return _postData; }
            set
            {
                _postData = value;
            }
        }

        public event Action<PostPResult, PostInfo> OnWriterFinished;
        public event Action<PostInfo> OnExecuteStarted;
        public event Action<Exception, PostInfo> OnError;

        Process ideProcess;
        /// <summary>
        /// Maps each created post-processor to the request that started it. Execute adds entries
        /// and Executer_ScriptExecuteFinish removes them.
        /// </summary>
        Dictionary<IGCodePostProcessor, StartExecuteScripInfo> RunningJobs = new Dictionary<IGCodePostProcessor, StartExecuteScripInfo>();


        /// <summary>
        /// One runner shared by every PostStartInfo that Execute creates.
        /// </summary>
        public JD2PostRunner PostRunner { get; } = new JD2PostRunner();


        /// <summary>
        /// Private, so the object is only created through Instance. Output redirection is installed
        /// before the IPC server exists; until an IDE process is started, all forwarded output is
        /// dropped.
        /// </summary>
        IDEStarter()
        {
            // Navigate the console to a place where the output is visible.
            Console.SetOut(new MyStringWriter());
            Debug.Listeners.Add(new MyDebugListener());
            Logger.Setup("IDEStarterLog.txt");
            Log.Debug("IDEStarter created");
            // Assumption is that we are in the plugin directory
            PluginFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            IDEFolder = Path.Combine(PluginFolder, GlobalPaths.IDEFolder);

            transmission = DataTransmission.Server(Process.GetCurrentProcess().Id);
            transmission.OnDataRecieved += OnDataRecieved;

            executer = new ScriptExecuter();
            executer.ScriptExecuteFinish += Executer_ScriptExecuteFinish;
            executer.ScriptStarted += Executer_ScriptStarted;

            // let IDE know what assembly referenses are needed to compile .cs
            PostLibrary.WriteLoadedAssemblyFile();
        }

        /// <summary>
        /// Called on the executer's background task, so Send and OnExecuteStarted run off the
        /// caller's thread. Execute registers the job before starting the executer, so the list
        /// sent here already includes this script.
        /// </summary>
        private void Executer_ScriptStarted(IGCodePostProcessor arg1, PostStartInfo arg2)
        {
            // send running scrips to IDE
            Send(GetRunningScripts());

            if (OnExecuteStarted != null)
            {
                OnExecuteStarted(arg2.PostData);
            }
        }

        /// <summary>
        /// The lookup and the removal happen under one lock, so only one call can claim a given
        /// processor. For an unregistered processor nothing is sent and OnWriterFinished is not
        /// raised. The result is null when the script threw.
        /// </summary>
        private void Executer_ScriptExecuteFinish(IGCodePostProcessor script, PostPResult result, PostStartInfo info)
        {
            bool found;
            StartExecuteScripInfo startInfo;
            lock (RunningJobs)
            {
                found = RunningJobs.TryGetValue(script, out startInfo);
                if (found)
                {
                    RunningJobs.Remove(script);
                }
            }
            if (found)
            {
                // send to IDE that the script is finish
                var finish = new ExecuteScriptFinishInfo
                {
                    AssemblyFile = startInfo.AssemblyFile,
                    ScriptFile = startInfo.ScriptFile
                };
                // Send does nothing if the IDE has closed, but OnWriterFinished is still raised
                // afterwards.
                Send(finish);

                if (OnWriterFinished != null)
                {
                    OnWriterFinished(result, info.PostData);
                }

            }
        }

        public void Send(object data)
        {
            if (IDEIsRunning())
            {
                transmission.Send(data);
            }
        }

        public void CloseIDE()
        {
            if (IDEIsRunning())
            {
                Send(new CloseIDE());
            }
        }

        /// <summary>
        /// Dispatches on the message's runtime type and ignores unknown types. A start request uses
        /// the current PostData; if that is null, Execute logs an error and runs nothing.
        /// </summary>
        private void OnDataRecieved(object obj)
        {
            if (obj is StartExecuteScripInfo startInfo)
            {
                Execute(startInfo, PostData);
            }
            else if (obj is RequestRunningScripts)
            {
                Send(GetRunningScripts());
            }
            else if (obj is StopRunningScript stop)
            {
                StopRunningScript(stop);
            }
        }

        private void StopRunningScript(StopRunningScript info)
        {
            var proc = FindProcesor(info.ScriptFile);
        }

        /// <summary>
        /// Returns the processor of the first job whose ScriptFile matches. When none match,
        /// FirstOrDefault yields a default pair whose Key is null, which is why Key is checked.
        /// </summary>
        private IGCodePostProcessor FindProcesor(string scriptFile)
        {
            KeyValuePair<IGCodePostProcessor, StartExecuteScripInfo> item;
            lock (RunningJobs)
            {
                item = RunningJobs.Where(v => v.Value.ScriptFile == scriptFile).FirstOrDefault();
            }
            if (item.Key != null)
            {
                return item.Key;
            }
            return null;
        }

        /// <summary>
        /// An already running IDE is brought to the front instead of being started a second time.
        /// </summary>
        public void ShowIDE()
        {
            if (IDEIsRunning())
            {
                // bring to front
                Send(new BringIDEToFront());
            }
            else
            {
                StartIDE();
            }
        }

        /// <summary>
        /// Copies the job list under the lock, so the response is a snapshot that later job changes
        /// do not alter.
        /// </summary>
        private RunningScriptsRespone GetRunningScripts()
        {
            var respone = new RunningScriptsRespone
            {
                RunningScripts = new List<ScriptInfo>()
            };
            lock (RunningJobs)
            {
                foreach(var job in RunningJobs.Values)
                {
                    var script = new ScriptInfo
                    {
                        AssemblyFile = job.AssemblyFile,
                        ScriptFile = job.ScriptFile
                    };
                    respone.RunningScripts.Add(script);
                }
            }
            return respone;

        }

        public bool HasRunningJobs
        {
            get
            {
                lock (RunningJobs)
                {
                    return RunningJobs.Count > 0;
                }
            }
        }

        /// <summary>
        /// A null postData is logged and returns without raising OnError. Exceptions from MakePP or
        /// from starting the task are raised through OnError and logged. Exceptions thrown while
        /// the script runs occur on the background task and are handled in ScriptExecuter instead.
        /// </summary>
        public void Execute(StartExecuteScripInfo info, PostInfo postData)
        {
            try
            {
                if (postData == null)
                {
                    Log.Error("Expect postData not null");
                    return;
                }

                // Create PP
                var pp = PostLibrary.MakePP(info.AssemblyFile);
                // The job is registered before executer.Start so that ScriptStarted's list and the
                // finish lookup can find it. The indexer overwrites an existing entry for the same
                // processor.
                lock (RunningJobs)
                {
                    RunningJobs[pp] = info;
                }

                var sInfo = new PostStartInfo(postData, PostRunner);

                executer.Start(sInfo, pp);
            }
            catch (Exception e)
            {
                if (OnError != null)
                {
                    OnError(e, postData);
                }
                Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Stores postData as PostData before running, so that later runs requested from the IDE
        /// use it.
        /// </summary>
        public void ExecuteScript(ScriptInfo info, PostInfo postData)
        {
            // Shall not call when closed
            PostData = postData;

            var start = new StartExecuteScripInfo
            {
                AssemblyFile = info.AssemblyFile,
                ScriptFile = info.ScriptFile
            };
            Execute(start, postData);
        }

        /// <summary>
        /// Depends only on ideProcess, which the Exited handler in StartIDE sets back to null.
        /// </summary>
        public bool IDEIsRunning()
        {
            return ideProcess != null;
        }

        /// <summary>
        /// Rewrites the loaded-assembly file before every launch so the IDE sees the current
        /// references. It then starts the IDE executable with this process id as its only argument.
        /// </summary>
        void StartIDE()
        {
            PostLibrary.WriteLoadedAssemblyFile();

            var ideFile = Path.Combine(IDEFolder, GlobalPaths.ScriptIDEExeFile);
            var info = new ProcessStartInfo();
            // send the IDE this pid.
            info.Arguments = Process.GetCurrentProcess().Id.ToString();
            info.FileName = ideFile;

            ideProcess = new Process();
            // Without this setting, Process does not raise Exited, and ideProcess would never be
            // cleared.
            ideProcess.EnableRaisingEvents = true;
            ideProcess.StartInfo = info;
            ideProcess.Exited += (o, e) =>
            {
                ideProcess = null;
            };
            ideProcess.Start();
        }



    }
}
