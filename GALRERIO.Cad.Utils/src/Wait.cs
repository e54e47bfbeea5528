/*
 * Runs a parameterless delegate on a thread-pool thread while the calling thread waits in the base
 * class's message-pumping loop, then rethrows on the calling thread any exception the delegate
 * raised.
 */
using System;
using System.Windows.Forms;
using GALRERIO.Cad.Logger;


namespace GALRERIO.Cad.Utils
{
    public class Wait : WaitBsae
    {
        public delegate void Run();

        private Wait.Run _runAction;

        /// <summary>
        /// The callback, if given, runs repeatedly on the calling thread while the action executes;
        /// null skips it.
        /// </summary>
        public static void DoRunAction(Wait.Run action, MethodInvoker callback)
        {
            Wait wait = new Wait(action, callback);
            wait.StartRunMethodAndWait(null);
            if (wait.Error != null)
            {
                throw wait.Error;
            }
        }

        public static void DoRunAction(Wait.Run action)
        {
            Wait.DoRunAction(action, null);
        }

        protected Wait(Wait.Run action, MethodInvoker callback) : base(callback)
        {
            this._runAction = action;
        }

        protected override void DoAction(object param)
        {
            try
            {
                this._runAction();
            }
            catch (Exception exception)
            {
                base.Error = exception;
            }
            finally
            {
                // Set in finally so the caller's wait loop ends even when the action throws.
                base.Finished = true;
            }
        }
    }
}
