/*
 * Builds the small geometric values the rest of the code works with (directions, vectors, points
 * and planes in 3D and 2D) and derives axis systems and planes from each other. The factories wrap
 * library constructors and fill any missing coordinate with zero. The extension methods compare
 * axes, search point lists with EqualPoint, shift points in place and drop repeats. No state is
 * kept between calls, so in-place moves only affect the point objects the caller's sequence
 * actually hands out.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class OCGP
    {
        public static OCgp_Dir XDir()
        {
            return OCgp.DX();
        }
        public static OCgp_Dir YDir()
        {
            return OCgp.DY();
        }
        public static OCgp_Dir ZDir()
        {
            return OCgp.DZ();
        }
        /// <summary>
        /// The two-argument overload puts the vector in the Z = 0 plane, so Vec(3, 4) equals Vec(3,
        /// 4, 0); Pnt(x, y) below follows the same rule.
        /// </summary>
        public static OCgp_Vec Vec(double x, double y)
        {
            return new OCgp_Vec(x, y, 0);
        }
        public static OCgp_Vec Vec(double x, double y, double z)
        {
            return new OCgp_Vec(x, y, z);
        }
        /// <summary>
        /// XVec() builds a vector from the unit direction, while XVec(x) gives it length x along X,
        /// so XVec(2) is (2, 0, 0); the Y and Z pairs below follow the same pattern.
        /// </summary>
        public static OCgp_Vec XVec()
        {
            return new OCgp_Vec(OCgp.DX());
        }
        public static OCgp_Vec XVec(double x)
        {
            return new OCgp_Vec(x, 0, 0);
        }
        public static OCgp_Vec YVec()
        {
            return new OCgp_Vec(OCgp.DY());
        }
        public static OCgp_Vec YVec(double y)
        {
            return new OCgp_Vec(0, y, 0);
        }
        public static OCgp_Vec ZVec()
        {
            return new OCgp_Vec(OCgp.DZ());
        }
        public static OCgp_Vec ZVec(double z)
        {
            return new OCgp_Vec(0, 0, z);
        }
        public static OCgp_Pnt Pnt()
        {
            return OCgp.Origin();
        }

        public static OCgp_Pnt Pnt(double x, double y)
        {
            return new OCgp_Pnt(x, y, 0);
        }

        public static OCgp_Pnt Pnt(double x, double y, double z)
        {
            return new OCgp_Pnt(x, y, z);
        }
        public static OCgp_Pnt XPnt(double x)
        {
            return new OCgp_Pnt(x, 0, 0);
        }
        public static OCgp_Pnt YPnt(double y)
        {
            return new OCgp_Pnt(0, y, 0);
        }
        public static OCgp_Pnt ZPnt(double z)
        {
            return new OCgp_Pnt(0, 0, z);
        }

        public static OCgp_Pnt2d Pnt2D()
        {
            return new OCgp_Pnt2d(0, 0);
        }
        public static OCgp_Pnt2d Pnt2D(double x, double y)
        {
            return new OCgp_Pnt2d(x, y);
        }

        public static OCgp_Vec2d Vec2D(double x, double y)
        {
            return new OCgp_Vec2d(x, y);
        }

        /// <summary>
        /// Each plane passes through the origin and receives the one axis direction missing from
        /// its name: DY for XZ, DZ for XY, DX for YZ.
        /// </summary>
        public static OCgp_Pln XZPlane()
        {
            return new OCgp_Pln(OCgp.Origin(), OCgp.DY());
        }
        public static OCgp_Pln XYPlane()
        {
            return new OCgp_Pln(OCgp.Origin(), OCgp.DZ());
        }
        public static OCgp_Pln YZPlane()
        {
            return new OCgp_Pln(OCgp.Origin(), OCgp.DX());
        }
        public static OCgp_Ax3 To3D(this OCgp_Ax2 ax2)
        {
            return new OCgp_Ax3(ax2);
        }
        public static OCgp_Pln ToPlane(this OCgp_Ax2 ax2)
        {
            return new OCgp_Pln(ax2.To3D());
        }
        public static OCgp_Pln ToPlane(this OCgp_Ax3 ax3)
        {
            return new OCgp_Pln(ax3);
        }
        /// <summary>
        /// SetLocation acts on tmp, constructed from ax2, and not on ax2 itself, so this method
        /// leaves its argument unmodified; the Ax3 overload below works the same way.
        /// </summary>
        public static OCgp_Ax2 Located(this OCgp_Ax2 ax2, OCgp_Pnt location)
        {
            var tmp = new OCgp_Ax2(ax2);
            tmp.SetLocation(location);
            return tmp;
        }
        public static OCgp_Ax3 Located(this OCgp_Ax3 ax3, OCgp_Pnt location)
        {
            var tmp = new OCgp_Ax3(ax3);
            tmp.SetLocation(location);
            return tmp;
        }

        /// <summary>
        /// The edge runs straight from the axis location to the point reached by translating it
        /// with the vector ToVec builds from the axis direction and length.
        /// </summary>
        public static OCTopoDS_Edge MakeEdge(this OCgp_Ax1 ax1, double length)
        {
            var start = ax1.Location();
            var end = start.Translated(ax1.Direction().ToVec(length));
            return new OCBRepBuilderAPI_MakeEdge(start, end).Edge();
        }

        /// <summary>
        /// Checks run in order and stop at the first mismatch: location with EqualPoint, then the
        /// angle between the main directions, then between the X directions, each angle handed to
        /// EqualValue with 0.01; Y directions are not compared separately.
        /// </summary>
        public static bool EqualAxis(this OCgp_Ax2 a, OCgp_Ax2 b)

        {
            if (!a.Location().EqualPoint(b.Location()))
            {
                return false;
            }
            if (!a.Direction().Angle(b.Direction()).EqualValue(0.01))
            {
                return false;
            }
            if (!a.XDirection().Angle(b.XDirection()).EqualValue(0.01))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Linear scan that returns the first position whose point passes EqualPoint, so for [A, B,
        /// A2] with A2 equal to A the result is 0; an empty list or no match gives InvalidIndex
        /// (-1).
        /// </summary>
        public static int GetIndex(this List<OCgp_Pnt> points, OCgp_Pnt point)
        {
            for (int i = 0; i < points.Count; i++)
            {
                if (point.EqualPoint(points[i]))
                {
                    return i;
                }
            }
            return InvalidIndex;
        }

        public const int InvalidIndex = -1;

        /// <summary>
        /// Moves each point in place with SetCoord, so only callers holding the same point objects
        /// see the change; a sequence that creates new points on every enumeration, such as Copy's
        /// result, must be materialized first. Example: (1, 2, 3) shifted by (1, 0, -3) becomes (2,
        /// 2, 0).
        /// </summary>
        public static void MovePoints(this IEnumerable<OCgp_Pnt> points, double dx, double dy, double dz)
        {
            foreach (var point in points)
            {
                point.SetCoord(point.X() + dx, point.Y() + dy, point.Z() + dz);
            }
        }

        public static void MovePoints(this IEnumerable<OCgp_Pnt> points, OCgp_Vec vec)
        {
            MovePoints(points, vec.X(), vec.Y(), vec.Z());
        }

        public static void MovePoints(this IEnumerable<OCgp_Pnt2d> points, OCgp_Vec2d vec)
        {
            MovePoints(points, vec.X(), vec.Y());
        }

        public static void MovePoints(this IEnumerable<OCgp_Pnt2d> points, double dx, double dy)
        {
            foreach (var point in points)
            {
                point.SetCoord(point.X() + dx, point.Y() + dy);
            }
        }

        /// <summary>
        /// Lazy: nothing is copied until enumeration, and every enumeration builds a fresh set of
        /// point objects.
        /// </summary>
        public static IEnumerable<OCgp_Pnt2d> Copy(this IEnumerable<OCgp_Pnt2d> points)
        {
            foreach (var p in points)
            {
                yield return new OCgp_Pnt2d(p);
            }
        }
        public static IEnumerable<OCgp_Pnt> Copy(this IEnumerable<OCgp_Pnt> points)
        {
            foreach (var p in points)
            {
                yield return new OCgp_Pnt(p);
            }
        }

        /// <summary>
        /// Returns true at the first EqualPoint match and false for an empty sequence; the 2D
        /// overload below behaves the same.
        /// </summary>
        public static bool ContainsPoint(this IEnumerable<OCgp_Pnt> points, OCgp_Pnt pnt)
        {
            foreach (var p in points)
            {
                if (p.EqualPoint(pnt))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ContainsPoint(this IEnumerable<OCgp_Pnt2d> points, OCgp_Pnt2d pnt)
        {
            foreach (var p in points)
            {
                if (p.EqualPoint(pnt))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the first of each group of points that pass EqualPoint and passes every later one
        /// to List.Remove, using O(n²) comparisons. For [A, B, A2] with A2 equal to A, unique grows
        /// to [A, B] and A2 goes to Remove.
        /// </summary>
        public static void RemoveDuplicates(this List<OCgp_Pnt> points)
        {
            var unique = new List<OCgp_Pnt>();
            // The loop walks a ToList snapshot, because enumerating points itself while removing
            // from it would make List<T> throw InvalidOperationException.
            foreach (var point in points.ToList())
            {
                if (unique.ContainsPoint(point))
                {
                    points.Remove(point);
                }
                else
                {
                    unique.Add(point);
                }
            }
        }

        public static void RemoveDuplicates(this List<OCgp_Pnt2d> points)
        {
            var unique = new List<OCgp_Pnt2d>();
            foreach (var point in points.ToList())
            {
                if (unique.ContainsPoint(point))
                {
                    points.Remove(point);
                }
                else
                {
                    unique.Add(point);
                }
            }
        }
    }
}
