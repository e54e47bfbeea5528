/*
 * Finds straight cutting lines for a bent plate: edges of the shell that do not coincide with
 * lines of the fused face, merged along common lines and trimmed where they run along lines of
 * that face. Detect splits the shell lines and keeps those whose end points occur once. It groups
 * them by colinearity, drops edges that contain another edge of their group and joins touching
 * edges into wires. Each wire is fused into one edge, the face's colinear lines are subtracted,
 * and the result is kept unless the face already has a line with the same end points.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public static class CuttingLinesForBendedPlate
    {
        public static List<OCTopoDS_Edge> Detect(OCTopoDS_Shape shell, OCTopoDS_Face fusedFace)
        {
            // ds is only written to; none of its entries feed the returned edges.
            var ds = new CCUtils.DebugShapes("CuttingLinesForBendedPlate");
            ds.AddShape("shell", shell, System.Drawing.Color.Yellow, 0.8);
            ds.AddShape("fusedFace", fusedFace);

            var sharedEdges = new List<OCTopoDS_Edge>();
            var nonSharedEdges = new List<OCTopoDS_Edge>();
            SplitSharedEdges(shell, fusedFace, sharedEdges, nonSharedEdges);

            ds.AddShape("sharedEdges", sharedEdges.ToCompound());
            ds.AddShape("nonSharedEdges", nonSharedEdges.ToCompound());

            // Grouping uses end-point equality within 0.001 in either direction, so an edge and
            // its reversed twin fall under one key.
            var allNonShared = new SameEndPointDictionary();
            allNonShared.AddRange(nonSharedEdges);
            var biggerLines = new ColinearDictionary();
            // Keeping only groups of count 1 drops every non-shared edge whose end points match
            // another one; only unique edges go on.
            foreach (KeyValuePair<OCTopoDS_Edge, List<OCTopoDS_Edge>> kv in allNonShared)
            {
                if (kv.Value.Count == 1)
                    biggerLines.Add(kv.Key);
            }

            var edgesToFuse = ds.AddSubShape("edgesToFuse");
            var cuttingLines = OCCBuilder.MakeCompound();
            // Lines of the fused face, used both to trim the fused edges and to reject results
            // that repeat an existing face line.
            var edges = fusedFace.Lines().ToList();
            int i = 1;
            foreach (KeyValuePair<OCTopoDS_Edge, List<OCTopoDS_Edge>> kv in biggerLines)
            {
                var subKV = edgesToFuse.AddSubShape("EdgeKey" + i++);
                // Within one colinear group, edges that fully contain another edge are dropped, so
                // only non-nested pieces are joined.
                var nonOverlaps = RemoveOverlaps(kv.Value);
                subKV.AddShape("nonOverlaps", nonOverlaps.ToCompound());
                // Edges touching within 0.001 are joined, so one colinear group may yield several
                // wires, each giving its own cutting line.
                var wires = OCUtils.GetConnectEdgesToWires(nonOverlaps, 0.001);
                foreach (var wire in wires)
                {
                    var fuziedEdge = FuseEdgesToOneEdge(wire.Edges());
                    var colinearEdges = GetColinearEdges(fuziedEdge, edges);
                    var newEdge = SubtractEdges(fuziedEdge, colinearEdges);
                    subKV.AddShape("key", kv.Key);
                    subKV.AddShape("fusedEdge", fuziedEdge);
                    subKV.AddShape("EdgesToFuse.Value", kv.Value.ToCompound());
                    subKV.AddShape("cuttingEdge", newEdge);
                    subKV.AddShape("wire", wire);
                    // A trimmed edge whose end points match a face line adds no new cut, so it is
                    // skipped.
                    if (ContainsSameEndPoints(newEdge, edges) == false)
                    {
                        subKV.AddShape("Found", newEdge);
                        cuttingLines.Add(newEdge);
                    }
                }
            }

            ds.AddShape("cuttingLines", cuttingLines);
            return cuttingLines.Edges().ToList();
        }

        /// <summary>
        /// teilt in shared und nonSharedEdges
        /// nonSharedEdges sind die Linien die nur am Knickblech sind
        /// sharedEdges sind die Linien die auch in der FusedFace sind (wenn man mit Linien schneidet muss man die natürlich wegwerfen)
        /// </summary>
        private static void SplitSharedEdges(OCTopoDS_Shape shape, OCTopoDS_Shape toolShape, List<OCTopoDS_Edge> shared, List<OCTopoDS_Edge> nonShared)
        {
            var lines = toolShape.Lines().ToList();
            foreach (var edge in shape.Lines())
            {
                if (ContainsSameEndPoints(edge, lines))
                    shared.Add(edge);
                else
                    nonShared.Add(edge);
            }
        }

        /// <summary>
        /// Keeps edge e only when no other edge of the list has both end points projected inside
        /// e's parameter range. Example: for edges over [0,10] and [2,4], the first contains the
        /// second and is dropped, while [2,4] stays. Two identical edges contain each other, so
        /// both are dropped.
        /// </summary>
        private static List<OCTopoDS_Edge> RemoveOverlaps(IEnumerable<OCTopoDS_Edge> edges)
        {
            var eSmall = new List<OCTopoDS_Edge>(edges);
            var newEdges = new List<OCTopoDS_Edge>();
            foreach (var eBig in eSmall)
            {
                var others = new List<OCTopoDS_Edge>(edges);
                others.Remove(eBig);
                if (OverLap(eBig, others) == false)
                    newEdges.Add(eBig);
            }
            return newEdges;
        }

        /// <summary>
        /// Despite the parameter names, returns true when any edge of smallEdges lies within
        /// bigEdge's range.
        /// </summary>
        private static bool OverLap(OCTopoDS_Edge bigEdge, IEnumerable<OCTopoDS_Edge> smallEdges)
        {
            foreach (var small in smallEdges)
            {
                if (OverLap(bigEdge, small))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both end points of smallEdge are projected onto bigEdge's curve; only the parameters are
        /// compared, not the distance from the curve.
        /// </summary>
        private static bool OverLap(OCTopoDS_Edge bigEdge, OCTopoDS_Edge smallEdge)
        {
            double first;
            double last;
            OCGeom_Curve curve = GetCurve(bigEdge, out first, out last);

            var pf = GetParamOnCurve(smallEdge.FirstVertex().ToPoint(), curve);
            var pl = GetParamOnCurve(smallEdge.LastVertex().ToPoint(), curve);
            var min = Math.Min(pf, pl);
            var max = Math.Max(pf, pl);

            return min >= first && max <= last;
        }

        /// <summary>
        /// Returns the edge's curve with its parameter bounds ordered so that min &lt;= max,
        /// whatever the edge's orientation.
        /// </summary>
        private static OCGeom_Curve GetCurve(OCTopoDS_Edge edge, out double min, out double max)
        {
            double first;
            double last;
            var c = edge.Curve(out first, out last);
            min = Math.Min(first, last);
            max = Math.Max(first, last);
            return c;
        }

        private static bool ContainsSameEndPoints(OCTopoDS_Edge edge, IEnumerable<OCTopoDS_Edge> edges)
        {
            foreach (var edgeToTest in edges)
            {
                if (SameEndPointComparer.SameEndPoints(edge, edgeToTest))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects every edge lying on the same straight line as edge; non-line edges never match.
        /// </summary>
        private static List<OCTopoDS_Edge> GetColinearEdges(OCTopoDS_Edge edge, IEnumerable<OCTopoDS_Edge> edges)
        {
            var coLinearEdges = new List<OCTopoDS_Edge>();
            foreach (var edgeToTest in edges)
            {
                if (EdgeColinearComparer.IsColinear(edge, edgeToTest))
                    coLinearEdges.Add(edgeToTest);
            }
            return coLinearEdges;
        }

        /// <summary>
        /// Trims the range [start,end] by each given edge: a projected lower end strictly inside
        /// pulls end down to it, then a projected upper end strictly inside pushes start up to it.
        /// Example: on [0,10], an edge over [7,12] sets end to 7, and an edge over [-3,2] then sets
        /// start to 2, giving [2,7]. An edge lying fully inside, such as [3,6] on [0,10], sets end
        /// to 3; 6 is then outside, so the result is [0,3].
        /// </summary>
        private static OCTopoDS_Edge SubtractEdges(OCTopoDS_Edge edge, IEnumerable<OCTopoDS_Edge> edges)
        {
            double start;
            double end;
            var curve = GetCurve(edge, out start, out end);
            foreach (var edgeToTest in edges)
            {
                var pf = GetParamOnCurve(edgeToTest.FirstVertex().ToPoint(), curve);
                var pl = GetParamOnCurve(edgeToTest.LastVertex().ToPoint(), curve);
                var min = Math.Min(pf, pl);
                var max = Math.Max(pf, pl);
                if (min > start && min < end)
                    end = min;
                if (max > start && max < end)
                    start = max;
            }
            return new OCBRepBuilderAPI_MakeEdge(curve, start, end).Edge();
        }

        /// <summary>
        /// Widens the first edge's range to cover the projected ends of all other edges, all
        /// measured on the first edge's curve. Example: first [0,5] with others over [5,9] and
        /// [-2,1] gives [-2,9]. An empty sequence makes First throw.
        /// </summary>
        private static OCTopoDS_Edge FuseEdgesToOneEdge(IEnumerable<OCTopoDS_Edge> edges)
        {
            double start;
            double end;
            var curve = GetCurve(edges.First(), out start, out end);
            foreach (var edgeToTest in edges.Skip(1))
            {
                var pf = GetParamOnCurve(edgeToTest.FirstVertex().ToPoint(), curve);
                var pl = GetParamOnCurve(edgeToTest.LastVertex().ToPoint(), curve);
                var min = Math.Min(pf, pl);
                var max = Math.Max(pf, pl);
                if (max > end)
                    end = max;
                if (min < start)
                    start = min;
            }
            return new OCBRepBuilderAPI_MakeEdge(curve, start, end).Edge();
        }

        /// <summary>
        /// The curve is the edge's underlying geometry, so the parameter of the nearest point can
        /// fall outside the edge's own bounds.
        /// </summary>
        private static double GetParamOnCurve(OCgp_Pnt p, OCGeom_Curve curve)
        {
            return new OCGeomAPI_ProjectPointOnCurve(p, curve).LowerDistanceParameter();
        }

        #region helper

        /// <summary>
        /// Groups edges by matching end points; each key is the first edge of its group, and its
        /// list holds every edge added under it, including the key itself.
        /// </summary>
        private class SameEndPointDictionary : Dictionary<OCTopoDS_Edge, List<OCTopoDS_Edge>>
        {
            public SameEndPointDictionary() : base(new SameEndPointComparer()) { }
            public void Add(OCTopoDS_Edge e)
            {
                if (!this.ContainsKey(e))
                    this.Add(e, new List<OCTopoDS_Edge>());
                this[e].Add(e);
            }
            public void AddRange(IEnumerable<OCTopoDS_Edge> edges)
            {
                foreach (var e in edges)
                    Add(e);
            }
        }

        /// <summary>
        /// Groups edges lying on one straight line; an edge joins the first existing key it is
        /// colinear with.
        /// </summary>
        private class ColinearDictionary : Dictionary<OCTopoDS_Edge, List<OCTopoDS_Edge>>
        {
            public ColinearDictionary() : base(new EdgeColinearComparer()) { }
            public void Add(OCTopoDS_Edge e)
            {
                if (!this.ContainsKey(e))
                    this.Add(e, new List<OCTopoDS_Edge>());
                this[e].Add(e);
            }
        }

        private class SameEndPointComparer : IEqualityComparer<OCTopoDS_Edge>
        {
            public bool Equals(OCTopoDS_Edge a, OCTopoDS_Edge b)
            {
                return SameEndPoints(a, b);
            }

            public static bool SameEndPoints(OCTopoDS_Edge a, OCTopoDS_Edge b)
            {
                var p1 = a.FirstVertex().ToPoint();
                var p2 = a.LastVertex().ToPoint();
                var p3 = b.FirstVertex().ToPoint();
                var p4 = b.LastVertex().ToPoint();
                if (p1.IsEqual(p3, 0.001) && p2.IsEqual(p4, 0.001))
                    return true;
                if (p1.IsEqual(p4, 0.001) && p2.IsEqual(p3, 0.001))
                    return true;
                return false;
            }

            /// <summary>
            /// A constant hash puts every key in one bucket, so the tolerance-based Equals alone
            /// decides, and lookups scan all keys.
            /// </summary>
            public int GetHashCode(OCTopoDS_Edge obj)
            {
                return 0;
            }
        }

        private class EdgeColinearComparer : IEqualityComparer<OCTopoDS_Edge>
        {
            public bool Equals(OCTopoDS_Edge x, OCTopoDS_Edge y)
            {
                return IsColinear(x, y);
            }

            public int GetHashCode(OCTopoDS_Edge obj)
            {
                return 0;
            }

            /// <summary>
            /// Directions count as parallel within an angular tolerance of 0.01, opposite
            /// directions included.
            /// </summary>
            public static bool IsParalell(OCGeom_Line l1, OCGeom_Line l2)
            {
                return l1.Lin().Direction().IsParallel(l2.Lin().Direction(), 0.01);
            }

            public static bool IsColinear(OCTopoDS_Edge e1, OCTopoDS_Edge e2)
            {
                var line1 = e1.Curve() as OCGeom_Line;
                if (line1 == null)
                    return false;

                var line2 = e2.Curve() as OCGeom_Line;
                if (line2 == null)
                    return false;

                if (IsParalell(line1, line2) == false)
                    return false;

                // Parallel lines count as colinear when the location of the first, projected onto
                // the second, stays within 0.001 of itself, i.e. lies on the second line.
                return OCUtils.EqualPoint(OCUtils.ProjectPointOnLine(line1.Lin().Location(), line2), line1.Lin().Location(), 0.001);
            }
        }
        #endregion
    }
}
