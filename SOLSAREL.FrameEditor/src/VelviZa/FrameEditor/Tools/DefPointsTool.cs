/*
 * A view click is the only action: the clicked selection is resolved to document items, each
 * item's definition points are checked against the document, and the remaining vertex adds are
 * gathered into one batch so they run as a single command.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace VelviZa.FrameEditor.Tools
{
    /// <summary>
    /// Adds the definition points of every clicked item as vertices, skipping points already in the
    /// document.
    /// </summary>
    public class DefPointsTool : FETool
    {
        public DefPointsTool(IViewToolContext editor)
            : base(editor)
        {
            this.Name = GALRERIO.Cad.Translator.TR.Translate("Def points");
            this.Id = ("def");
            this.ImageIndex = ImageIndices.PointTool;
            this.ToolCategory.PanelName = GALRERIO.Cad.Translator.TR.Translate("Points");
            this.ToolCategory.TabName = CategoryNames.Geometry;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryPointTool;

        }


        public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            param.Handled = false;
            var bc = new BatchCommand() { Description = "Add def points" };
            // When the click selects nothing, this loop queues no commands, so nothing executes
            // below.
            foreach (var item in LookupAllItems(param.SelectedObjects))
            {
                foreach (var p in item.GetDefPoints())
                {
                    if (!Document.ContainsPoint(p))
                    {
                        bc.AddCommand(MakeAddShapeCmd(p.ToVertex()));
                    }
                }
            }

            // Only executes when something was added, so an empty command is never issued.
            if (bc.Count > 0)
            {
                CommandManager.ExecuteCommand(bc, false);
            }
            // This is raised on every click, even when no vertex was added.
            RaiseOptionChanged();
        }
    }
}
