/*
 * Round-trips a small project-like archive through the archive library. Fill writes a sub folder
 * holding raw bytes, a value file and a versioned data dictionary, and Check reads each item back
 * and compares. One test serializes an in-memory archive to bytes and reopens it. The other saves
 * a file archive, zips it in place, unzips it to a temp file, adds an entry and reopens it, so
 * Check runs against the archive after each route.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRERIO.Cad.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WindMill.Archive;
using WindMill.StructStorage;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ArchiveTests
    {
        /// <summary>
        /// Stores what the project serializers store: a sub folder, raw data, a file of values
        /// and a dictionary holding a nested dictionary and a list.
        /// </summary>
        static void Fill(IFolder root)
        {
            var folder = root.SubFolderCreate("Project");
            folder.StoreRawData("Project.ShapeSet", new byte[] { 1, 2, 3 });
            var file = folder.OpenFileForWriteCreate("Project.info");
            file.StoreToArchive(2);
            file.StoreToArchive("tube-1");
            file.StoreToArchive(1.5);
            file.Close(true);
            var dd = new DataDictionary(new Version(2, 0, 0));
            dd.AddValue("TubeAmount", (short)3);
            dd.AddValue("Inner", new DataDictionary());
            dd.AddValue("Paths", new List<string> { "a", "b" });
            folder.StoreDataDictionary("Options", dd);
        }

        static void Check(IFolder root)
        {
            var folder = root.SubFolder("Project");
            // The expected names are in the order Fill stored them, and CollectionAssert.AreEqual
            // compares order too.
            CollectionAssert.AreEqual(new[] { "Project.ShapeSet", "Project.info", "Options" }, folder.ItemInfo.Files().Select(f => f.Name).ToArray());
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, folder.LoadRawData("Project.ShapeSet"));
            var file = folder.OpenFile("Project.info", FILEMODE.kReadonly);
            // The file holds bare values with no keys, so they are read back in the order Fill
            // wrote them: int, string, double.
            file.LoadFromArchive(out int version);
            file.LoadFromArchive(out string id);
            file.LoadFromArchive(out double length);
            Assert.AreEqual((2, "tube-1", 1.5), (version, id, length));
            var dd = folder.LoadDataDictionary("Options");
            Assert.AreEqual(2, dd.Version.Major);
            // TubeAmount was stored as a short, so this checks that it can be read back through
            // GetInt32.
            Assert.AreEqual(3, dd.GetInt32("TubeAmount"));
            Assert.IsNotNull(dd.GetValue<DataDictionary>("Inner"));
            CollectionAssert.AreEqual(new[] { "a", "b" }, dd.GetValue<List<string>>("Paths"));
            // Asking for a sub folder that was never created must give null.
            Assert.IsNull(root.SubFolder("Missing"));
        }

        [TestMethod]
        public void MemoryArchiveRoundTripsThroughBytes()
        {
            var archive = ArchiveProvider.Instance.CreateNewMemoryArchive(new ArchiveInfo("TubeCAD", "GALRERIO.Cad.Project"));
            Fill(archive.RootFolder);

            // Only the byte array is passed, so the archive info and every folder have to be
            // carried inside those bytes.
            var loaded = ArchiveProvider.Instance.OpenExistingArchive(archive.ToArray());

            Assert.AreEqual("GALRERIO.Cad.Project", loaded.Info.DocumentID);
            Check(loaded.RootFolder);
        }

        /// <summary>
        /// Project.Save writes the archive, then zips it in place; Project.Load unzips a zipped
        /// file and reads the archive's header. So an archive file must not pass for a zip.
        /// </summary>
        [TestMethod]
        public void FileArchiveSurvivesZippingInPlace()
        {
            var path = Path.GetTempFileName();
            // An explicit archive version is set so the check after unzipping can show that it
            // survived the zip round trip.
            var archive = ArchiveProvider.Instance.CreateNewArchive(path, new ArchiveInfo("TubeCAD", "GALRERIO.Cad.Project") { ArchiveVersion = new Version(3, 0, 0, 2) });
            Fill(archive.RootFolder);
            archive.Save();
            archive.CloseArchive();
            Assert.IsFalse(TCUtils.IsZipFile(path));

            TCUtils.ZipSingleZipfileInplace(path);
            var unzipped = TCUtils.UnzipSingleZipfileToTempFile(path);

            Assert.IsTrue(ArchiveProvider.Instance.IsArchive(unzipped));
            Assert.AreEqual(new Version(3, 0, 0, 2), ArchiveProvider.Instance.GetArchiveInfo(unzipped).ArchiveVersion);
            var reopened = ArchiveProvider.Instance.OpenExistingArchive(unzipped, false, false);
            // An extra empty entry is written to the unzipped copy; a fresh open must show it next
            // to everything Fill wrote.
            reopened.RootFolder.StoreRawData("Geometry", new byte[0]);
            reopened.Save();
            var loaded = ArchiveProvider.Instance.OpenExistingArchive(unzipped);
            Assert.IsTrue(loaded.RootFolder.FileExist("Geometry"));
            Check(loaded.RootFolder);
            File.Delete(path);
            File.Delete(unzipped);
        }
    }
}
