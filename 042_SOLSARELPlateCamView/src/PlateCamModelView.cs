using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Utils;

namespace SOLSAREL.PlateCamView
{
    /// <summary>
    /// The view of a plate CAM job (FormMain registers it for PlateCamModel): one 3D view with the
    /// plates and their contours, the CAM tools of CamModelViewBase on the plate job tab, and the
    /// CAM panels.
    /// </summary>
    public class PlateCamModelView : CamModelViewBase
    {
        /// <summary>
        /// Tool context whose tools default to the plate job ribbon tab.
        /// </summary>
        private class PlateViewToolContext : CamViewToolContextBase
        {
            public PlateViewToolContext(PlateCamModelView modelView, IJD2AppContext appContext, View3D view, CommandManager commandManager, SelectionMgr selectionMgr, ToolsManager toolsManager)
                : base(modelView, appContext, view, commandManager, selectionMgr, toolsManager)
            {
                DefaultTabName = TabNames.PlateJob;
            }
        }

        private JD2View3D view;
        private ObjectVisualizer visualizer;

        /// <summary>
        /// Parameterless constructor required by the view manager.
        /// </summary>
        public PlateCamModelView() : this(null)
        {
        }

        public PlateCamModelView(IJD2AppContext appContext) : base(appContext)
        {
            Text = TR.Translate("PlateCamModelView");
            view = new JD2View3D(true, true) { Dock = DockStyle.Fill, TriedronVisible = true };
            visualizer = new ObjectVisualizer();
            view.AddVisualizer(visualizer);
            CreateRibbonController(null);
            SetToolContext(new PlateViewToolContext(this, AppContext, view, CommandMgr, SelectionMgr, ToolsManager));
            MakePanels();
            SetMainPanel(view);
            InitTools((CamViewToolContextBase)ToolContext);
            ToolContext.SetActiveTool(defaultTool);
        }

        protected override int AddPanels()
        {
            MakeToolPanelHolder();
            AddCamPanels();
            return 1;
        }

        public override void AttachToModel()
        {
            base.AttachToModel();
            RefreshNestVisuals();
        }

        public override void DetachFromModel()
        {
            base.DetachFromModel();
            visualizer.RemoveAll();
        }

        protected override void CamModel_DescendentChanged(ItemEventArgs arg)
        {
            base.CamModel_DescendentChanged(arg);
            RefreshNestVisuals();
        }

        /// <summary>
        /// Draws every plate with the contours on it again.
        /// </summary>
        public override void RefreshNestVisuals()
        {
            view.BeginUpdate();
            visualizer.RemoveAll();
            if (CamModel != null)
            {
                foreach (var plate in CamModel.CamItems().OfType<PlateCamItem>())
                {
                    var node = visualizer.RootNode.GetOrCreateNodeBySubject(plate);
                    node.AddShape(plate.PlateShape, Color.Gray, 0.5);
                    new ContoursVisuals(node, Color.Red).AddRange(plate.Contours.Children);
                    node.Show();
                }
            }
            view.EndUpdate();
            view.ZoomAll();
        }
    }
}
