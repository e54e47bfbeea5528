using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    /// <summary>
    /// One tube of a tube CAM model with its contours, in 3D (shape, axis, bend sections) and as
    /// its unfolding (profile lines, zero lines, start and end labels) laid at the tube surface.
    /// Show3D and Show2D choose what UpdateVisuals shows.
    /// </summary>
    public class TubeNode : TubeNodeBase
    {
        private const string NN_3D = "3D";
        private const string NN_2D = "2D";

        public TubeNode(VisualNode parent, TubeCamItem tube, TubeCamModel model, ObjectVisualizer visualizer)
            : base(parent, tube, model, visualizer)
        {
            CreateVisuals();
        }

        public bool Show2D { get; set; }

        public bool Show3D { get; set; } = true;

        /// <summary>
        /// Builds every visual again from the tube; they stay hidden until UpdateVisuals.
        /// </summary>
        public void CreateVisuals()
        {
            RemoveAisAndChildren();
            var tube = TubeCamItem;

            var node3D = GetOrCreateNodeByName(NN_3D);
            VisualHelpers.AddShapeAndProfileAndAxis3D(node3D, tube);
            VisualHelpers.AddBendSections3D(node3D, tube);

            var info = tube.WindingInfo;
            if (info != null)
            {
                var node2D = GetOrCreateNodeByName(NN_2D);
                VisualHelpers.AddHorizonalLines2D(node2D, info);
                VisualHelpers.AddZeroLines2D(node2D, info);
                VisualHelpers.AddStartEndLabels2D(node2D, info);
                // The same placement as the contours' unfolding (ContourNode2D): the XY plane
                // onto the tube surface origin, X along the tube.
                var trsf = new OCgp_Trsf();
                trsf.SetDisplacement(new OCgp_Ax3(OCgp.Origin(), OCgp.DX(), OCgp.DY()),
                    new OCgp_Ax3(tube.SurfaceCalculator.GetOrigin3D(), tube.TubeData.Dir, tube.TubeData.Normal));
                node2D.SetTransformationDeep(trsf, true);
            }

            foreach (var contour in tube.Contours.Children)
            {
                new ContourNode3D(this, contour, Visualizer);
                new ContourNode2D(this, contour, Visualizer);
            }
        }

        public void UpdateVisuals()
        {
            GetOrCreateNodeByName(NN_3D).SetVisibleDeep(Show3D);
            GetOrCreateNodeByName(NN_2D).SetVisibleDeep(Show2D);
            foreach (var contour in Children.OfType<ContourNode3D>())
                contour.Hidden = !Show3D;
            foreach (var contour in Children.OfType<ContourNode2D>())
                contour.Hidden = !Show2D;
        }
    }
}
