/*
 * Extension methods that treat each list view item's Tag as its model object. They find items by
 * tag with object.Equals, list the tags of all or of the selected items filtered to a type, and
 * change the selection by tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// List view items carry their model object in Tag; these look items and selections up by it.
    /// </summary>
    public static class ListViewExtensions
    {
        public static ListViewItem LookupItemByTag(this ListView listView, object tag)
        {
            // Linear search with object.Equals, so a null tag matches the first untagged item;
            // null when nothing matches.
            return listView.Items.Cast<ListViewItem>().FirstOrDefault(i => Equals(i.Tag, tag));
        }

        /// <summary>
        /// Items whose Tag is null or not a T are skipped.
        /// </summary>
        public static IEnumerable<T> AllItem<T>(this ListView listView) where T : class => listView.Items.Cast<ListViewItem>().Select(i => i.Tag as T).Where(t => t != null);
        public static ListViewItem GetSelectedItemOrNull(this ListView listView)
        {
            // The first entry of SelectedItems, or null when nothing is selected.
            return listView.SelectedItems.Count > 0 ? listView.SelectedItems[0] : null;
        }

        public static T GetFirstSelectedOrNull<T>(this ListView listView) where T : class
        {
            return listView.GetSelected<T>().FirstOrDefault();
        }

        public static List<T> GetSelected<T>(this ListView listView) where T : class
        {
            return listView.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag as T).Where(t => t != null).ToList();
        }

        public static void UnselectAll(this ListView listView)
        {
            // The selection is copied to a list first, because clearing Selected changes
            // SelectedItems while it is being walked.
            foreach (ListViewItem item in listView.SelectedItems.Cast<ListViewItem>().ToList())
                item.Selected = false;
        }

        /// <summary>
        /// Adds to the current selection; tags with no matching item are skipped.
        /// </summary>
        public static void SelectByTags<T>(this ListView listView, IEnumerable<T> tags)
        {
            foreach (var tag in tags)
            {
                var item = listView.LookupItemByTag(tag);
                if (item != null)
                    item.Selected = true;
            }
        }
    }
}
