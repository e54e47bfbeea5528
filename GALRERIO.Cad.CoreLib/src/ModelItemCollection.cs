/*
 * Keeps an ordered list of child model items, some of which may be collections themselves, so the
 * items form a tree. Add, Insert, Replace and Remove keep each child's Owner pointing at this
 * collection. They also raise OnItemAdded or OnItemRemoved, followed by the child's own Changed
 * notification carrying an EventType aspect. Operations on several items wrap their work in
 * BeginBulkUpdate/EndBulkUpdate from the base class. Some queries recurse into nested collections
 * (GetSelected, ContainsDeep), while others look only at direct children (HasSelectedItems,
 * SelectedCount, GetVisibleItems, LookupItem).
 */
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class ModelItemCollection : ModelItem, IEnumerable<ModelItem>
    {
        /// <summary>
        /// Backing list in insertion order. Add and Insert refuse an item that is already present,
        /// so an item added through them appears at most once.
        /// </summary>
        protected List<ModelItem> _items = new List<ModelItem>();

        public event ModelItemEventHandler OnItemAdded;
        public event ModelItemEventHandler OnItemRemoved;

        public ModelItemCollection()
            : base(null)
        {
        }
        public ModelItemCollection(ModelItem owner)
            : base(owner)
        {
        }
        public virtual bool HasItems
        {
            get
            {
                return Count > 0;
            }
        }

        /// <summary>
        /// Checks direct children only, so a selected item inside a nested collection is not seen
        /// here.
        /// </summary>
        public virtual bool HasSelectedItems
        {
            get
            {
                foreach (ModelItem item in this)
                {
                    if (item.Selected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a list with all the selected items, even the ones that are
        /// in a nested collection.
        /// </summary>
        public virtual List<T> GetSelected<T>() where T : class
        {
            List<T> list = new List<T>();
            // A nested collection is tested itself and then searched. A selected collection of
            // type T therefore comes before its own selected descendants, and the order is
            // depth-first in list order.
            foreach (ModelItem item in this)
            {
                if (item.Selected && item is T)
                {
                    list.Add(item as T);
                }
                if (item is ModelItemCollection)
                {
                    list.AddRange((item as ModelItemCollection).GetSelected<T>());
                }
                
            }
            return list;
        }


        /// <summary>
        /// Flattens one level only: a nested collection is added, followed by its direct children,
        /// but collections inside those are not expanded. Example: children [a, B], where B holds
        /// [c, D] and D holds [e], give [a, B, c, D]; e is left out.
        /// </summary>
        public virtual List<ModelItem> GetItems()
        {
            List<ModelItem> list = new List<ModelItem>();
            foreach (ModelItem item in this)
            {
                list.Add(item);
                if (item is ModelItemCollection)
                {
                    list.AddRange(item as ModelItemCollection);
                }

            }
            return list;
        }

        /// <summary>
        /// Returns a list with all the selected items, even the ones that are
        /// in a nested collection.
        /// </summary>
        public virtual List<ModelItem> GetSelected()
        {
            List<ModelItem> list = new List<ModelItem>();
            foreach (ModelItem item in this)
            {
                if (item.Selected)
                {
                    list.Add(item);
                }

                if (item is ModelItemCollection)
                {
                    list.AddRange((item as ModelItemCollection).GetSelected());
                }
            }
            return list;
        }

        /// <summary>
        /// Looks only at direct children. It appends to the caller's list without clearing it or
        /// checking for duplicates.
        /// </summary>
        public virtual void CollectSelectedShapeItems(List<ShapeItem> selected)
        {
            foreach (ModelItem item in this)
            {
                if (item.Selected && item is ShapeItem)
                {
                    selected.Add((item as ShapeItem));
                }
            }
        }




        /// <summary>
        /// An empty collection counts as all visible.
        /// </summary>
        public bool AllVisible
        {
            get
            {
                bool allVsisible = true;
                foreach (ModelItem item in this)
                {
                    if (!item.Visible)
                    {
                        allVsisible = false;
                        break;
                    }
                }
                return allVsisible;
            }
        }

        /// <summary>
        /// Counts direct children only, unlike GetSelected, which also counts nested items.
        /// </summary>
        public int SelectedCount
        {
            get
            {
                int nr = 0;
                foreach (ModelItem item in this)
                {
                    if (item.Selected)
                    {
                        nr++;
                    }
                }
                return nr;
            }
        }

        public virtual void ReverseAllSelections()
        {
            // An empty collection returns before BeginBulkUpdate, so no bulk update is started or
            // ended for it; SelectAll and UnselectAll do the same.
            if (Count == 0)
            {
                return;
            }
            BeginBulkUpdate();
            foreach (ModelItem item in this)
            {
                item.Selected = !item.Selected;
            }
            EndBulkUpdate();
        }

        public virtual void SelectAll()
        {
            if (Count == 0)
            {
                return;
            }
            BeginBulkUpdate();
            foreach (ModelItem item in this)
            {
                item.Selected = true;
            }
            EndBulkUpdate();
        }

        public virtual void UnselectAll()
        {
            if (Count == 0)
            {
                return;
            }
            BeginBulkUpdate();
            foreach (ModelItem item in this)
            {
                item.Selected = false;
            }
            EndBulkUpdate();
        }

        /// <summary>
        /// orgItem must be in the collection. Otherwise IndexOf gives -1, nothing is removed and
        /// Insert throws ArgumentOutOfRangeException. The new item takes the old slot, and
        /// listeners see Removed for orgItem and then Added for newItem, with no bulk update around
        /// them. newItem is not checked for duplicates.
        /// </summary>
        public void Replace(ModelItem orgItem, ModelItem newItem)
        {
            int index = _items.IndexOf(orgItem);
            Remove(orgItem);
            newItem.Owner = this;
            _items.Insert(index, newItem);
            RaiseItemAdded(newItem);
        }

        /// <summary>
        /// Duplicates and indexes outside 0..Count are ignored silently, and an index equal to
        /// Count appends. Example: with 3 items, Insert(3, x) appends x, while Insert(4, x) does
        /// nothing.
        /// </summary>
        public void Insert(int index, ModelItem value)
        {
            if (_items.Contains(value))
            {
                return;
            }
            if (index > _items.Count || index < 0)
            {
                return;
            }
            value.Owner = this;
            _items.Insert(index, value);
            RaiseItemAdded(value);
        }

        /// <summary>
        /// Adding an item that is already present does nothing and raises no event. Owner is set
        /// before the event, so handlers see the item already attached.
        /// </summary>
        public void Add(ModelItem value)
        {
            if (_items.Contains(value))
            {
                return;
            }
            value.Owner = this;
            _items.Add(value);
            RaiseItemAdded(value);
        }

        public int Count { get { return _items.Count; } }

        /// <summary>
        /// Each item still goes through Add, so duplicates in the input are skipped one by one.
        /// </summary>
        public void AddRange(IEnumerable<ModelItem> items)
        {
            this.BeginBulkUpdate();
            foreach (ModelItem item in items)
            {
                Add(item);
            }
            this.EndBulkUpdate();//last one will raise event for all..
        }

        public void RemoveRange(IEnumerable<ModelItem> items)
        {
            this.BeginBulkUpdate();
            foreach (ModelItem item in items)
            {
                Remove(item);
            }
           this.EndBulkUpdate();//last one will raise event for all..
        }

        /// <summary>
        /// The collection-level event fires first, then the item's own Changed notification with
        /// the Added aspect.
        /// </summary>
        protected virtual void RaiseItemAdded(ModelItem value)
        {
            if (OnItemAdded != null)
            {
                OnItemAdded(this, new ModelItemEventArgs(value, ""));
            }
            value.RaiseChanged(ModelItemCollection.EventType.Added);
        }

        protected virtual void RaiseItemRemoved(ModelItem value)
        {
            if (OnItemRemoved != null)
            {
                OnItemRemoved(this, new ModelItemEventArgs(value, ""));
            }
            value.RaiseChanged(ModelItemCollection.EventType.Removed);
        }

        public ModelItem[] GetVisibleItems()
        {
            List<ModelItem> visibleItems = new List<ModelItem>();
            foreach (ModelItem item in this)
            {
                if (item.Visible)
                {
                    visibleItems.Add(item);
                }
            }
            return visibleItems.ToArray();
        }

        public List<TYPE> GetItemsOfType<TYPE>() where TYPE : class
        {
            List<TYPE> list = new List<TYPE>();
            foreach (ModelItem item in _items)
            {
                if (item is TYPE)
                {
                    list.Add(item as TYPE);
                }
            }
            return list;
        }

        /// <summary>
        /// The setter writes the slot directly. It does not set Owner, check for duplicates or
        /// raise Added/Removed events.
        /// </summary>
        public ModelItem this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        /// <summary>
        /// Fires an BULK CLEAR EVENT
        /// </summary>
        public void Clear()
        {
            // Removes from the front one item at a time, so each item gets its Removed event and
            // has its Owner cleared. The Clear aspect is raised on the collection itself before
            // the bulk update ends.
            BeginBulkUpdate();
            while (_items.Count > 0)
            {
                Remove(_items[0]);
            }
            RaiseChanged(ModelItemCollection.EventType.Clear);
            EndBulkUpdate();
        }

        public bool IsValidIndex(int index)
        {
            return index >= 0 && index < this.Count;
        }

        /// <summary>
        /// An item that is not present is ignored. The Removed event is raised while value.Owner
        /// still points here, and Owner is cleared only afterwards.
        /// </summary>
        public void Remove(ModelItem value)
        {
            if (!_items.Contains(value)) return;
            _items.Remove(value);
            RaiseItemRemoved(value);
            value.Owner = null;
        }

        /// <summary>
        /// Checks direct children first, then recurses depth-first into each nested collection. A
        /// null value returns false without searching.
        /// </summary>
        public bool ContainsDeep(ModelItem value)
        {
            if (value == null)
            {
                return false;
            }
            if (Contains(value))
            {
                return true;
            }
            foreach (ModelItem item in this)
            {
                if (item is ModelItemCollection && (item as ModelItemCollection).ContainsDeep(value))
                {
                    return true;
                }
            }
            return false;
        }

        public bool Contains(ModelItem value)
        {
            return _items.Contains(value);
        }

        public bool Contains(string id)
        {
            return LookupItem(id) != null;
        }

        /// <summary>
        /// Linear search of direct children by Id that returns the first match or null.
        /// Contains(string) is therefore false for ids held only in nested collections.
        /// </summary>
        public ModelItem LookupItem(string id)
        {
            foreach (ModelItem element in _items)
            {
                if (element.Id == id)
                {
                    return element;
                }
            }
            return null;
        }

        public int IndexOf(ModelItem value)
        {
            return _items.Contains(value) ? _items.IndexOf(value) : -1;
        }

        /// <summary>
        /// The getter returns a copy. The setter replaces the whole list without raising Added or
        /// Removed events and without clearing Owner on previously held items; it only sets Owner
        /// on the new ones.
        /// </summary>
        public ModelItem[] Items
        {
            get
            {
                return ToArray();
            }
            set
            {
                _items = new List<ModelItem>(value);
                foreach (ModelItem item in _items)
                {
                    item.Owner = this;
                }
            }
        }


        public ModelItem[] ToArray()
        {
            return _items.ToArray();
        }

        public IEnumerator<ModelItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Aspect names passed to RaiseChanged so that listeners can tell membership changes apart
        /// from other changes.
        /// </summary>
        public static class EventType
        {
            public static string Added = "Added";
            public static string Removed = "Removed";
            public static string Clear = "Clear";
        }
    }
}
