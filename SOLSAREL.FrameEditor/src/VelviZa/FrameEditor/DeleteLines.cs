/*
 * Removes every edge item in the document as one batch command as soon as the tool is activated,
 * then closes itself, so it works as a single action rather than an interactive tool.
 */
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
	class DeleteLines:FETool
	{
		public DeleteLines(SOLSAREL.ModelView.IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Delete lines");
			Id = "dell";
			ToolCategory.PanelName = TR.Translate("Delete");
			ToolCategory.ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.CategoryTubeTool;
			ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.DeleteLines;
		}
		public override void OnMouseListenerActivate()
		{
			base.OnMouseListenerActivate();
			var items = Document.LookupByShapeType(OCTopAbs_ShapeEnum.TopAbs_EDGE).ToList();
			if(items.Count > 0)
			{
				var cmd = RemoveItemCommand.Batch(Document,items);
				cmd.Description = TR.Translate("Delete lines");
				View.BeginUpdate();
				CommandManager.ExecuteCommand(cmd, false);
				View.EndUpdate();
			}
			// Runs even when no edges existed and no command was issued.
			CloseThis();
		}
	}
}
