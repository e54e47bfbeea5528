// Replaces Clipper 1 (ClipperLib: IntPoint, Clipper, ClipperOffset), which no registry serves, by
// handing the work on to the served Clipper2 package (Clipper2Lib). The callers name these types
// without a using inside SOLSAREL.Models, and their enums (PolyType, ClipType, PolyFillType,
// JoinType, EndType) are the program's own in SOLSAREL.Models' Enums.cs, so they are taken here as
// System.Enum and read by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace SOLSAREL.Models
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }

    public class Clipper
    {
        readonly Paths64 _subjects = new Paths64();
        readonly Paths64 _clips = new Paths64();

        public bool AddPath(List<IntPoint> path, Enum polyType, bool closed)
        {
            (polyType.ToString() == "ptClip" ? _clips : _subjects).Add(ToPath64(path));
            return true;
        }

        public bool AddPaths(List<List<IntPoint>> paths, Enum polyType, bool closed)
        {
            foreach (var path in paths) AddPath(path, polyType, closed);
            return true;
        }

        /// <summary>Both subject and clip are filled with one rule, even-odd unless given.</summary>
        public bool Execute(Enum clipType, List<List<IntPoint>> solution, Enum fillType = null)
        {
            var c = new Clipper64();
            c.AddSubject(_subjects);
            c.AddClip(_clips);
            var result = new Paths64();
            var ok = c.Execute(ToClipType(clipType), ToFillRule(fillType), result);
            solution.Clear();
            solution.AddRange(ToPaths(result));
            return ok;
        }

        public static long Round(double value)
        {
            return value < 0 ? (long)(value - 0.5) : (long)(value + 0.5);
        }

        public static double Area(List<IntPoint> poly)
        {
            return Clipper2Lib.Clipper.Area(ToPath64(poly));
        }

        public static List<List<IntPoint>> SimplifyPolygon(List<IntPoint> poly, Enum fillType)
        {
            return ToPaths(Clipper2Lib.Clipper.Union(new Paths64 { ToPath64(poly) }, ToFillRule(fillType)));
        }

        /// <summary>Drops duplicate and collinear vertices and those within distance of the line through their neighbours.</summary>
        public static List<IntPoint> CleanPolygon(List<IntPoint> path, double distance)
        {
            var clean = Clipper2Lib.Clipper.SimplifyPath(Clipper2Lib.Clipper.TrimCollinear(ToPath64(path)), distance, true);
            return clean.Count < 3 ? new List<IntPoint>() : ToPath(clean);
        }

        /// <summary>The region the pattern covers when moved along the path (its outline), outer paths positive.</summary>
        public static List<List<IntPoint>> MinkowskiSum(List<IntPoint> pattern, List<IntPoint> path, bool pathIsClosed)
        {
            return ToPaths(Clipper2Lib.Clipper.MinkowskiSum(ToPath64(pattern), ToPath64(path), pathIsClosed));
        }

        internal static Path64 ToPath64(List<IntPoint> path)
        {
            var result = new Path64(path.Count);
            foreach (var p in path) result.Add(new Point64(p.X, p.Y));
            return result;
        }

        internal static List<IntPoint> ToPath(Path64 path)
        {
            return path.Select(p => new IntPoint(p.X, p.Y)).ToList();
        }

        internal static List<List<IntPoint>> ToPaths(Paths64 paths)
        {
            return paths.Select(ToPath).ToList();
        }

        static FillRule ToFillRule(Enum fillType)
        {
            switch (fillType?.ToString())
            {
                case "pftNonZero": return FillRule.NonZero;
                case "pftPositive": return FillRule.Positive;
                case "pftNegative": return FillRule.Negative;
                default: return FillRule.EvenOdd;
            }
        }

        static ClipType ToClipType(Enum clipType)
        {
            switch (clipType.ToString())
            {
                case "ctUnion": return ClipType.Union;
                case "ctDifference": return ClipType.Difference;
                case "ctXor": return ClipType.Xor;
                default: return ClipType.Intersection;
            }
        }
    }

    public class ClipperOffset
    {
        readonly Clipper2Lib.ClipperOffset _offset;

        public ClipperOffset(double miterLimit, double arcTolerance)
        {
            _offset = new Clipper2Lib.ClipperOffset(miterLimit, arcTolerance);
        }

        /// <summary>Closed polygons are turned positive first, so the solution's outer paths are positive as in Clipper 1.</summary>
        public void AddPath(List<IntPoint> path, Enum joinType, Enum endType)
        {
            var p = Clipper.ToPath64(path);
            var end = ToEndType(endType);
            if (end == EndType.Polygon && Clipper2Lib.Clipper.Area(p) < 0) p.Reverse();
            _offset.AddPath(p, ToJoinType(joinType), end);
        }

        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            var result = new Paths64();
            _offset.Execute(delta, result);
            solution = Clipper.ToPaths(result);
        }

        static JoinType ToJoinType(Enum joinType)
        {
            switch (joinType.ToString())
            {
                case "jtSquare": return JoinType.Square;
                case "jtRound": return JoinType.Round;
                default: return JoinType.Miter;
            }
        }

        static EndType ToEndType(Enum endType)
        {
            switch (endType.ToString())
            {
                case "etClosedLine": return EndType.Joined;
                case "etOpenButt": return EndType.Butt;
                case "etOpenSquare": return EndType.Square;
                case "etOpenRound": return EndType.Round;
                default: return EndType.Polygon;
            }
        }
    }
}
