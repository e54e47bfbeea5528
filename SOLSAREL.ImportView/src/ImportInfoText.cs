/*
 * Extension methods that write headed name/value summaries into a RichTextInfoControl. One lists
 * the counts per kind for a whole import model; the other describes a single import item, adding
 * lines by its runtime type and error state.
 */
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  /// <summary>
  /// The import view's info panel: a summary of the import model, or of the one selected item.
  /// </summary>
  public static class ImportInfoText
  {
    public static void ShowImportModel(this RichTextInfoControl text, ImportModel model)
    {
      // A null model writes nothing, not even a heading.
      if (model == null)
        return;
      text.Head(model.Name);
      text.Prop("Items", model.Count, 0);
      text.Prop("Straight tubes", model.NrOfStraightTubes(), 0);
      text.Prop("Bent tubes", model.NrOfBendedTubes(), 0);
      text.Prop("Frames", model.FrameItems.Count(), 0);
      text.Prop("Plates", model.NrOfPlates(), 0);
      text.Prop("Unknown shapes", model.ItemsOfType<UnknownShape>().Count(), 0);
    }

    public static void ShowImportItem(this RichTextInfoControl text, ImportItem item)
    {
      text.Head(item.Name);
      text.Prop("Type", item.ItemType);
      if (!string.IsNullOrEmpty(item.FileName))
        text.Prop("File", item.FileName);
      // The bend count appears only for tubes that have a bent form, and the tube count only for
      // frames. Any other item gets just its type, its file name when one is set, and an error
      // line when it has an error.
      if (item is TubeItem tube && tube.BendedTube != null)
        text.Prop("Bends", tube.BendedTube.OrderedBends().Count(), 0);
      if (item is FrameItem frame)
        text.Prop("Tubes", frame.SubItems.Count(), 0);
      if (item.HaveError())
        text.PropWarning("Error", item.ErrorMessage);
    }
  }
}
