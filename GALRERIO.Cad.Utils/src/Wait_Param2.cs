/*
 * Works like Wait_Param but for a delegate of two typed arguments, which are boxed into a
 * two-element object array because the thread pool carries a single state object. The worker
 * unpacks and casts them, and the calling thread rethrows any recorded exception.
 */
using System;
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class Wait_Param2<T1, T2> : WaitBsae
    {
        public delegate void Run(T1 p1, T2 p2);

        private Wait_Param2<T1, T2>.Run _runAction;

        public static void DoRunAction(Wait_Param2<T1, T2>.Run action, T1 p1, T2 p2, MethodInvoker callback)
        {
            Wait_Param2<T1, T2> wait_Param2 = new Wait_Param2<T1, T2>(action, callback);
            wait_Param2.StartAction(p1, p2);
            if (wait_Param2.Error != null)
            {
                throw wait_Param2.Error;
            }
        }

        public static void DoRunAction(Wait_Param2<T1, T2>.Run action, T1 p1, T2 p2)
        {
            Wait_Param2<T1, T2>.DoRunAction(action, p1, p2, null);
        }

        protected Wait_Param2(Wait_Param2<T1, T2>.Run action, MethodInvoker callback) : base(callback)
        {
            this._runAction = action;
        }

        private void StartAction(T1 p1, T2 p2)
        {
            // Element 0 holds p1 and element 1 holds p2; DoAction reads them in that order.
            object[] obj = new object[] { p1, p2 };
            base.StartRunMethodAndWait(obj);
        }

        protected override void DoAction(object param)
        {
            object[] objArray = param as object[];
            try
            {
                // Finished is set in finally, so a failed cast or a throwing delegate still ends
                // the caller's wait.
                this._runAction((T1)objArray[0], (T2)objArray[1]);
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
