using SOLSAREL.Config;
using SOLSAREL.Units;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// The length unit that DXF drawings are read and written in, kept in the user's settings.
    /// </summary>
    public class ImportExportParameters
    {
        private const string StorageID = "ImportExportParameters";
        private static ImportExportParameters instance;

        public LengthUnit Unit = LengthUnit.Milimeter;
        /// <summary>
        /// When set, the unit is asked for at every import and export.
        /// </summary>
        public bool AlwaysAskForUnits;

        public static ImportExportParameters Instance =>
            instance ?? (instance = ResourceManager.GetTypedObject<ImportExportParameters>(StorageID) ?? new ImportExportParameters());

        public static void ChangeAndStore(ImportExportParameters parameters)
        {
            instance = parameters;
            ResourceManager.StoreObject(StorageID, parameters);
        }
    }
}
