/*
 * Persists view settings as one byte array through ResourceManager: storing packs the settings
 * dictionary into an in-memory archive, and loading opens those bytes as an archive and rebuilds
 * the settings from the same dictionary name.
 */
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.View;
using SOLSAREL.Config;

namespace SOLSAREL.FrameEditor
{
    public static class ViewSettingsStorage
    {
        /// <summary>
        /// Changing this key makes LoadViewSettings miss data stored under the old key and return
        /// null.
        /// </summary>
        static string VIEW_SETTINGS_STORAGE_ID = "ViewSettings.3"; 
        public static void StroreViewSettings(ViewSettings settings)
        {
            WindMill.Archive.ArchiveInfo info = new WindMill.Archive.ArchiveInfo("ViewSettings");
            WindMill.Archive.IArchive wdhs = WindMill.StructStorage.ArchiveProvider.Instance.CreateNewMemoryArchive(info);
            wdhs.RootFolder.StoreDataDictionary("ViewSettings", settings.ToDataDictioanry());
            
            ResourceManager.StoreObject(VIEW_SETTINGS_STORAGE_ID, wdhs.ToArray());
            wdhs.CloseArchive();
        }

        public static ViewSettings LoadViewSettings()
        {
            byte[] data = ResourceManager.GetTypedObject<byte[]>(VIEW_SETTINGS_STORAGE_ID);
            if(data!=null)
            {
                WindMill.Archive.DataDictionary dataDictionary = WindMill.StructStorage.ArchiveProvider.Instance.OpenExistingArchive(data).RootFolder.LoadDataDictionary("ViewSettings");
                return ViewSettings.FromDataDictionary(dataDictionary);
            }

            // Null means nothing has been stored under the key yet, so callers must cope with
            // having no settings.
            return null;
        }
    }
}
