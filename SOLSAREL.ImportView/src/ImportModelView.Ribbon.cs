using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.ImportView
{
  public partial class ImportModelView
  {
    /// <summary>
    /// The window's own buttons on the frame tab: open the frame editor or the bend view, and undo
    /// and redo, which act on the active child view (UpdateUndoButtons keeps their state).
    /// </summary>
    private void AddRibbonButtons()
    {
      editTubeButton = AddRibbonButton(TR.Translate("Edit frame"), DefaultTabName, TR.Translate("Edit"), ImageIndices.TubeTool, ShowTubeEditor);
      editbendButton = AddRibbonButton(TR.Translate("Edit bends"), DefaultTabName, TR.Translate("Edit"), ImageIndices.BendedTubeTool, ShowBendEditor);
      var undoPanel = TR.Translate("Undo");
      toolStripButtonUndo = AddRibbonButton(TR.Translate("Undo"), DefaultTabName, undoPanel, ImageIndices.Undo, () => ActiveView.Undo());
      toolStripButtonRedo = AddRibbonButton(TR.Translate("Redo"), DefaultTabName, undoPanel, ImageIndices.Redo, () => ActiveView.Redo());
    }
  }
}
