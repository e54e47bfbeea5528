/*
 * Collects every .tub file from the CadTests\TestFiles\projectfiles folder under the trunk
 * directory into a static list once per class, after the shared base setup in InitTest and
 * GetDestDir.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using System.IO;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.Jobs;
using SOLSAREL.Model.UI;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class BackwardCompatibleFileLoadTest :CADTestBase
    {

        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            InitTest(testContext);
            GetDestDir(testContext.TestDir);
            string trunkDir = GetTrunkDir(testContext.TestDir);
            // A new list is made on each class initialization, so it holds only the files found by
            // this scan.
            TestFiles = new List<string>();
            string tubesDir = Path.Combine(trunkDir, @"CadTests\TestFiles\projectfiles");
            TestFiles.AddRange(Directory.GetFiles(tubesDir, "*.tub"));
        }

        public TestContext MyTestContext { get; set; }

        private static List<string> TestFiles;

    }
}
