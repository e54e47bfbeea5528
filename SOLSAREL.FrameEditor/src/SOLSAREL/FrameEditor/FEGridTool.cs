/*
 * Tool that uses a grid description control as its panel and lets the user pick the grid origin in
 * the view. While the tool's mouse listener is active, the control is bound to the view's grid
 * description, and its SelectOrigin event pushes an origin-picking listener onto the view.
 */
using System.Windows.Forms;
using GALRERIO.Cad.View;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.ModelUI;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using FrameEditor;
using BELTETRA.OCDotNet;
using VelviZa.FrameEditor.Tools;

namespace SOLSAREL.FrameEditor
{
  class FEGridTool : FETool
  {
    public FEGridTool(IViewToolContext context) : base(context)
    {
      Name = TR.Translate("Edit grid");
      Id = "FEGridTool";
      ToolCategory.TabName = CategoryNames.Grid;
      ToolCategory.PanelName = TR.Translate("Grid");
      ToolCategory.ImageIndex = ImageIndices.CategoryVisuals;
      ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
      ImageIndex = ImageIndices.TubeWitGridTool;
      // Created once here; GetPanel hands out this same instance.
      gridControl = new ControlGridDescription();
    }

    public override Control GetPanel()
    {
      return gridControl;
    }

    public override void OnMouseListenerActivate()
    {
      base.OnMouseListenerActivate();
      // Paired with the removal in OnMouseListenerDeactivate, so repeated activation never stacks
      // handlers; the grid is rebound on each activation.
      gridControl.SelectOrigin += GridControl_SelectOrigin;
      gridControl.Grid = View.GridDescription;
    }

    public override void OnMouseListenerDeactivate()
    {
      base.OnMouseListenerDeactivate();
      gridControl.SelectOrigin -= GridControl_SelectOrigin;
    }

    private void GridControl_SelectOrigin()
    {
      // Does nothing while origin picking is already the current listener, so repeated requests
      // don't push it twice. The listener is created on first use and reused afterwards.
      if (!(View.CurrentMouseListener() is MouseListenerGridOrigin))
      {
        if (gridOriginSelcelector is null)
          gridOriginSelcelector = new MouseListenerGridOrigin(ToolContext);
        View.PushMouseListener(gridOriginSelcelector);
      }
    }

    ControlGridDescription gridControl;
    MouseListenerGridOrigin gridOriginSelcelector;
  }
}
