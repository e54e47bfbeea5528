/*
 * Saves and loads a Plate in a "Plate" subfolder as two dictionaries. typeInfo holds the id and
 * the assembly-qualified type name, and plateDict holds the plate's own data, whose shapes go
 * through the given ShapeSet.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;
using SOLSAREL.AppFrameWork;
using System.Text;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class PlateSerializeExtensions
    {
        public static void StorePlateToArchive(this IFolder folder, Plate plate, ShapeSet shapes)
        {
            // A null plate writes nothing, and loading then returns null because the folder is
            // absent.
            if (plate != null)
            {
                IFolder cFolder = folder.SubFolderCreate("Plate");
                DataDictionary dd = new DataDictionary();
                dd.AddValue("Id", plate.Id);
                dd.AddValue("type", plate.GetType().AssemblyQualifiedName);
                cFolder.StoreDataDictionary("typeInfo", dd);
                DataDictionary plateDict = new DataDictionary();
                plate.ToDataDictionary(plateDict, shapes);
                cFolder.StoreDataDictionary("plateDict", plateDict);
            }
        }

        public static Plate LoadPlateFromArchive(this IFolder folder, ShapeSet shapes)
        {
            Plate plate = null;
            if (folder.FolderExist("Plate"))
            {
                IFolder pFolder = folder.SubFolder("Plate");
                DataDictionary typeInfo = pFolder.LoadDataDictionary("typeInfo");
                string id = typeInfo.GetString("Id");

                // The concrete plate type is created from the stored name and id before its data
                // is filled in, so the type must still resolve at load time.
                plate = Plate.CreatePlate(typeInfo.GetString("type"), id);
                DataDictionary plateDict = pFolder.LoadDataDictionary("plateDict");
                plate.FromDataDictionary(plateDict, shapes);
            }
            return plate;
        }
    }
}
