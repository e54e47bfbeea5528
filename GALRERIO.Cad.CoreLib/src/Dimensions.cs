/*
 * Keeps a project's length dimensions and links some of them to tubes through each dimension's
 * Tag. Tube dimensions are found by a linear search on Tag. They are either created with an offset
 * taken from the tube's material or updated in place, and they are removed through the same
 * removal methods as any other dimension. Storage writes each dimension as its own data dictionary
 * in a Dimension.items subfolder and adds the tube id when the Tag is a tube. Loading resolves
 * that id back to a tube through the project before the dimension is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Event argument class for events related to a length dimension
    /// </summary>
    public class LengthDimensionEventArgs : EventArgs
    {
        public LengthDimensionEventArgs(DimensionItem lengthDimension)
        {
            LengthDimension = lengthDimension;
        }
        /// <summary>
        /// The affected dimension.
        /// </summary>
        public DimensionItem LengthDimension
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Collects LengthDimensions.
    /// </summary>
    public class Dimensions : TypedModelItemCollection<DimensionItem>
    {
        public Project Project
        {
            get;
            private set;
        }

        internal Dimensions(Project project)
            :base(project)
        {
            this.Project = project;

        }

        /// <summary>
        /// Returns the first dimension whose Tag is this tube, or null when none matches.
        /// </summary>
        DimensionItem FindTubeDimension(Tube t)
        {
            foreach (var d in this)
            {
                if (d.Tag == t)
                {
                    return d;
                }
            }
            return null;
        }

        void AddOrChangeTubeDimension(Tube tube)
        {
            // User-defined tubes get no automatic dimension, and an existing one is left as it is.
            if (tube.IsUserDefined)
            {
                return;
            }
            DimensionItem d = FindTubeDimension(tube);
            if (d == null)
            {
                // The offset is twice the largest profile size, so a profile size of 40 gives an
                // offset of 80.
                DimensionItem dd = new DimensionItem(tube.Point(0), tube.Point(1), tube.MaterialDescription.MaxProfileSize * 2.0, "", tube.UpVector);
                dd.Tag = tube;
                AddDimension(dd);
            }
            else
            {
                // An existing dimension keeps its own offset and text and only follows the tube's
                // end points and up vector.
                d.Change(tube.Point(0), tube.Point(1), d.Offset, d.Text, tube.UpVector, null);
            }
        }

        void RemoveTubeDimension(Tube tube)
        {
            if (tube == null)
            {
                return;
            }

            // Only the first dimension tagged with this tube is removed.
            var d = FindTubeDimension(tube);
            if (d != null)
            {
                RemoveDimension(d);
            }
        }

        /// <summary>
        /// Add new dimension.
        /// </summary>
        /// <param name="dimension"></param>
        public void AddDimension(DimensionItem dimension)
        {
            // Adding the same dimension twice still leaves a single entry.
            if (!Contains(dimension))
            {
                Add(dimension);
            }
        }

        /// <summary>
        /// Remove selected dimensions.
        /// </summary>
        public void RemoveSelected()
        {
            RemoveDimensions(GetSelected<DimensionItem>());
        }

        /// <summary>
        ///  Remove dimensions.
        /// </summary>
        /// <param name="dimensions"></param>
        public void RemoveDimensions(IEnumerable<DimensionItem> dimensions)
        {
            foreach (var d in dimensions)
            {
                RemoveDimension(d);
            }
        }

        /// <summary>
        /// Add dimensions.
        /// </summary>
        /// <param name="dimensions"></param>
        public void AddDimensions(IEnumerable<DimensionItem> dimensions)
        {
            foreach (var d in dimensions)
            {
                AddDimension(d);
            }
        }

        /// <summary>
        /// Remove a dimension.
        /// </summary>
        /// <param name="dimension"></param>
        public void RemoveDimension(DimensionItem dimension)
        {
            Remove(dimension);
        }

        #region Stroage
        internal void LoadFromArchive(IFolder folder)
        {
            var itemsFolder = folder.SubFolder("Dimension.items");
            foreach (var file in itemsFolder.ItemInfo.Files())
            {
                var dd = itemsFolder.LoadDataDictionary(file.Name);
                var d = new DimensionItem();
                d.LoadFromArchive(dd);
                if (dd.Contains("TubeId"))
                {
                    // Tag is set before the dimension is added, so the tube link is already in
                    // place when the item joins the collection.
                    d.Tag = Project.GetTubeById(dd.GetString("TubeId"));
                }
                AddDimension(d);
            }

        }

        internal void StoreToArchive(IFolder folder)
        {
            var itemsFolder = folder.SubFolderCreate("Dimension.items");
            int index = 0;
            foreach (var d in this)
            {
                DataDictionary dd = new DataDictionary();
                d.StoreToArchive(dd);
                if (d.Tag is Tube)
                {
                    Tube tube = d.Tag as Tube;
                    dd.AddValue("TubeId", tube.Id);
                }
                // The index counts up once per stored dimension, giving the names Dimension.0,
                // Dimension.1 and so on.
                itemsFolder.StoreDataDictionary(String.Format("{0}.{1}", "Dimension", index), dd);
                index++;
            }
        }
        #endregion
    }
}
