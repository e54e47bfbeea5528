/*
 * Declares two tools whose constructors only set a translated name, an Id, the default tab, the
 * contours panel and image indices. No other behaviour is defined here.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using BELTETRA.OCDotNet;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.Utils;
using System.Windows.Forms;
using SOLSAREL.Model.UI;
using SOLSAREL.Units;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.CamViewBase {
	public class ToolResetStartPoints:CamViewBaseTool {
		public ToolResetStartPoints(IViewToolContext context):base(context) {
			Name =TR.Translate("Reset all startpoints");
      // This Id keeps the tool apart from the active-tube variant below, which uses the same
      // category image index 2.
      Id = "resetStartPoints";
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName =CamBasePanelNames.Contours;
			ToolCategory.ImageIndex = 2;
			ImageIndex = 4;
		}
	}
	
	public class ToolResetStartPointsForActiveTube:CamViewBaseTool {
		public ToolResetStartPointsForActiveTube(IViewToolContext context):base(context) {
			Name =TR.Translate("Reset start points for active tube");
      Id = "resetStartPointsActiveTube";
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName =CamBasePanelNames.Contours;
			ToolCategory.ImageIndex = 2;
			ImageIndex = 5;
		}		
	}
}
