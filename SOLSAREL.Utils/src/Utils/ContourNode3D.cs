/*
 * Builds the 3D path visual for one contour as a pair of nodes: a normal one and an aqua selection
 * copy, which the base class switches between. MakeNodes draws the path and clones it for
 * selection. Then, unless simpleContoursOnly is set, it looks up the contour's operation through
 * the CAM model to decide whether to add normal edges. Because the clone is taken first, normal
 * edges appear only on the normal node.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    /// <summary>
    /// 3D visual of one contour's path, with normal edges added only for contours whose operation
    /// uses the plasma tool.
    /// </summary>
    public class ContourNode3D : ContourNodeBase
    {
        bool simpleContoursOnly;

        public ContourNode3D(TubeNodeBase parent, ContourItem contour, ObjectVisualizer visualizer, bool simpleContoursOnly = false)
            : base(parent, contour, visualizer)
        {
            this.simpleContoursOnly = simpleContoursOnly;
            MakeNodes();
            UpdateVisuals();
        }

        protected override void MakeNodes()
        {
            RemoveNodes();

            normalNode = new VisualNode(ContourItem, Visualizer, this);
            TubeCamItem tubeCamItem = Item;
            var contourWiresInfo = ContourItem.BaseWires;
            var sketchesOfWire = ContourItem.Sketch;
            var offset = ContourItem.Offsets;
            var path = ContourItem.Path;

            Layer layer = GetLayer();

            if (path != null)
            {
                var pathLayerColor = Color.Black;
                var pathLineWidth = 2.0;
                // The third argument is true only when the contour has no sketch.
                VisualHelpers.AddPath3D(normalNode, path, sketchesOfWire == null, pathLayerColor, pathLineWidth);

                normalNode.SetSelectionPriority(4, true);
            }

            //// also add a visual node for selection and add the material of the selected color
            selectionNode = normalNode.CloneDeep(this);
            selectionNode.RemoveMaterial(0.4);
            selectionNode.SetColorDeep(SelectionColor);
            selectionNode.SetLineColorDeep(SelectionColor);
            selectionNode.SetLineWidthDeep(5);
            selectionNode.SetTransparencyDeep(0.6);

            if (!this.simpleContoursOnly)
            {
                if(path != null)
                {
                    // Make VisualNormalEdges "normalNode"
                    bool foundMachineType = false;
                    var camModel = ContourItem.AncestorOfType<CamModelBase>();
                    if (camModel != null)
                    {
                        var op = camModel.GetOperationForContour(ContourItem);
                        if (op != null)
                        {
                            // This stays false when the contour has no CAM model ancestor or no
                            // operation, and normal edges are then skipped.
                            foundMachineType = op.Tool.ToolType == MachineToolType.Plasma;
                        }
                    }

                    if (foundMachineType)
                    {
                        VisualHelpers.AddNormalEdges3D(normalNode, path, Item);
                    }
                }

            
            }

            // The parent's transformation is applied last, to both nodes, so it also places the
            // normal edges.
            if(ParentNode.Transformation != null)
            {
                normalNode.SetTransformation(ParentNode.Transformation, true, true);
                selectionNode.SetTransformation(ParentNode.Transformation, true, true);
            }

        }
    }
}
