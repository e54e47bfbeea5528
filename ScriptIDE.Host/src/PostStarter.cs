/*
 * Gives the host UI a facade over the shared IDEStarter: it opens the IDE, runs the selected
 * post-processor, starts batches and re-raises IDEStarter events as its own. Events are delivered
 * through InvokeAction, which posts them to the SynchronizationContext captured in the
 * constructor, so handlers run on the thread that created this object. Connect subscribes to the
 * IDEStarter and runner events, and Disconnect unsubscribes them. The isRunning flag blocks
 * RunPost from starting overlapping runs; it is set when a run starts and cleared by the finish or
 * error event.
 */
using SOLSAREL.Models;
using SOLSAREL.NCCode;
using SOLSAREL.Post;
using log4net;
using ScriptInterface;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ScriptIDE
{
    public class PostStarter
    {
        static ILog Log = LogManager.GetLogger(typeof(PostStarter));
        /// <summary>
        /// Captured once at construction; every event this class raises is posted here.
        /// </summary>
        SynchronizationContext context;
        /// <summary>
        /// Static, so the first use of PostStarter creates the IDEStarter with all of its side
        /// effects.
        /// </summary>
        static IDEStarter ScriptIDEStarter = IDEStarter.Instance;
        public PostStarter()
        {
            context = SynchronizationContext.Current;
            batchRunner = new PostBatchRunner(this);
        }

        static PostLibrary PostLib { get { return PostLibrary.Instance; } }
        /// <summary>
        /// Opens the IDE only when AddNewPP.Add() returns true.
        /// </summary>
        public void NewPP(PostInfo postData)
        {
            if (AddNewPP.Add())
            {
                ShowIDE(postData);
            }
        }

        public void CloseIDE()
        {
            ScriptIDEStarter.CloseIDE();
        }

        /// <summary>
        /// Sets PostData before showing the IDE, so runs the IDE requests afterwards use this post.
        /// </summary>
        public void ShowIDE(PostInfo postData)
        {
            ScriptIDEStarter.PostData = postData;
            ScriptIDEStarter.ShowIDE();

            if (HasSelectedPostProcessor())
            {
                // If ide start for first time let it start to listen on process part before bringing up selected script
                System.Threading.Thread.Sleep(200);
                // Sent after the short wait, naming the selected post-processor's full file name.
                // Like any Send, it is dropped if the IDE is not running.
                ScriptIDEStarter.Send(new OpenScript
                {
                    ScriptFile = GetSelectedPPFullFilename()
                });
            }
        }

        /// <summary>
        /// Subscribing twice without Disconnect would make each handler run twice per event.
        /// </summary>
        public void Connect()
        {
            ScriptIDEStarter.PostRunner.GCodeChanged += Post_GCodeChanged;
            ScriptIDEStarter.OnWriterFinished += Starter_OnWriterFinished;
            ScriptIDEStarter.OnExecuteStarted += Starter_OnExecuteStarted;
            ScriptIDEStarter.OnError += ScriptIDEStarter_OnError;

        }

        private void Runner_WriterFinished(PostInfo arg1, PostPResult arg2)
        {

        }

        /// <summary>
        /// Uses batchRunner as the connected marker, so a second call does nothing.
        /// </summary>
        public void Disconnect()
        {
            if (batchRunner != null)
            {
                ScriptIDEStarter.PostRunner.GCodeChanged -= Post_GCodeChanged;
                ScriptIDEStarter.OnWriterFinished -= Starter_OnWriterFinished;
                ScriptIDEStarter.OnExecuteStarted -= Starter_OnExecuteStarted;
                ScriptIDEStarter.OnError -= ScriptIDEStarter_OnError;
                batchRunner = null;
            }
        }

        /// <summary>
        /// Clears the flag so that RunPost can start again after a failed start.
        /// </summary>
        private void ScriptIDEStarter_OnError(Exception arg1, PostInfo arg2)
        {
            isRunning = false;
        }

        /// <summary>
        /// Ignored while a previous run has neither finished nor failed, when info is null, or when
        /// no post-processor is selected; returns whether the run was started.
        /// </summary>
        public bool RunPost(PostInfo info)
        {
            if (isRunning)
                return false;

            if (info == null)
                return false;
            // A run starts only if a post-processor is selected and its state reports CanExecute.
            // The flag is set before the call, so a second RunPost made during the run returns
            // false.
            var state = PostLibrary.Instance.GetSelectedPPState();
            if (state != null && state.CanExecute())
            {
                isRunning = true;
                ExecuteScript(state, info);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks CanExecute again because this method is public. It passes the compiled assembly
        /// path and the script file name on to the IDEStarter.
        /// </summary>
        public void ExecuteScript(ScriptState state, PostInfo info)
        {
            if (state != null && state.CanExecute())
            {
                var sInfo = new ScriptInfo
                {
                    AssemblyFile = state.Result.PathToAssembly,
                    ScriptFile = state.Result.ScriptFilename
                };
                ScriptIDEStarter.ExecuteScript(sInfo, info);
            }
        }

        private bool HasSelectedPostProcessor()
        {
            return !string.IsNullOrEmpty(GetSelectedPPFullFilename());
        }

        private void Starter_OnExecuteStarted(PostInfo obj)
        {
            InvokeAction(() =>
            {
                if (ExecuteStarted != null)
                {
                    ExecuteStarted(obj);
                }
            });
        }

        public event Action<PostInfo, string> OnGCodeChanged;
        public event Action<PostInfo, PostPResult> WriterFinished;
        public event Action<PostInfo> ExecuteStarted;
        bool isRunning;

        PostBatchRunner batchRunner;
        public void StartBatch(IEnumerable<PostInfo> items)
        {
            batchRunner.Start(items);
        }

        string GetSelectedPPFullFilename()
        {
            return PostLib.GetSelectedPPFullFilename();
        }
        /// <summary>
        /// The flag is cleared inside the posted action, so it changes on the context thread, just
        /// before WriterFinished handlers run.
        /// </summary>
        private void Starter_OnWriterFinished(PostPResult result, PostInfo data)
        {
            InvokeAction(() =>
            {
                isRunning = false;
                if (WriterFinished != null)
                {
                    WriterFinished(data, result);
                }
            });
        }

        /// <summary>
        /// G-code changes are not forwarded while no IDE process is running.
        /// </summary>
        private void Post_GCodeChanged(JD2PostRunner runner, string e)
        {
            if (!ScriptIDEStarter.IDEIsRunning())
                return;
            InvokeAction(() => {
                if (OnGCodeChanged != null)
                {
                    OnGCodeChanged(runner.PostInfo, e);
                }
            });
        }

        /// <summary>
        /// Handler exceptions are caught and logged inside the posted callback so they do not
        /// escape on the context thread. The outer catch covers failures of Post itself.
        /// </summary>
        void InvokeAction(Action action)
        {
            try
            {
                context.Post((obj) =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        LogError(e);
                    }
                }, null);
            }
            catch (Exception e)
            {
                LogError(e);
            }

        }

        /// <summary>
        /// Recurses through InnerException, logging each message and stack trace from the outermost
        /// exception inward.
        /// </summary>
        void LogError(Exception e)
        {
            if (e != null)
            {
                Log.ErrorFormat("{0} {1}", e.Message, e.StackTrace);
                LogError(e.InnerException);
            }
        }
    }
}
