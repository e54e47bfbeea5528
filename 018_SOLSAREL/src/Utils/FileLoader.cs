using System.IO;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    public static class FileLoader
    {
        /// <summary>
        /// Reads the whole file at once; the node name becomes the file name without folders, and
        /// only a JD2Model records the full path.
        /// </summary>
        public static JD2Node Load(string filename)
        {
            var tubeCamModel = CloneExtensions.NodeFromByteArray(File.ReadAllBytes(filename));
            tubeCamModel.Name = Path.GetFileName(filename); 

            if (tubeCamModel is JD2Model jModel)
                jModel.FilePath = filename;

            return tubeCamModel;
        }
    }
}
