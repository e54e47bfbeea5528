/*
 * Static display settings shared by the tool previews: ring-marker point aspects in blue, red and
 * yellow at scale 3, plain colors, line widths for selected and hovered edges, and two line types.
 * The tools use RedAspect for hover points and GreenColor with HoverLineWidth for preview edges.
 * Most fields are static and not readonly, so assigning one changes every tool that reads it
 * afterwards.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Drawing;

namespace VelviZa.FrameEditor.Tools
{
    public static class DefaultAspects 
    {
        /// <summary>
        /// Each aspect object is created once and the same instance is handed to every caller.
        /// </summary>
        public static OCPrs3d_PointAspect BlueAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Blue),3);
        public static OCPrs3d_PointAspect RedAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Red),3);
        public static OCPrs3d_PointAspect YellowAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Yellow), 3);
        public static Color RedColor = Color.Red;
        public static Color GreenColor = Color.Green ;
        public static Color BlueColor = Color.Blue;
        public static readonly Color GrayColor = Color.Gray;
        public static double SelectLineWidth = 4;
        public static double HoverLineWidth = 4;
        public static readonly OCAspect_TypeOfLine TypeOfWire = OCAspect_TypeOfLine.Aspect_TOL_DASH;
        public static readonly OCAspect_TypeOfLine TypeOfHoverWire = OCAspect_TypeOfLine.Aspect_TOL_SOLID;
    }
}
