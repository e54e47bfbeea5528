/*
 * Typed view of a model whose children are expected to be T. It re-raises the base child
 * notifications as typed events and casts the children, the first child and indexed children to T.
 * The base JD2Node events still fire alongside these typed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.AppFrameWork
{
    public class JD2ModelSameChildType<T> : JD2Model where T : JD2Node
    {
        public event Action<T> ChildAdded;
        public event Action<T> ChildRemoved;
        public event Action<T> AfterChildRemoved;

        public JD2ModelSameChildType()
        {

        }

        public JD2ModelSameChildType(JD2ModelSameChildType<T> orginal) : base(orginal)
        {

        }


        /// <summary>
        /// Cast throws InvalidCastException during enumeration if a child is not a T, while the
        /// other members here return null for such a child.
        /// </summary>
        public new IEnumerable<T> Children
        {
            get { return base.Children.Cast<T>(); }
        }

        protected override void OnChildAdded(JD2Node item)
        {
            base.OnChildAdded(item);
            // Runs after the base handler, so base ChildAdded and DescendentChanged listeners see
            // the item first; the typed argument is null if the item is not a T.
            ChildAdded?.Invoke(item as T);
        }
        protected override void OnChildRemoved(JD2Node item)
        {
            base.OnChildRemoved(item);
            ChildRemoved?.Invoke(item as T);
        }

        protected override void OnAfterChildRemoved(JD2Node item)
        {
            base.OnAfterChildRemoved(item);
            AfterChildRemoved?.Invoke(item as T);
        }

        public new T FirstChild()
        {
            return (Count == 0) ? null : base.FirstChild() as T;
        }


        public T GetFirstById(string id)
        {
            return base.GetFirstById(id) as T;
        }


        public T this[int index]
        {
            get
            {
                return base[index] as T;
            }
        }
    }
}
