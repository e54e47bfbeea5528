/*
 * Tool context for the tube cam views. It exposes the base model view as a TubeCamModelView, which
 * is null for any other type, and makes the tube job tab the default tab for tools created with
 * it.
 */
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.View;
using SOLSAREL.ModelView;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.CamViewBase;

namespace SOLSAREL.CamView
{
	public class TubeViewToolContext : CamViewToolContextBase
	{
		public TubeCamModelView ModelView
		{
			get { return this.ModelViewBase as TubeCamModelView; }
		}

		public TubeViewToolContext(IJD2AppContext appContext, TubeCamModelView modelView, View3D view, CommandManager commandManager, SelectionMgr selectionMgr, ToolsManager toolsManager)
			: base(modelView, appContext, view, commandManager, selectionMgr, toolsManager)
		{
            this.DefaultTabName = TabNames.TubeJob;
		}
	}
}
