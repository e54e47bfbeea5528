/*
 * Tests that read plasma machine files into a repository and pick cut data from it through
 * PlasmaConsumableController. Read loads a repository from a file path through the factory, using
 * a JSON serializer and the default unit details. Write puts inline machine JSON into a temp file
 * so Read can load it. CutFor gives a new controller only a material and a thickness and returns
 * the cut setting it ends on. The tests cover the shipped machine file, the inline machine with
 * two consumable sets, a selection stored as JSON and read back, lookup by abbreviation, and
 * missing or empty files.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using Solsarel.Core;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using SOLSAREL.PlasmaTech;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class PlasmaTests
    {
        /// <summary>
        /// A machine file with two consumable sets: "65A" is only in the chart for 1/4 in.
        /// </summary>
        private const string MadeMachine = @"{ ""Description"": { ""Name"": ""Test table"", ""Manufacturer"": ""Test"" },
  ""Materials"": [ { ""Id"": 7, ""Name"": ""Steel"", ""Abbreviation"": ""ST"",
    ""Thicknesses"": [ { ""Thickness"": 0.105, ""FriendlyName"": ""12 GA"" }, { ""Thickness"": 0.25, ""FriendlyName"": ""1/4 in"" } ] } ],
  ""Gases"": [ { ""Id"": 1, ""Name"": ""Air"" }, { ""Id"": 2, ""Name"": ""O2"" } ],
  ""Processes"": [ { ""Id"": 1, ""Name"": ""Std"" } ],
  ""ConsumableGroups"": [ { ""Id"": 1, ""Name"": ""45A"" }, { ""Id"": 2, ""Name"": ""65A"" } ],
  ""Qualities"": [ { ""Quality"": 1, ""Name"": ""Q1"" } ],
  ""CutSettings"": [
    { ""MaterialId"": 7, ""MaterialThickness"": 0.105, ""ProcessId"": 1, ""ConsumableGroupId"": 1, ""PlasmaGasId"": 1, ""ShieldGasId"": 1, ""Quality"": 1, ""CutFeed"": 130, ""CutHeight"": 0.06, ""Kerf"": 0.05 },
    { ""MaterialId"": 7, ""MaterialThickness"": 0.25, ""ProcessId"": 1, ""ConsumableGroupId"": 1, ""PlasmaGasId"": 1, ""ShieldGasId"": 1, ""Quality"": 1, ""CutFeed"": 40, ""CutHeight"": 0.07, ""Kerf"": 0.07 },
    { ""MaterialId"": 7, ""MaterialThickness"": 0.25, ""ProcessId"": 1, ""ConsumableGroupId"": 2, ""PlasmaGasId"": 2, ""ShieldGasId"": 1, ""Quality"": 1, ""CutFeed"": 70, ""CutHeight"": 0.08, ""Kerf"": 0.08 } ] }";

        /// <summary>
        /// The repository as 001/022/029/033 build it.
        /// </summary>
        private static PlasmaTechRepository Read(string file)
        {
            // Ignore leaves members with default values out of the JSON, and Indented only changes
            // how written JSON is laid out.
            var serializer = new JsonObjectSerializer(new JsonSerializerSettings
                { DefaultValueHandling = DefaultValueHandling.Ignore, Formatting = Formatting.Indented });
            return new PlasmaTechRepositoryFactory(new DefaultUnitDetailProvider(), serializer).Create(file);
        }

        private static string Write(string text)
        {
            // The "N" format gives the Guid as 32 hex digits without hyphens, so each call writes
            // to a file of its own.
            var file = Path.Combine(Path.GetTempPath(), "PlasmaTests" + Guid.NewGuid().ToString("N") + ".jdptr");
            File.WriteAllText(file, text);
            return file;
        }

        private static CutSetting CutFor(PlasmaTechRepository repo, Material material, MaterialThicknessWrapper thickness)
        {
            var controller = new PlasmaConsumableController(repo);
            // The other eight entries are null and are left for the controller to fill.
            controller.SelectMany(new ConsumableSelectionState(material, thickness, null, null, null, null, null, null, null, null));
            return controller.Selection.ActiveCutSetting;
        }

        [TestMethod]
        public void ShippedMachineFileGivesMaterialsAndCutSetting()
        {
            // The shipped file's first material is Mild Steel, and its 12 GA row gives a feed of
            // 135, a height of 0.06 and a kerf of 0.06.
            var repo = Read(MachineDefaultParams.Instance.ResolveMachineFile());

            var material = PCC.GetDefaultMaterial(repo);
            Assert.AreEqual("Mild Steel", material.Name);
            CollectionAssert.AreEqual(new[] { "MS", "SS", "AL" }, repo.Materials.Entities.Items.Select(m => m.Abbreviation).ToArray());
            // 3 mm lies nearest to 12 GA (0.105 in = 2.667 mm).
            var thickness = PCC.FindThickness(repo, material, 3.0);
            Assert.AreEqual("12 GA", thickness.FriendlyName);
            var cut = CutFor(repo, material, thickness);
            Assert.AreEqual(135, cut.CutFeed);
            Assert.AreEqual(0.06, cut.CutHeight);
            Assert.AreEqual(0.06, cut.Kerf);
        }

        [TestMethod]
        public void ControllerNarrowsConsumablesAndCutSettings()
        {
            // The inline machine has one material, steel, at two thicknesses. At 0.105 only the
            // 45A row exists; at 0.25 there are rows for both 45A and 65A.
            var repo = Read(Write(MadeMachine));
            var controller = new PlasmaConsumableController(repo);
            var changes = 0;
            // Counts every PropertyChanged event raised from here on; the count is checked at the
            // end of the test.
            controller.PropertyChanged += (s, e) => changes++;

            controller.SelectMaterial(repo.Materials.Entities.Items[0]);
            // A new wrapper with 12 GA's values rather than an entry from Thicknesses. At 0.105
            // only the 45A row applies, so that is the only group offered and its feed of 130 is
            // chosen.
            controller.SelectThickness(new MaterialThicknessWrapper(0.105, "12 GA"));
            CollectionAssert.AreEqual(new[] { "45A" }, controller.ConsumableGroups.Select(g => g.Name).ToArray());
            Assert.AreEqual(130, controller.Selection.ActiveCutSetting.CutFeed);

            // Thicknesses[1] is 1/4 in, where both rows are offered, in the file's order.
            controller.SelectThickness(controller.Thicknesses[1]);
            CollectionAssert.AreEqual(new[] { "45A", "65A" }, controller.ConsumableGroups.Select(g => g.Name).ToArray());
            // ConsumableGroups[1] is 65A; its row uses plasma gas 2 (O2) and a feed of 70.
            controller.SelectConsumableGroup(controller.ConsumableGroups[1]);
            Assert.AreEqual("O2", controller.Selection.ActivePlasmaGas.Name);
            Assert.AreEqual(70, controller.Selection.ActiveCutSetting.CutFeed);

            // Back at 12 GA the 65A set is not offered: the first offered set takes its place.
            controller.SelectThickness(controller.Thicknesses[0]);
            Assert.AreEqual("45A", controller.Selection.ActiveConsumableGroup.Name);
            Assert.AreEqual("Air", controller.Selection.ActivePlasmaGas.Name);
            Assert.AreEqual(130, controller.Selection.ActiveCutSetting.CutFeed);
            // Five changes, the same number as the five Select calls made above.
            Assert.AreEqual(5, changes);
        }

        /// <summary>
        /// FormOperation stores the selection as JSON and selects it again in a later dialog:
        /// the copies read back select the repository's own entries.
        /// </summary>
        [TestMethod]
        public void SelectionStoredAsJsonSelectsTheSameAgain()
        {
            var repo = Read(Write(MadeMachine));
            var first = new PlasmaConsumableController(repo);
            first.SelectThickness(first.Thicknesses[1]);
            first.SelectConsumableGroup(first.ConsumableGroups[1]);

            // The round trip makes new objects, so the AreSame checks below show that SelectMany
            // maps them back to the repository's own instances.
            var stored = JsonConvert.DeserializeObject<ConsumableSelectionState>(JsonConvert.SerializeObject(first.Selection));
            var second = new PlasmaConsumableController(repo);
            second.SelectMany(stored);

            Assert.AreSame(repo.Materials.Entities.Items[0], second.Selection.ActiveMaterial);
            Assert.AreSame(first.Selection.ActiveCutSetting, second.Selection.ActiveCutSetting);
            // Linear units were never selected, yet the selection read back holds inches.
            Assert.AreEqual("in", second.Selection.ActiveLinearUnits.Abbreviation);
        }

        [TestMethod]
        public void MaterialByAbbreviationFallsBackToDefault()
        {
            var repo = Read(MachineDefaultParams.Instance.ResolveMachineFile());
            var thickness = new MaterialThicknessWrapper(0.105, "12 GA");

            // The lowercase "ss" finds the material listed as "SS".
            Assert.AreEqual("Stainless Steel", PCC.GetMaterialByAbbreviationOrDefault(repo, "ss", thickness).Name);
            // An abbreviation that matches nothing gives the default material, as
            // GetDefaultMaterial does.
            Assert.AreEqual("Mild Steel", PCC.GetMaterialByAbbreviationOrDefault(repo, "XX", thickness).Name);
        }

        /// <summary>
        /// A missing file throws; an empty one gives a repository without name and materials, so
        /// FormMain's FirstOrDefault and CtrlMachineBrowse's labels find nothing instead of failing.
        /// </summary>
        [TestMethod]
        public void MissingOrEmptyMachineFile()
        {
            // The Guid makes sure no such file exists.
            Assert.ThrowsException<FileNotFoundException>(() => Read(Path.Combine(Path.GetTempPath(), "none" + Guid.NewGuid() + ".jdptr")));

            // An empty file gives a repository with no name and no materials.
            var repo = Read(Write(""));
            Assert.IsNull(repo.Description.Name);
            Assert.IsNull(repo.Materials.Entities.Items.FirstOrDefault());
            // With no materials, FindThickness returns null for the default material's result
            // instead of throwing.
            Assert.IsNull(PCC.FindThickness(repo, PCC.GetDefaultMaterial(repo), 3.0));
            // A controller built on the empty repository has no cut setting to select.
            Assert.IsNull(new PlasmaConsumableController(repo).Selection.ActiveCutSetting);
        }
    }
}
