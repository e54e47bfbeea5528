using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    /// <summary>
    /// Visual node of one tube of a tube CAM model; its contour nodes take the tube's placement
    /// (Transformation) from it.
    /// </summary>
    public class TubeNodeBase : VisualNode
    {
        public TubeNodeBase(VisualNode parent, TubeCamItem tube, TubeCamModel model, ObjectVisualizer visualizer, OCgp_Trsf transformation = null)
            : base(tube, tube.Name, visualizer, parent)
        {
            Model = model;
            Transformation = transformation;
        }

        public TubeCamItem TubeCamItem => Subject as TubeCamItem;

        public TubeCamModel Model { get; }

        /// <summary>
        /// Where the tube is placed (for example in a nest); null when it stays where it is.
        /// </summary>
        public new OCgp_Trsf Transformation { get; }
    }
}
