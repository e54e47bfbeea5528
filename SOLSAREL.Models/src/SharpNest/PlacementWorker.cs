using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SOLSAREL.Models;

namespace SharpNest
{
    /// <summary>
    /// Places the parts, in list order and at their rotation, on as many copies of the bin as
    /// needed. A part may go where its first vertex lies in its inside NFP of the bin and outside
    /// the NFPs of the bin's holes and of the parts already on this sheet (shifted by their
    /// positions); Clipper takes that difference. Of the resulting region's vertices the one with
    /// the lowest weighted score wins (see NestConfig), which packs the parts towards the sheet's
    /// corner. A part that fits nowhere waits for the next sheet; one that fits on no empty sheet
    /// stays out. Every NFP looked up must be in the cache.
    /// </summary>
    public class PlacementWorker
    {
        readonly Polygon _binPolygon;
        readonly List<Polygon> _binChildren;
        readonly List<Polygon> _paths;
        readonly NestConfig _config;
        readonly NFPCache _nfpCache;

        public PlacementWorker(Polygon binPolygon, List<Polygon> binChildren, List<Polygon> paths, NestConfig config, NFPCache nfpCache)
        {
            _binPolygon = binPolygon;
            _binChildren = binChildren ?? new List<Polygon>();
            _paths = paths;
            _config = config;
            _nfpCache = nfpCache;
        }

        public static string stringify(keyValue key)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3:R}|{4:R}", key.A, key.B, key.inside, key.Arotation, key.Brotation);
        }

        /// <summary>
        /// TotalFitness adds 1 per sheet plus the sheet's weighted used rectangle (0..1), and 2 per
        /// part left out; lower is better.
        /// </summary>
        public PlacePathResult PlacePaths()
        {
            if (_binPolygon == null) return null;
            var bin = GeometryUtil.getPolygonBounds(_binPolygon);
            var paths = _paths.Select(p => GeometryUtil.rotatePolygon(p, p.rotation)).ToList();
            var result = new PlacePathResult();
            Rectangle total = null;
            while (paths.Count > 0)
            {
                var placed = new List<Polygon>();
                var placements = new List<Position>();
                Rectangle used = null;
                foreach (var path in paths)
                {
                    var position = PlacePath(path, placed, placements, used, bin);
                    if (position == null) continue;
                    placed.Add(path);
                    placements.Add(position);
                    used = Union(used, Moved(path, position));
                }
                if (placements.Count == 0) break;
                paths = paths.Except(placed).ToList();
                result.Allplacements.Add(placements);
                var weights = _config.WeightFactorArea + _config.WeightFactorWidth + _config.WeightFactorHeight;
                result.TotalFitness += 1 + (weights > 0 ? Score(used, bin, 0, 0) / weights : 0);
                total = Union(total, used);
            }
            result.TotalFitness += 2 * paths.Count;
            result.TotalRectBounds = total ?? new Rectangle();
            return result;
        }

        Position PlacePath(Polygon path, List<Polygon> placed, List<Position> placements, Rectangle used, Rectangle bin)
        {
            List<Polygon> binNfp;
            if (!_nfpCache.TryGetValue(stringify(new keyValue(_binPolygon.id, path.id, true, 0, path.rotation)), out binNfp) || binNfp.Count == 0)
            {
                return null;
            }
            var obstacles = new List<List<IntPoint>>();
            foreach (var child in _binChildren)
            {
                if (!AddObstacle(obstacles, new keyValue(child.id, path.id, false, 0, path.rotation), 0, 0)) return null;
            }
            for (var i = 0; i < placed.Count; i++)
            {
                var key = new keyValue(placed[i].id, path.id, false, placed[i].rotation, path.rotation);
                if (!AddObstacle(obstacles, key, placements[i].x, placements[i].y)) return null;
            }

            var candidates = binNfp.SelectMany(nfp => nfp.points).ToList();
            if (obstacles.Count > 0)
            {
                var clipper = new Clipper();
                clipper.AddPaths(binNfp.Select(SvgConvert.ToClipperPath).ToList(), PolyType.ptSubject, true);
                clipper.AddPaths(obstacles, PolyType.ptClip, true);
                var region = new List<List<IntPoint>>();
                clipper.Execute(ClipType.ctDifference, region, PolyFillType.pftNonZero);
                candidates = region.Where(r => r.Count > 2).SelectMany(r => SvgConvert.ToNestPolygon(r).points).ToList();
            }

            Position best = null;
            double bestScore = 0;
            foreach (var c in candidates)
            {
                var position = new Position { id = path.id, index = path.index, rotation = path.rotation, x = c.x - path[0].x, y = c.y - path[0].y };
                var moved = Moved(path, position);
                var score = Score(Union(used, moved), bin, moved.x - bin.x, moved.y - bin.y);
                if (best == null || score < bestScore)
                {
                    best = position;
                    bestScore = score;
                }
            }
            return best;
        }

        /// <summary>Adds the cached NFP's loops moved by dx, dy; false when it is not cached.</summary>
        bool AddObstacle(List<List<IntPoint>> obstacles, keyValue key, double dx, double dy)
        {
            List<Polygon> nfp;
            if (!_nfpCache.TryGetValue(stringify(key), out nfp)) return false;
            foreach (var loop in nfp)
            {
                obstacles.Add(loop.points.Select(p => new IntPoint(ClipperConvert.ToClipper(p.x + dx), ClipperConvert.ToClipper(p.y + dy))).ToList());
            }
            return true;
        }

        /// <summary>The sheet is counted as used from its corner to the far edges of the parts.</summary>
        double Score(Rectangle used, Rectangle bin, double x, double y)
        {
            double width = used.x + used.width - bin.x, height = used.y + used.height - bin.y;
            return _config.WeightFactorArea * width * height / (bin.width * bin.height)
                + _config.WeightFactorWidth * width / bin.width
                + _config.WeightFactorHeight * height / bin.height
                + _config.WeightFactorX * x / bin.width
                + _config.WeightFactorY * y / bin.height;
        }

        /// <summary>The rotated part's bounds (set by rotatePolygon) at the position.</summary>
        static Rectangle Moved(Polygon path, Position position)
        {
            return new Rectangle { x = path.x + position.x, y = path.y + position.y, width = path.width, height = path.height };
        }

        static Rectangle Union(Rectangle a, Rectangle b)
        {
            if (a == null) return b;
            double minX = Math.Min(a.x, b.x), minY = Math.Min(a.y, b.y);
            return new Rectangle
            {
                x = minX,
                y = minY,
                width = Math.Max(a.x + a.width, b.x + b.width) - minX,
                height = Math.Max(a.y + a.height, b.y + b.height) - minY
            };
        }
    }
}
