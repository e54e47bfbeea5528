/*
 * Keeps an ordered list of tube ends, each a tube paired with an end index, where tubes match by
 * reference identity, not by value. AddItem does not check for duplicates, so LookupItem returns
 * the first match and RemoveItem removes only that one.
 */
using System.Collections;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeEndCollection : IEnumerable<TubeEnd>
    {
        List<TubeEnd> _items = new List<TubeEnd>();

        public TubeEnd AddItem(Tube t, int end)
        {
            TubeEnd item = new TubeEnd(t, end);
            _items.Add(item);
            return item;
        }
        
        public TubeEnd this[int index] => _items[index];
        
        public int Count => _items.Count;

        public void Clear() => _items.Clear();
        
        public void RemoveItem(Tube t, int end)
        {
            TubeEnd item = LookupItem(t, end);
            if (item != null)
            {
                _items.Remove(item);
            }
        }

        public TubeEnd LookupItem(Tube t, int end)
        {
            foreach (TubeEnd item in _items)
            {
                if (ReferenceEquals(item.Tube, t) && item.End == end)
                {
                    return item;
                }
            }
            return null;
        }

        public bool Contains(Tube t, int end) => LookupItem(t, end) != null;

        /// <summary>
        /// True for any end of the tube, unlike the two-argument overload.
        /// </summary>
        public bool Contains(Tube t)
        {
            foreach (TubeEnd item in _items)
            {
                if (ReferenceEquals(item.Tube, t))
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerator<TubeEnd> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
