/*
 * Common base for contour visuals: a pair of child nodes, one for normal display and one for
 * selection, of which at most one is shown. Subclasses build the pair in MakeNodes. UpdateVisuals
 * then picks between them from the hidden flag, the contour's layer and its Selected state. The
 * node listens to the contour's Changed event from construction until Remove or Clear, rebuilding
 * on contour changes and only re-toggling on selection.
 */
using System.Drawing;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    public class ContourNodeBase : VisualNode
    {
        protected VisualNode normalNode;
        protected VisualNode selectionNode;

        public static readonly Color SelectionColor = Color.Aqua;

        bool hide;

        public ContourNodeBase(TubeNodeBase parent, ContourItem contour, ObjectVisualizer visualizer)
            : base(contour, visualizer, parent)
        {
            // This subscribes before the subclass constructor builds the nodes; the subclasses
            // shown call MakeNodes and UpdateVisuals themselves.
            ContourItem.Changed += Contour_Changed;
        }

        protected virtual void MakeNodes()
        {
        }

        protected void RemoveNodes()
        {
            // Only normalNode is tested, because the subclasses shown create both nodes together,
            // so selectionNode is removed alongside it.
            if(normalNode != null)
            {
                normalNode.Remove();
                selectionNode.Remove();
                normalNode = null;
                selectionNode = null;
            }
        }

        private void Contour_Changed(ItemEventArgs obj)
        {
            // Any other event type is ignored.
            if(obj.EventType == "Selected")
            {
                UpdateVisuals();
            }
            else if(obj.EventType == "ContoursChanged")
            {
                MakeNodes();
                UpdateVisuals();
            }
        }

        public override void Remove()
        {
            ContourItem.Changed -= Contour_Changed;
            base.Remove();
        }

        public override void Clear()
        {
            base.Clear();
            ContourItem.Changed -= Contour_Changed;
        }

        public ContourItem ContourItem
        {
            get
            {
                return Subject as ContourItem;
            }
        }

        public TubeNodeBase ParentNode
        {
            get
            {
                return Parent as TubeNodeBase;
            }
        }

        public TubeCamItem Item => ParentNode.TubeCamItem;

        public TubeCamModel Model => ParentNode.Model;

        public bool Hidden
        {
            get => hide;
            // Every assignment refreshes the display, even when the value is unchanged.
            set
            {
                hide = value;
                UpdateVisuals();
            }
        }

        public void UpdateVisuals()
        {
            //// First check if we need to hide it, eg the op is hidden
            Layer layer = GetLayer();
            // When no layer is found for the contour's LayerID, this block is skipped, so the
            // Hidden flag has no effect and only the Selected state decides.
            if (layer != null)
            {
                if (Hidden || layer.Visible == false)
                {
                    normalNode.Hide();
                    selectionNode.Hide();
                    return;
                }
            }

            // A selected contour swaps the normal node for the selection node instead of drawing
            // both.
            if(ContourItem.Selected)
            {
                normalNode.Hide();
                selectionNode.Show();
            }
            else
            {
                normalNode.Show();
                selectionNode.Hide();
            }
        }

        /// <summary>
        /// The deep flag is not used. Hiding or showing only flips Hidden, which runs
        /// UpdateVisuals.
        /// </summary>
        public override void Hide(bool deep)
        {
            Hidden = true;
        }

        public override void Show(bool deep)
        {
            Hidden = false;
        }

        protected Layer GetLayer()
        {
            return Model.Layers.GetFirstById(ContourItem.LayerID);
            
        }
    }
}
