/*
 * Outcome of an import or export: either success with an optional export folder, or failure with
 * an optional message.
 */
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    public class ImportExportResult
    {
        public bool IsDone { get; }
        public string ExportFolder { get; }
        public string ErrorMessage { get; }

        public ImportExportResult(bool isDone, string exportFolder = null)
        {
            IsDone = isDone;
            ExportFolder = exportFolder;
        }

        /// <summary>
        /// A call with no arguments binds to this constructor and gives a failure with a null
        /// message.
        /// </summary>
        public ImportExportResult(string errorMessage = null)
        {
            IsDone = false; 
            ExportFolder = null;
            ErrorMessage = errorMessage;
        }
    }
}
