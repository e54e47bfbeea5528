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
        private FileDlgFilter filter;

        PlateCamModel PlateCamModel => Model as PlateCamModel;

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
            AddRibbonButton(TR.Translate("Nest Plates"), TabNames.PlateJob, TR.Translate("Nesting"), ImageIndices.AddNestPlate, () => MakeDefaulNestings(), null);
            ToolContext.SetActiveTool(defaultTool);
        }

        /// <summary>
        /// The plate job file filter, built once.
        /// </summary>
        public override FileDlgFilter GetFileFilter()
        {
            if (filter == null)
            {
                filter = new FileDlgFilter();
                filter.Category = "Plate Job";
                filter.Extension = FileExtensions.Extensions[FileExtensions.PlateJob];
            }
            return filter;
        }

        /// <summary>
        /// Run Post without a usable nesting offers to nest the plates first.
        /// </summary>
        protected override DialogResult AskToMakeDefaultNesting()
        {
            if (MessageBox.Show(TR.Translate("Make Nestings?"), TR.Translate("No Nestings in this job"), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return DialogResult.Cancel;
            }
            return MakeDefaulNestings() ? DialogResult.OK : DialogResult.Cancel;
        }

        /// <summary>
        /// Nests every plate on raw sheets of the active plate size; the new nestings replace the
        /// old ones in one command. The search runs until its time-out, here 3 s, not the 120 s
        /// a full nesting gets, while the view waits.
        /// </summary>
        protected override bool MakeDefaulNestings()
        {
            if (!PlateCamModel.HasCamItems())
            {
                return false;
            }
            var size = PlateSizes.Instance.ActiveSize;
            Cursor = Cursors.WaitCursor;
            var raw = PlateMaker.MakeRawPlateNesting(size.Width, size.Height);
            var nest = new PlateNest(raw.BinFace, PlateCamModel.Plates.Children, new NestOptions { TimeOutInSeconds = 3 });
            nest.StartNesting();
            Cursor = Cursors.Default;
            if (nest.Nestings == null)
            {
                return false;
            }

            BatchCommand cmd = new BatchCommand(TR.Translate("Nest plates"));
            cmd.AddCommand(RemoveCommand.Batch(PlateCamModel.PlateNestings, PlateCamModel.PlateNestings.Children));
            cmd.AddCommand(AddCommand.Batch(PlateCamModel.PlateNestings, nest.Nestings, "Add items"));
            CommandMgr.ExecuteCommand(cmd, false);
            PlateCamModel.PlateNestings.ActiveNest = PlateCamModel.PlateNestings.Nestings.FirstOrDefault();
            return true;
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
