/*
 * Provides a one-shot workplane tool: each view click runs the base handler, then LookupTubeItem,
 * and a found item has the workplane set onto it through SetWorkplaneToItem.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.ModelView;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// Bestimmt des Workplane anhand des ausgewählten Tool-Teiles.
    /// </summary>
    class ToolGridOnTube : FETool
    {
		/// <summary>
        /// Erzeugt ein neues ToolGridOnTube.
        /// </summary>
        public ToolGridOnTube(IViewToolContext editor) : base(editor)
        {
			base.ToolCategory.PanelName = CategoryNames.Workplane;
            base.ToolCategory.ImageIndex = ImageIndices.CategoryWorkPlaneTool;
            base.Name = "Set plane to tube".Translate();
            base.Id = "tgot";
            base.ImageIndex = ImageIndices.ProjectOnWorkPlane;
		}

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);

            FEItem result = LookupTubeItem(param);
            if (result != null)
            {
                SetWorkplaneToItem(result);
            }

            // The tool closes after every click, so a click that finds no item also ends it
            // without changing the workplane.
            CloseThis();
        }
    }
}
