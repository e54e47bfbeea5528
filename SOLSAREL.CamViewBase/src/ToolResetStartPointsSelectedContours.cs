/*
 * Declares a tool whose constructor only sets its translated name, Id, tab, contours panel and
 * image indices. It adds no behaviour of its own.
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
	public class ToolResetStartPointsSelectedContours:CamViewBaseTool {
		public ToolResetStartPointsSelectedContours(IViewToolContext context):base(context) {
			Name =TR.Translate("Reset Startpoints for Selected Contours");
      // This Id differs from both reset tools in ToolResetStartPoints.cs.
      Id = "resetStartPointsSelected";
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName =CamBasePanelNames.Contours;
			ToolCategory.ImageIndex = 12;
			ImageIndex = 14;
		}
	}
}
