/*
 * Saves and loads a Tube in a "Tube" subfolder. A tubeType dictionary holds the id and the
 * assembly-qualified type name, and the tube writes its own data into the same folder.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class TubeSerializeExtensions
    {
        public static void StoreTubeToArchive(this IFolder folder, Tube tube, ShapeSet shapes)
        {
            // A null tube writes nothing, and loading then returns null because the folder is
            // absent.
            if (tube != null)
            {
                IFolder cFolder = folder.SubFolderCreate("Tube");
                DataDictionary dd = new DataDictionary();
                dd.AddValue("Id", tube.Id);
                dd.AddValue("type", tube.GetType().AssemblyQualifiedName);
                cFolder.StoreDataDictionary("tubeType", dd);
                // StorageOptions.Default is used, and the tube's shapes go into the shared
                // ShapeSet.
                tube.StoreToArchive(cFolder, StorageOptions.Default, shapes);
            }
        }

        public static Tube LoadTubeFromArchive(this IFolder folder, ShapeSet shapes)
        {
            Tube tube = null;
            if (folder.FolderExist("Tube"))
            {
                IFolder cFolder = folder.SubFolder("Tube");
                DataDictionary typeInfo = cFolder.LoadDataDictionary("tubeType");
                string id = typeInfo.GetString("Id");
                var res = Tube.CreateTube(typeInfo.GetString("type"), id);
                // CreateTube may give no tube for the stored type name. Then null is returned and
                // no data is loaded.
                if (res.Tube != null)
                {
                    tube = res.Tube;
                    tube.LoadFromArchive(cFolder, shapes);
                }
            }
            return tube;
        }
    }

}
