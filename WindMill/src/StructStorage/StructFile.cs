/*
 * Wraps a file's bytes in a MemoryStream and reads or writes typed values in
 * BinaryReader/BinaryWriter format, so values must be loaded in the same order and types they were
 * stored. Null data gives an empty write-mode stream, and non-null data a read-mode one. Closing
 * with commit copies the written bytes into the owning folder under the file's name.
 */
using System.IO;
using WindMill.Archive;

namespace WindMill.StructStorage
{
    /// <summary>
    /// A file opened for reading reads the stored bytes; a file opened for writing collects the
    /// values and stores them in its folder when it is closed.
    /// </summary>
    internal class StructFile : IFile
    {
        private readonly StructFolder _folder;
        private readonly string _name;
        private readonly MemoryStream _stream;
        private readonly BinaryReader _reader;
        private readonly BinaryWriter _writer;

        public StructFile(StructFolder folder, string name, byte[] data)
        {
            _folder = folder;
            _name = name;
            // Only one of _reader and _writer is set. A Load call on a write-mode file, or a Store
            // call on a read-mode file, throws NullReferenceException.
            _stream = data == null ? new MemoryStream() : new MemoryStream(data);
            if (data == null)
            {
                _writer = new BinaryWriter(_stream);
            }
            else
            {
                _reader = new BinaryReader(_stream);
            }
        }

        /// <summary>
        /// Looked up by name on each call, so a newly created file has no file entry until Close
        /// commits it.
        /// </summary>
        public IArchiveEntry Entry => _folder.LookupInfo(_name);

        public void LoadFromArchive(out bool value) => value = _reader.ReadBoolean();
        /// <summary>
        /// The Int32 length prefix matches StoreToArchive(byte[]). ReadBytes returns fewer bytes if
        /// the stream ends early.
        /// </summary>
        public void LoadFromArchive(out byte[] value) => value = _reader.ReadBytes(_reader.ReadInt32());
        public void LoadFromArchive(out double value) => value = _reader.ReadDouble();
        public void LoadFromArchive(out long value) => value = _reader.ReadInt64();
        public void LoadFromArchive(out int value) => value = _reader.ReadInt32();
        public void LoadFromArchive(out string value) => value = _reader.ReadString();

        public void StoreToArchive(bool value) => _writer.Write(value);

        public void StoreToArchive(byte[] value)
        {
            // The length goes first so LoadFromArchive knows how many bytes follow. A null array
            // throws here.
            _writer.Write(value.Length);
            _writer.Write(value);
        }

        public void StoreToArchive(double value) => _writer.Write(value);
        public void StoreToArchive(long value) => _writer.Write(value);
        public void StoreToArchive(int value) => _writer.Write(value);
        public void StoreToArchive(string value) => _writer.Write(value);

        public void Close() => Close(true);

        /// <summary>A written file is stored in its folder unless commit is false.</summary>
        public void Close(bool commit)
        {
            // Read-mode files have no writer, so closing them changes nothing. StoreRawData
            // replaces any earlier data under the name and stamps the current time.
            if (_writer != null && commit)
            {
                _folder.StoreRawData(_name, _stream.ToArray());
            }
        }
    }
}
