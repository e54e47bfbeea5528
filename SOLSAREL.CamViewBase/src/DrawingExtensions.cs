/*
 * Converts between the OCgp_Pnt and OCgp_Pnt2d point types and System.Drawing's float points,
 * sizes and rectangles. Every conversion narrows double to float, and going from a 3D point to a
 * PointF drops Z.
 */
using System.Drawing;
using BELTETRA.OCDotNet;

namespace SOLSAREL.CamViewBase
{

    public static class DrawingExtensions
    {
        /// <summary>
        /// The point becomes the rectangle's Location corner, with X and Y narrowed to float and Z
        /// ignored.
        /// </summary>
        public static RectangleF Rectangle(this OCgp_Pnt location, double width, double height)
        {
            return new RectangleF(location.ToPointF(), Size(width, height));
        }
        public static SizeF Size(double width, double height)
        {
            return new SizeF((float)width, (float)height);
        }

        public static PointF ToPointF(this OCgp_Pnt pnt)
        {
            return new PointF((float)pnt.X(), (float)pnt.Y());
        }

        public static PointF ToPointF(this OCgp_Pnt2d pnt)
        {
            return new PointF((float)pnt.X(), (float)pnt.Y());
        }
        /// <summary>
        /// The inverse of ToPointF, placing the point on the Z = 0 plane.
        /// </summary>
        public static OCgp_Pnt ToPoint(this PointF pnt)
        {
            return new OCgp_Pnt(pnt.X, pnt.Y, 0);
        }
    }
}
