using System;
using System.IO;
using GALRERIO.Cad.Commands;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.DSTV;
using GALRERIO.Cad.CoreLib.KFactor;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class CoreTests
    {
        private static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), "CoreTests" + Guid.NewGuid().ToString("N") + extension);

        /// <summary>
        /// The k-factor tables: a value edited while the edit dialog is open is saved when the
        /// dialog closes and is found again after the tables are loaded from that file.
        /// </summary>
        [TestMethod]
        public void KFactorTableEditedInTheDialogIsSavedAndLoaded()
        {
            var file = TempFile(".ktab");
            KFactorTables.InitFromFile(null);
            EventHandler save = (s, e) => KFactorTables.Instance.SaveTables(file);
            KFactorEditForm.SaveKFactorTables += save;
            try
            {
                KFactorEditForm.ShowKTableDlg(true);
                KFactorTables.Instance.DefaultTable.Table.Rows[0][KFactorTable.fieldKFactor] = 0.42;
                KFactorEditForm.HideDialog();
            }
            finally
            {
                KFactorEditForm.SaveKFactorTables -= save;
            }

            KFactorTables.InitFromFile(file);
            var table = KFactorTables.Instance.DefaultTable;
            Assert.AreEqual(0.42, (double)table.Table.Rows[0][KFactorTable.fieldKFactor]);
            // The first row of the basic table covers thickness 0-5, any angle and radius 0-5.
            var lookup = table.LookupKFactor(null, 2, 90, 2);
            Assert.AreEqual(LookupResults.Returns.Ok, lookup.Ret);
            Assert.AreEqual(0.42, lookup.KFactor);
            File.Delete(file);
        }

        /// <summary>
        /// An NC1 file of a U profile is read and turned into a channel tube of the file's length,
        /// which goes into a project.
        /// </summary>
        [TestMethod]
        public void Nc1FileGivesAProjectWithItsChannel()
        {
            var file = TempFile(".nc1");
            File.WriteAllLines(file, new[]
            {
                "ST", "  P1", "  D1", "  1", "  U100-1", "  S235JR", "  2", "  U100", "  U", "  1250.00",
                "  100.00", "  50.00", "  8.50", "  6.00", "  8.50", "  10.60", "  0.37",
                "  0.00", "  0.00", "  0.00", "  0.00", "  -", "  -", "  -", "  -", "EN"
            });

            var dstv = new DSTVReader().ReadFile(file);
            Assert.IsTrue(dstv.EndFound);
            Assert.AreEqual(DSTVProfileType.U, dstv.HeaderBlock.ProfileType);
            Assert.AreEqual(2, dstv.HeaderBlock.Quantity);

            var tube = new DSTVShapeFactory().Create(file) as Tube;
            Assert.IsNotNull(tube);
            var project = new Project();
            project.AddTube(tube);
            Assert.AreEqual(1, project.TubeCount);
            Assert.AreEqual(1250.0, project.Tubes[0].Length, 1e-6);
            Assert.AreEqual(ProfileType.Channel, project.Tubes[0].Profile.ProfileInfo.ProfileType);
            File.Delete(file);
        }

        /// <summary>
        /// An NC1 file read where the comma is the decimal separator keeps its point-separated
        /// values: the length 1250.00 stays 1250.
        /// </summary>
        [TestMethod]
        public void Nc1FileIsReadAlikeUnderACommaDecimalCulture()
        {
            var file = TempFile(".nc1");
            File.WriteAllLines(file, new[]
            {
                "ST", "  P1", "  D1", "  1", "  U100-1", "  S235JR", "  2", "  U100", "  U", "  1250.00",
                "  100.00", "  50.00", "  8.50", "  6.00", "  8.50", "  10.60", "  0.37",
                "  0.00", "  0.00", "  0.00", "  0.00", "  -", "  -", "  -", "  -", "EN"
            });
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var dstv = new DSTVReader().ReadFile(file);
                Assert.AreEqual(1250.0, dstv.HeaderBlock.Length, 1e-6);
                Assert.AreEqual(100.0, dstv.HeaderBlock.ProfileHeight, 1e-6);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        /// <summary>
        /// The material file of a plate job holds its thickness with a decimal point under a comma
        /// culture too.
        /// </summary>
        [TestMethod]
        public void PlateMaterialFileIsWrittenAlikeUnderACommaDecimalCulture()
        {
            var file = TempFile(".xml");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                new GALRERIO.Cad.CoreLib.Plates.PlateMaterial("S235", true) { Thickness = 1.5 }.WriteMaterialXML(file, 2, GALRERIO.Cad.CoreLib.Plates.PlateMaterial.PlateTypes.FlatPlate, false, "0");
                var doc = new System.Xml.XmlDocument();
                doc.Load(file);
                Assert.AreEqual("1.5", doc.DocumentElement["Thickness"].InnerText);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        /// <summary>
        /// A k-factor table cell with a malformed entry such as "1..5" skips that entry and still
        /// matches on the cell's other values.
        /// </summary>
        [TestMethod]
        public void KFactorLookupSkipsAMalformedCellEntry()
        {
            var table = new KFactorTable();
            table.Table.Rows.Add("1..5:2", "0-180", "0-5", 0.3);
            var lookup = table.LookupKFactor(null, 2, 90, 2);
            Assert.AreEqual(LookupResults.Returns.Ok, lookup.Ret);
            Assert.AreEqual(0.3, lookup.KFactor);
        }

        /// <summary>
        /// A project saved to a (zipped) archive file loads back with the same tubes, materials and
        /// project settings.
        /// </summary>
        [TestMethod]
        public void ProjectSavedToAnArchiveLoadsBackEqual()
        {
            var project = new Project { ProjectId = "Q-17", LabelTubes = true };
            var tube = CadModelBuilder.CreateStraightTube(new BELTETRA.OCDotNet.OCgp_Pnt(0, 0, 0), new BELTETRA.OCDotNet.OCgp_Pnt(800, 0, 0),
                CadMaterialBuilder.CircularMaterialProfile(40, 2));
            tube.Name = "Rail";
            project.AddTube(tube);
            var file = TempFile(".tub");
            project.SaveAs(file);

            var loaded = Project.LoadProject(file);
            Assert.AreEqual("Q-17", loaded.ProjectId);
            Assert.IsTrue(loaded.LabelTubes);
            Assert.AreEqual(1, loaded.TubeCount);
            var back = loaded.GetTubeById(tube.Id);
            Assert.IsInstanceOfType(back, typeof(StraightTube));
            Assert.AreEqual("Rail", back.Name);
            Assert.IsNotNull(loaded.ItemGroups.GetGroup(back));
            Assert.AreEqual(800.0, back.Length, 1e-6);
            Assert.AreEqual(tube.MaterialDescription.Id, back.MaterialDescription.Id);
            Assert.AreEqual(40.0, back.MaterialDescription.Diameter);
            Assert.AreEqual(2.0, back.MaterialDescription.Thickness);
            Assert.IsTrue(back.Profile.OuterContour.Wire.Closed());
            Assert.IsTrue(back.Profile.HasInnerContour);
            File.Delete(file);
        }

        /// <summary>A file that is no project archive gives no project.</summary>
        [TestMethod]
        public void FileThatIsNoProjectDoesNotLoad()
        {
            var file = TempFile(".tub");
            File.WriteAllText(file, "no project");
            Assert.IsNull(Project.LoadProject(file));
            File.Delete(file);
        }

        /// <summary>Adding a tube through the command manager can be undone and redone.</summary>
        [TestMethod]
        public void AddTubeCommandUndoesAndRedoes()
        {
            var manager = new ProjectCommandManager { Project = new Project() };
            var tube = CadModelBuilder.CreateStraightCircularTube(500);

            Assert.IsTrue(manager.ExecuteCommand(new AddTubeCommand(manager, tube)));
            Assert.AreEqual(1, manager.Project.TubeCount);
            Assert.IsNotNull(manager.Project.ItemGroups.GetGroup(tube));
            manager.Undo();
            Assert.AreEqual(0, manager.Project.TubeCount);
            Assert.IsNull(manager.Project.ItemGroups.GetGroup(tube));
            Assert.IsTrue(manager.CanRedo());
            manager.Redo();
            Assert.AreSame(tube, manager.Project.Tubes[0]);
            Assert.IsNotNull(manager.Project.ItemGroups.GetGroup(tube));
        }
    }
}
