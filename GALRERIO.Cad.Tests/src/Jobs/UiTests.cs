using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class UiTests
    {
        /// <summary>
        /// A length typed while inches are chosen is held in millimetres, and a unit switch shows
        /// the held value in the new unit.
        /// </summary>
        [TestMethod]
        public void UnitBoxFollowsGlobalUnitSystem()
        {
            var before = GlobalUnitSystem.Units;
            try
            {
                GlobalUnitSystem.Units = new UnitSystem { Length = LengthUnit.Inch };
                var box = new UnitTextBox();
                var text = box.Controls.OfType<TextBox>().Single();
                int changed = 0;
                box.ValueChanged += () => changed++;
                text.Text = "2";
                Assert.AreEqual(50.8, box.Value, 1e-6);
                Assert.AreEqual(1, changed);
                GlobalUnitSystem.Units = new UnitSystem { Length = LengthUnit.Milimeter };
                Assert.AreEqual("50.8", text.Text);
                Assert.AreEqual(50.8, box.Value, 1e-6);
                box.HasUnits = false;
                text.Text = "7";
                Assert.AreEqual(7, box.Value, 1e-9);
            }
            finally
            {
                GlobalUnitSystem.Units = before;
            }
        }

        /// <summary>
        /// A stored unit name this version does not know keeps the default unit, and the other
        /// stored unit is still read.
        /// </summary>
        [TestMethod]
        public void UnknownStoredUnitNameKeepsTheDefault()
        {
            var before = GlobalUnitSystem.Units;
            var file = Path.Combine(ConfigPaths.ResourceFolder, "GlobalUnitSystem.2");
            var saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                ResourceManager.StoreObject("GlobalUnitSystem.2", new GlobalUnitSystem.UnitStore { Length = "Yard", Volume = "CubicFeet" });
                typeof(GlobalUnitSystem).TypeInitializer.Invoke(null, null);
                Assert.AreEqual(LengthUnit.Milimeter, GlobalUnitSystem.Units.Length);
                Assert.AreEqual(VolumeUnit.CubicFeet, GlobalUnitSystem.Units.Volume);
            }
            finally
            {
                if (saved == null) File.Delete(file); else File.WriteAllText(file, saved);
                GlobalUnitSystem.Units = before;
            }
        }

        /// <summary>
        /// Undo and redo walk a project's history step by step; a joined command undoes with its
        /// predecessor, and a new command drops what could be redone.
        /// </summary>
        [TestMethod]
        public void CommandManagerUndoesAndRedoesProjectEdits()
        {
            var project = new JD2Project();
            var model = new JD2Model { Name = "A" };
            var commands = new CommandManager();
            commands.ExecuteCommand(new AddCommand(project, model));
            commands.ExecuteCommand(new ChangePropertyCommand(model, "Name", "B"));
            commands.ExecuteCommand(new ChangeNameCmd(model, "C"), true);
            Assert.AreEqual("C", model.Name);

            commands.Undo();
            Assert.AreEqual("A", model.Name);
            commands.Undo();
            Assert.AreEqual(0, project.Count);
            Assert.IsFalse(commands.CanUndo());

            commands.Redo();
            Assert.IsTrue(project.IsChild(model));
            commands.Redo();
            Assert.AreEqual("C", model.Name);

            commands.Undo();
            commands.ExecuteCommand(new ChangeNameCmd(model, "D"));
            Assert.IsFalse(commands.CanRedo());
            Assert.AreEqual("D", model.Name);
        }
    }
}
