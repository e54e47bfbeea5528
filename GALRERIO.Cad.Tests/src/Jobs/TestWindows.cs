using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Solsarel.Core;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.PlasmaTech;
using WeifenLuo.WinFormsUI.Docking;

namespace GALRERIO.Cad.Tests
{
    /// <summary>The main window's services, as FormMain gives them to its views.</summary>
    class AppContext : IJD2AppContext, IMainView
    {
        public DockPanel MainDockPanel { get; } = new PersistDockMgr().DockPanel;
        public IMainView MainView => this;
        public Ribbon Ribbon { get; } = new Ribbon();
        public ImageList Images { get; } = new ImageList();
        public JD2ViewManager ViewManager { get; set; }
        public JD2Project ActiveProject => ViewManager.Project;
        public void SaveModel(string fileName, JD2Model model) => System.IO.File.WriteAllBytes(fileName, model.ToByteArray());
    }

    /// <summary>
    /// The test window that hosts a view manager's views. Like the main window when it closes, it
    /// lets them close before it goes: its jobs leave the project, which closes their views without
    /// asking to save, so they stop listening to the settings they subscribed to.
    /// </summary>
    class ViewHostForm : Form
    {
        public JD2ViewManager ViewManager;

        protected override void Dispose(bool disposing)
        {
            if (disposing && ViewManager?.Project != null)
                foreach (var model in ViewManager.Project.Children.ToList())
                    ViewManager.Project.RemoveChild(model);
            base.Dispose(disposing);
        }
    }

    static class TestWindows
    {
        /// <summary>The first control below the parent, depth first, that matches.</summary>
        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control =>
            parent.Controls.OfType<T>().FirstOrDefault(match) ?? parent.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);

        /// <summary>
        /// A plasma operation on every layer of the job, cutting the shipped machine's default
        /// material of 2.
        /// </summary>
        public static void AddPlasmaOperations(CamModelBase model)
        {
            var serializer = new JsonObjectSerializer(new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });
            var repo = new PlasmaTechRepositoryFactory(new DefaultUnitDetailProvider(), serializer).Create(MachineDefaultParams.Instance.ResolveMachineFile());
            var material = PCC.GetDefaultMaterial(repo);
            var controller = new PlasmaConsumableController(repo);
            controller.SelectMany(new ConsumableSelectionState(material, PCC.FindThickness(repo, material, 2), null, null, null, null, null, null, null, null));
            var cut = controller.Selection;
            foreach (var layer in model.Layers.Children)
            {
                var operation = new Operation { LayerID = layer.ID };
                operation.Tool.PlasmaData = new JD2PlasmaData(cut.ActiveMaterial, cut.ActiveShieldGas, cut.ActivePlasmaGas,
                    cut.ActiveQuality, cut.ActiveConsumableGroup, cut.ActiveCutSetting, cut.ActiveProcess, cut.ActiveLinearUnits);
                model.Operations.AddChild(operation);
            }
        }
    }
}
