using System;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Project settings stored with the project: id, lock, tube labels and last change.
    /// </summary>
    public class ProjectInfo
    {
        const string FileName = "ProjectInfo";

        public string ProjectId { get; set; }
        public bool IsLocked { get; set; }
        public bool LabelTubes { get; set; }
        public DateTime LastModDat { get; set; } = DateTime.Now;

        public void StoreToDataFolder(IFolder folder)
        {
            DataDictionary dd = new DataDictionary();
            dd.AddValue("ProjectId", ProjectId);
            dd.AddValue("IsLocked", IsLocked);
            dd.AddValue("LabelTubes", LabelTubes);
            dd.AddValue("LastModDat", LastModDat);
            folder.StoreDataDictionary(FileName, dd);
        }

        /// <summary>
        /// A folder without project info (older files) gives a new one.
        /// </summary>
        public static ProjectInfo GetProjectInfoFromFolder(IFolder folder)
        {
            ProjectInfo info = new ProjectInfo();
            if (folder.FileExist(FileName))
            {
                DataDictionary dd = folder.LoadDataDictionary(FileName);
                info.ProjectId = dd.GetString("ProjectId");
                info.IsLocked = dd.GetBoolean("IsLocked");
                info.LabelTubes = dd.GetBoolean("LabelTubes");
                info.LastModDat = dd.GetDateTime("LastModDat");
            }
            return info;
        }
    }
}
