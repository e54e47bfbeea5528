using System.Reactive.Concurrency;
using System.Threading;
using System.Windows.Forms;
using Solsarel.Core.Reactive;

namespace SOLSAREL.PlasmaTech
{
    /// <summary>
    /// Schedulers of a Windows Forms program: MainThread runs work on the UI thread of the thread
    /// that makes this object.
    /// </summary>
    public class WinformsRuntimeSchedulers : ISchedulerProvider
    {
        public WinformsRuntimeSchedulers()
        {
            MainThread = new SynchronizationContextScheduler(SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext());
        }

        public IScheduler MainThread { get; }
    }
}
