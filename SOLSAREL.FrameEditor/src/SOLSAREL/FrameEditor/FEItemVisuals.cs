using SOLSAREL.AppFrameWork;
using BELTETRA.OCDotNet;
using VelviZa.FrameEditor;
using GALRERIO.Cad.View;
using GALRERIO.Cad.CCUtils;
using System.Drawing;
using SOLSAREL.Utils;
using SOLSAREL.Models;
using GALRERIO.Cad.View.Visualizers;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// Basisklasse für Item visualizer
    /// </summary>
    public class FEItemVisuals : JD2VisualNode
    {
        public SOLSAREL.Models.FEItem Item { get { return this.Node as SOLSAREL.Models.FEItem; } }

        public FEItemVisuals(SOLSAREL.Models.FEItem subject, VisualNode parent,
            GALRERIO.Cad.View.ObjectVisualizer visualizer, VisualsFactory factory) : base(subject, parent, visualizer, factory) { }

        protected override void AddVisuals()
        {
            // Nothing is drawn for a non-FEItem subject or an item without a shape. This check
            // comes before BeginUpdate, so the update pair stays balanced.
            if (this.Item == null || this.Item.Shape == null)
                return;

            this.View.BeginUpdate();
            var selectVisuals = GetSelectionVisuals();

            // Helper items ignore their own transparency and use the near-invisible 0.98.
            double transparency = this.Item.Transparency;
            if (this.Item.IsHelperItem)
                transparency = TRANSPARENCY_HELPER_GEOMTRY;

            // The first matching branch wins. Tube, wedge and frame types are tested before the
            // generic vertex, edge, face and solid checks, so their branch is used whatever the
            // shape type.
            if (this.Item as FEBendedTube != null)
            {
                // The tube branches add only reference wires: a dashed yellow neutral wire and a
                // dot-dash gray centre wire, and only when no ancestor is a helper item. They add
                // no shape and do not call Show.
                if (!this.Item.IsAncesterHelperItem())
                {
                    var wire = ((FEBendedTube)this.Item).MakeNeutralWire();
                    if (wire != null)
                        base.AddWire(wire, Color.Yellow, 1, OCAspect_TypeOfLine.Aspect_TOL_DASH);
                }
            }
            else if (this.Item as FETubeStraightPart != null)
            {
                FETubeStraightPart tubeStraightPart = (FETubeStraightPart)this.Item;
                if (!this.Item.IsAncesterHelperItem())
                {
                    var wire = tubeStraightPart.MakeNeutralWire();
                    if (wire != null)
                        base.AddWire(wire, Color.Yellow, 1, OCAspect_TypeOfLine.Aspect_TOL_DASH);
                    wire = tubeStraightPart.GetCenterWire();
                    if (wire != null)
                        base.AddWire(wire, Color.Gray, 1, OCAspect_TypeOfLine.Aspect_TOL_DOTDASH);
                }
            }
            else if (this.Item as FETubeBendPart != null)
            {
                FETubeBendPart bendTubePart = (FETubeBendPart)this.Item;
                var axisOnCenterLine = bendTubePart.AxisOnCenter;
                
                if (!this.Item.IsAncesterHelperItem())
                {
                    var wire = bendTubePart.GetCenterWire();
                    if (wire != null)
                        base.AddWire(wire, Color.Gray, 1, OCAspect_TypeOfLine.Aspect_TOL_DOTDASH);
                }
            }
            else if (this.Item as FETubeWedgePart != null)
            {
                FETubeWedgePart wedgeTubePart = (FETubeWedgePart)this.Item;
                var axisOnCenterLine = wedgeTubePart.AxisOnCenter;

                // The wedge branch adds no geometry; it only makes the node visible.
                base.SetVisibleDeep(true);
                this.Show();
            }
            else if (this.Item as FEFrame != null)
            {
                FEFrame feFrame = (FEFrame)this.Item;
                // Frames use their own colour, with the helper transparency applied when needed.
                base.AddShape(feFrame.Shape, feFrame.Color, transparency);
                selectVisuals.AddShape(feFrame.Shape, feFrame.SelectionColor);

                base.SetVisibleDeep(true);
                this.Show();
            }
            else if (this.Item.IsVertex())
            {
                // Vertices use fixed point aspects instead of the item colour.
                base.AddVertex(this.Item.AsVertex(), VisualAspects.POINT_ASPECT);
                base.SetVisibleDeep(true);

                selectVisuals.AddVertex(this.Item.AsVertex(), VisualAspects.POINT_ASPECT_SELECTED);
                this.Show();
            }
            else if (this.Item.IsEdge())
            {
                var color = System.Drawing.Color.Black;
                base.AddEdge(this.Item.AsEdge(), color, VisualAspects.LineWidth, VisualAspects.LINETYPE);
                base.SetVisibleDeep(true);

                // The selection edge is one unit wider than the normal edge.
                selectVisuals.AddEdge(this.Item.AsEdge(), color, VisualAspects.LineWidth + 1, VisualAspects.LINETYPE);
                this.Show();
            }
            else if (this.Item.IsFace())
            {
                base.AddShape(this.Item.AsFace(), this.Item.Color, transparency);
                selectVisuals.AddShape(this.Item.AsFace(), this.Item.Color);
                base.SetVisibleDeep(true);
                this.Show();
            }
            else if (this.Item.IsSolid())
            {
                base.AddShape(this.Item.Shape, this.Item.Color, transparency);
                base.SetVisibleDeep(true);
                selectVisuals.AddShape(this.Item.Shape, this.Item.Color);
                this.Show();
            }
            else
            {
                base.AddShape(this.Item.Shape, this.Item.Color, transparency);
                base.SetVisibleDeep(true);
                selectVisuals.AddShape(this.Item.Shape, this.Item.Color);
                this.Show();
            }

            // The selection copy starts hidden, and UpdateSelectionVisuals shows it. Colours are
            // set after the geometry is added, so they override the colours passed to the Add
            // calls.
            selectVisuals.Hide();
            selectVisuals.SetColor(this.Item.SelectionColor);
            selectVisuals.SetLineColor(this.Item.SelectionColor);

            this.View.EndUpdate();
        }

        public override void UpdateSelectionVisuals(SelectionMgr SelectionMgr)
        {
            base.UpdateSelectionVisuals(SelectionMgr);

            VisualNode selectionVisuals = GetSelectionVisuals();
            if (this.Item == null)
                return;

            // The null check runs before BeginUpdate, so an early return leaves no open update.
            this.View.BeginUpdate();

            // The selection overlay is drawn at 0.9 transparency on every refresh.
            selectionVisuals.SetTransparencyDeep(0.9);
            // Invisible items never show their selection, even while they are selected.
            if (this.Item.Visible)
            {
                if (SelectionMgr.IsSelected(this.Item))
                {
                    selectionVisuals.SetColor(this.Item.SelectionColor);
                    selectionVisuals.SetLineColor(this.Item.SelectionColor);
                    selectionVisuals.Show(false);
                }
                else
                    selectionVisuals.Hide(false);
            }
            else
            {
                selectionVisuals.Hide(false);
            }
            this.View.EndUpdate();
        }

        protected override void Subject_Changed(ItemEventArgs arg)
        {
            SOLSAREL.Models.FEItem item = arg.Subject as SOLSAREL.Models.FEItem;
            // A shape change rebuilds the node: its own and its children's visuals are removed,
            // the children are recreated, then it is redrawn.
            if (arg.EventType == "Shape")
            {
                base.RemoveAisAndChildren();
                base.AddChildVisuals();

                AddVisuals();
            }
            // A helper flag change needs the same rebuild, because transparency and the tube wires
            // depend on helper status.
            if (arg.EventType == "IsHelperItem")
            {
                base.RemoveAisAndChildren();
                base.AddChildVisuals();

                AddVisuals();
            }
            else if (arg.EventType == "Visible")
            {
                if (item.Visible)
                    Show();
                else
                    Hide();
            }
            else if (arg.EventType == "Color")
            {
                SetColor(item.Color);
            }
            else if (arg.EventType == "Transparency")
            {
                // The helper override from AddVisuals is repeated here, so a transparency change
                // does not undo it.
                double transparency = item.Transparency;
                if (this.Item.IsHelperItem)
                    transparency = TRANSPARENCY_HELPER_GEOMTRY;

                base.SetTransparency(transparency);
            }
        }

        static double TRANSPARENCY_HELPER_GEOMTRY = 0.98;
    }

    public class FEXYZPointVisuals : FEItemVisuals
    {
        /// <summary>
        /// These aspects are static and shared by all point visuals, so changing one affects every
        /// point.
        /// </summary>
        static OCPrs3d_PointAspect refAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Blue), 5);
        static OCPrs3d_PointAspect slaveAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Yellow), 4);
        static OCPrs3d_PointAspect aspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Green), 2);
        static OCPrs3d_PointAspect selectAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Red), 6);

        public SOLSAREL.Models.FEXYZPoint XYZPoint { get { return this.Node as SOLSAREL.Models.FEXYZPoint; } }

        public FEXYZPointVisuals(SOLSAREL.Models.FEXYZPoint subject, VisualNode parent, GALRERIO.Cad.View.ObjectVisualizer visualizer, VisualsFactory factory) : base(subject, parent, visualizer, factory) { }

        /// <summary>
        /// This replaces the base drawing. The marker colour follows the point's role, and the
        /// selection copy is a red ring.
        /// </summary>
        protected override void AddVisuals()
        {
            var selectVisuals = GetSelectionVisuals();

            OCPrs3d_PointAspect asp = aspect;
            if (XYZPoint.IsReferencePoint)
                asp = refAspect;
            // Slave status is checked after reference status, so a point that is both gets the
            // slave aspect.
            if (XYZPoint.IsSlave())
                asp = slaveAspect;
            var vertex = XYZPoint.GetPoint().ToVertex();
            base.AddVertex(vertex, asp).SetSelectionPriority(7);
            selectVisuals.AddVertex(vertex, selectAspect);

            this.Show();
        }
    }

#if false // FERefTransformationVisuals stands twice; FERefTransformationVisuals.cs holds the fuller copy
    public class FERefTransformationVisuals : FEItemVisuals
    {
        public SOLSAREL.Models.FERefTransformation RefTransformation { get { return Node as SOLSAREL.Models.FERefTransformation; } }

        public FERefTransformationVisuals(SOLSAREL.Models.FERefTransformation subject, VisualNode parent, GALRERIO.Cad.View.ObjectVisualizer visualizer, VisualsFactory factory) : base(subject, parent, visualizer, factory) { }

        /// <summary>
        /// Reference transformations draw nothing, and they do not fall back to the FEItem drawing.
        /// </summary>
        protected override void AddVisuals()
        {
        }
    }
#endif
    
    
}
