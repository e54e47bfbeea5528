/*
 * Base tool that turns a screen point into a marker on a contour. It casts a view line from the
 * point, intersects it with the wire the contour currently displays, and re-projects the hit
 * through the active item's surface calculator to get a surface point and normal. It returns null
 * when no item is active, no wire exists or the line misses.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.MouseListeners;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Drawing;

namespace SOLSAREL.CamViewBase
{
    public class ToolMarkerOnContour : CamViewBaseTool
    {
        public ToolMarkerOnContour(IViewToolContext context) : base(context) { }

        protected SplitMarker GetSplitMarker(ContourItem contour, Point screenPoint)
        {
            OCGeom_Line viewLine = View.GetViewLine(screenPoint.X, screenPoint.Y);
            return GetSplitMarker(contour, viewLine);
        }
        protected SplitMarker GetSplitMarker(ContourItem contour, OCGeom_Line viewLine)
        {
            CamItem camItem = CamModel.ActiveItem;
            if (camItem == null)
            {
                return null;
            }

            // The offset wire is preferred when offsets exist, otherwise the combined wire is
            // used. If the chosen wire is null, it falls back to the original wire.
            var wire3D = contour.BaseWires.CombinedWire3D;
            if (contour.Offsets != null)
            {
                wire3D = contour.Offsets.OffsetWire3D;
            }
            if (wire3D == null)
            {
                wire3D = contour.BaseWires.OriginalWire;
            }
            if (wire3D == null)
            {
                return null;
            }            

            IntersectWireCurveResult result = IntersectWireCurve.Intersect(wire3D, viewLine);
            if (result!=null)
            {
                OCgp_Pnt p3d = result.OnWire.Value();

                GALRERIO.Cad.CoreLib.ISurfaceCoordCalculator surfaceCalculator = camItem.SurfaceCalculator;
                // Round-tripping through 2D surface coordinates yields a point lying on the
                // surface together with its normal there.
                OCgp_Pnt2d p2d = surfaceCalculator.To2D(p3d);
                var spair = surfaceCalculator.To3D(p2d);
                return new SplitMarker(spair.Point, spair.Normal3D, contour);
            }
            return null;
        }        
    }
}
