/*
 * Draws a flat blue arrow with a black outline on the nest tube and slides it along the global X
 * axis by XDistance. The arrow is placed in a frame at TubeCamNestTube.TubeOrigin, whose axis is
 * the reversed tool direction and whose X is the reversed tube direction. Its geometry is built
 * once into a child node of the given parent, keyed by this instance, and later distance changes
 * only replace that node's translation. Setting NaN, or calling Clear, empties the node, so the
 * next real distance rebuilds the geometry.
 */
namespace SOLSAREL.CamView
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using GALRERIO.Cad.View.Visualizers;
    using SOLSAREL.Models;
    public class ArrowOnTube
    {
        private GALRERIO.Cad.View.Visualizers.VisualNode parentNode;
        private double xDistance;
        public ArrowOnTube(VisualNode parentNode)
        {
            this.parentNode = parentNode;
        }
        public void Clear()
        {
            this.xDistance = double.NaN;
            this.UpdateVisuals();
        }

        public double XDistance
        {
            get
            {
                return this.xDistance;
            }
            set
            {
                // NaN never compares equal, so assigning NaN while the field is already NaN still
                // reaches UpdateVisuals, which only clears the node again.
                if (this.xDistance != value)
                {
                    this.xDistance = value;
                    this.UpdateVisuals();
                }
            }
        }

        private void UpdateVisuals()
        {
            VisualNode arrowNode = this.parentNode.GetOrCreateNodeBySubject(this);
            if (double.IsNaN(this.xDistance))
            {
                arrowNode.Clear();
                return;
            }
            // Geometry is built only when the node is empty: on first use, or after a NaN cleared
            // it.
            if (!arrowNode.ContainsAisObjects)
            {
                arrowNode.Clear();
                const double scale = 100;
                var w = 0.1 * scale;
                var h = 0.5 * scale;
                var h1 = 0.25 * scale;
                var h2 = 0.2 * scale;
                var d = 0.01 * scale;

                // With scale 100 this gives w = 10, h = 50, h1 = 25, h2 = 20 and d = 1, so the
                // arrow's source frame is shifted 50 + 20 = 70 along X.
                var adjust = h + h2;
                var result = FlatArrow.MakeArrow(w, h, h1, h2, d);
                var arrowFace = result.Face;
                var arrowWire = result.Wire;
                var placement = new OCgp_Ax3(OCgp.Origin().Translated(OCgp.DX().ToVec(adjust)), OCgp.DX(), OCgp.DY());
                var toPos = TubeCamNestTube.TubeOrigin;
                var toAx = TubeCamNestTube.ToolDirection.Reversed();
                var toDx = TubeCamNestTube.TubeDirection.Reversed();
                var tofAx3 = new OCgp_Ax3(toPos, toAx, toDx);
                var trsf = new OCgp_Trsf();
                // SetDisplacement carries the shifted frame onto the tube frame, and the same
                // transform goes to face and wire so they stay aligned.
                trsf.SetDisplacement(placement, tofAx3);
                arrowFace = arrowFace.Transformed(trsf);
                arrowWire = arrowWire.Transformed(trsf).AsWire();

                arrowNode.AddAxis3(new OCgp_Ax3(), adjust, 0);
                arrowNode.AddShape(arrowFace, System.Drawing.Color.Blue);
                arrowNode.AddWire(arrowWire, System.Drawing.Color.Black, 2);

                arrowNode.RemoveMaterial(-1);
            }

            var trans = new OCgp_Trsf();
            trans.SetTranslation(OCgp.DX().ToVec(this.xDistance));
            arrowNode.SetTransformation(trans, false, false);
            arrowNode.Show();
        }
    }
}
