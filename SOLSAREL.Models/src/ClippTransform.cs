/*
 * Extension methods that change Clipper integer paths, converting world-unit offsets to Clipper
 * units with ClipperConvert.ToClipper first. MirrorX and MirrorY reflect every point about a
 * vertical or horizontal line, and Move translates the points; all three edit the list in place.
 * PermutateY returns a new list whose point order is rotated around a Y cut and shifted into one
 * period. EnsureUpward and EnsureDownward set a path's direction by comparing its end points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public static class ClippTransform
    {
        /// <summary>
        /// Each point's X becomes 2*ix - X and Y is kept. For example, with ix 100, an X of 130
        /// becomes 70.
        /// </summary>
        public static void MirrorX(this List<IntPoint> path, double x)
        {
            long ix = ClipperConvert.ToClipper(x);
            for (int i = 0; i < path.Count; i++)
            {
                var p = path[i];
                var dx = p.X - ix;
                var newX = ix - dx;
                path[i] = new IntPoint(newX, p.Y);
            }
        }

        /// <summary>
        /// Applies the same reflection on Y: each Y becomes 2*iy - Y and X is kept.
        /// </summary>
        public static void MirrorY(this List<IntPoint> path, double y)
        {
            long iy = ClipperConvert.ToClipper(y);
            for (int i = 0; i < path.Count; i++)
            {
                var p = path[i];
                var dy = p.Y - iy;
                long newY = iy - dy;
                path[i] = new IntPoint(p.X, newY);
            }
        }

        /// <summary>
        /// Converts both offsets to Clipper units once, then adds them to every point. An empty
        /// path stays empty.
        /// </summary>
        public static void Move(this List<IntPoint> path, double dx, double dy)
        {
            long idx = ClipperConvert.ToClipper(dx);
            long idy = ClipperConvert.ToClipper(dy);
            for (int i = 0; i < path.Count; i++)
            {
                var p = path[i];
                path[i] = new IntPoint(p.X + idx, p.Y+idy);
            }
        }
        /// <summary>
        /// Transform polygon string beween y and y+period to polugon string between 0 and period
        /// </summary>
        /// <param name="path"></param>
        /// <param name="yWorld"></param>
        /// <param name="periodWorld"></param>
        public static List<IntPoint> PermutateY(this List<IntPoint> path, double yWorld, double periodWorld)
        {
            long  y = ClipperConvert.ToClipper(yWorld);
            long  period = ClipperConvert.ToClipper(periodWorld);
            var pointsC = path.ToList();
            var listA = new List<IntPoint>();
            var listB = new List<IntPoint>();
            bool upperSection = false;
            // Points go to listA until the first point whose Y is strictly above y. That point and
            // every later one go to listB, even if later points fall back below y.
            foreach(var p in pointsC)
            {
                if (upperSection)
                {
                    listB.Add(p);
                }
                else if (p.Y > y)
                {
                    listB.Add(p);
                    upperSection = true;
                }
                else
                {
                    listA.Add(p);
                }
            }
            var newPath = new List<IntPoint>();
            // Move converts world values itself. The upper part moves down by y and comes first;
            // the lower part moves up by period - y and is appended. With y 10 and period 40, Y 15
            // becomes 5 and Y 4 becomes 34.
            Move(listB, 0, -yWorld);
            newPath.AddRange(listB);
            Move(listA, 0, periodWorld-yWorld);
            newPath.AddRange(listA);
            return newPath;


        }

        /// <summary>
        /// Reverses the list in place when the first point lies above the last; equal Y leaves it
        /// unchanged. First and Last throw on an empty path.
        /// </summary>
        public static void EnsureUpward(this List<IntPoint> path)
        {
            var first = path.First();
            var last = path.Last();
            if(first.Y > last.Y)
            {
                path.Reverse();
            }
        }
        /// <summary>
        /// Uses the opposite test: the list is reversed when the first point lies below the last.
        /// </summary>
        public static void EnsureDownward(this List<IntPoint> path)
        {
            var first = path.First();
            var last = path.Last();
            if(first.Y < last.Y)
            {
                path.Reverse();
            }
        }

    }
}
