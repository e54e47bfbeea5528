/*
 * Adds the edges of a clicked item's shape to the document as separate shapes, all in one batch
 * command. SelectAllToolBase routes each click to AddItem, which builds and runs that batch.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using System.Text;
using TR = GALRERIO.Cad.Translator.TR;

namespace SOLSAREL.FrameEditor
{
 
    internal class AddEdgesOfShape : SelectAllToolBase
    {
        public AddEdgesOfShape(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Add edges of shape");
            Id = "aeos";
            ToolCategory.PanelName = TR.Translate("Lines");
            ToolCategory.ImageIndex = 1;
            ToolCategory.TabName = CategoryNames.Geometry;
            ImageIndex = ImageIndices.AddEdgesOfShape;
        }
        /// <summary>
        /// The base AddItem is not called, so the item is never highlighted or stored in
        /// SelectedItems. Clicking the same item again therefore adds its edges again instead of
        /// deselecting it.
        /// </summary>
        protected override void AddItem(Models.FEItem item)
        {
            var edges = OCIt.MapEdges(item.Shape);
            var cmd = new BatchCommand { Description = TR.Translate("Add edges of shape") };
            foreach (OCTopoDS_Shape edge in OCIt.Shapes(edges))
            {
                cmd.AddCommand(MakeAddShapeCmd(edge));
            }     
            CommandManager.ExecuteCommand(cmd,false);
            // Clears any visuals and selection the base class may hold, so the tool is ready for
            // the next click.
            Reset();
        }
        public override string GetHint()
        {
            StringBuilder mess = new StringBuilder();
            mess.AppendLine(TR.Translate("Select objects in the view"));
            mess.AppendLine(TR.Translate("ESC to exit the tool"));
            return mess.ToString();
        }
    }
}
