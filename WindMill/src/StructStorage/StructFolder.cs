/*
 * Holds an in-memory tree of named files (byte arrays) and named subfolders, each with a
 * last-write time and kept in the order first added. Files and folders live in separate
 * collections, so one name can be both. Data dictionaries are stored as BinaryFormatter bytes in
 * ordinary files. Write and Read walk the tree depth-first in the same layout: file count, then
 * each file's name, time, length and bytes, then folder count, then each folder's name and time
 * followed at once by its own contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using WindMill.Archive;

namespace WindMill.StructStorage
{
    internal class StructFolder : IFolder, IItemInfo
    {
        /// <summary>Items by name, in the order they were first stored.</summary>
        private class Items<T> : KeyedCollection<string, T> where T : IArchiveEntry
        {
            /// <summary>
            /// KeyedCollection throws on a duplicate key, so every Add here is guarded by Contains.
            /// Renaming an item after adding it would break lookup.
            /// </summary>
            protected override string GetKeyForItem(T item) => item.Name;

            /// <summary>
            /// Returns null for a missing name, since both item types are classes.
            /// </summary>
            public T Find(string name) => Contains(name) ? this[name] : default(T);
        }

        private class FileEntry : IArchiveEntry
        {
            public string Name { get; set; }
            public DateTime LastWriteDate { get; set; }
            public byte[] Data { get; set; }
        }

        private class FolderEntry : IArchiveEntry
        {
            public string Name { get; set; }
            public DateTime LastWriteDate { get; set; }
            public StructFolder Folder { get; } = new StructFolder();
        }

        private readonly Items<FileEntry> _files = new Items<FileEntry>();
        private readonly Items<FolderEntry> _folders = new Items<FolderEntry>();

        public IFolder SubFolder(string name) => _folders.Find(name)?.Folder;

        public IFolder SubFolderCreate(string name)
        {
            if (!_folders.Contains(name))
            {
                // An existing folder is returned unchanged, and its date is not touched.
                _folders.Add(new FolderEntry { Name = name, LastWriteDate = DateTime.Now });
            }
            return _folders[name].Folder;
        }

        public bool FileExist(string name) => _files.Contains(name);

        public bool FolderExist(string name) => _folders.Contains(name);

        public bool ItemExist(string name) => FileExist(name) || FolderExist(name);

        public DataDictionary LoadDataDictionary(string name)
        {
            var data = LoadRawData(name);
            // Null when no file has that name.
            return data == null ? null : (DataDictionary)new BinaryFormatter().Deserialize(new MemoryStream(data));
        }

        public void StoreDataDictionary(string name, DataDictionary dictionary)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, dictionary);
            StoreRawData(name, stream.ToArray());
        }

        public byte[] LoadRawData(string name) => _files.Find(name)?.Data;

        /// <summary>
        /// A new name is appended at the end. Replacing data keeps the file's original position.
        /// </summary>
        public void StoreRawData(string name, byte[] data)
        {
            if (!_files.Contains(name))
            {
                _files.Add(new FileEntry { Name = name });
            }
            _files[name].Data = data;
            _files[name].LastWriteDate = DateTime.Now;
        }

        public IFile OpenFile(string name, FILEMODE mode)
        {
            var data = LoadRawData(name);
            // The mode is not used, and a missing file gives null rather than an empty file.
            return data == null ? null : new StructFile(this, name, data);
        }

        /// <summary>
        /// Nothing is stored in this folder until the returned file is closed with commit.
        /// </summary>
        public IFile OpenFileForWriteCreate(string name) => new StructFile(this, name, null);

        public IItemInfo ItemInfo => this;

        public IEnumerable<IArchiveEntry> Files(bool recursive = false)
        {
            var files = _files.Cast<IArchiveEntry>();
            // Recursive listing gives this folder's files first, then each subfolder's files
            // depth-first, in insertion order.
            return recursive ? files.Concat(_folders.SelectMany(f => f.Folder.Files(true))) : files;
        }

        /// <summary>
        /// When a name is both a file and a folder, the file wins.
        /// </summary>
        public IArchiveEntry LookupInfo(string name) => (IArchiveEntry)_files.Find(name) ?? _folders.Find(name);

        internal void Write(BinaryWriter writer)
        {
            writer.Write(_files.Count);
            foreach (var file in _files)
            {
                writer.Write(file.Name);
                // ToBinary keeps the DateTime kind, so FromBinary in Read restores local times as
                // local.
                writer.Write(file.LastWriteDate.ToBinary());
                writer.Write(file.Data.Length);
                writer.Write(file.Data);
            }
            writer.Write(_folders.Count);
            foreach (var folder in _folders)
            {
                writer.Write(folder.Name);
                writer.Write(folder.LastWriteDate.ToBinary());
                folder.Folder.Write(writer);
            }
        }

        internal void Read(BinaryReader reader)
        {
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                // Entries are added to whatever is already there. A name that repeats in the
                // stream makes Add throw ArgumentException.
                _files.Add(new FileEntry { Name = reader.ReadString(), LastWriteDate = DateTime.FromBinary(reader.ReadInt64()), Data = reader.ReadBytes(reader.ReadInt32()) });
            }
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                var folder = new FolderEntry { Name = reader.ReadString(), LastWriteDate = DateTime.FromBinary(reader.ReadInt64()) };
                // A subfolder's contents come right after its header, so they must be read before
                // the next sibling.
                folder.Folder.Read(reader);
                _folders.Add(folder);
            }
        }
    }
}
