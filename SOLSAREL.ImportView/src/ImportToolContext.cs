/*
 * Tool context that carries the owning import view alongside the application, 3D view, command,
 * selection and tools managers handed to the base, so ImportToolBase can read it back.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  public class ImportToolContext : ToolContext
  {
    public ImportView ImportView { get; }
    public ImportToolContext(ImportView importView, IJD2AppContext appContext, GALRERIO.Cad.View.View3D view, CommandManager commandManager, SelectionMgr selectionMgr, ToolsManager toolsManager) : base(appContext, view, commandManager, selectionMgr, toolsManager)
    {
      ImportView = importView;
    }

  }


}
