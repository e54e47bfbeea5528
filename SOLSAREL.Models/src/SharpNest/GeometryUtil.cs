using System;
using System.Collections.Generic;
using System.Linq;
using SOLSAREL.Models;

namespace SharpNest
{
    /// <summary>
    /// Polygon geometry for nesting. polygonArea is negative for counter-clockwise outlines
    /// (x right, y up). No-fit polygons are Minkowski sums made through Clipper; an NFP point is
    /// where B's first vertex may go.
    /// </summary>
    public static class GeometryUtil
    {
        public static bool almostEqual(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) < tolerance;
        }

        public static double polygonArea(Polygon polygon)
        {
            double area = 0;
            for (int i = 0, j = polygon.length - 1; i < polygon.length; j = i++)
            {
                area += (polygon[j].x + polygon[i].x) * (polygon[j].y - polygon[i].y);
            }
            return 0.5 * area;
        }

        public static Rectangle getPolygonBounds(Polygon polygon)
        {
            double minX = polygon.points.Min(p => p.x), minY = polygon.points.Min(p => p.y);
            return new Rectangle
            {
                x = minX,
                y = minY,
                width = polygon.points.Max(p => p.x) - minX,
                height = polygon.points.Max(p => p.y) - minY
            };
        }

        /// <summary>Moves the polygon and its holes in place.</summary>
        public static void MovePolygon(Polygon polygon, double dx, double dy)
        {
            foreach (var p in polygon.points)
            {
                p.x += dx;
                p.y += dy;
            }
            foreach (var child in polygon.Children)
            {
                MovePolygon(child, dx, dy);
            }
        }

        /// <summary>A copy turned by degrees about the origin, holes too, with its bounds set.</summary>
        public static Polygon rotatePolygon(Polygon polygon, double degrees)
        {
            var angle = degrees * Math.PI / 180;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            var rotated = new Polygon { id = polygon.id, index = polygon.index, AllowRotation = polygon.AllowRotation, rotation = degrees };
            foreach (var p in polygon.points)
            {
                rotated.push(p.x * cos - p.y * sin, p.x * sin + p.y * cos);
            }
            foreach (var child in polygon.Children)
            {
                rotated.InsertChild(rotatePolygon(child, degrees));
            }
            var bounds = getPolygonBounds(rotated);
            rotated.x = bounds.x;
            rotated.y = bounds.y;
            rotated.width = bounds.width;
            rotated.height = bounds.height;
            return rotated;
        }

        /// <summary>True when every point lies on the bounding box's corners or edges.</summary>
        public static bool isRectangle(Polygon polygon, double tolerance)
        {
            var b = getPolygonBounds(polygon);
            return polygon.length >= 4 && polygon.points.All(p =>
                (almostEqual(p.x, b.x, tolerance) || almostEqual(p.x, b.x + b.width, tolerance)) &&
                (almostEqual(p.y, b.y, tolerance) || almostEqual(p.y, b.y + b.height, tolerance)));
        }

        /// <summary>Inside NFP of B in the rectangle A, or null when B does not fit.</summary>
        public static Polygon noFitPolygonRectangle(Polygon A, Polygon B)
        {
            var a = getPolygonBounds(A);
            var b = getPolygonBounds(B);
            if (b.width > a.width || b.height > a.height)
            {
                return null;
            }
            double minX = a.x - b.x + B[0].x, minY = a.y - b.y + B[0].y;
            double maxX = minX + a.width - b.width, maxY = minY + a.height - b.height;
            var nfp = new Polygon();
            nfp.push(minX, minY);
            nfp.push(maxX, minY);
            nfp.push(maxX, maxY);
            nfp.push(minX, maxY);
            return nfp;
        }

        /// <summary>
        /// Outside (B around A): A's outline swept by B, plus A and B's copy at A's first vertex,
        /// which together fill the Minkowski sum; pockets where B fits into A come out as further
        /// loops. Inside (B within A): A less the sweep. Largest loop first; searchEdges false
        /// keeps only that one. A's holes are left out.
        /// </summary>
        public static List<Polygon> noFitPolygon(Polygon A, Polygon B, bool inside, bool searchEdges)
        {
            var b0 = B[0];
            var reflectedB = B.points.Select(p => new IntPoint(ClipperConvert.ToClipper(b0.x - p.x), ClipperConvert.ToClipper(b0.y - p.y))).ToList();
            var a = Positive(SvgConvert.ToClipperPath(A));
            var clipper = new Clipper();
            clipper.AddPath(a, PolyType.ptSubject, true);
            clipper.AddPaths(Clipper.MinkowskiSum(reflectedB, a, true), PolyType.ptClip, true);
            if (!inside)
            {
                clipper.AddPath(Positive(reflectedB.Select(p => new IntPoint(p.X + a[0].X, p.Y + a[0].Y)).ToList()), PolyType.ptClip, true);
            }
            var loops = new List<List<IntPoint>>();
            clipper.Execute(inside ? ClipType.ctDifference : ClipType.ctUnion, loops, PolyFillType.pftNonZero);
            var nfp = loops.Select(SvgConvert.ToNestPolygon).OrderByDescending(p => Math.Abs(polygonArea(p))).ToList();
            return searchEdges ? nfp : nfp.Take(1).ToList();
        }

        static List<IntPoint> Positive(List<IntPoint> path)
        {
            if (Clipper.Area(path) < 0) path.Reverse();
            return path;
        }

        /// <summary>Even-odd ray test; null when the point lies on an edge.</summary>
        public static bool? pointInPolygon(XY point, Polygon polygon)
        {
            var inside = false;
            for (int i = 0, j = polygon.length - 1; i < polygon.length; j = i++)
            {
                XY a = polygon[i], b = polygon[j];
                var cross = (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
                if (Math.Abs(cross) < 1e-9 * (Math.Abs(b.x - a.x) + Math.Abs(b.y - a.y)) && point.x >= Math.Min(a.x, b.x) - 1e-9 && point.x <= Math.Max(a.x, b.x) + 1e-9
                    && point.y >= Math.Min(a.y, b.y) - 1e-9 && point.y <= Math.Max(a.y, b.y) + 1e-9)
                {
                    return null;
                }
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
