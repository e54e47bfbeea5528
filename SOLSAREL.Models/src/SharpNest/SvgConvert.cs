/*
 * Converts nesting polygons to Clipper integer paths and back, scaling each coordinate through
 * ClipperConvert; GeometryUtil and PlacementWorker use these to hand outlines to Clipper and read
 * its result loops. Only the outer points are converted, not holes.
 */
using System.Collections.Generic;
using SOLSAREL.Models;

namespace SharpNest
{
    /// <summary>Between nesting polygons (world units) and Clipper paths, scaled as ClipperConvert does.</summary>
    public static class SvgConvert
    {
        public static List<IntPoint> ToClipperPath(Polygon polygon)
        {
            var path = new List<IntPoint>(polygon.length);
            foreach (var p in polygon.points)
            {
                path.Add(new IntPoint(ClipperConvert.ToClipper(p.x), ClipperConvert.ToClipper(p.y)));
            }
            return path;
        }

        public static Polygon ToNestPolygon(List<IntPoint> path)
        {
            // The new polygon keeps its default id, rotation and bounds; only its points come from
            // the path.
            var polygon = new Polygon();
            foreach (var p in path)
            {
                polygon.push(ClipperConvert.ToWorld(p.X), ClipperConvert.ToWorld(p.Y));
            }
            return polygon;
        }
    }
}
