/*
 * Places text or imported DXF wires onto cam items and turns them into contours. The 2D wire
 * shape, its position and its scale live in a ContoursOnCamItemVisuals bound to the active item.
 * Internal methods such as UpdateTextShape, UpdateLocation, UpdateScale and SetImportFromDxf
 * change them. Apply builds contours for the bound item, or for every cam item when the panel asks
 * for that, runs them as one batch command and then clears the wires. Activation binds the active
 * item and clears any earlier wires; deactivation unbinds it and stores the panel settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.Utils;
using SOLSAREL.Dxf;
using GALRERIO.Cad.Translator;
using SOLSAREL.Units;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.CamViewBase {
	internal class ToolWiresOnCamItem: CamViewBaseTool {
		private ContoursOnCamItemVisuals contoursOnItem;
		/// <summary>
		/// Set only by SetImportFromDxf. For DXF input it names the layer and is stored in the
		/// contour source.
		/// </summary>
		private string dxfFileName;
		private UIForWiresOnCamItem panelUI;
		
		public ToolWiresOnCamItem(IViewToolContext context):base(context) {
			Name = TR.Translate("Dxf and Text");
			Id = "CVToolWiresOnTubeBase"; 
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName = CamBasePanelNames.Contours;
			ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
			ImageIndex = ImageIndices.TextOnTube;
			this.DropDownParentName = TR.Translate("Text contours");
			contoursOnItem = new ContoursOnCamItemVisuals(RootVisuals);
			this.MakeToolPanel(base.AppContext.Images);
			panelUI = new UIForWiresOnCamItem(this);
		}
		
		internal void UpdateTextShape(string txt, bool resetPos=false) {
			if (string.IsNullOrEmpty(txt)) {return;}
			
			OCTopoDS_Compound compound=null;
			// A failure while building the text wires leaves the current wire shape unchanged, and
			// so does empty text.
			try{compound = MakeTextShape(txt);}catch{compound = null;} //wires error's can occur.
			if (compound != null) {
				SetWireShape(compound, resetPos);
			}
		}

		private OCTopoDS_Compound MakeTextShape(string txt) {
			// Height 1000 and deviation 0.1 are fixed here; the font comes from the panel.
			var hTetx = 1000f;
			var devAngl = 0.1f;
			var useFont = true;
			var locationMid = false;
			var font = panelUI.Font;
			var text = ShapeFromText.MakeWires(txt, font, useFont, locationMid, hTetx, devAngl);
			return text.ToCompound();
		}
		
		/// <summary>
		/// Both center getters return null until the visuals hold valid data.
		/// </summary>
		internal double? GetCenterY() {
			if (!contoursOnItem.HasValidData()) {return null;}
			var center = contoursOnItem.GetCenterLocation();
			return center.Y();
		}
		internal double? GetCenterX() {
			if (!contoursOnItem.HasValidData()) {return null;}
			var center = contoursOnItem.GetCenterLocation();
			return center.X();
		}
		
		private void SetWireShape(OCTopoDS_Shape wireShape, bool resetPos) {
			View.BeginUpdate();
			contoursOnItem.WiresShape2D = wireShape;
			if (resetPos) {
				// When resetPos is set, a default Postion replaces the current one in both the
				// panel and the visuals.
				this.SetPosition(new ContoursOnCamItemVisuals.Postion());
			}
			View.EndUpdate();
			UpdateUI();
		}
		
		public void ScaleToFit() {
			var pos = contoursOnItem.GetPosToFitTube();
			// When no fitting position is found, nothing changes. Otherwise the panel and the
			// visuals get the same position, as in SetPosition.
			if(pos != null){
				panelUI.SetPosition(pos);
				contoursOnItem.SetPostion(pos);
			}
		}
		internal double? GetScaleToFit() {
			return contoursOnItem.GetScaleToFitItem();
		}

		public override void OnMouseListenerActivate() {
			base.OnMouseListenerActivate();
			contoursOnItem.WiresShape2D = null;
			contoursOnItem.CamItem = CamModel.ActiveItem;
			CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
			UpdateUI();
		}
		
		internal void SetPosition(ContoursOnCamItemVisuals.Postion pos) {
			panelUI.SetPosition(pos);
			contoursOnItem.SetPostion(pos);
		}

		public override void OnMouseListenerDeactivate() {
			contoursOnItem.CamItem = null;
			// Deactivation sets ContourSourceUpdater.Paused to false whatever its state was.
			CamModelView.ContourSourceUpdater.Paused=false;
			panelUI.StoreSettings();
			base.OnMouseListenerDeactivate();
		}
		
		protected override void OnActiveCamItemChanged() {
			base.OnActiveCamItemChanged();
			contoursOnItem.CamItem = CamModel.ActiveItem;
			UpdateUI();
		}
		
		public bool HasValidData() {
			return contoursOnItem.HasValidData();
		}
		
		private void UpdateUI() {
			panelUI.UpdateUI();
		}
		
		internal void Apply() {
			if (!contoursOnItem.HasValidData()) return;
			var newContours = MakeNewContours();
			// Count is the number of cam items, not contours, so an item that produced no contours
			// still leads to a command.
			if (newContours.Count > 0) {
				var batch = MakeCmd(newContours);
				Execute(batch);
				contoursOnItem.WiresShape2D = null;
				panelUI.UpdateUI();
			}
		}
		
		internal static BatchCommand MakeCmd(List<Tuple<CamItem, List<ContourItem>>> newContours) {
			var batch = new BatchCommand(TR.Translate("Add Contours"));	
			foreach (var tup in newContours) {
				var item = tup.Item1;
				var contours = tup.Item2;
				// Each item gets one AddCommand that adds its contours to that item's own Contours
				// collection, so one Execute covers every item.
				batch.AddCommand(AddCommand.Batch(item.Contours, contours, "Add items"));
				
			}	
			return batch;
		}
		
		private List<Tuple<CamItem, List<ContourItem>>> MakeNewContours() {
			var ret = new List<Tuple<CamItem, List<ContourItem>>>();
			var wires2D = contoursOnItem.Wires().ToList();
			var camItems = GetCamItems();
			// The layer and the source id are fetched once and shared by the contours of all
			// items. Both are added to the model directly, before and outside the batch command.
			var layer = GetOrCreateLayer();
			var layerId = GetContourSourceId(layer.ID);
			foreach (var item in camItems) {
				ret.Add(MakeContours(item, wires2D, layer, layerId));
			}
			return ret;
		}
		
		private List<CamItem> GetCamItems() {
			var ret = new List<CamItem>();
			if (panelUI.ApplyToAllTubes) {
				ret.AddRange(CamModel.CamItems());
			}
			else {
				ret.Add(contoursOnItem.CamItem);
			}
			return ret;
		}
		

		
		private Tuple<CamItem, List<ContourItem>> MakeContours(CamItem item, List<OCTopoDS_Wire> wires2D, Layer layer, string sourceId) { 
			return ContourMaker.MakeContoursOnCamItem(CamModel, item, wires2D, layer, sourceId);
		}

		private string GetContourSourceId(string layerId) {
			string id = null;
			// A ContourSource is only made for DXF input with KeepRefToDxf set, and it records the
			// current scale, location, layer id and file name. Text input returns null.
			if (panelUI.WireOnContourType == WireOnContourType.Dxf && panelUI.KeepRefToDxf) {
				var source = new ContourSource(
				contoursOnItem.Scale, 
				 contoursOnItem.Location,
				layerId,
				dxfFileName,
				null);
				CamModel.ContourSources.AddChild(source);
				id = source.ID;
			}
			return id;
		}

		private Layer GetOrCreateLayer() {
			string layerName = null;
			if (panelUI.WireOnContourType == WireOnContourType.Dxf) {
				// GetFileName keeps the name and the extension, so a file plate.dxf in any folder
				// gives a layer named plate.dxf.
				layerName = Path.GetFileName(dxfFileName);
			}
			else {
				layerName = panelUI.Text;
			}
			var layer = CamModel.Layers.GetLayerByName(layerName);
			// An existing layer with the same name is reused, so repeated applies share one layer.
			if (layer == null) {
				layer = CamModel.Layers.AddChild(new Layer(layerName));
			}
			return layer;
		}
		
		internal void UpdateLocation(double x, double y) {
			contoursOnItem.Location = new OCgp_Pnt2d(x, y);
		}
		
		internal void UpdateScale(double scale) {
			contoursOnItem.Scale = scale;
		}
		
		internal void SetImportFromDxf(ImportDXFResult import) {
			dxfFileName = import.FileName;
			// The file name is stored before SetWireShape so it is still there for the layer name
			// and the source when Apply runs. The position is reset for the new wires.
			SetWireShape(import.Wires.ToCompound(), true);
		}
	}
}
