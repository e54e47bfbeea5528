/*
 * Keeps a list of FEGridData children and remembers which one of them is active, saving that
 * choice alongside the archive. On store, the base class stores first, then a separate dictionary
 * under the "GridDataList" entry holds the active child's ID, or no key when nothing is active. On
 * load, the base load runs first, and only then is the stored ID resolved with GetFirstById, so
 * the lookup sees whatever that load restored.
 */
namespace SOLSAREL.Models
{
    using System.Linq;
    using AppFrameWork;
    using WindMill.Archive;

    /// <summary>
    /// 处理孔数据的列表，可用于gui
    /// </summary>
    public class FEGridDataList : JD2ModelSameChildType<FEGridData>
    {
        #region Fields

        private const string STORAGE_ID = "GridDataList";
        /// <summary>
        /// Key inside the stored dictionary; separate from STORAGE_ID, which names the dictionary
        /// entry within the folder.
        /// </summary>
        private const string ActiveGridID = "ActiveGrid.ID";

        #endregion Fields

        #region Properties

        private FEGridData activeGrid;

        public FEGridData ActiveGrid
        {
            get
            {
                return this.activeGrid;
            }

            set
            {
                // Announced under EventTypes.ActiveGrid so listeners can tell this change apart
                // from others; assigning null clears the active grid.
                this.SetAndRaiseIfChanged(value, ref this.activeGrid, null, EventTypes.ActiveGrid);
            }
        }

        #endregion Properties

        #region Methods

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // Archives without this entry leave ActiveGrid as it was.
            if (!folder.FileExist(STORAGE_ID))
            {
                return;
            }

            var ar = folder.LoadDataDictionary(STORAGE_ID);
            if (ar.Contains(ActiveGridID))
            {
                var id = ar.GetString(ActiveGridID);
                this.ActiveGrid = this.GetFirstById(id);
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var ar = new DataDictionary();

            // With no active grid the dictionary is still written, just without the key, so
            // loading finds the entry but skips the lookup.
            if (this.ActiveGrid != null)
            {
                ar.AddValue(ActiveGridID, this.ActiveGrid.ID);
            }

            folder.StoreDataDictionary(STORAGE_ID, ar);
        }

        #endregion Methods

        #region Classes

        public static class EventTypes
        {
            #region Fields

            public const string ActiveGrid = "ActiveGrid";

            #endregion Fields
        }

        #endregion Classes
    }
}
