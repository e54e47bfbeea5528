/*
 * Tracks axis-aligned extents, per axis in Bounds and for three axes in BoundsXYZ, by widening
 * stored minimum and maximum values as points, boxes or other bounds are joined. Each Join
 * overload breaks its input down to single coordinates that reach Bounds.Join(double), so all
 * growth happens there. The extension methods build a BoundsXYZ straight from point sequences.
 * Nothing shrinks a bound once it has grown.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// 一维数值界限，记录最大值与最小值，并可求长度与中点。
    /// </summary>
    public class Bounds
    {
        /// <summary>
        /// Max starts at double.MinValue and Min at double.MaxValue, so the first joined value
        /// becomes both; until then Min &gt; Max marks the bound as empty.
        /// </summary>
        public double Max { get; private set; } = double.MinValue;
        public double Min { get; private set; } = double.MaxValue;
        public double Distance => Max - Min;
        public double Mid => 0.5 * (Max + Min);
        
        /// <summary>
        /// Only widens: joining 3 and then 7 gives Min 3 and Max 7, and a later 5 changes nothing.
        /// </summary>
        public void Join(double v)
        {
            Max = Math.Max(Max, v);
            Min = Math.Min(Min, v);
        }

        public void Join(Bounds b)
        {
            Join(b.Max);
            Join(b.Min);
        }
    }
    public class BoundsXYZ
    {
        public Bounds X { get; } = new Bounds();
        public Bounds Y { get; } = new Bounds();
        public Bounds Z { get; } = new Bounds();
        public BoundsXYZ() { }
        public BoundsXYZ(BoundsXYZ bounds)
        {
            Join(bounds);
        }
        public BoundsXYZ(IEnumerable<OCgp_Pnt> points)
        {
            Join(points);
        }
        public BoundsXYZ(IEnumerable<OCgp_Pnt2d> points)
        {
            Join(points);
        }
        public BoundsXYZ(OCBnd_Box box)
        {
            Join(box);
        }

        public double Width => X.Max - X.Min;
        public double Height => Y.Max - Y.Min;
        public double Depth => Z.Max - Z.Min;
        /// <summary>
        /// Each coordinate is the centre of its axis, e.g. X from 2 to 8 gives 5.
        /// </summary>
        public OCgp_Pnt MidPoint()
        {
            return new OCgp_Pnt(
                0.5 * (X.Max + X.Min),
                0.5 * (Y.Max + Y.Min),
                0.5 * (Z.Max + Z.Min));
        }
        public void Join(OCBnd_Box box)
        {
            Join(box.CornerMax());
            Join(box.CornerMin());
        }
        public void Join(OCgp_Pnt p)
        {
            X.Join(p.X());
            Y.Join(p.Y());
            Z.Join(p.Z());
        }
        public void Join(double x, double y, double z)
        {
            X.Join(x);
            Y.Join(y);
            Z.Join(z);
        }
        public void Join(IEnumerable<OCgp_Pnt> points)
        {
            foreach (var p in points)
                Join(p);
        }
        public void Join(IEnumerable<OCgp_Pnt2d> points2D)
        {
            Join(TopoCast.To3D(points2D));
        }
        /// <summary>
        /// The Min &lt;= Max check skips axes of other that were never joined, so their sentinel
        /// values cannot spread into this instance.
        /// </summary>
        public void Join(BoundsXYZ other)
        {
            if (other.X.Min <= other.X.Max)
            {
                X.Join(other.X.Max);
                X.Join(other.X.Min);
            }
            if (other.Y.Min <= other.Y.Max)
            {
                Y.Join(other.Y.Max);
                Y.Join(other.Y.Min);
            }
            if (other.Z.Min <= other.Z.Max)
            {
                Z.Join(other.Z.Max);
                Z.Join(other.Z.Min);
            }
        }
        public OCgp_Pnt Min() => new OCgp_Pnt(X.Min, Y.Min, Z.Min);
        public OCgp_Pnt Max() => new OCgp_Pnt(X.Max, Y.Max, Z.Max);
        /// <summary>
        /// Joins corners pushed outward by delta on every axis; a negative delta yields points
        /// inside the box, which Join ignores, so this cannot shrink the bounds.
        /// </summary>
        public void Enlarge(double delta)
        {
            var pMin = Min();
            var pMax = Max();

            Join(pMin.X() - delta, pMin.Y() - delta, pMin.Z() - delta);
            Join(pMax.X() + delta, pMax.Y() + delta, pMax.Z() + delta);
        }
        /// <summary>
        /// 获得项目的最大包围盒大小，其是宽度高度深度，三个中的最大值
        /// </summary>
        public double MaxSize()
        {
            // Width 4, Height 9, Depth 2 gives 9.
            return Math.Max(Math.Max(Width, Height), Depth);
        }
    }
    public static class BoundsXYZExtensions
    {
        public static BoundsXYZ Bounds(this IEnumerable<OCgp_Pnt> points)
        {
            return new BoundsXYZ(points);
        }
        public static BoundsXYZ Bounds(this IEnumerable<OCgp_Pnt2d> points)
        {
            return new BoundsXYZ(TopoCast.To3D(points));
        }
    }
}
