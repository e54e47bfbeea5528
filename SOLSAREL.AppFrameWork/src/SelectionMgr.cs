using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Manager  for selected items
    /// </summary>
    public class SelectionMgr
    {

        public SelectionMgr()
        {

        }
        private List<JD2Node> selected = new List<JD2Node>();

        /// <summary>
        /// Returns selected  items
        /// </summary>
        public IEnumerable<JD2Node> SelectedItems
        {
            // Returns the live list, so callers see later changes and must not enumerate it while
            // the selection changes.
            get { return selected; }
        }

        /// <summary>
        /// Selects new items
        /// </summary>
        /// <param name="items">Items to select</param>
        public void AddSelected(IEnumerable<JD2Node> items)
        {

            // SelectionChanged is raised once for the whole batch, and only when at least one new
            // item was added.
            bool hasBegun = false;
            foreach (var i in items)
            {
                if (i != null && !IsSelected(i))
                {
                    selected.Add(i);
                    hasBegun = true;
                }
            }
            if (hasBegun)
            {
                RaiseChanged();
            }
        }
        /// <summary>
        /// Toggels selection on item
        /// </summary>
        /// <param name="item">Item</param>
        public void ToggelSelection(JD2Node item)
        {
            if (IsSelected(item))
            {
                UnSelect(item);
            }
            else
            {
                Select(item);
            }
        }
        /// <summary>
        /// Toggels selection on a number of items
        /// </summary>
        /// <param name="items">Items</param>
        public void ToggelSelection(IEnumerable<JD2Node> items)
        {
            foreach (var item in items)
            {
                if (item != null)
                {
                    // Unlike AddSelected, the batch toggle changes the list directly and raises
                    // SelectionChanged once, even when nothing changed.
                    if (selected.Contains(item))
                    {
                        selected.Remove(item);
                    }
                    else
                    {
                        selected.Add(item);
                    }


                }

            }

            RaiseChanged();
        }
        private void Select(JD2Node item)
        {
            if (item==null)
            {
                return;
            }
            if (!IsSelected(item))
            {
                selected.Add(item);
                RaiseChanged();
            }
        }

        /// <summary>
        /// Unselects item
        /// </summary>
        /// <param name="item">Item to unselect</param>
        public void UnSelect(JD2Node item)
        {
            if (IsSelected(item))
            {
                selected.Remove(item);
                RaiseChanged();
            }
        }

        /// <summary>
        /// Cleares current selection
        /// </summary>
        public void UnSelectAll()
        {
            if (HasSelected)
            {
                selected.Clear();
                RaiseChanged();
            }
        }

        /// <summary>
        /// Eventis raised whenever selection changes
        /// </summary>
        public event Action SelectionChanged;

        private void RaiseChanged()
        {
            SelectionChanged?.Invoke();
        }

        public void AddToSelected(JD2Node i)
        {
            if (i==null)
            {
                return;
            }
            if (!IsSelected(i))
            {
                selected.Add(i);
                RaiseChanged();
            }
        }

        /// <summary>
        /// Has selected items
        /// </summary>
        public bool HasSelected
        {
            get { return selected.Count > 0; }
        }

        /// <summary>
        /// Returns selected items if only one is selected
        /// </summary>
        public JD2Node SingleSelected
        {
            get
            {
                // Null both when nothing is selected and when more than one item is selected.
                if (selected.Count == 1)
                    return selected[0];
                else
                    return null;
            }

            set
            {
                // Assigning the current single item does nothing; assigning null clears the
                // selection and raises the event.
                if (value != SingleSelected || selected.Count > 1)
                {
                    selected.Clear();
                    if (value != null)
                    {
                        selected.Add(value);
                    }
                    RaiseChanged();
                }
            }
        }
        /// <summary>
        /// Returns true if any of the items specified is selected
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool SomeSelected(IEnumerable<JD2Node> items)
        {
            foreach (var item in items)
            {
                if (IsSelected(item))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Determines if item is selected
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public bool IsSelected(JD2Node i)
        {
            return selected.Contains(i);
        }

        /// <summary>
        /// Removes all items that are not of specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void KeepOnlyOfType<T>() where T : JD2Node
        {
            bool needUpdate = false;
            // Iterates over a copy because items are removed from the list during the loop.
            foreach (var i in selected.ToList())
            {
                if (!(i is T))
                {
                    selected.Remove(i);
                    needUpdate = true;
                }
            }
            if (needUpdate)
                RaiseChanged();
        }
        /// <summary>
        /// Checks if there is at least one hit of specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool HasItemsOfType<T>() where T : JD2Node
        {
            var ch = selected.FirstOrDefault(i => i is T);
            return ch != null;
        }
        /// <summary>
        /// Returns items of specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> ItemsOfType<T>() where T : JD2Node
        {
            return selected.OfType<T>();
        }
        /// <summary>
        /// Unselect all items and selects items specifie
        /// </summary>
        /// <param name="items"></param>
        public void SetSelected(IEnumerable<JD2Node> items)
        {
            // Always raises SelectionChanged, even when the new set equals the old one.
            selected.Clear();
            foreach (var item in items)
            {
                if (item != null)
                {
                    selected.Add(item);
                }
            }
            RaiseChanged();
        }
    }
}
