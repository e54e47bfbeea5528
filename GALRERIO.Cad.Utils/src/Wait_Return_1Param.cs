/*
 * Runs a delegate through WaitBsae and hands its result back to the caller. DoRunAction builds an
 * instance, StartAction calls StartRunMethodAndWait, and the overridden DoAction stores either the
 * result or the caught exception. DoRunAction then throws any stored exception. Wait_Return does
 * the same for delegates without a parameter.
 */
using System;
using System.Windows.Forms;
namespace GALRERIO.Cad.Utils {

    public class Wait_Return_1Param<R, P> : WaitBsae {

        public delegate R Run(P param);
        Run _runAction;

        R _result;

        public static R DoRunAction(Run action, P param, MethodInvoker callback) {
            Wait_Return_1Param<R, P> poup = new Wait_Return_1Param<R, P>(action, callback);
            var retVal = poup.StartAction(param);
            // The exception caught in DoAction is thrown again here, so failures of the action
            // reach the caller of DoRunAction.
            if (poup.Error != null) {
                throw poup.Error;
            }
            return retVal;
        }

        public static R DoRunAction(Run action, P param) {
            return Wait_Return_1Param<R, P>.DoRunAction(action, param, null);
        }

        protected Wait_Return_1Param(Run action, MethodInvoker callback) : base(callback) {
            _runAction = action;
        }

        private R StartAction(P param) {
            StartRunMethodAndWait(param);
            return _result;
        }

        /// <summary>
        /// A mismatched param makes the (P) cast throw, and that exception is caught and stored
        /// too; Finished is set in finally, so it is raised on failure as well.
        /// </summary>
        protected override void DoAction(Object param) {
            try {
                _result = _runAction((P)param);
            } catch (Exception ex) {
                Error = ex;
            } finally {
                Finished = true;
            }
        }
    }


    public class Wait_Return<R> : WaitBsae {

        public delegate R Run();

        Run _runAction;

        R _result;

        public static R DoRunAction(Run action, MethodInvoker callback) {
            Wait_Return<R> poup = new Wait_Return<R>(action, callback);
            var retVal = poup.StartAction();
            if (poup.Error != null) {
                throw poup.Error;
            }
            return retVal;
        }

        public static R DoRunAction(Run action) {
            return Wait_Return<R>.DoRunAction(action, null);
        }

        protected Wait_Return(Run action, MethodInvoker callback) : base(callback) {
            _runAction = action;
        }

        private R StartAction() {
            // No parameter is needed, so null is passed to the base.
            StartRunMethodAndWait(null);
            return _result;
        }

        protected override void DoAction(Object param) {
            try {
                _result = _runAction();
            } catch (Exception ex) {
                Error = ex;
            } finally {
                Finished = true;
            }
        }
    }

}
