/*
 * Shows every tube of the model as a gray shape in a 3D view and lets the user select tubes by
 * clicking. Selected tubes, and tubes referred to by selected nest references, are coloured aqua.
 * AttachToToModel subscribes to tube additions, removals and selection changes and draws the tubes
 * already present; DetachFromModel undoes those subscriptions and clears the drawing. Each tube's
 * visual node is keyed by the tube object, which is how adding, removing and recolouring find it.
 * A double click on a tube switches to the CAM item view.
 */
namespace SOLSAREL.CamView
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.View;
    using SOLSAREL.AppFrameWork;
    using SOLSAREL.CamViewBase;
    using SOLSAREL.Models;
    using SOLSAREL.Utils;

    /// <summary>
    /// Control de usuario para visualizar tubos en 3D usando OpenCascade.
    /// </summary>
    public partial class PartView3D : TubaCamModelPanel
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="PartView3D"/>.
        /// </summary>
        public PartView3D()
            : base()
        {
            this.InitializeComponent();
            // InitView creates View, which the event hookups and tooltip below use.
            this.InitView();

            this.View.MouseClick += this.View_MouseClick;
            this.View.MouseDoubleClick += this.View_MouseDoubleClick;
            ToolTip tooltip = new ToolTip();
            tooltip.SetToolTip(View, "Double click on tube to make active");
        }

        /// <summary>
        /// Obtiene la vista 3D para visualizar el tubo.
        /// </summary>
        public JD2View3D View { get; private set; }

        /// <summary>
        /// Obtiene o establece el visualizador de corte.
        /// </summary>
        private GALRERIO.Cad.View.ObjectVisualizer Visualizer { get; set; }

        /// <summary>
        /// Libera los manejadores de eventos.
        /// </summary>
        protected override void DetachFromModel()
        {
            // These unsubscriptions match AttachToToModel one for one, so events of the detached
            // model no longer reach this panel.
            if (this.TubeCamModel != null)
            {
                this.TubeCamModel.Tubes.ChildAdded -= this.AddTube;
                this.TubeCamModel.Tubes.ChildRemoved -= this.RemoveTube;
                this.TubeCamModel.Changed -= this.Model_Changed;
                this.SelectionMgr.SelectionChanged -= this.SelectionMgr_SelectionChanged;
                this.Visualizer.RemoveAll();
            }
        }

        /// <summary>
        /// Inicializa los manejadores de eventos.
        /// </summary>
        protected override void AttachToToModel()
        {
            base.AttachToToModel();

            if (this.TubeCamModel != null)
            {
                this.TubeCamModel.Tubes.ChildAdded += this.AddTube;
                this.TubeCamModel.Tubes.ChildRemoved += this.RemoveTube;
                this.TubeCamModel.Changed += this.Model_Changed;
                this.SelectionMgr.SelectionChanged += this.SelectionMgr_SelectionChanged;
                // Tubes already in the model are drawn here, since ChildAdded reports only later
                // additions.
                this.ShowAllTubes();
            }
        }

        private void Model_Changed(ItemEventArgs obj)
        {
        }

        private void SelectionMgr_SelectionChanged()
        {
            this.View.BeginUpdate();
            // Every tube is recoloured first, so deselected tubes lose the highlight. Selected
            // nest references then colour the tubes they refer to.
            var tubes = this.TubeCamModel.Tubes.Children;
            foreach (var tube in tubes)
            {
                this.UpdateSelectionColor(tube);
            }
            if (SelectionMgr.HasItemsOfType<TubeCamItemNestRef>())
            {
                var nestings = TubeCamModel.NestTubes.Children;
                foreach (var nesting in nestings)
                {
                    var refs = nesting.Children;
                    foreach (var reft in refs)
                    {
                        this.UpdateSelectionColor(reft);
                    }
                }
            }
            this.View.EndUpdate();
        }

        private void UpdateSelectionColor(JD2Node tubeNode, bool force = false)
        {
            if (tubeNode == null)
            {
                return;
            }

            var visTube = this.Visualizer.RootNode.GetNodeBySubject(tubeNode);

            // A nest reference is coloured through the node of the tube whose id it refers to,
            // while the selection test below still checks the reference itself.
            if (tubeNode is TubeCamItemNestRef nestRef)
            {
                TubeCamItem tube = TubeCamModel.Tubes.GetFirstById(nestRef.RefId);
                visTube = this.Visualizer.RootNode.GetNodeBySubject(tube);
            }

            if (visTube != null)
            {
                // force paints aqua whatever the selection state.
                if (this.SelectionMgr.IsSelected(tubeNode) || force)
                {
                    visTube.SetColorDeep(Color.Aqua);
                }
                else
                {
                    visTube.SetColorDeep(Color.Gray);
                }
            }
        }

        private void View_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The first click of a double click has already passed through View_MouseClick, which
            // made the tube active, so only the view switch is left.
            if (Visualizer.LookupSelectedObject<TubeCamItem>() != null)
            {
                TubeCamView.ShowView(CamModelViewBase.ViewType.CamItem);
            }
        }

        private void View_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks that end a rotation, and buttons other than the left one, leave the selection
            // alone.
            if (!this.View.IsRotating && e.Button == MouseButtons.Left)
            {
                this.UpdateSelection();
            }
        }

        /// <summary>
        /// Ajusta la vista al cargar el control.
        /// </summary>
        /// <param name="e">Los datos del evento.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.View.ZoomAll();
        }

        private void UpdateSelection()
        {
            TubeCamItem selectedItem = this.Visualizer.LookupSelectedObject<TubeCamItem>();
            // Shift or Ctrl toggles the clicked tube within the current selection; without them
            // the click replaces the selection.
            bool allowMultiSelection = this.View.Shift || this.View.Ctrl;
            if (selectedItem != null)
            {
                if (!allowMultiSelection)
                {
                    this.SelectionMgr.UnSelectAll();
                }

                this.SelectionMgr.ToggelSelection(selectedItem);
                // The clicked tube becomes active even when the toggle just removed it from the
                // selection.
                this.TubeCamModel.ActiveTube = selectedItem;
            }
            else
            {
                if (!allowMultiSelection)
                {
                    // Clicking empty space without a modifier clears the selection.
                    this.SelectionMgr.UnSelectAll();
                }
            }
        }

        private void ShowAllTubes()
        {
            this.View.BeginUpdate();
            foreach (TubeCamItem tube in this.TubeCamModel.Tubes.Children)
            {
                // Zooming is skipped per tube and done once after all tubes are added.
                this.AddTube(tube, false);
            }

            this.View.EndUpdate();
            this.View.ZoomAll();
        }

        private void RemoveTube(TubeCamItem tube)
        {
            var visTube = this.Visualizer.RootNode.GetNodeBySubject(tube);

            if (visTube != null)
            {
                visTube.Remove();
            }
        }

        private void AddTube(TubeCamItem tube)
        {
            // ChildAdded handler: a tube added later zooms the view to fit at once.
            this.AddTube(tube, true);
        }

        private void AddTube(TubeCamItem tube, bool zoomAll)
        {
            // The node is keyed by the tube, the same key RemoveTube and UpdateSelectionColor look
            // up.
            var visTube = this.Visualizer.RootNode.GetOrCreateNodeBySubject(tube);
            visTube.AddShape(tube.BaseShape, Color.Gray, 0.8);
            visTube.Show();
            if (zoomAll)
            {
                this.View.ZoomAll();
            }
        }

        private void InitView()
        {
            this.View = new JD2View3D(true, true);
            this.View.LoadBKImage("bk.jpg");
            this.View.ButtonPanelVisisble = true;
            this.View.TriedronVisible = false;
            this.View.Dock = DockStyle.Fill;
            this.View.Context.SetAutoActivateSelection(true);
            this.Controls.Add(this.View);

            // This visualizer holds all tube nodes of this control; DetachFromModel empties it.
            this.Visualizer = new GALRERIO.Cad.View.ObjectVisualizer();
            this.View.AddVisualizer(this.Visualizer);
        }

        private void toolStripButtonZoomAll_Click(object sender, EventArgs e)
        {
            this.View.ZoomAll();
        }
    }
}
