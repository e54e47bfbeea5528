using System;
using System.Threading;
using System.Threading.Tasks;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Runs background work one task after the other. Each task's completion or error handler
    /// runs on the thread that started it (the UI thread), unless the task was aborted.
    /// </summary>
    public class SingleThreadTask
    {
        private Task last = Task.FromResult(0);
        private int generation;

        public event Action OnStart;
        public event Action OnStop;

        public void StartTask(Action work, Action finished, Action<Exception> error)
        {
            var context = SynchronizationContext.Current;
            int started = generation;
            OnStart?.Invoke();
            last = last.ContinueWith(_ =>
            {
                Exception failure = null;
                if (started == generation)
                {
                    try { work(); }
                    catch (Exception e) { failure = e; }
                }
                SendOrPostCallback complete = o =>
                {
                    // An aborted task ends without a word, so it cannot touch a closed window.
                    if (started != generation)
                        return;
                    OnStop?.Invoke();
                    if (failure != null)
                        error?.Invoke(failure);
                    else
                        finished?.Invoke();
                };
                if (context != null)
                    context.Post(complete, null);
                else
                    complete(null);
            }, TaskScheduler.Default);
        }

        /// <summary>
        /// Drops the running and waiting tasks: their work is skipped if not begun and their
        /// handlers are not called.
        /// </summary>
        public void AbortCurrentTask()
        {
            Interlocked.Increment(ref generation);
        }
    }
}
