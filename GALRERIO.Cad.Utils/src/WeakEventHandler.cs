/*
 * Wraps an event handler so the event source holds only a weak reference to the subscriber: the
 * method is kept, the target is held weakly, and Handler rebuilds a delegate on each call and
 * invokes it only while the target is still alive.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace GALRERIO.Cad.Utils
{
    [DebuggerNonUserCode]
    public sealed class WeakEventHandler<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly WeakReference _targetReference;

        private readonly MethodInfo _method;

        public WeakEventHandler(EventHandler<TEventArgs> callback)
        {
            this._method = callback.Method;
            // Passing false means the reference stops tracking the object once it is finalized.
            this._targetReference = new WeakReference(callback.Target, false);
        }

        [DebuggerNonUserCode]
        public void Handler(object sender, TEventArgs e)
        {
            if (this._targetReference.IsAlive)
            {
                object target = this._targetReference.Target;
                Action<object, TEventArgs> action = (Action<object, TEventArgs>)Delegate.CreateDelegate(typeof(Action<object, TEventArgs>), target, this._method, true);
                if (action != null)
                {
                    action(sender, e);
                }
            }
        }
    }
}
