/*
 * Builds the flat, unrolled picture of one contour on a tube and places it on the tube in 3D.
 * MakeNodes gathers the path arrows, surface face, offset wire, sketch wire and path part into one
 * normal visual node. It then moves that node by a displacement from the global frame onto the
 * tube's origin and axes. A styled deep copy becomes the selection node, and the parent's
 * transformation, when present, is applied to both; the base class decides which of the pair is
 * shown. With simpleContoursOnly set, the grey face and the hole offsets are left out.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    public class ContourNode2D : ContourNodeBase
    {
        bool simpleContoursOnly;

        public ContourNode2D(TubeNode parent, ContourItem contour, ObjectVisualizer visualizer, bool simpleContoursOnly = false)
            : base(parent, contour, visualizer)
        {
            // This must be set before MakeNodes runs, since it decides which shapes are drawn.
            this.simpleContoursOnly = simpleContoursOnly;
            MakeNodes();
            UpdateVisuals();
        }

        protected override void MakeNodes()
        {
            // Any earlier pair of nodes is dropped first, so a rebuild after a ContoursChanged
            // event replaces the visuals instead of adding to them.
            RemoveNodes();

            normalNode = new VisualNode(ContourItem, Visualizer, this);
            var tubeCamItem = ParentNode.TubeCamItem;
            var windingInfo = ParentNode.TubeCamItem.WindingInfo;
            var calc = ContourItem.AncestorOfType<CamItem>().SurfaceCalculator;
            var contourWiresInfo = ContourItem.BaseWires;
            var sketchesOfWire = ContourItem.Sketch;
            var offset = ContourItem.Offsets;
            var path = ContourItem.Path;

            Layer layer = GetLayer();

            if (path != null)
            {
                // The 3D path points are mapped into the surface's 2D coordinates and lifted back
                // to 3D, so the arrows lie in the same flat layout as the other shapes.
                var points = calc.To2D(path.GetPoints3D()).To3D();

                VisualHelpers.AddEdges(normalNode, DebugShapes.MakeArrows(points), Color.Black);
            }

            if(contourWiresInfo != null && offset != null)
            {
                bool isHole = contourWiresInfo.IsHole;

                // in case we only want existing contours, don't draw the grey physical surface shape
                if(!simpleContoursOnly && contourWiresInfo.CombinedFace2D != null)
                {
                    normalNode.AddShape(contourWiresInfo.CombinedFace2D, Color.Gray, 0.9d);
                }

                if(contourWiresInfo.WireToOffset2D != null)
                {
                    // Hole offset wires are drawn with an explicit thickness of 1, while outer
                    // ones use the AddEdges default.
                    if(isHole)
                    {
                        // in case we only want existing contours, don't draw the negative holes
                        if(!simpleContoursOnly)
                        {
                            Color color = Color.LightBlue;
                            double thickness = 1d;

                            VisualHelpers.AddEdges(normalNode, DebugShapes.MakeArrows(contourWiresInfo.WireToOffset2D), color, thickness);
                        }
                    }
                    else
                    {
                        VisualHelpers.AddEdges(normalNode, DebugShapes.MakeArrows(contourWiresInfo.WireToOffset2D), Color.LightBlue);
                    }
                }
            }

            if (sketchesOfWire != null)
            {
                // draw the 2D wire (that isn't the correct real 3D wire unfold)
                if(sketchesOfWire.OrginalWire2D != null)
                    normalNode.AddWire(sketchesOfWire.OrginalWire2D, ContourItem.Color, 2d);

                // draw from path
                if(ContourItem.Path != null)// Always draw, also for flat patterns
                    VisualHelpers.AddPart2D(normalNode, ContourItem.Path, ContourItem.Color);
            }

            // make a transformed axis that follows the position along the cylinder
            var ocT = new OCgp_Trsf();
            // Both frames are gp_Ax3, given as origin, main direction, then X direction: DX and DY
            // on the global side, tube Dir and Normal on the tube side. The displacement sends
            // global X to Dir and global Y to Normal, so a flat point (d, h, 0) lands at the tube
            // origin plus d·Dir plus h·Normal.
            var ax1 = new OCgp_Ax3(OCgp.Origin(), OCgp.DX(), OCgp.DY());
            var ax2 = new OCgp_Ax3(tubeCamItem.SurfaceCalculator.GetOrigin3D(), tubeCamItem.TubeData.Dir, tubeCamItem.TubeData.Normal);
            ocT.SetDisplacement(ax1, ax2);
            normalNode.SetTransformationDeep(ocT, true);



            // also add a visual node for selection and add the material of the selected color
            selectionNode = normalNode.CloneDeep(this);
            selectionNode.RemoveMaterial(0.4);
            selectionNode.SetColorDeep(SelectionColor);
            selectionNode.SetLineColorDeep(SelectionColor);
            selectionNode.SetLineWidthDeep(5);
            selectionNode.SetTransparencyDeep(0.6);
            if (ParentNode.Transformation != null)
            {
                normalNode.SetTransformation(ParentNode.Transformation, true, true);
                selectionNode.SetTransformation(ParentNode.Transformation, true, true);
            }
        }


    }
}
