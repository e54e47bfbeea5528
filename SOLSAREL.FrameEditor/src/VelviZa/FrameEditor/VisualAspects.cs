/*
 * Shared read-only drawing settings: black point markers of size 5, aqua markers of size 6 for
 * selected points, solid gray lines of width 3, and gray for the work plane and solids, with 0.8
 * transparency for the work plane.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Drawing;

namespace VelviZa.FrameEditor
{
    public static class VisualAspects
    {
        public static readonly OCPrs3d_PointAspect POINT_ASPECT = new OCPrs3d_PointAspect
            (OCAspect_TypeOfMarker.Aspect_TOM_POINT, Color.Black.ToOCCColor(), 5);

        /// <summary>
        /// Uses the same marker type as POINT_ASPECT; only the color and the larger size set
        /// selected points apart.
        /// </summary>
        public static readonly OCPrs3d_PointAspect POINT_ASPECT_SELECTED = new OCPrs3d_PointAspect
            (OCAspect_TypeOfMarker.Aspect_TOM_POINT, Color.Aqua.ToOCCColor(), 6);



        public static readonly OCAspect_TypeOfLine LINETYPE = OCAspect_TypeOfLine.Aspect_TOL_SOLID;


        public static readonly Color LineColor = Color.Gray;

        public static readonly double LineWidth = 3;

        public static readonly Color WorkPlaneColor = Color.Gray;
        public static readonly double WorkPlaneTransparency = 0.8;

        public static readonly Color SoldidColor = Color.Gray;
    }
}
