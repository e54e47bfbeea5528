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

        /// <summary>
        /// Load as a T; null when the file holds something else.
        /// </summary>
        public static T LoadFromFile<T>(string filename) where T : JD2Node
        {
            return Load(filename) as T;
        }

        /// <summary>
        /// A saved model (.jd2job, .jd2pjob, .jd2frame) with its file path; null when the file holds
        /// another kind of model.
        /// </summary>
        public static T LoadModel<T>(string filename) where T : JD2Model
        {
            return LoadFromFile<T>(filename);
        }
    }
}
