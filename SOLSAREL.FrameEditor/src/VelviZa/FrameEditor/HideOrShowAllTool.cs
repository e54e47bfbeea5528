/*
 * Tools that set the visibility of every top-level child of the document at once, one hiding and
 * one showing. Both subclasses only set the protected visible flag and their name, id and image.
 * The shared base overrides Apply to walk Document.Children with no shape-type filter, runs it
 * once on activation, then closes itself.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    class HideAllTool : HideOrShowAllTool
    {
        public HideAllTool(IViewToolContext context) : base(context)
        {
            visible = false;
            Name = TR.Translate("Hide all");
            Id = "hide_all";
            ImageIndex = ImageIndices.HideAll;
        }

       
    }

    class ShowAllTool : HideOrShowAllTool
    {
        public ShowAllTool(IViewToolContext context) : base(context)
        {
            visible = true;
            Name = TR.Translate("Show all");

            Id = "show_all";
            ImageIndex = ImageIndices.ShowAll;
        }

        
    }

    class HideOrShowAllTool : ItemsVisibleTool
    {
        /// <summary>
        /// This is separate from the inherited Visible field, and only the Apply override below
        /// reads it.
        /// </summary>
        protected bool visible = true;




        public HideOrShowAllTool(IViewToolContext context) : base(context)
        {
            ImageIndex = ImageIndices.ShowAll;
        }


        /// <summary>
        /// Applies and closes right away, so the tool acts as a one-shot command rather than
        /// staying active for clicks.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            Apply();

            CloseThis();

        }
        public override void Apply()
        {
            View.BeginUpdate();
            foreach (var item in Document.Children)
            {
                item.Visible = visible;
            }
            View.EndUpdate();
        }
    }


  


}
