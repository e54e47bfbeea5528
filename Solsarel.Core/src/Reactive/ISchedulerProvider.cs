using System.Reactive.Concurrency;

namespace Solsarel.Core.Reactive
{
    public interface ISchedulerProvider
    {
        /// <summary>
        /// Scheduler of the UI thread; view models raise their changes on it.
        /// </summary>
        IScheduler MainThread { get; }
    }
}
