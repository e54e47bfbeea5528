/*
 * Lets the user set a new start point on a contour by clicking it in the view. Mouse moves show a
 * red hover marker at the point that GetSplitMarker finds on the contour under the cursor. A mouse
 * down computes the same marker and applies it. Applying builds a changed deep copy of the contour
 * and executes a replace command, so the original object stays untouched until the command swaps
 * the copy in. Sketch contours are skipped in both handlers, and activation closes the tool when
 * the model has no valid operations.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using BELTETRA.OCDotNet;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Model.UI;
using SOLSAREL.Units;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.CamViewBase {
  internal class ToolStartPointOnContour:ToolMarkerOnContour {
    
    
    private SplitMarkerVisuals hoverMarker;
    
    private SplitMarkerVisuals pickedMarker;
    
    public ToolStartPointOnContour(IViewToolContext context):base(context) {
      Name =TR.Translate("Select start point");
      Id = "ToolStartPointOnContour.V2";
      ToolCategory.TabName = Context.DefaultTabName;
      ToolCategory.PanelName =CamBasePanelNames.Contours;
      ToolCategory.ImageIndex = 2;
      ImageIndex = 2;
      // The hover and picked markers share the root node, but each keeps its own child node, so
      // clearing one leaves the other shown.
      hoverMarker = new SplitMarkerVisuals(RootVisuals, Color.Red, 50);
      pickedMarker = new SplitMarkerVisuals(RootVisuals, Color.Blue, 50);
      Makepanel();
    }
    
    private void Makepanel() {
      this.MakeToolPanel(base.AppContext.Images);
      Button button = uiBuilder.AddButton(TR.Translate("Select start point on contours"), null , ImageIndices.SelectAll, 26);
      uiBuilder.SetToolTip(button, TR.Translate("Only startpoint\'s for closed contours can be changed"));
    }
    
    public override void OnMouseListenerActivate() {
      base.OnMouseListenerActivate();
      this.CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
      if (!(this.CamModelView.HasValidOperationsShowMessageBox())) {
        this.CloseThis();
        return;
      }
      this.CamModel.UnselectAllContours();
    }
    
    public override void OnViewMouseDown(MouseListenerParams param) {
      if (this.CamModel.ActiveItem == null) {
        return;
      }
      this.View.BeginUpdate();
      this.CamModel.UnselectAllContours();
      ContourItem contour = this.View.LookupSelectedObject<ContourItem>();
      this.pickedMarker.Clear();
      // A marker is only computed for a contour that is not a sketch. Without a marker, nothing
      // changes.
      if ((contour != null 
                  && !(contour.IsSketch))) {
        SplitMarker marker = this.GetSplitMarker(contour, param.ScreenPoint);
        this.pickedMarker.SplitMarker = marker;
        if ((marker != null)) {
          this.Apply(contour, marker.Point);
          // The picked marker exists only within this view update and is cleared once the command
          // has run.
          this.pickedMarker.Clear();
        }
      }
      this.View.EndUpdate();
      base.OnViewMouseDown(param);
    }
    
    private void Apply(ContourItem contour, OCgp_Pnt startPoint) {
      StartPointInfo sp = new StartPointInfo(startPoint);
      // The parameters and the contour are both cloned so the change works on copies. The copy,
      // the new parameters, the layers and the operations go to the active item's UpdateContour
      // before ReplaceCommand puts the copy in place of the original.
      ContourParameters newParams = contour.ContourParameters.DeepClone<ContourParameters>();
      newParams.StartPointInfo = sp;
      ContourItem newContour = contour.DeepClone<ContourItem>();
      this.CamModel.ActiveItem.UpdateContour(newContour, newParams, this.CamModel.Layers, this.CamModel.Operations);
      ReplaceCommand cmd = new ReplaceCommand(contour, newContour, "Change start point");
      Execute(cmd);
    }
    
    public override void OnViewMouseUp(MouseListenerParams param) {
      base.OnViewMouseUp(param);
    }
    
    public override void OnViewMouseMove(MouseListenerParams param) {
      // Handled is set to false so the move still reaches other handling. The hover marker is
      // cleared before every lookup, so it disappears when the cursor leaves a contour.
      param.Handled = false;
      this.hoverMarker.Clear();
      if (this.CamModel.ActiveItem == null) {
        return;
      }
      ContourItem contour = this.View.LookupSelectedObject<ContourItem>();
      if ((contour != null 
                  && !(contour.IsSketch))) {
        this.hoverMarker.SplitMarker = this.GetSplitMarker(contour, param.ScreenPoint);
      }
    }
  }
}
