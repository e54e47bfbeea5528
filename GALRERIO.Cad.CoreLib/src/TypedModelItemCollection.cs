/*
 * Narrows the ModelItemCollection API to items of type T, with typed versions of the enumerator,
 * indexer, ToArray and selection helpers. The typed members hide the base ones with new, so which
 * version runs depends on the static type of the reference. Through a ModelItemCollection
 * reference, GetSelected recurses into nested collections; through this type, it looks at direct
 * children only. Enumeration wraps the base list enumerator and casts each item with as, so any
 * non-T item added through the base API appears as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace GALRERIO.Cad.CoreLib
{
    public class TypedModelItemCollection<T> : ModelItemCollection, IEnumerable<T> where T:ModelItem
    {
        public TypedModelItemCollection() : base() { }
        public TypedModelItemCollection(ModelItem owner) : base(owner) { }

        /// <summary>
        /// Sized from Count and filled through the typed enumerator, so a non-T item leaves a null
        /// slot instead of being skipped.
        /// </summary>
        public new T[] ToArray()
        {
            T[] items = new T[Count];
            int index = 0;
            foreach (T item in this)
            {
                 items[index] = item;
                 index++;
            }
            return items;
        }

        /// <summary>
        /// Keeps only the elements that are T, so the result may be shorter than arr; null elements
        /// are dropped as well.
        /// </summary>
        public static T[] ConvertArray(ModelItem[] arr)
        {
            List<T> items = new List<T>();
            foreach (ModelItem item in arr)
            {
                if (item is T)
                {
                    items.Add(item as T);
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Appends to the caller's list and skips items it already contains, so calls on several
        /// collections gather a union without duplicates. Only direct children are visited.
        /// </summary>
        public void CollectItems<TP>(List<TP> list) where TP : class
        {
            foreach (ModelItem item in this)
            {
                if (item is TP && !list.Contains(item as TP))
                {
                    list.Add(item as TP);
                }
            }
        }

        public void CollectSelectedItems<TP>(List<TP> list) where TP : class
        {
            foreach (ModelItem item in this)
            {
                if (item is TP && item.Selected && !list.Contains(item as TP))
                {
                    list.Add(item as TP);
                }
            }
        }

        public void SetAllVisible(bool p)
        {
            foreach (ModelItem item in this)
            {
                item.Visible = p;
            }
        }

        /// <summary>
        /// Same behaviour and precondition as the base Replace: orgItem must be present, or Insert
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void Replace(T orgItem, T newItem)
        {
            int index = _items.IndexOf(orgItem);
            Remove(orgItem);
            newItem.Owner = this;
            _items.Insert(index, newItem);
            RaiseItemAdded(newItem);
        }

        public new List<T> GetSelected()
        {
            List<T> list = new List<T>();
            CollectSelectedItems<T>(list);
            return list;
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            this.BeginBulkUpdate();
            foreach (T item in items)
            {
                Remove(item);
            }
            this.EndBulkUpdate();//last one will raise  event for all..
        }

        public List<T> GetUnselectedItems()
        {
            List<T> unSelected = new List<T>();
            foreach (T item in this)
            {
                if (!item.Selected)
                {
                    unSelected.Add(item);
                }
            }
            return unSelected;
        }

        /// <summary>
        /// Returns the item only when exactly one child is selected. With none it returns null, and
        /// with two or more it returns null as soon as the second selected item is found.
        /// </summary>
        public T GetSoleSelectedItem()
        {
            T selected = null;
            foreach (T item in this)
            {
                if (item.Selected)
                {
                    if (selected != null)
                    {
                        return null;
                    }
                    else
                    {
                        selected = item;
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Sets Selected on each given item inside one bulk update. The items are not checked for
        /// membership in this collection.
        /// </summary>
        public void SelectItems(IEnumerable<T> items, bool selected)
        {
            BeginBulkUpdate();
            foreach (T item in items)
            {
                item.Selected = selected;
            }
            EndBulkUpdate();
        }

        /// <summary>
        /// Excludes items by reference identity, which the object casts enforce. notThisOne must
        /// not be null. Example: items [a, b, c] with notThisOne [b] give [a, c].
        /// </summary>
        public List<T> GetAllItems(T[] notThisOne)
        {
            List<T> all = new List<T>();
            foreach (T item in this)
            {
                bool excluded = false;
                foreach (T pinsch in notThisOne)
                {
                    if ((object)item == (object)pinsch)
                    {
                        excluded = true;
                        break;
                    }
                }
                if (!excluded)
                {
                    all.Add(item);
                }
            }
            return all;
        }

        public T GetFirstSelectedItem()
        {
            foreach (T item in this)
            {
                if (item.Selected)
                {
                    return item;
                }
            }
            return null;
        }

        public void AddRange(IEnumerable<T> items)
        {
            BeginBulkUpdate();
            foreach (T item in items)
            {
                Add(item);
            }
            EndBulkUpdate();
        }

        public new T[] GetVisibleItems()
        {
            List<T> visibleItems = new List<T>();
            foreach (T item in this)
            {
                if (item.Visible)
                {
                    visibleItems.Add(item);
                }
            }
            return visibleItems.ToArray();
        }

        /// <summary>
        /// Typed overloads forward to the base methods, so the rules for duplicates and missing
        /// items are the same.
        /// </summary>
        public void Remove(T value) { base.Remove(value); }
        public void Add(T value) { base.Add(value); }

        /// <summary>
        /// The getter returns null for a non-T item. The setter writes the slot directly, as the
        /// base indexer does.
        /// </summary>
        public new T this[int index]
        {
            get { return base[index] as T; }
            set { base[index] = value; }
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return base.GetEnumerator();
        }

        public new IEnumerator<T> GetEnumerator()
        {
            return new EnumeratorCast(base.GetEnumerator());
        }

        /// <summary>
        /// Adapter over the base list enumerator. The typed Current casts with as, while the
        /// non-generic Current returns the raw item.
        /// </summary>
        class EnumeratorCast : IEnumerator<T>
        {
            IEnumerator<ModelItem> _base;

            public EnumeratorCast(IEnumerator<ModelItem> baseEnum)
            {
                _base = baseEnum;
            }

            public T Current
            {
                get { return _base.Current as T; }
            }

            public void Dispose()
            {
                _base.Dispose();
            }

            object IEnumerator.Current
            {
                get { return _base.Current; }
            }

            public bool MoveNext()
            {
                return _base.MoveNext();
            }

            public void Reset()
            {
                _base.Reset();
            }
        }
    }
}
