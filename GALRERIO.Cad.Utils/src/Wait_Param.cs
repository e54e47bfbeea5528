/*
 * Works like Wait but passes one typed argument to the delegate: the argument travels through the
 * thread pool as the object state and is cast back to P on the worker thread. Any exception the
 * delegate throws is rethrown on the calling thread after the wait.
 */
using System;
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class Wait_Param<P> : WaitBsae
    {
        public delegate void Run(P param);

        private Wait_Param<P>.Run _runAction;

        public static void DoRunAction(Wait_Param<P>.Run action, P param, MethodInvoker callback)
        {
            Wait_Param<P> wait_Param = new Wait_Param<P>(action, callback);
            wait_Param.StartAction(param);
            if (wait_Param.Error != null)
            {
                throw wait_Param.Error;
            }
        }

        public static void DoRunAction(Wait_Param<P>.Run action, P param)
        {
            Wait_Param<P>.DoRunAction(action, param, null);
        }

        protected Wait_Param(Wait_Param<P>.Run action, MethodInvoker callback) : base(callback)
        {
            this._runAction = action;
        }

        private void StartAction(P param)
        {
            base.StartRunMethodAndWait(param);
        }

        protected override void DoAction(object param)
        {
            try
            {
                // The cast back to P happens inside try, so a failure there is also reported
                // through Error.
                this._runAction((P)param);
            }
            catch (Exception exception)
            {
                base.Error = exception;
            }
            finally
            {
                base.Finished = true;
            }
        }
    }
}
