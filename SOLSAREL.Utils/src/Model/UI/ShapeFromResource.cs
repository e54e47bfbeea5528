using System.IO;
using BELTETRA.OCDotNet;

namespace SOLSAREL.Model.UI
{
    /// <summary>
    /// Shapes and pictures of the machine (chuck, motor case, torch ...) drawn beside the tubes.
    /// Pictures lie in the folder "Resources" beside the program. The shape files do not ship, so
    /// every shape is a blank placeholder: a box of 10 × 10 × 10 at the origin.
    /// </summary>
    public static class ShapeFromResource
    {
        public static string GetFullFilePath(string name)
        {
            var folder = Path.GetDirectoryName(typeof(ShapeFromResource).Assembly.Location);
            return Path.Combine(folder, "Resources", name);
        }

        public static OCTopoDS_Shape LoadShape(string name)
        {
            return new OCBRepPrimAPI_MakeBox(10, 10, 10).Shape();
        }
    }
}
