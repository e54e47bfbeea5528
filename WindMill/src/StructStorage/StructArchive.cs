/*
 * Keeps an archive's header and its root folder tree in memory, and turns them into one byte
 * layout. ToArray writes a magic number, the archive ID, the document ID and the version text,
 * then the folder tree. Read reverses this: ReadInfo checks the magic and reads the header, then
 * the root folder reads the rest. Save writes these bytes to the path whenever one is set, and
 * SaveAs sets the path first.
 */
using System;
using System.IO;
using WindMill.Archive;

namespace WindMill.StructStorage
{
    internal class StructArchive : IArchive
    {
        internal const int Magic = 0x52414D57; // "WMAR"

        private readonly StructFolder _root = new StructFolder();
        private string _path;
        private bool _closed;

        public StructArchive(ArchiveInfo info, string path)
        {
            Info = info;
            _path = path;
        }

        public ArchiveInfo Info { get; }

        public IFolder RootFolder => _root;

        public byte[] ToArray()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // Read expects this exact field order. Null IDs are written as empty strings, so they
            // come back empty, not null.
            writer.Write(Magic);
            writer.Write(Info.ArchiveID ?? "");
            writer.Write(Info.DocumentID ?? "");
            writer.Write(Info.ArchiveVersion.ToString());
            _root.Write(writer);
            return stream.ToArray();
        }

        /// <summary>A memory archive has no file; Save leaves it as it is.</summary>
        public void Save()
        {
            if (_path != null)
            {
                File.WriteAllBytes(_path, ToArray());
            }
        }

        public void SaveAs(string path)
        {
            _path = path;
            Save();
        }

        /// <summary>
        /// Only sets the flag that IsClosed reports. The folder contents stay in memory.
        /// </summary>
        public void CloseArchive() => _closed = true;

        public bool IsClosed() => _closed;

        internal static ArchiveInfo ReadInfo(BinaryReader reader)
        {
            if (reader.ReadInt32() != Magic)
            {
                throw new InvalidDataException("Not an archive");
            }
            // C# evaluates arguments left to right, so the archive ID is read before the document
            // ID. Version.Parse throws if the stored text is malformed.
            return new ArchiveInfo(reader.ReadString(), reader.ReadString()) { ArchiveVersion = Version.Parse(reader.ReadString()) };
        }

        internal static StructArchive Read(BinaryReader reader, string path)
        {
            var archive = new StructArchive(ReadInfo(reader), path);
            archive._root.Read(reader);
            return archive;
        }
    }
}
