/*
 * Base class for cam view tools. It reaches the tube cam model, the model views and the 3D nest
 * view through the tool context, and turns model events into two overridable hooks. While the tool
 * listens to the mouse, it is subscribed to the model's Changed and DescendentChanged events;
 * deactivation, closing and disposal unsubscribe it. Both events go to HandleEvent, which calls
 * OnActiveTubeChanged for an active-item event and OnActiveNestTubeChanged for an active-nest
 * event.
 */
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.View;
using BELTETRA.OCDotNet;
using System.Windows.Forms;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet.Foundation;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.CamViewBase;


namespace SOLSAREL.CamView
{
    public class CVToolBase : ViewTool
	{
		public TubeCamItem ActiveTube
		{
			get { return this.CamModel.ActiveTube; }
		}

		public TubeCamItems Tubes
		{
			get { return this.CamModel.Tubes; }
		}

		public TubeCamModel CamModel
		{
			// The as cast yields null when the context model is not a TubeCamModel; the connect
			// and disconnect methods check for that.
			get { return this.ToolContext.Model as TubeCamModel; }
		}

		public NestView NestView
		{
			get { return this.CamModelView.NestView; }
		}

		public GALRERIO.Cad.View.View3D NestView3D
		{
			get { return this.CamModelView.NestView.View as GALRERIO.Cad.View.View3D; }
		}

		protected TubeCamModelView CamModelView
		{
			get { return this.Context.ModelView ; }
		}

		protected CamModelViewBase CamView
		{
			get { return this.Context.ModelViewBase; }
		}

		protected ContourView ContourView
		{
			get { return this.CamModelView.ContourView; }
		}

		/// <summary>
		/// Null when the tool context is of another type.
		/// </summary>
		protected TubeViewToolContext Context
		{
			get { return this.ToolContext as TubeViewToolContext; }
		}

		public CVToolBase(IViewToolContext context)
			: base(context)
		{
		}

		public override void OnMouseListenerActivate()
		{
			base.OnMouseListenerActivate();
			this.ConnectToModel();
		}

		private void ConnectToModel()
		{
			if (this.CamModel != null)
			{
				this.CamModel.Changed += this.OnModelChanged;
                this.CamModel.DescendentChanged += this.OnDescendentChanged;
			}
		}

		public override void OnMouseListenerDeactivate()
		{
			base.OnMouseListenerDeactivate();
			this.DisconnectFromModel();
		}

		/// <summary>
		/// Removing a handler that is not attached does nothing for C# events, so deactivate, close
		/// and dispose can all call this.
		/// </summary>
		private void DisconnectFromModel()
		{
			if (this.CamModel != null)
			{
				this.CamModel.Changed -= this.OnModelChanged;
                this.CamModel.DescendentChanged -= this.OnDescendentChanged;
			}
		}

		public override void OnToolClose()
		{
			this.DisconnectFromModel();
			base.OnToolClose();
		}
        
        protected virtual void OnDescendentChanged(ItemEventArgs arg)
        {
            this.HandleEvent(arg);
        }

		protected virtual void OnModelChanged(ItemEventArgs arg)
		{
            this.HandleEvent(arg);
		}

		/// <summary>
		/// Any other event type is ignored.
		/// </summary>
		private void HandleEvent(ItemEventArgs arg)
		{
            if (arg.EventType == CamModelBase.EventTypes.ActiveItem)
            {
                this.OnActiveTubeChanged();
            }
            else if (arg.EventType == NestingCollection.EventTypes.ActiveNest)
            {
                this.OnActiveNestTubeChanged();
            }
		}

		protected virtual void OnActiveNestTubeChanged()
		{
		}

		protected virtual void OnActiveTubeChanged()
		{
		}

        public override void Dispose()
        {
            base.Dispose();
            this.DisconnectFromModel();
        }
	}
}
