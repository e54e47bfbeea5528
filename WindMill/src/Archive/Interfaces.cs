using System;
using System.Collections.Generic;

namespace WindMill.Archive
{
    /// <summary>
    /// An archive of folders and files, kept in memory; Save and SaveAs write it to a file,
    /// ToArray gives the same bytes.
    /// </summary>
    public interface IArchive
    {
        ArchiveInfo Info { get; }
        IFolder RootFolder { get; }
        byte[] ToArray();
        void Save();
        void SaveAs(string path);
        void CloseArchive();
        bool IsClosed();
    }

    /// <summary>
    /// A folder holds sub folders and files. Raw data, data dictionaries and files written through
    /// IFile are all files, so FileExist and ItemInfo.Files() see each of them. Names are looked up
    /// as given; a missing item loads as null.
    /// </summary>
    public interface IFolder
    {
        IFolder SubFolder(string name);
        IFolder SubFolderCreate(string name);
        bool FileExist(string name);
        bool FolderExist(string name);
        bool ItemExist(string name);
        DataDictionary LoadDataDictionary(string name);
        void StoreDataDictionary(string name, DataDictionary dictionary);
        byte[] LoadRawData(string name);
        void StoreRawData(string name, byte[] data);
        IFile OpenFile(string name, FILEMODE mode);
        IFile OpenFileForWriteCreate(string name);
        IItemInfo ItemInfo { get; }
        IArchiveEntry LookupInfo(string name);
    }

    public interface IItemInfo
    {
        /// <summary>
        /// The folder's files in the order they were first stored; with recursive set, the files
        /// of its sub folders follow.
        /// </summary>
        IEnumerable<IArchiveEntry> Files(bool recursive = false);
    }

    public interface IArchiveEntry
    {
        string Name { get; }
        DateTime LastWriteDate { get; }
    }

    /// <summary>
    /// A file read or written as a sequence of values; each load must match the store that wrote
    /// it, in type and order.
    /// </summary>
    public interface IFile
    {
        IArchiveEntry Entry { get; }
        void LoadFromArchive(out bool value);
        void LoadFromArchive(out byte[] value);
        void LoadFromArchive(out double value);
        void LoadFromArchive(out long value);
        void LoadFromArchive(out int value);
        void LoadFromArchive(out string value);
        void StoreToArchive(bool value);
        void StoreToArchive(byte[] value);
        void StoreToArchive(double value);
        void StoreToArchive(long value);
        void StoreToArchive(int value);
        void StoreToArchive(string value);
        void Close();
        void Close(bool commit);
    }

    /// <summary>
    /// Ways to open an existing file; all of them read it.
    /// </summary>
    public enum FILEMODE
    {
        READ,
        RETRIEVE,
        kReadonly
    }

    public class StorageOptions
    {
        /// <summary>
        /// A new instance each time, so a caller changing it changes no one else's options.
        /// </summary>
        public static StorageOptions Default => new StorageOptions();

        /// <summary>Project files are zipped after saving.</summary>
        public bool CreateZipArchive { get; set; } = true;

        /// <summary>Calculated shapes such as tube holes are stored, so a reload needs not calculate them again.</summary>
        public bool StoreCachedShapes { get; set; } = true;
    }
}
