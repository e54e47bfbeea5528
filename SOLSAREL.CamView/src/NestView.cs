/*
 * Hosts a 3D view of the model's nest tubes. An ObjectVisualizer is registered on the view, and a
 * NestTubeVisuals object is built under the visualizer's root node while a model is attached. A
 * left click, when the view is not rotating, selects the clicked nest reference through
 * SelectionMgr. It also makes the referenced model tube the active tube. Every click unselects all
 * contours. BeginUpdate and EndUpdate pass straight through to the view.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.View;

using BELTETRA.OCDotNet.Foundation;
using SOLSAREL.Utils;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.CamView
{
    public class NestView : TubaCamModelPanel
    {
        /// <summary>
        /// Set only while a model is attached; null before AttachToToModel and after
        /// DetachFromModel.
        /// </summary>
        private SOLSAREL.Utils.NestTubeVisuals NestTubeVisuals;

        private System.ComponentModel.IContainer components;
       
        private SOLSAREL.Models.TubeCamNestTubes NestTubes
        {
            get 
            {
                return this.TubeCamModel.NestTubes;
            }
        }

        public JD2View3D View { get; private set; }
        
        private ObjectVisualizer Visualizer { get; set; }

        public NestView() :
            base()
        {
            InitializeComponent();
            InitView();

            View.AllowDrop = true;
            View.DragEnter += new DragEventHandler(View_DragEnter);
            View.DragDrop += new DragEventHandler(View_DragDrop);

            View.MouseClick += new MouseEventHandler(View_MouseClick);
          
        }        

        /// <summary>
        /// Without Shift or Ctrl, the current selection is cleared before the clicked reference is
        /// toggled. A click on empty space also clears it. With either key held, the clicked
        /// reference toggles within the existing selection. The active tube is found by the
        /// reference's RefId, and it is left unchanged when no tube has that id.
        /// </summary>
        private void UpdateSelection()
        {
            SOLSAREL.Models.TubeCamItemNestRef selectedTubeRef = this.Visualizer.LookupSelectedObject<TubeCamItemNestRef>();
            bool shift = View.Shift || View.Ctrl;

            if (selectedTubeRef != null)
            {
                if (!shift)
                    SelectionMgr.UnSelectAll();
               
                SelectionMgr.ToggelSelection(selectedTubeRef);

                SOLSAREL.Models.TubeCamItem tube = this.TubeCamModel.Tubes.GetFirstById(selectedTubeRef.RefId);
                if (tube != null)
                {
                    TubeCamModel.ActiveTube = tube;
                }
               
            }
            else if (!shift)
                SelectionMgr.UnSelectAll();          
           
        }

        /// <summary>
        /// Contours are unselected on every mouse click, whatever the button or rotation state.
        /// </summary>
        private void View_MouseClick(object sender, MouseEventArgs e)
        {
            if (!View.IsRotating && e.Button == MouseButtons.Left)
            {
                UpdateSelection();
            }
            this.TubeCamModel.UnselectAllContours();
        }       
        
        private void View_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Offers the Copy effect for anything dragged over the view.
        /// </summary>
        private void View_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = System.Windows.Forms.DragDropEffects.Copy;      
        }      

        internal void EndUpdate()
        {
            this.View.EndUpdate();
        }

        internal void BeginUpdate()
        {
            this.View.BeginUpdate();
        }

        /// <summary>
        /// Visuals are created only when a model is present, so NestTubeVisuals stays null
        /// otherwise.
        /// </summary>
        protected override void AttachToToModel()
        {
            base.AttachToToModel();
            if (TubeCamModel != null)
            {
                NestTubeVisuals = new NestTubeVisuals(Visualizer.RootNode, TubeCamModel, Visualizer, SelectionMgr);               
            }
           
        }

        protected override void DetachFromModel()
        {
            if (TubeCamModel != null && NestTubeVisuals != null)
            {
                NestTubeVisuals.Remove();
                NestTubeVisuals = null;
            }
        }

        /// <summary>
        /// Requires an attached model, because NestTubeVisuals is null otherwise.
        /// </summary>
        public void RefreshNestVisuals()
        {
            NestTubeVisuals.AddAllNestTubes();
        }
      
        /// <summary>
        /// The background image is loaded from the file name "bk.jpg". The visualizer is created
        /// after the view, because it must be added to that view, and AttachToToModel later builds
        /// the nest visuals under its root node.
        /// </summary>
        private void InitView()
        {
            View = new SOLSAREL.Utils.JD2View3D(true, true);
            
            View.LoadBKImage("bk.jpg");

            View.ButtonPanelVisisble = true;
            View.TriedronVisible = true;

            View.Dock = DockStyle.Fill;
            View.Context.SetAutoActivateSelection(true);

            this.Controls.Add(View);
                     
            Visualizer = new ObjectVisualizer();
            View.AddVisualizer(Visualizer);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NestView";
            this.Size = new System.Drawing.Size(430, 322);
            this.ResumeLayout(false);
        }
    }
}
