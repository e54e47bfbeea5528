/*
 * Supplies the shared machinery for running work off the calling thread while that thread stays
 * responsive. StartRunMethodAndWait registers the instance as an application message filter,
 * queues the subclass's DoAction on the thread pool, then polls Finished, which the worker must
 * set when done; meanwhile the caller pumps messages and runs the optional callback. Subclasses
 * record a failure in Error for the caller to read after the wait.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.Utils
{
    public abstract class WaitBsae : IMessageFilter
    {
        private static int WM_MOUSEMOVE = 512;

        private static int WM_LBUTTONDOWN = 513;

        private static int WM_LBUTTONUP = 514;

        private bool _finished;

        private MethodInvoker _callback;

        private object _threadLock = new object();

        protected Exception Error
        {
            get;
            set;
        }

        protected WaitBsae(MethodInvoker callback)
        {
            this._callback = callback;
        }

        protected abstract void DoAction(object obj);

        /// <summary>
        /// Returning true discards the message, so mouse moves and left-button presses and releases
        /// reach no window while a wait is in progress; all other messages pass through.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            return this.BlockMessage(m);
        }

        private bool BlockMessage(Message msg)
        {
            if (msg.Msg == WaitBsae.WM_MOUSEMOVE)
            {
                return true;
            }
            if (msg.Msg == WaitBsae.WM_LBUTTONDOWN)
            {
                return true;
            }
            return msg.Msg == WaitBsae.WM_LBUTTONUP;
        }

        private void AddMessageFilter()
        {
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Each pass runs the callback, sleeps 10 ms and calls Application.DoEvents so painting and
        /// other queued messages are still handled.
        /// </summary>
        private void WaitForFinish()
        {
            while (!this.Finished)
            {
                if (this._callback != null)
                {
                    this._callback();
                }
                Thread.Sleep(10);
                Application.DoEvents();
            }
            this._callback = null;
        }

        protected void StartRunMethodAndWait(object obj)
        {
            // The filter is added before the work is queued and removed in finally, so input stays
            // blocked for the whole wait and is restored even if the loop throws.
            this.AddMessageFilter();
            try
            {
                this.Finished = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.DoAction), obj);
                this.WaitForFinish();
            }
            finally
            {
                this.RemoveMessageFilter();
            }
        }

        private void RemoveMessageFilter()
        {
            Application.RemoveMessageFilter(this);
        }

        protected bool Finished
        {
            get
            {
                bool finished;
                lock (this._threadLock)
                {
                    finished = this._finished;
                }
                return finished;
            }
            set
            {
                lock (this._threadLock)
                {
                    this._finished = value;
                }
            }
        }
    }
}
