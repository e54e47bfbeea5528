/*
 * One-shot tools that set a single transparency value for the whole document. The base class
 * registers under the Selection tab's Transparency panel, and the subclasses set only their name,
 * id and value, 0.8 for on and 0 for off. On activation, the tool runs the base handler, writes
 * the value to Document.Transparency inside a view update, and closes.
 */
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    public class TransparencyTool : FETool
    {
        /// <summary>
        /// Defaults to 0 in the base, so a plain TransparencyTool acts like the off variant.
        /// </summary>
        protected double transparency;

        public TransparencyTool(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Transparency");
            Id = "tog";

            ToolCategory.TabName = CategoryNames.Selection;
            ToolCategory.PanelName = CategoryNames.Transparency;
            ToolCategory.ImageIndex = ImageIndices.CategoryVisuals;

            ImageIndex = ImageIndices.Visuals;
        }

        public override void OnMouseListenerActivate()
        {
            // Unlike the visibility tools, this calls the base activation handler before applying.
            base.OnMouseListenerActivate();
            Apply();

            CloseThis();
        }



        public void Apply()
        {

            View.BeginUpdate();
            Document.Transparency = transparency;
            View.EndUpdate();
        }

    }

    public class TransparencyToolOn : TransparencyTool
    {
        public TransparencyToolOn(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Transparency on");
            Id = "trOn";
            transparency = 0.8;
        }


    }

    public class TransparencyToolOff : TransparencyTool
    {
        public TransparencyToolOff(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Transparency off");
            Id = "trOff";
            transparency = 0;
        }


    }
}
