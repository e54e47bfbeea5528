/*
 * Nests part polygons into a bin polygon with a genetic search over part order and rotation,
 * making one placement attempt per LaunchWorker call. Init must run first: it cleans and
 * outward-offsets the parts, prepares the bin (moved to the origin, inset, holes split off as
 * obstacles) and sums part area. Each LaunchWorker call takes an unevaluated individual and fills
 * the shared no-fit-polygon cache with every pair the placement needs. It then runs a
 * PlacementWorker and reports progress and any better result through the two events. XY is the
 * mutable 2D point the polygons are built from.
 */
using SharpNest;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BELTETRA.OCDotNet;



using SOLSAREL.Models;

namespace SharpNest
{
    public class SvgNest
    {
        /// <summary>
        /// Keyed by the stringified keyValue and kept across LaunchWorker calls, so an NFP for a
        /// given pair and rotations is computed once and reused by later individuals.
        /// </summary>
        NFPCache _nfpCache = new NFPCache();
        public NestConfig Config { get; private set; } = new NestConfig();

        Polygon _binPolygon;
        /// <summary>
        /// Bounds of the bin before it is moved to the origin; passed out in NestResult so
        /// placements can be mapped back.
        /// </summary>
        Rectangle _binBounds;
        PlacePathResult _bestPathResult;
        /// <summary>
        /// Non-null only while LaunchWorker is inside PlacePaths; IsWorking reads it as the busy
        /// flag.
        /// </summary>
        PlacementWorker _worker;
        NestProgress _nestProgress = new NestProgress();
        GeneticAlgorithm _ga;
        /// <summary>
        /// Bin holes as separate obstacles, grown by half the spacing, with ids -2, -3 and so on so
        /// they never equal the bin's -1.
        /// </summary>
        List<Polygon> _binChildren;

        public List<Polygon> Tree { get; private set; }

        public event Action<NestResult> BestNestCallback;
        public event Action<NestProgress> Progress;

        Stopwatch stopwatch;
        /// <summary>
        /// Sum of absolute areas of the offset parts; the numerator of the area efficiency reported
        /// with each better result.
        /// </summary>
        double totalPolygonArea;

        /// <summary>
        /// Spacing below 0.1 is raised to 0.1 on the config object passed in. Parts grow by half
        /// the spacing and the bin shrinks by half, so with spacing 2 parts keep 2 units from each
        /// other, from the bin edge and from bin holes. Returns false only when the bin cleans to
        /// fewer than 3 points.
        /// </summary>
        public bool Init(List<Polygon> parts, Polygon bin, NestConfig config)
        {
            stopwatch = new Stopwatch();
            stopwatch.Start();

            Config = config;
            if (Config.Spacing < 0.1) Config.Spacing = 0.1;
            // CleanPaths reads Config.SmallArea, which is why Config is assigned before this call.
            Tree = CleanPaths(parts.slice(), config.SmallDistance);
            OffsetTreeKeepIds(Tree, 0.5 * config.Spacing);

            if (!SetBinPolygon(bin))
            {
                return false;
            }

            totalPolygonArea = 0;
            for (var i = 0; i < Tree.length; i++)
            {
                // Drops a closing point equal to the first (same object, or within 0.001 on both
                // axes). Positive-area parts are reversed, so every part ends with non-positive
                // signed area like the bin.
                XY start = Tree[i][0];
                XY end = Tree[i][(Tree[i].length - 1)];
                if (start == end || GeometryUtil.almostEqual(start.x, end.x, 0.001) && GeometryUtil.almostEqual(start.y, end.y, 0.001))
                {
                    Tree[i].points.pop();
                }
                double polyArea = GeometryUtil.polygonArea(Tree[i]);
                if (polyArea > 0)
                {
                    Tree[i].reverse();
                }

                totalPolygonArea += Math.Abs(polyArea);
            }

            return true;
        }

        private bool SetBinPolygon(Polygon bin)
        {
            // The bin goes through the same cleaning as the parts; its holes are kept only if they
            // clean to a non-null polygon.
            _binPolygon = CleanPolygonAndChildren(bin, Config.SmallDistance);
            if (_binPolygon == null || _binPolygon.length < 3)
            {
                return false;
            }
            _binBounds = GeometryUtil.getPolygonBounds(_binPolygon);
            // Moving the bin to its minimum corner makes all placements relative to (0,0); width
            // and height keep the size of the bounds.
            GeometryUtil.MovePolygon(_binPolygon, -_binBounds.x, -_binBounds.y);
            _binPolygon.width = _binBounds.width;
            _binPolygon.height = _binBounds.height;
            if (_binPolygon.HasChildren)
            {
                // Holes are detached and each is forced to positive area. Each is then grown by
                // half the spacing, so parts keep the same distance from them as from other parts.
                var binChildren = _binPolygon.RemoveAllChildren();
                _binChildren = new List<Polygon>();
                var id = -2;
                foreach (var child in binChildren)
                {
                    var polyChild = child;
                    if (GeometryUtil.polygonArea(polyChild) < 0)
                    {
                        polyChild.reverse();
                    }
                    polyChild = PolygonOffsetWithChildrenNoIds(polyChild, 0.5 * Config.Spacing);
                    polyChild.id = id--;
                    _binChildren.Add(polyChild);
                }
            }
            if (GeometryUtil.polygonArea(_binPolygon) > 0)
            {
                _binPolygon.reverse();
            }
            // Always true after Init's clamp; if the inset yields no polygon, the un-inset bin is
            // kept.
            if (Config.Spacing > 0)
            {
                var offsetBin = PolygonOffsetWithChildrenNoIds(_binPolygon, -0.5 * Config.Spacing);
                if (offsetBin != null)
                {
                    _binPolygon = offsetBin;
                }
            }

            _binPolygon.id = -1;
            return true;
        }

        public bool IsWorking()
        {
            return _worker != null;
        }

        public void LaunchWorker()
        {
            // Returns at once if a placement is running. The genetic algorithm is built on the
            // first call from the parts sorted largest area first. When no individual of the
            // current population is left unevaluated, a new generation is made and its individual
            // at index 1 is taken.
            if (IsWorking()) return;
            if (_ga == null)
            {
                var parts = Tree.slice();
                parts.Sort((a, b) => SortByArea(a, b));
                _ga = new GeneticAlgorithm(parts, _binPolygon, Config);
            }
            var individual = _ga.GetPopulationNotDone();
            if (individual == null)
            {
                _ga.generation();
                individual = _ga.populations[1];
            }
            var population = individual.polygons;
            var rotations = individual.rotation;
            // Rotations are written onto the polygons so the worker places each part at the angle
            // the cache was filled for.
            for (var i = 0; i < population.length; i++)
            {
                population[i].rotation = rotations[i];
            }
            AddToNfpCache(population, rotations);
            _worker = new PlacementWorker(_binPolygon, _binChildren, population.slice(), Config, _nfpCache);
            var fitness = _worker.PlacePaths();

            // A null fitness leaves the individual unscored and reports no progress.
            // NestingsPerSecond counts from Init: 30 nestings after 10 seconds gives 3.
            if (fitness != null)
            {
                individual.fitness = fitness.TotalFitness;
                SetResultIfBetter(fitness, population);
                _nestProgress.TotalGenerations++;
                var elapsedTime = stopwatch.Elapsed;
                var totalSeconds = elapsedTime.TotalSeconds;
                _nestProgress.NestingsPerSecond = _nestProgress.TotalGenerations / totalSeconds;
                Progress?.Invoke(_nestProgress);
            }

            _worker = null;
        }

        private void AddToNfpCache(List<Polygon> placelist, List<double> rotations)
        {
            // For each part i, this caches three kinds of NFP: inside the bin (bin rotation 0),
            // outside each bin hole, and against each earlier part j < i with both rotations.
            // Three parts and one hole give 3 + 3 + 3 = 9 keys.
            for (int i = 0; i < placelist.length; i++)
            {
                var poly = placelist[i];

                var key = new keyValue(_binPolygon.id, poly.id, true, 0, rotations[i]);
                MakeNFPAndAddToCashIfNotExist(_binPolygon, poly, key, _nfpCache);
                if (HasBinChildren())
                {
                    foreach (var binChild in _binChildren)
                    {
                        key = new keyValue(binChild.id, poly.id, false, 0, rotations[i]);
                        MakeNFPAndAddToCashIfNotExist(binChild, poly, key, _nfpCache);
                    }
                }

                for (int j = 0; j < i; j++)
                {
                    var placedPoly = placelist[j];
                    key = new keyValue(placedPoly.id, poly.id, false, rotations[j], rotations[i]);
                    MakeNFPAndAddToCashIfNotExist(placedPoly, poly, key, _nfpCache);
                }
            }
        }

        private bool HasBinChildren()
        {
            return _binChildren != null && _binChildren.Count > 0;
        }

        private void MakeNFPAndAddToCashIfNotExist(Polygon A, Polygon B, keyValue keyValue, NFPCache nfpCache)
        {
            // Pairs whose NFP fails or comes back empty are not stored, so they are tried again on
            // later calls.
            var key = PlacementWorker.stringify(keyValue);
            if (!nfpCache.ContainsKey(key))
            {
                var nfpPir = new NfpPair() { A = A, B = B, key = keyValue };
                var keyPair = MakeNfpKeyPair(nfpPir);
                if (keyPair != null)
                {
                    var pairKey = PlacementWorker.stringify(keyPair.key);
                    if (keyPair.nfPolygons != null && keyPair.nfPolygons.Count > 0 && keyPair.nfPolygons.First() != null)
                    {
                        nfpCache[pairKey] = keyPair.nfPolygons;
                    }
                }
            }
        }

        private void SetResultIfBetter(PlacePathResult result, List<Polygon> placelist)
        {
            // Lower TotalFitness is better, and the first result always wins. Bin area is added
            // once per entry of Allplacements; placed area comes from the Tree entries at the
            // placed indices.
            if (_bestPathResult == null || result.TotalFitness < _bestPathResult.TotalFitness)
            {
                _bestPathResult = result;
                double placedArea = 0;
                double totalBinArea = 0;
                var totalNumParts = placelist.length;
                var totalNumPlacedParts = 0;
                for (var i = 0; i < _bestPathResult.Allplacements.length; i++)
                {
                    totalBinArea += Math.Abs(GeometryUtil.polygonArea(_binPolygon));
                    for (var j = 0; j < _bestPathResult.Allplacements[i].length; j++)
                    {
                        placedArea += Math.Abs(GeometryUtil.polygonArea(Tree[_bestPathResult.Allplacements[i][j].index]));
                        totalNumPlacedParts++;
                    }
                }
                _nestProgress.NumberOfBestResults += 1;
                _nestProgress.BestFitness = _bestPathResult.TotalFitness;
                _nestProgress.NumberOfPlates = _bestPathResult.BinPlacements.Count;
                // Efficiency compares the area of all parts, placed or not, with the used bounding
                // rectangle: 50 units of parts in a 10 by 10 rectangle gives 0.5.
                var totalUsedBinRectArea = _bestPathResult.TotalRectBounds.width * _bestPathResult.TotalRectBounds.height;
                var areaEffeciency = totalPolygonArea / totalUsedBinRectArea;
                _nestProgress.AreaEffeciency = areaEffeciency;

                var nestResult = new NestResult()
                {
                    areaEffeciency = areaEffeciency,
                    placements = _bestPathResult,
                    numParts = totalNumParts,
                    numPlacedParts = totalNumPlacedParts,
                    placedArea = placedArea,
                    totalArea = totalBinArea,
                    binBounds = _binBounds
                };
                _nestProgress.BestPlacement = nestResult;


                BestNestCallback?.Invoke(nestResult);
            }
        }

        private KeyPair MakeNfpKeyPair(NfpPair pair)
        {
            // Builds the NFP for B moving around A, with both at the key's rotations. Inside NFPs
            // are made non-positive in winding. Outside NFPs fail if smaller in area than A; they
            // are then made non-positive, except those starting inside the first NFP, which become
            // positive holes. With UseHoles, inner NFPs for A's holes larger than B's bounds are
            // appended with positive winding. A failed outside NFP returns null; a failed inside
            // NFP returns a KeyPair with a null or empty list, which the caller discards.
            if (pair == null)
            {
                return null;
            }

            var searchEdges = Config.SearchEdges;
            var useHoles = Config.UseHoles;

            var A = GeometryUtil.rotatePolygon(pair.A, pair.key.Arotation);
            var B = GeometryUtil.rotatePolygon(pair.B, pair.key.Brotation);

            List<Polygon> nfp = null;

            // inside NFP
            if (pair.key.inside)
            {
                // A rectangular container uses the direct rectangle formula instead of the
                // orbiting search.
                if (GeometryUtil.isRectangle(A, 0.001))
                {
                    nfp = new List<Polygon>();
                    nfp.push(GeometryUtil.noFitPolygonRectangle(A, B));
                }
                else
                {
                    nfp = GeometryUtil.noFitPolygon(A, B, true, searchEdges);
                }
                // sanity check
                if (nfp != null && nfp.length > 0)
                {
                    for (var i = 0; i < nfp.length; i++)
                    {
                        if (nfp[i] != null && GeometryUtil.polygonArea(nfp[i]) > 0)
                        {
                            nfp[i].reverse();
                        }
                    }
                } else
                {
                    log("NFP Warning:", pair.key);
                }
            }
            else
            {
                if (searchEdges)
                {
                    nfp = GeometryUtil.noFitPolygon(A, B, false, searchEdges);
                }
                else
                {
                    nfp = minkowskiDifference(A, B);
                }
                // sanity check
                if (nfp == null || nfp.length == 0)
                {
                    log("NFP Error: ", pair.key);
                    log("A:", A);
                    log("B: ", B);
                    return null;
                }

                for (var i = 0; i < nfp.length; i++)
                {
                    if (!searchEdges || (i == 0))
                    {
                        // if searchedges is active, only the first NFP is guaranteed to pass sanity check
                        if (Math.Abs(GeometryUtil.polygonArea(nfp[i])) < Math.Abs(GeometryUtil.polygonArea(A)))
                        {
                            log("NFP Area Error: ", Math.Abs(GeometryUtil.polygonArea(nfp[i])), pair.key);
                            log("NFP:", nfp[i]);
                            log("A: ", A);
                            log("B: ", B);
                            nfp.splice(i, 1);
                            return null;
                        }
                    }
                }

                // for outer NFPs, the first is guaranteed to be the largest. Any subsequent NFPs that lie inside the first are hole
                if (nfp.length == 0)
                {
                    return null;
                }

                for (var i = 0; i < nfp.length; i++)
                {
                    if (GeometryUtil.polygonArea(nfp[i]) > 0)
                    {
                        nfp[i].reverse();
                    }

                    if (i > 0)
                    {
                        if (GeometryUtil.pointInPolygon(nfp[i][0], nfp[0]) == true)
                        {
                            if (GeometryUtil.polygonArea(nfp[i]) < 0)
                            {
                                nfp[i].reverse();
                            }
                        }
                    }
                }


                // generate nfps for children (holes of parts) if any exist
                if (useHoles && A.HasChildren)
                {
                    var Bbounds = GeometryUtil.getPolygonBounds(B);

                    for (var i = 0; i < A.Children.length; i++)
                    {
                        var Abounds = GeometryUtil.getPolygonBounds(A.Children[i]);

                        // no need to find nfp if B's bounding box is too big
                        if (Abounds.width > Bbounds.width && Abounds.height > Bbounds.height)
                        {
                            var cnfp = GeometryUtil.noFitPolygon(A.Children[i], B, true, searchEdges);
                            // ensure all interior NFPs have the same winding direction
                            if (cnfp != null && cnfp.length > 0)
                            {
                                for (var j = 0; j < cnfp.length; j++)
                                {
                                    if (GeometryUtil.polygonArea(cnfp[j]) < 0)
                                    {
                                        cnfp[j].reverse();
                                    }
                                    nfp.push(cnfp[j]);
                                }
                            }
                        }
                    }
                }
            }
            return new KeyPair()
            {
                key = pair.key,
                nfPolygons = nfp
            };
        }

        private List<Polygon> minkowskiDifference(Polygon A, Polygon B)
        {
            // Negating B's points turns the Minkowski sum into A minus B. Of the returned paths,
            // the one with the smallest signed area is kept, so areas -120 and 15 keep -120.
            // Shifting by B's first point makes the result the positions of that reference point.
            var Ac = SvgConvert.ToClipperPath(A);
            var Bc = SvgConvert.ToClipperPath(B);
            var other = new List<IntPoint>();
            for (var i = 0; i < Bc.length; i++)
            {
                other.push(new IntPoint(Bc[i].X * -1, Bc[i].Y * -1));
            }
            Bc = other;
            var solutionPaths = Clipper.MinkowskiSum(Ac, Bc, true);
            Polygon solution = null;
            double? area = null;

            for (var i = 0; i < solutionPaths.length; i++)
            {
                var n = SvgConvert.ToNestPolygon(solutionPaths[i]);
                var thisarea = GeometryUtil.polygonArea(n);
                if (area != null && area <= thisarea)
                    continue;
                solution = n;
                area = thisarea;
            }
            for (var i = 0; i < solution.length; i++)
            {
                solution[i].x += B[0].x;
                solution[i].y += B[0].y;
            }

            return new List<Polygon>() { solution };
        }

        /// <summary>
        /// Discards its arguments, so the warnings above produce no output.
        /// </summary>
        private void log(string v, params object[] key)
        {
        }

        private int SortByArea(Polygon a, Polygon b)
        {
            // Sorts by absolute area, largest first. The difference is truncated to int, so areas
            // closer than 1 compare equal: 10.4 and 10.0 give (int)(-0.4) = 0.
            return (int)(Math.Abs(GeometryUtil.polygonArea(b)) - Math.Abs(GeometryUtil.polygonArea(a)));
        }

        /// <summary>
        /// Clean polygons and remove those that are degenerate or too small
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="smallDistance"></param>
        /// <returns></returns>
        public List<Polygon> CleanPaths(List<Polygon> paths, double smallDistance)
        {
            // Keeps only cleaned polygons with at least 3 points and absolute area above
            // Config.SmallArea; id, index and AllowRotation are carried over.
            var result = new List<Polygon>();
            var length = paths.length;
            double smallArea = Config.SmallArea;
            for (var i = 0; i < length; i++)
            {
                var polygon = paths[i];
                var cleanPso = CleanPolygonAndChildren(polygon, smallDistance);
                if (cleanPso != null && cleanPso.length > 2 && Math.Abs(GeometryUtil.polygonArea(cleanPso)) > smallArea)
                {
                    cleanPso.id = polygon.id;
                    cleanPso.index = polygon.index;
                    cleanPso.AllowRotation = polygon.AllowRotation;
                    result.push(cleanPso);
                }
            }
            return result;
        }

        public static Polygon CleanPolygonAndChildren(Polygon polygon, double smallDistance)
        {
            // The outline is cleaned first; if it comes back null, the whole polygon is dropped,
            // holes included. Each hole is cleaned on its own, and holes that clean to null are
            // left out.
            var clean = _cleanSinglePolygon(polygon, smallDistance);
            if (clean != null && polygon.HasChildren)
            {
                foreach (var child in polygon.Children)
                {
                    var cleanHole = _cleanSinglePolygon(child, smallDistance);
                    if (cleanHole != null)
                    {
                        clean.InsertChild(cleanHole);
                    }
                }
            }
            return clean;
        }

        private static Polygon _cleanSinglePolygon(Polygon polygon, double smallDistance)
        {
            // Simplifying with non-zero fill splits a self-intersecting outline into separate
            // polygons. Only the largest by absolute area survives, so smaller lobes are lost.
            var clip = Clipper.SimplifyPolygon(SvgConvert.ToClipperPath(polygon), PolyFillType.pftNonZero);
            if (clip == null || clip.Count == 0)
            {
                return null;
            }

            // choose the polygon with the biggest area
            var biggest = clip[0];
            var biggestArea = Math.Abs(Clipper.Area(biggest));
            for (var i = 1; i < clip.Count; i++)
            {
                var area = Math.Abs(Clipper.Area(clip[i]));
                if (area > biggestArea)
                {
                    biggest = clip[i];
                    biggestArea = area;
                }
            }

            // The distance is scaled into Clipper's integer units. CleanPolygon then removes
            // vertices closer than that to their neighbours or nearly collinear with them.
            long scaledSmallDist = ClipperConvert.ToClipper(smallDistance);

            var cleaned = Clipper.CleanPolygon(biggest, scaledSmallDist);
            if (cleaned == null || cleaned.Count == 0)
            {
                return null;
            }

            var cleanPolygon = SvgConvert.ToNestPolygon(cleaned);
            cleanPolygon.id = polygon.id;
            cleanPolygon.index = polygon.index;
            cleanPolygon.AllowRotation = polygon.AllowRotation;
            return cleanPolygon;
        }




        /// <summary>
        /// Offset all polygons in the tree
        /// </summary>
        public void OffsetTreeKeepIds(List<Polygon> t, double offset)
        {
            // Writes the new points into the existing polygon, so id, index and rotation flags
            // survive. Holes are offset with the opposite sign so they shrink as the outline
            // grows, and each deeper level flips the sign again.
            for (var i = 0; i < t.length; i++)
            {
                var offsetArray = ClipperPolygonOffsetNoIds(t[i], offset);
                if (offsetArray.length == 1)
                {
                    // if the offset contains 0 or more than 1 path, something went wrong.
                    t[i].points = offsetArray[0].points;
                }

                // do chilren as well
                if (t[i].HasChildren)
                {
                    OffsetTreeKeepIds(t[i].Children, -offset);
                }
            }
        }

        public Polygon PolygonOffsetWithChildrenNoIds(Polygon polygon, double offset)
        {
            // Takes only the first offset path and offsets holes with the opposite sign. The
            // result carries no id, so callers assign one.
            var offsetPolygon = ClipperPolygonOffsetNoIds(polygon, offset).FirstOrDefault();
            if (offsetPolygon != null && polygon.HasChildren)
            {
                foreach (var child in polygon.Children)
                {
                    var offsetChild = ClipperPolygonOffsetNoIds(child, -offset).FirstOrDefault();
                    offsetPolygon.InsertChild(offsetChild);
                }
            }
            return offsetPolygon;
        }

        /// <summary>
        /// Offset polygon
        /// </summary>
        public List<Polygon> ClipperPolygonOffsetNoIds(Polygon polygon, double offset)
        {
            // Coordinates and the offset distance are scaled to Clipper integers, and corners are
            // mitered. The result may hold zero or several paths, each returned as a new polygon
            // without ids.
            var result = new List<Polygon>();
            var c = SvgConvert.ToClipperPath(polygon);
            long scaledMinSummationSpace = ClipperConvert.ToClipper(2);
            long scaledArcTol = ClipperConvert.ToClipper(Config.ArcTolerance);
            var co = new ClipperOffset(scaledMinSummationSpace, scaledArcTol);

            co.AddPath(c, JoinType.jtMiter, EndType.etClosedPolygon);
            var newPaths = new List<List<IntPoint>>();
            co.Execute(ref newPaths, ClipperConvert.ToClipper(offset));

            for (var i = 0; i < newPaths.Count; i++)
            {
                var newPolygon = SvgConvert.ToNestPolygon(newPaths[i]);
                result.push(newPolygon);
            }

            return result;

        }
    }



    /// <summary>
    /// Mutable 2D point backed by a two-element array; marked starts false.
    /// </summary>
    public class XY
    {
        double[] m;
        public XY(double x, double y) : this()
        {
            this.x = x;
            this.y = y;
        }
        public XY()
        {
            marked = false;
            m = new double[2];
        }

        /// <summary>
        /// Copies only the coordinates; marked is reset to false.
        /// </summary>
        public XY(XY other) : this()
        {
            this.x = other.x;
            this.y = other.y;
        }

        public double x { get { return m[0]; } set { m[0] = value; } }
        public double y { get { return m[1]; } set { m[1] = value; } }


        public bool marked;
    }
}
