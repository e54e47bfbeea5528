/*
 * Serves as a base for tools that work in the nest 3D view. It creates one object visualizer there
 * for the tool's own graphics. It hooks the view's mouse events only while the tool listens for
 * the mouse, and leaves the empty virtual handlers for subclasses to fill. Graphics are removed
 * whenever listening stops or the tool closes, and the visualizer itself is detached on Dispose.
 */
namespace SOLSAREL.CamView
{
    using System.Windows.Forms;
    using GALRERIO.Cad.View;
    using SOLSAREL.Models;
    using SOLSAREL.UI;
    using SOLSAREL.ModelView;

    public class CamViewTool : CVToolBase
    {

        protected ObjectVisualizer NestVisuals
        {
            get;
            private set;
        }

        public CamViewTool(IViewToolContext context)
            : base(context)
        {
            this.NestVisuals = new ObjectVisualizer(this.NestView3D);
            this.NestView3D.AddVisualizer(this.NestVisuals);
        }

        public override void OnMouseListenerActivate()
        {
            // Handlers are attached here and detached with the same delegates on deactivation, so
            // matched activate and deactivate pairs never stack subscriptions.
            this.NestView3D.MouseDown += this.NestView3D_MouseDown;
            this.NestView3D.MouseMove += this.NestView3D_MouseMove;
            this.NestView3D.MouseUp += this.NestView_MouseUp;
            base.OnMouseListenerActivate();
        }

        public override void OnMouseListenerDeactivate()
        {
            this.NestView3D.MouseDown -= this.NestView3D_MouseDown;
            this.NestView3D.MouseMove -= this.NestView3D_MouseMove;
            this.NestView3D.MouseUp -= this.NestView_MouseUp;
            this.NestVisuals.RemoveAll();
            base.OnMouseListenerDeactivate();
        }

        public override void OnToolClose()
        {
            this.NestVisuals.RemoveAll();
            base.OnToolClose();
        }

        protected virtual void NestView3D_MouseDown(object sender, MouseEventArgs e)
        {
        }

        protected virtual void NestView3D_MouseMove(object sender, MouseEventArgs e)
        {
        }

        protected virtual void NestView_MouseUp(object sender, MouseEventArgs e)
        {
        }


        protected TubeCamNestTube ActiveNestTube
        {
            get
            {
        
                if (this.CamModel == null)
                {
                    return null;
                }

                // Null when there is no model or when the active nest is not a TubeCamNestTube.
                return this.CamModel.NestTubes.ActiveNest as TubeCamNestTube;
            }
        }

        public override void Dispose()
        {

            if (this.NestVisuals != null)
            {
                this.NestView3D.RemoveVisualizer(this.NestVisuals);
                // Clearing the property makes a second Dispose skip the removal.
                this.NestVisuals = null;
            }

            base.Dispose();
        }


    }
}
