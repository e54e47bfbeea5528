/*
 * Records pairs of old and new model items from an XYZ update, where a null on one side means the
 * item exists on the other side only. FEXYZItemUpdateResult builds the pairs from new items only,
 * old items only, items matched by ID, or a single pair, and lets callers query new items by type,
 * old items, or membership by reference.
 */
namespace SOLSAREL.Models
{
    using System;
    using System.Collections.Generic;
     using System.Linq;

    /// <summary>
    /// This class holds old and new Frame/SeamModelItem
    /// during a XYZ Update.
    ///</summary>    

    public sealed class FEXYZUpdateItem
    {
        public FEXYZUpdateItem(FEItem oldItem, FEItem newItem)
        {
            this.OldItem = oldItem;
            this.NewItem = newItem;
        }

        public FEItem OldItem { get; }
        public FEItem NewItem { get; }

        /// <summary>
        /// Reference equality only; an item with an equal ID but a different object is not matched.
        /// </summary>
        public bool Contains(FEItem item)
        {
            return ReferenceEquals(item, this.OldItem)
                || ReferenceEquals(item, this.NewItem);
        }
    }

    /// <summary>
    /// This class holds a collection of FEXYZUpdateItem
    ///</summary>
    public sealed class FEXYZItemUpdateResult
    {
        public IReadOnlyList<FEXYZUpdateItem> Items => this.items;
        public int Count => this.items.Count;
        private List<FEXYZUpdateItem> items = new List<FEXYZUpdateItem>();

        public FEXYZItemUpdateResult(IEnumerable<FEItem> newItems)
        {
            foreach (var item in newItems)
                Add(null, item);
        }

        public void AddOldItems(IEnumerable<FEItem> oldItems)
        {
            foreach (var item in oldItems)
                Add(item, null);
        }

        /// <summary>
        /// Pairs each modified item with the first old item of the same ID, or with null when none
        /// matches.
        /// </summary>
        public FEXYZItemUpdateResult(
        IEnumerable<FEItem> oldItems, IEnumerable<FEItem> modified)
        {
            foreach (var newItem in modified)
            {
                var oldItem = oldItems.FirstOrDefault(f => f.ID == newItem.ID);
                Add(oldItem, newItem);
            }
        }

        public FEXYZItemUpdateResult(FEItem oldItem, FEItem newItem)
        {
            Add(oldItem, newItem);
        }

        public FEXYZItemUpdateResult()
        {
        }

        public bool Contains(FEItem item)
        {
            foreach (var i in this.Items)
            {
                if (i.Contains(item))
                    return true;
            }
            return false;
        }

        public IEnumerable<FEFrame> NewFrames() => NewItems<FEFrame>();

        /// <summary>
        /// Pairs without a new item, or whose new item is not a T, are skipped.
        /// </summary>
        public IEnumerable<T> NewItems<T>() where T : FEItem
        {
            foreach (var item in this.Items)
            {
                if (item.NewItem is T t)
                    yield return t;
            }
        }

        public IEnumerable<FEItem> OldItems()
        {
            foreach (var item in this.Items)
            {
                if (item.OldItem == null)
                    continue;

                yield return item.OldItem;
            }
        }

        /// <summary>
        /// An old item already recorded is ignored together with its new partner; pairs with a null
        /// old item are always added.
        /// </summary>
        public void Add(FEItem oldItem, FEItem newItem)
        {
            if (oldItem != null && this.OldItems().Contains(oldItem))
                return;

            this.items.Add(new FEXYZUpdateItem(oldItem, newItem));
        }
    }
}
