/*
 * Hosts a JD2View3D inside panelViewHolder and mirrors the tubes of a TubeCamModel as TubeNode
 * children of the visualizer's root node. Assigning Model unhooks the old model's events, clears
 * the visualizer, then hooks the new model, adds a node per tube, shows the active tube and
 * refreshes visuals. Model, tube-collection and layer events keep the nodes in step afterwards.
 * Tube actions are added to the context menu owned by the model view, and their visibility is
 * refreshed after each model Changed event.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamView.Properties;
using SOLSAREL.Config;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.PlasmaTech;
using SOLSAREL.Units;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SOLSAREL.CamView
{
    /// <summary>
    /// Contour view based on JD2View3D
    /// </summary>
    public partial class ContourView : UserControl
    {
        /// <summary>
        /// Backing field for Model. It is null until a model is assigned, and handlers are hooked
        /// only on the current value.
        /// </summary>
        private TubeCamModel model;
        /// <summary>
        /// Its Checked state is the single setting for whether tube nodes show the unfolding.
        /// </summary>
        private CheckBox checkBox2D;
        private TubeCamModelView modelView;
        /// <summary>
        /// These stay null until InitContextMenu runs, which is why UpdateTubeContextMenu checks
        /// them.
        /// </summary>
        private ToolStripMenuItem menuBendTube;
        private ToolStripMenuItem menuEditTube;
        private ToolStripMenuItem menuEditAllTubes;

        #region Properties
        /// <summary>
        /// Provides access to internal View
        /// </summary>
        public JD2View3D View { get; private set; }

        /// <summary>
        /// Provides access to internal Visualizer
        /// </summary>
        public ObjectVisualizer Visualizer { get; private set; }

        /// <summary>
        /// Only usable after InitView has created Visualizer.
        /// </summary>
        private VisualNode Root { get { return Visualizer.RootNode; } }

        #endregion

        /// <summary>
        /// InitializeComponent must run first, since InitView adds View to panelViewHolder and the
        /// checkbox is added to toolStrip1. No model is set yet.
        /// </summary>
        public ContourView(TubeCamModelView modelView)
        {
            InitializeComponent();

            this.modelView = modelView;

            InitView();
            InitCheckBoxTubesVisible();
            InitContextMenu();
        }

        /// <summary>
        /// The items are appended to the menu owned by modelView, so each call adds another set.
        /// </summary>
        private void InitContextMenu()
        {
            var contextMenu= modelView.ViewContextMenu;
            menuBendTube = new ToolStripMenuItem(GALRERIO.Cad.Translator.TR.Translate("Bend tube"));
            menuBendTube.Click += MenuBendTube_Click;
            menuEditTube = new ToolStripMenuItem(GALRERIO.Cad.Translator.TR.Translate("Edit tube"));
            menuEditTube.Click += MenuEditTube_Click;
            menuEditAllTubes = new ToolStripMenuItem(GALRERIO.Cad.Translator.TR.Translate("Edit all tubes"));
            menuEditAllTubes.Click += MenuEditAllTubeTubes_Click;
            contextMenu.Items.AddRange(new ToolStripItem[] { menuBendTube, menuEditTube, menuEditAllTubes });
        }

        /// <summary>
        /// A plain CheckBox needs a ToolStripControlHost to sit in toolStrip1. Toggling it pushes
        /// the new state to every tube node.
        /// </summary>
        private void InitCheckBoxTubesVisible()
        {
            checkBox2D = new CheckBox();
            checkBox2D.Text = GALRERIO.Cad.Translator.TR.Translate("Show Unfolding");
            checkBox2D.Checked = false;
            checkBox2D.CheckStateChanged += (s, o) => Show2D(ShowTubeIn2D());
            ToolStripControlHost checkBox2DwithHost = new ToolStripControlHost(checkBox2D);
            toolStrip1.Items.Add(checkBox2DwithHost);
        }

        private bool ShowTubeIn2D() => checkBox2D.Checked;

        /// <summary>
        /// View is checked for null because OnResize can run before InitView assigns it, for
        /// example while InitializeComponent sets Size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (View != null)
                View.ZoomAll();
        }

        /// <summary>
        /// Assigning the current value does nothing. Assigning null unhooks the old model and
        /// leaves the view empty. DetachFromModel runs before the field changes because it reads
        /// the field.
        /// </summary>
        public TubeCamModel Model
        {
            get { return model; }
            set
            {
                if (value != model)
                {
                    DetachFromModel();

                    model = value;
                    Visualizer.RemoveAll();

                    if (model != null)
                    {
                        AttachToModel();
                        PopulateView();
                        ShowActiveItem();
                        UpdateVisuals();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every tube node's visuals, then refreshes them inside one update batch.
        /// </summary>
        internal void ReCreateVisuals()
        {
            View.BeginUpdate();
            IEnumerable<TubeNode> tubeNodes = Root.GetNodesOfType<TubeNode>();
            foreach (var tubeNode in tubeNodes)
            {
                tubeNode.CreateVisuals();
            }

            UpdateVisuals();

            View.EndUpdate();
        }

        /// <summary>
        /// The flag is set on every node, but only the active tube's node is refreshed, because
        /// ShowActiveItem hides the rest.
        /// </summary>
        internal void Show2D(bool show2D)
        {
            View.BeginUpdate();
            foreach (var tubeNode in Root.GetNodesOfType<TubeNode>())
                tubeNode.Show2D = show2D;
            
            // Evaluates to null when no model is set or the active tube has no node, since the
            // cast uses 'as'.
            var activeNode = Model != null ? Root.GetNodeBySubject(Model.ActiveTube) as TubeNode : null;
            if (activeNode != null)
                activeNode.UpdateVisuals();

            View.EndUpdate();
        }

        /// <summary>
        /// Adds one node per child of model.Tubes, then fits the view to them.
        /// </summary>
        private void PopulateView()
        {
            foreach (var child in model.Tubes.Children)
                AddItem(child);

            View.ZoomAll();
        }

        private void AttachToModel()
        {
            if (model != null)
            {
                model.Changed += Model_Changed;
                model.Tubes.ChildAdded += Tubes_ItemAdded;
                model.Tubes.ChildRemoved += Tubes_ItemRemoved;
                model.Layers.ChildChanged += Layers_ItemChanged;
                Show2D(ShowTubeIn2D());
            }
        }

        private void DetachFromModel()
        {
            if (model != null)
            {
                model.Changed -= Model_Changed;
                model.Tubes.ChildAdded -= Tubes_ItemAdded;
                model.Tubes.ChildRemoved -= Tubes_ItemRemoved;
                model.Layers.ChildChanged -= Layers_ItemChanged;
            }
        }


        private void Layers_ItemChanged(ItemEventArgs e)
        {
            View.BeginUpdate();
            UpdateVisuals();
            View.EndUpdate();
        }


        private void UpdateVisuals()
        {
            View.BeginUpdate();
            foreach (var VN in Root.GetNodesOfType<TubeNode>())
            {
                VN.UpdateVisuals();
            }
            View.EndUpdate();
        }

        /// <summary>
        /// The ContainsSubjectDeep check avoids calling Remove on a missing node. ShowActiveItem
        /// then runs again, since the removed tube may have been the active one.
        /// </summary>
        private void Tubes_ItemRemoved(TubeCamItem item)
        {
            //Remove visual
            if (Root.ContainsSubjectDeep(item))
                Root.GetNodeBySubject(item).Remove();
            ShowActiveItem();
        }

        private void Tubes_ItemAdded(TubeCamItem item)
        {
            AddItem(item);
            ShowActiveItem();
            View.ZoomAll();
        }

        /// <summary>
        /// Event types are compared as strings. BeginUpdate and EndUpdate forward the model's
        /// batching to the view. Activating a layer first clears every contour selection and then
        /// selects that layer's contours, so only that layer ends up selected. The menu refresh
        /// runs for every event type.
        /// </summary>
        private void Model_Changed(ItemEventArgs obj)
        {
            if (obj.EventType == TubeCamModel.EventTypes.ActiveItem)
            {
                ShowActiveItem();
            }
            else if (obj.EventType == "BeginUpdate")
            {
                View.BeginUpdate();
            }
            else if (obj.EventType == "EndUpdate")
            {
                View.EndUpdate();
            }
            else if (obj.EventType == "Activate" &&
                     obj.Subject is Layer)
            {
                View.BeginUpdate();

                Model.UnselectAllContours();
                var layer = obj.Subject as Layer;
                Model.SelectContoursByLayerId(layer.ID);
                UpdateVisuals();

                View.EndUpdate();
            }
            UpdateTubeContextMenu();
        }

        /// <summary>
        /// Reads model without a null check. For example, two tubes show the "Edit all tubes" item,
        /// but one tube hides it.
        /// </summary>
        private void UpdateTubeContextMenu()
        {
            if (menuBendTube != null)
                menuBendTube.Visible = (model.ActiveTube != null && model.ActiveTube.BendedTube != null);
            if (menuEditTube != null)
                menuEditTube.Visible = (model.ActiveTube != null);
            if (menuEditAllTubes != null)
                menuEditAllTubes.Visible = model.Tubes.Count>1;
        }

        /// <summary>
        /// Hides the whole tree, then refreshes only the active tube's node. Model must be non-null
        /// when this runs.
        /// </summary>
        private void ShowActiveItem()
        {
            View.BeginUpdate();
            Root.Hide();
            if (this.Model.ActiveTube != null &&
                Root.ContainsSubjectDeep(this.Model.ActiveTube))
                (Root.GetNodeBySubject(this.Model.ActiveTube) as TubeNode).UpdateVisuals();

            View.EndUpdate();
        }

        /// <summary>
        /// Sets the view to look along positive Z, then fits all geometry.
        /// </summary>
        internal void ViewNormal2D()
        {
            View.SetProjection(OCV3d_TypeOfOrientation.V3d_Zpos);
            View.ZoomAll();
        }

        /// <summary>
        /// The new node takes the checkbox's current unfolding state and always has 3D on. It is
        /// attached to Root before its visuals are updated.
        /// </summary>
        private void AddItem(TubeCamItem item)
        {
            var node = new TubeNode(this.Root, item, model, Visualizer);
            node.Show2D = ShowTubeIn2D();
            node.Show3D = true;
            Root.AddChild(node);
            node.UpdateVisuals();
        }

        /// <summary>
        /// Visualizer is created here, so Root and every node operation depend on this running
        /// first. The view is docked to fill panelViewHolder.
        /// </summary>
        private void InitView()
        {
            View = new JD2View3D(true, true);
            View.LoadBKImage("bk.jpg");
            View.ButtonPanelVisisble = true;
            View.MouseClick += View_MouseClick;
            View.TriedronVisible = true;
            View.Dock = DockStyle.Fill;

            View.Context.SetAutoActivateSelection(true);

            panelViewHolder.Controls.Add(View);
            Visualizer = new ObjectVisualizer();
            View.AddVisualizer(Visualizer);
        }

        private void MenuBendTube_Click(object sender, EventArgs e)
        {
            ShowbendView();
        }

        public void ShowbendView()
        {
            modelView.ShowBendViewForActiveItem();
        }

        private void MenuEditAllTubeTubes_Click(object sender, EventArgs e)
        {
            EditAllTubes();
        }
        public void EditAllTubes()
        {
            modelView.EditAllTubes();
        }
        private void MenuEditTube_Click(object sender, EventArgs e)
        {
            ShowTubeEdit();
        }

        private void ShowTubeEdit()
        {
            modelView.EditActiveTube();
        }

        /// <summary>
        /// The panning check keeps a right-button pan from opening the menu. e.Location is relative
        /// to View but is shown relative to this control. The two match because View fills
        /// panelViewHolder, which sits at (0,0).
        /// </summary>
        private void View_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right &&
                !View.IsPanning)
            {
                modelView.ViewContextMenu.Show(this, e.Location);
            }
        }

        #region IView-Implementation

        /// <summary>
        /// Lets callers batch several changes into one view update.
        /// </summary>
        internal void EndUpdate()
        {
            View.EndUpdate();
        }

        internal void BeginUpdate()
        {
            View.BeginUpdate();
        }

        #endregion

        /// <summary>
        /// The Home button resets the view to the Z-positive projection and fits it.
        /// </summary>
        private void toolStripButtonViewHome_Click(object sender, EventArgs e)
        {
            ViewNormal2D();
        }

        private void toolStripButtonZoomAll_Click(object sender, EventArgs e)
        {
            this.View.ZoomAll();
        }
    }
}
