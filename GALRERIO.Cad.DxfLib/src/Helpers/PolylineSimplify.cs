/*
 * Thins a 3D point polyline with Douglas-Peucker. A keep-flag per point starts with only the two
 * ends set, the recursive pass sets each split point, and the flagged points are returned in their
 * original order. Distances are taken to the closed segment between the current ends, not to the
 * infinite line through them.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.DxfLib.Helpers
{
    public static class PolylineSimplify
    {
        /// <summary>
        /// Douglas-Peucker: keeps the end points and, recursively, the point farthest from the
        /// chord while it lies more than tolerance off it.
        /// </summary>
        public static OCgp_Pnt[] DouglasPeuckerSimplify(OCgp_Pnt[] points, double tolerance)
        {
            // With two or fewer points there is nothing between the ends to drop, so the same
            // array is returned, not a copy.
            if (points.Length < 3)
            {
                return points;
            }
            var keep = new bool[points.Length];
            keep[0] = keep[points.Length - 1] = true;
            Simplify(points, 0, points.Length - 1, tolerance, keep);
            return points.Where((p, i) => keep[i]).ToArray();
        }

        static void Simplify(OCgp_Pnt[] points, int first, int last, double tolerance, bool[] keep)
        {
            int farthest = -1;
            // Starting at tolerance means a point lying exactly at tolerance is dropped; only
            // strictly farther points split the range.
            double maxDistance = tolerance;
            for (int i = first + 1; i < last; i++)
            {
                double distance = DistanceToSegment(points[i], points[first], points[last]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farthest = i;
                }
            }
            if (farthest < 0)
            {
                return;
            }
            keep[farthest] = true;
            Simplify(points, first, farthest, tolerance, keep);
            Simplify(points, farthest, last, tolerance, keep);
        }

        static double DistanceToSegment(OCgp_Pnt p, OCgp_Pnt a, OCgp_Pnt b)
        {
            double dx = b.X() - a.X(), dy = b.Y() - a.Y(), dz = b.Z() - a.Z();
            double lengthSquared = dx * dx + dy * dy + dz * dz;
            // t is the projection of p onto ab clamped to 0..1, so a point beyond an end measures
            // to that end; a zero-length segment measures to a. Example: a=(0,0,0), b=(10,0,0),
            // p=(12,3,0) gives t=1.2, clamped to 1, distance sqrt(13), about 3.61.
            double t = lengthSquared == 0 ? 0 : System.Math.Max(0, System.Math.Min(1,
                ((p.X() - a.X()) * dx + (p.Y() - a.Y()) * dy + (p.Z() - a.Z()) * dz) / lengthSquared));
            return p.Distance(new OCgp_Pnt(a.X() + t * dx, a.Y() + t * dy, a.Z() + t * dz));
        }
    }
}
