/*
 * Deletes the items chosen through the inherited selection handling as one batch command when the
 * user presses return with empty input, then clears the selection.
 */
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor;
using SOLSAREL.ModelView;

namespace VelviZa.FrameEditor
{
	class DeleteTool:SelectAllToolBase
	{
		public DeleteTool(IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Delete items");
			Id = "del";
			ToolCategory.PanelName = TR.Translate("Delete");
			ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
			ImageIndex = ImageIndices.DeleteTool;
		}
		public override string GetHint()
		{
			if(SelectedItems.Count == 0)
			{
				return("Select items");
			}
			return ($"Press enter to delete {SelectedItems.Count } items(s)");
		}
		/// <summary>
		/// Only empty input triggers the delete. Any other text is ignored, and true is returned
		/// either way.
		/// </summary>
		public override bool SetInput(string text)
		{
			if(text == "")
			{
				DeleteSelected();
			}
			return true;
		}
		public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
		{
			base.OnViewMouseClick(param);
			// Raised after each click so the hint can show the new selection count.
			RaiseOptionChanged();
		}
		public void DeleteSelected()
		{
			if(SelectedItems.Count > 0)
			{
				var undoCmd = RemoveItemCommand.Batch(Document,SelectedItems);
				CommandManager.ExecuteCommand(undoCmd,false);
				Reset();
			}
			RaiseOptionChanged();
		}

	}
}
