/*
 * Base for import tools that reaches the import view and its model through the tool context cast
 * to ImportToolContext; with another context type the cast yields null and those properties throw.
 */
using SOLSAREL.ModelView;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  class ImportToolBase : ViewTool
  {
    protected ImportModel ImportModel => ImportView.ImportModel;

    protected ImportView ImportView => ImportToolContext.ImportView;

    protected ImportToolContext ImportToolContext => ToolContext as ImportToolContext;

    public ImportToolBase(IViewToolContext context) : base(context)
    {
    }

  }
}
