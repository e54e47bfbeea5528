using System;

namespace WindMill.Archive
{
    /// <summary>
    /// Identifies an archive: the ids and the version are written into the archive's header, so
    /// they can be read from a file without loading its content.
    /// </summary>
    public class ArchiveInfo
    {
        public ArchiveInfo() : this("", "")
        {
        }

        public ArchiveInfo(string archiveId) : this(archiveId, "")
        {
        }

        public ArchiveInfo(string archiveId, string documentId)
        {
            ArchiveID = archiveId;
            DocumentID = documentId;
        }

        public string ArchiveID { get; set; }
        public string DocumentID { get; set; }
        public Version ArchiveVersion { get; set; } = new Version(1, 0);
        public bool UseShadowArchive { get; set; }
        public bool ReadOnly { get; set; }
        public bool PassWordProtected { get; set; }
    }
}
