/*
 * Draws a reference-transformation item by adding its Shape to the normal visuals in light blue
 * and to the selection visuals in aqua, both with a factor of 0.9, then shows the node.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using SOLSAREL.Utils;
using System.Drawing;

namespace SOLSAREL.FrameEditor
{
    public class FERefTransformationVisuals : FEItemVisuals
    {
        public FERefTransformation TransformItem => Node as FERefTransformation;

        public FERefTransformationVisuals(FERefTransformation subject, VisualNode parent, GALRERIO.Cad.View.ObjectVisualizer visualizer, VisualsFactory factory)
            : base(subject, parent, visualizer, factory)
        {
            
        }

        protected override void AddVisuals()
        {
            var selectionVisuals = GetSelectionVisuals();

            AddShape(TransformItem.Shape, Color.LightBlue, 0.9);
            selectionVisuals.AddShape(TransformItem.Shape, Color.Aqua, 0.9);
            Show();
        }
    }
}
