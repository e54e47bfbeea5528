/*
 * Extension helpers that convert between the CAD library's bounds and points and System.Drawing's
 * float types. They also provide midpoint, distance, unit direction and scaling for PointF, turn
 * printer paper sizes into millimetres, and return inflated copies of rectangles. Only X and Y are
 * used from the bounds, and every double is narrowed to float.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using System;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.Printing
{
    public static class GraphicsConversions
    {
        public static PointF Min(this BoundsXYZ bounds)
        {
            return new PointF((float)bounds.X.Min, (float)bounds.Y.Min);
        }
        public static PointF Max(this BoundsXYZ bounds)
        {
            return new PointF((float)bounds.X.Max, (float)bounds.Y.Max);
        }
        /// <summary>
        /// The centre of the XY bounds, taken as the midpoint of its min and max corners.
        /// </summary>
        public static PointF Mid(this BoundsXYZ bounds)
        {
            return Mid(GraphicsConversions.Min(bounds), GraphicsConversions.Max(bounds));
        }
        public static PointF ToPointF(this OCgp_Pnt2d pnt)
        {
            return new PointF((float)pnt.X(), (float)pnt.Y());
        }
        public static OCgp_Pnt2d ToPoint(this PointF pnt)
        {
            return new OCgp_Pnt2d(pnt.X, pnt.Y);
        }
        public static PointF Mid(this PointF p1, PointF p2)
        {
            return new PointF(0.5f * (p1.X + p2.X), 0.5f * (p1.Y + p2.Y));
        }
        public static float Distance(this PointF p1, PointF p2)
        {
            var dx = p1.X - p2.X;
            var dy = p1.Y - p2.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary>
        /// Unit vector from p1 towards p2: the difference p2 - p1 scaled by the inverse of their
        /// distance.
        /// </summary>
        public static PointF Dir(this PointF p1, PointF p2)
        {
            var l = Distance(p1, p2);
            return new PointF(p2.X - p1.X, p2.Y - p1.Y).Multiply(1/l);
        }

        public static PointF Multiply(this PointF p1, float s)
        {
            return new PointF(p1.X*s,p1.Y*s);
        }

        /// <summary>
        /// Printer paper sizes are in hundredths of an inch, so 827 becomes 827 / 100 * 25.4 =
        /// 210.06 mm.
        /// </summary>
        public static float PaperToMM(this int paperSize)
        {
            return paperSize / 100f * 25.4f;
        }

        /// <summary>
        /// RectangleF is a struct, so the rectangle is inflated on a new value and the caller's
        /// rectangle keeps its size.
        /// </summary>
        public static RectangleF Inflated(this RectangleF r, float dx, float dy)
        {
            var r1 = new RectangleF(r.X, r.Y, r.Width, r.Height);
            r1.Inflate(dx, dy);
            return r1;
        }
        
        /// <summary>
        /// Inflates by the same amount on both axes, so each side grows by size; a width of 10 and
        /// size 3 give a width of 16.
        /// </summary>
        public static RectangleF Inflated(this RectangleF r, float size)
        {
            return r.Inflated(size, size);
        }
    }
}
