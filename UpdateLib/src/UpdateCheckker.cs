using System.Threading;

namespace UpdateLib
{
    /// <summary>
    /// Checks once in the background whether an update is available and, if so, calls the given
    /// action on the thread that made the checker.
    /// </summary>
    public class UpdateCheckker
    {
        public UpdateCheckker(UpdateManager updateManager, System.Action updateAvailable)
        {
            var context = SynchronizationContext.Current;
            var thread = new Thread(() =>
            {
                if (updateManager.GetStartType() != StartType.Update)
                    return;
                if (context != null)
                    context.Post(_ => updateAvailable(), null);
                else
                    updateAvailable();
            }) { IsBackground = true };
            thread.Start();
        }
    }
}
