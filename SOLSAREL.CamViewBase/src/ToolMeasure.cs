/*
 * Measures the distance between two points picked in the view and lists the distance and its X, Y
 * and Z parts in an info panel. StartSelect runs from the button or from toggling the free pick
 * checkbox; it resets the line visuals and sets isSelecting. While selecting, mouse moves update a
 * hover point and clicks fill P1 and then P2, and selection stops once the visuals report a line.
 * Points come either from the active item's shape under the cursor or, with free pick, from a
 * plane with normal Z through the item's origin.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.View;
using BELTETRA.OCDotNet;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.Utils;
using System;
using System.Windows.Forms;
using SOLSAREL.Model.UI;
using SOLSAREL.Units;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.CamViewBase {
	public class ToolMeasure : CamViewBaseTool {
		/// <summary>
		/// True between StartSelect and StopSelect. The mouse handlers ignore the view while it is
		/// false.
		/// </summary>
		private bool isSelecting = false;
		private Button buttonSelect;
		private CheckBox checkBoxFreePick;
		private RichTextInfoControl richInfo;
		private DragLineVisuals visuals;
		
		public ToolMeasure(IViewToolContext context) : base(context) {
			this.Name = TR.Translate("Measure");
			Id = "ToolMeasure.V1";
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName = CamBasePanelNames.Contours;
			ToolCategory.ImageIndex = ImageIndices.ToolMeasure;
			ImageIndex = ImageIndices.Mirror;
			visuals = new DragLineVisuals(this.RootVisuals);
			InitPanel();
		}
		
		private void InitPanel() {
			this.MakeToolPanel(base.AppContext.Images);
			buttonSelect = uiBuilder.AddButton("Select two points",StartSelect,-1, 26);
			uiBuilder.SetToolTip(buttonSelect,"Select two points in the View");
			checkBoxFreePick = UiBuilder.AddCheckbox("Free pick on plane", false, OnFreeCheckChanged);
			richInfo = uiBuilder.AddInfoControl(120);
		}

		private void OnFreeCheckChanged() {
			// Switching the pick mode restarts the measurement, so the points of one measurement
			// come from one mode.
			StartSelect();
		}
		
		private void StartSelect() {
			RemoveAllVisuals();
			ClearPanel();
			visuals.Reset();
			isSelecting = true;
			buttonSelect.Image = GetAppImage(3);
		}
		
		private void StopSelect() {
			isSelecting = false;
			buttonSelect.Image = null;
		}

		public override void OnMouseListenerClose() {	
			ClearPanel();
			StopSelect();
			visuals.Reset();
			base.OnMouseListenerClose();
		}
		
		public override void OnMouseListenerActivate() {
			base.OnMouseListenerActivate();
			CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
			ClearPanel();
			StopSelect();
			visuals.Reset();
		}
		

		
		
		public override void OnViewMouseMove(GALRERIO.Cad.View.MouseListenerParams param) {
			if (isSelecting) {
				visuals.Hover = GetPoint(param);
				ShowMeassureText();
			}
			base.OnViewMouseMove(param);
		}

		public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param) {
			if (isSelecting) {
				var point = GetPoint(param);
				// A click that finds no point stores null. If P1 is still empty, the next click is
				// taken as P1 again.
				if (visuals.P1 == null) {
					visuals.P1 = point;
				}
				else {
					visuals.P2 = point;
				}
				
				ShowMeassureText();
				
				// Selection ends once the visuals report a line. Further clicks do not move the
				// points until StartSelect runs again.
				if (visuals.HasLine()) {
					StopSelect();
				}
			}
			
			base.OnViewMouseClick(param);
		}

		public override OCgp_Pnt GetPoint(MouseListenerParams param) {
			if (FreePickOnPlane()) {
				return GetFreePickPoint(param);
			}
			else {
				OCGeom_Line lin = View.GetViewLine(param.ScreenPoint.X, param.ScreenPoint.Y);
				return GetIntersectionPoint(lin);
			}
		}

		private bool FreePickOnPlane() {
			return checkBoxFreePick.Checked;
		}

		private OCgp_Pnt GetIntersectionPoint(OCGeom_Line viewLine) {
			var camItem = this.CamModel.ActiveItem;
			// Returns null when there is no active item or the item has no shape. GetPoint passes
			// that null on as a missing point.
			if (camItem == null || camItem.Shape == null) return null;
			var shape = camItem.Shape;
			
			var intersector = new ShapeIntersector(shape, viewLine.Lin());
			return intersector.NearPoint;
		}

		private OCgp_Pnt GetFreePickPoint(MouseListenerParams param) {
			var camItem = this.CamModel.ActiveItem;
			if (camItem == null) return null;
			
			OCGeom_Line viewLine = View.GetViewLine(param.ScreenPoint.X, param.ScreenPoint.Y);
			// The plane passes through the item's 3D origin with normal DZ, so picks land at that
			// origin's Z height.
			var plane = new OCGeom_Plane(camItem.SurfaceCalculator.GetOrigin3D(), OCgp.DZ());
			return OCUtils.InterSectionPointPlane(viewLine, plane);
		}
		
		private void ClearPanel() {
			richInfo.Clear();
		}
		
		private void ShowMeassureText() {
			var p1 = visuals.P1;
			// Until P2 is set, the hover point is used as the second end, so the readout follows
			// the cursor.
			var p2 = visuals.P2 != null ? visuals.P2 : visuals.Hover;
			if (p1 == null || p2 == null) return;
			
			var ri = richInfo;
			var vec = new OCgp_Vec(p1, p2);
			ri.Clear();
			// Values are rounded to two decimals and the parts are signed, P2 minus P1. For
			// example, from (0,0,0) to (3,4,0) gives Distance 5, DX 3, DY 4 and DZ 0.
			ri.PropLenght("Distance", Math.Round(vec.Magnitude(),2));
			ri.PropLenght("DX", Math.Round(vec.X(),2));
			ri.PropLenght("DY", Math.Round(vec.Y(),2));
			ri.PropLenght("DZ", Math.Round(vec.Z(),2));
		}
	}
}
