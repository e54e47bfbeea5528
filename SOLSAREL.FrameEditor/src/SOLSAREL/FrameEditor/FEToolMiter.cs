/*
 * Lets the user pick straight tube parts in the view and mitre them together. Moving the mouse
 * highlights the part under the cursor in aqua. A click toggles that part in a red selection, and
 * the selection is cleared first unless Ctrl or Shift is held. A window selection adds the
 * straight parts of every frame inside the rectangle. Apply becomes available once two or more
 * parts are chosen: it passes them to MiterPerform.Apply, wraps the returned frame updates in one
 * batch command, executes it and empties the selection.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;

using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;

using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;

using System;
using System.Linq;

using SOLSAREL.Models;

using VelviZa.FrameEditor.Tools;

using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
  internal class FEToolMiter : FETool
  {
    private Button buttonSelectTubes;
    private Button buttonApply;
    /// <summary>
    /// visualItems is the selection that Apply reads; hoverItem holds the single part under the
    /// cursor.
    /// </summary>
    private VisualItemList visualItems;
    private VisualItemList hoverItem;
    
    public FEToolMiter(IViewToolContext context)
      : base(context)
    {
      Name = TR.Translate("Miter Tubes");
      Id = "FEToolMiter";

      ToolCategory.TabName = CategoryNames.Tube;
      ToolCategory.PanelName = CategoryNames.ModifyTube;
      ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
      ImageIndex = ImageIndices.BreakLineTool;

      // Both lists draw into the tool's root visuals, red for the selection and aqua for the
      // hover.
      visualItems = new VisualItemList(RootVisuals, System.Drawing.Color.Red);
      hoverItem = new VisualItemList(RootVisuals, System.Drawing.Color.Aqua);
      MakePanel();
    }

    private void MakePanel()
    {
      MakeToolPanel(AppContext.Images);
      buttonSelectTubes = uiBuilder.AddButton("Select Tubes", SetModeSelectTubes, ImageIndices.Select, 26);
      buttonApply = UiBuilder.AddButton("Apply", Apply, ImageIndices.Apply, 26);
    }

    public override void OnMouseListenerActivate()
    {
      base.OnMouseListenerActivate();
      // Activation starts empty, clearing the global selection and both lists, so Apply is
      // disabled until new picks are made.
      SelectionMgr.UnSelectAll();
      hoverItem.Clear();
      visualItems.Clear();
      UpdateButtonState();
    }

    public override void OnMouseListenerDeactivate()
    {
      base.OnMouseListenerDeactivate();
    }

    public override void OnViewMouseMove(MouseListenerParams param)
    {
      base.OnViewMouseMove(param);
      // GetSelectedItemFace yields null or a tuple whose Item1 is the part; null clears the hover
      // highlight.
      var item = this.GetSelectedItemFace<FETubeStraightPart>(param, false);
      Hover(item == null ? null : item.Item1);
    }

    public override void OnViewMouseClick(MouseListenerParams param)
    {
      base.OnViewMouseClick(param);
      // A plain click on a part clears the selection and toggles that part, which leaves it as the
      // only pick; a plain click on empty space just clears the selection.
      bool multySelect = param.Ctrl || param.Shift;
      
      View.BeginUpdate();
      if (!multySelect) { visualItems.Clear(); }

      var item = this.GetSelectedItemFace<FETubeStraightPart>(param, false);
      if (item != null) { visualItems.Toggle(item.Item1); }

      // The hover highlight is dropped after each click; the next mouse move draws it again.
      hoverItem.Clear();
      View.EndUpdate();

      UpdateButtonState();
    }


    private void Hover(FETubePart part)
    {
      if (part == null)
      {
        hoverItem.Clear();
        return;
      }

      // Redraws only when a different part comes under the cursor, so moving within one part
      // rebuilds nothing.
      if (!hoverItem.Contains(part))
      {
        View.BeginUpdate();
        hoverItem.Clear();
        hoverItem.Add(part);
        View.EndUpdate();
      }
    }


    protected override void OnWindowSelect(WindowSelectEventArgs args)
    {
      var frames = View.LookupSelectedObjects<FEFrame>(args.StartPoint, args.EndPoint);
      foreach (var fr in frames)
      {
        visualItems.AddRange(fr.AllStraightParts());
      }
      UpdateButtonState();
    }

    /// <summary>
    /// Left empty so that none of the base handling runs here; picking goes through
    /// OnViewMouseClick and OnWindowSelect.
    /// </summary>
    protected override void HandleSelection(MouseListenerParams param)
    {
    }
    
    private void Apply()
    {
      // A null result means the mitre calculation failed; then, as with an empty command, nothing
      // executes and the selection stays for another try.
      var result = MiterPerform.Apply(visualItems.OfType<FETubeStraightPart>());

      if (result != null)
      {
        var cmd = FEFrameUpdater.MakeBatchCommand("Miter tubes", Document, result);
        if (cmd.Count > 0)
        {
          ExecuteCommand(cmd, false);
          visualItems.Clear();
          UpdateButtonState();
        }
      }
    }
     
    
    private void SetModeSelectTubes()
    {
      
    }

    private void UpdateButtonState()
    {
      // For example, three selected parts enable the button with the label "Miter 3 Tubes"; with
      // one part or none it reads "Select Tubes".
      buttonApply.Enabled = visualItems.Count > 1;
      if (buttonApply.Enabled)
      {
        buttonApply.Text = string.Format("Miter {0} Tubes", visualItems.Count);
      }
      else
      {
        buttonApply.Text = "Select Tubes";
      }
    }    
  }
}
