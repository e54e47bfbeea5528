/*
 * Forwards the given directories to the CAD library's static SHX lookup setting on DxfModel.
 */
namespace GALRERIO.Cad.DxfLib
{
    public static class DwgDxfLib
    {
        public static void AddShxLookupDirectories(params string[] directories)
        {
            WW.Cad.Model.DxfModel.AddShxLookupDirectories(directories);
        }
    }
}
