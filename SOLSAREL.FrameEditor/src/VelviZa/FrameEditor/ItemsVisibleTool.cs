/*
 * Tools that hide or show document items of chosen OpenCASCADE shape types. The base constructor
 * files each tool under the "Hide or Show" panel, and each subclass constructor fills ShapeTypes,
 * Visible and its name, id and image. On activation, Apply asks Document.LookupByShapeType for the
 * matching items, sets each one's Visible flag inside a view update, and the tool then closes
 * itself. The subclass pairs cover points, lines and solids.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    class ItemsVisibleTool : FETool
    {
        /// <summary>
        /// This class leaves the field unset; each subclass in this file assigns it in its
        /// constructor, and HideOrShowAllTool never sets it because its Apply override does not
        /// read it.
        /// </summary>
        protected OCTopAbs_ShapeEnum[] ShapeTypes;
        /// <summary>
        /// This value is written to every matched item; it defaults to true, so a subclass that
        /// left it alone would show items.
        /// </summary>
        protected bool Visible = true;



        public ItemsVisibleTool(IViewToolContext editor) : base(editor)
        {
            ToolCategory.PanelName = TR.Translate("Hide or Show");
            ToolCategory.ImageIndex = ImageIndices.CategoryVisible;
        }


        /// <summary>
        /// Activation is the only trigger: Apply runs immediately, then CloseThis ends the tool, so
        /// no mouse input is awaited.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            Apply();
            CloseThis();
        }

        /// <summary>
        /// This is virtual so HideOrShowAllTool can replace the shape-type lookup with a walk over
        /// all document children.
        /// </summary>
        public virtual void Apply()
        {
            View.BeginUpdate();
            foreach (var item in Document.LookupByShapeType(ShapeTypes))
            {
                item.Visible = Visible;
            }
            View.EndUpdate();
        }
    }

    class PointsHide : ItemsVisibleTool
    {
        public PointsHide(IViewToolContext editor) : base(editor)
        {
            // Only vertices count as points here.
            ShapeTypes = new OCTopAbs_ShapeEnum[]
            {
                OCTopAbs_ShapeEnum.TopAbs_VERTEX
            };
            Visible = false;
            Name = TR.Translate("Hide points");
            Id = "hide_p";
            ImageIndex = ImageIndices.HideItems;
        }

       
    }

    class PointsShow : ItemsVisibleTool
    {
        public PointsShow(IViewToolContext editor) : base(editor)
        {
            ShapeTypes = new OCTopAbs_ShapeEnum[]
             {
                OCTopAbs_ShapeEnum.TopAbs_VERTEX
             };
            Visible = true;
            Name = TR.Translate("Show points");
            Id = "show_p";
            ImageIndex = ImageIndices.ShowItems;
        }

       
    }

    class LinesHide : ItemsVisibleTool
    {
        public LinesHide(IViewToolContext editor) : base(editor)
        {
            // Lines cover both single edges and wires, so chained edges are hidden together with
            // plain ones.
            ShapeTypes = new OCTopAbs_ShapeEnum[]
             {
                 OCTopAbs_ShapeEnum.TopAbs_EDGE,
                 OCTopAbs_ShapeEnum.TopAbs_WIRE
             };
            Visible = false;
            Name = TR.Translate("Hide lines");
            Id = "hide_l";
            ImageIndex = ImageIndices.HideItems;
        }

    }

    class LinesShow : ItemsVisibleTool
    {
        public LinesShow(IViewToolContext editor) : base(editor)
        {
            ShapeTypes = new OCTopAbs_ShapeEnum[]
             {
                       OCTopAbs_ShapeEnum.TopAbs_EDGE,
                    OCTopAbs_ShapeEnum.TopAbs_WIRE
             };
            Visible = true;
            Name = TR.Translate("Show lines");
            Id = "show_l";
            ImageIndex = ImageIndices.ShowItems;
        }
    }

    class SolidsHide : ItemsVisibleTool
    {
        public SolidsHide(IViewToolContext editor) : base(editor)
        {
            // The solids group also takes shells, compounds and compsolids, so any shape built
            // above the wire level is toggled by this tool.
            ShapeTypes = new OCTopAbs_ShapeEnum[]
             {
                OCTopAbs_ShapeEnum.TopAbs_SHELL,
                OCTopAbs_ShapeEnum.TopAbs_SOLID,
                OCTopAbs_ShapeEnum.TopAbs_COMPOUND,
                OCTopAbs_ShapeEnum.TopAbs_COMPSOLID
             };


            Visible = false;
            Name = TR.Translate("Hide solids");

            Id = "hide_s";
            ImageIndex = ImageIndices.HideItems;
        }
    }

    class Solidshow : ItemsVisibleTool
    {
        public Solidshow(IViewToolContext editor) : base(editor)
        {
            // Must match the SolidsHide list exactly, or showing would not undo hiding for some
            // shape kinds.
            ShapeTypes = new OCTopAbs_ShapeEnum[]
           {
                OCTopAbs_ShapeEnum.TopAbs_SHELL,
                OCTopAbs_ShapeEnum.TopAbs_SOLID,
                OCTopAbs_ShapeEnum.TopAbs_COMPOUND,
                OCTopAbs_ShapeEnum.TopAbs_COMPSOLID
           };
            Visible = true;
            Name = TR.Translate("Show solids");

            Id = "show_s";
            ImageIndex = ImageIndices.ShowItems;
        }
    }
}
