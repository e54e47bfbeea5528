/*
 * Checks that SortSettings can be created and that a BinaryFormatter round trip through a memory
 * stream keeps its sort column and sort order.
 */
using System.IO;
using GALRERIO.Cad.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Runtime.Serialization.Formatters.Binary;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class SortSettingsTest
    {
        public TestContext TestContext { get; set; }
        [TestMethod]
        [TestCategory("Utils")]
        public void TestCreate()
        {
            var sut = new SortSettings();
            Assert.IsNotNull(sut);
        }
        [TestMethod]
        [TestCategory("Utils")]
        public void TestPersist()
        {
            Stream stream = new MemoryStream();
            var settings = new SortSettings();
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, settings);
            // The stream must be rewound, or Deserialize would start reading at the end of the
            // written data.
            stream.Position = 0;
            // The as cast gives null if the type read back differs.
            var settings2 = formatter.Deserialize(stream) as SortSettings;
            Assert.AreEqual(settings.ColumnToSort, settings2.ColumnToSort, "ColumnToSort");
            Assert.AreEqual(settings.OrderOfSort, settings2.OrderOfSort, "OrderOfSort");
        }
    }
}
