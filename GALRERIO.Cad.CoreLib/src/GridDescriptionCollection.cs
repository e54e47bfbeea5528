using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Event argument class for events that are related to grid description.
    /// </summary>
    public class GridDescriptionEventArgs : EventArgs
    {
        internal GridDescriptionEventArgs(GridDescription g)
        {
            GridDescription = g;
        }
        /// <summary>
        /// The affected grid description
        /// </summary>
        public GridDescription GridDescription
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Ordered list of grid descriptions with add, remove and bulk-change events.
    /// </summary>
    public class GridDescriptionCollection : IEnumerable<GridDescription>
    {
        /// <summary>
        /// Occours, when a new grid description added. Parameter: GridDescriptionEventArgs
        /// </summary>
        public event EventHandler<GridDescriptionEventArgs> GridAdded;
        /// <summary>
        /// Occours, when a grid description removed. Parameter: GridDescriptionEventArgs
        /// </summary>
        public event EventHandler<GridDescriptionEventArgs> GridRemoved;
        /// <summary>
        /// Occours, when this collection changes. Parameter: EventArgs
        /// </summary>
        public event EventHandler Changed;

        List<GridDescription> _list = new List<GridDescription>();

        List<GridDescription> List
        {
            get
            {
                return _list;
            }
        }

        /// <summary>
        /// Add a grid description
        /// </summary>
        /// <param name="g"></param>
        public void Add(GridDescription g)
        {
            // Duplicates and null are not rejected; the same object can be added twice.
            List.Add(g);
            if (GridAdded != null)
            {
                GridAdded(this, new GridDescriptionEventArgs(g));
            }
        }

        /// <summary>
        /// Remove a grid description
        /// </summary>
        /// <param name="g"></param>
        public void Remove(GridDescription g)
        {
            // GridRemoved fires only when the item was actually present.
            if (List.Contains(g))
            {
                List.Remove(g);
                if (GridRemoved != null)
                {
                    GridRemoved(this, new GridDescriptionEventArgs(g));
                }
            }
        }

        /// <summary>
        /// Remove a collection of grid descriptions
        /// </summary>
        /// <param name="items"></param>
        public void RemoveRange(IEnumerable<GridDescription> items)
        {
            // Per-item GridRemoved is not raised here; listeners get only one Changed event, even
            // when nothing was removed.
            foreach (var i in items)
            {
                List.Remove(i);
            }
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Get a name which dose not exists in the current collection.
        /// </summary>
        /// <returns></returns>
        public string GetNonExistName()
        {
            // Names are tried from "GridDescription1" upward until one is unused, e.g. the result
            // is "GridDescription3" when 1 and 2 exist.
            int i = 0;
            string name;
            do
            {
                i++;
                name = "GridDescription" + i.ToString();
            } while (GetGridByName(name) != null);
            return name;
        }

        /// <summary>
        /// Add a new grid description
        /// </summary>
        /// <returns>the new created grid description</returns>
        public GridDescription AddNew()
        {
            GridDescription ret = new GridDescription();
            ret.Name = GetNonExistName();
            Add(ret);
            return ret;
        }

        /// <summary>
        /// returns a grid description by its name.
        /// If the grid description dose not exists, null will be returned.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public GridDescription GetGridByName(string name)
        {
            foreach (var n in List)
            {
                // Comparison is ordinal and case sensitive; the first match wins.
                if (n.Name == name)
                {
                    return n;
                }
            }
            return null;
        }

        /// <summary>
        /// Number of elements in this collection
        /// </summary>
        public int Count
        {
            get
            {
                return List.Count;
            }
        }

        /// <summary>
        /// Remove all grid descriptions.
        /// </summary>
        public void Clear()
        {
            // Only Changed is raised, not GridRemoved per item.
            List.Clear();
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        #region stroage
        /// <summary>
        /// Load all grid descriptions from archive. 
        /// </summary>
        /// <param name="folder"></param>
        internal void LoadFromArchive(IFolder folder)
        {

            // Each file in the folder is one grid description; load order follows the folder
            // listing, and each load raises GridAdded.
            foreach (var f in folder.ItemInfo.Files())
            {
                GridDescription g = new GridDescription();
                g.LoadFromArchive(folder, f.Name);
                Add(g);
            }
        }

        /// <summary>
        /// Store grid descriptions to archive.
        /// </summary>
        /// <param name="folder"></param>
        internal void StoreToArchive(IFolder folder)
        {
            foreach (var g in List)
            {
                // The name is used as the file name, so two grids with the same name overwrite
                // each other.
                g.StoreToArchive(folder, g.Name);
            }
        }

        #endregion

        #region IEnumerable Member

        public IEnumerator<GridDescription> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        #region IEnumerable Member
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }

}
