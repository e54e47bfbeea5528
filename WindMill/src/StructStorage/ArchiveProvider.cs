using System.IO;
using WindMill.Archive;

namespace WindMill.StructStorage
{
    /// <summary>
    /// Creates and opens archives. An archive lives in memory; on disk and in ToArray it is one
    /// binary stream: a header (magic, archive id, document id, version) and then the root folder.
    /// The stream is not a zip, so a project file zipped after saving is told apart from one that
    /// is not.
    /// </summary>
    public class ArchiveProvider
    {
        public static ArchiveProvider Instance { get; } = new ArchiveProvider();

        public IArchive CreateNewMemoryArchive(ArchiveInfo info) => new StructArchive(info, null);

        /// <summary>The archive gets its file with SaveAs.</summary>
        public IArchive CreateNewArchive(ArchiveInfo info) => new StructArchive(info, null);

        /// <summary>The file is written on Save.</summary>
        public IArchive CreateNewArchive(string path, ArchiveInfo info) => new StructArchive(info, path);

        public IArchive OpenExistingArchive(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                return StructArchive.Read(reader, null);
            }
        }

        public IArchive OpenExistingArchive(string path) => OpenExistingArchive(path, false, false);

        /// <summary>Save writes back to path.</summary>
        public IArchive OpenExistingArchive(string path, bool readOnly, bool useShadowArchive)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                var archive = StructArchive.Read(reader, path);
                archive.Info.ReadOnly = readOnly;
                archive.Info.UseShadowArchive = useShadowArchive;
                return archive;
            }
        }

        public bool IsArchive(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                return reader.BaseStream.Length >= 4 && reader.ReadInt32() == StructArchive.Magic;
            }
        }

        /// <summary>Reads the header only.</summary>
        public ArchiveInfo GetArchiveInfo(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                return StructArchive.ReadInfo(reader);
            }
        }
    }
}
