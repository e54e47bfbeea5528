using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    /// <summary>
    /// Splitowanie krzywej przy punktach
    /// </summary>
    public class SplitWireWithPoints
    {
        #region fields

        private OCBRepAdaptor_CompCurve adWire;

        private ExtremeOnWire extreme;

        private OCTopoDS_Wire wire;

        #endregion fields

        #region methods

        /// <summary>
        /// Convenience overload that splits at a single point; same result rules as the list
        /// overload.
        /// </summary>
        public SplitWireResult SplitWire(OCTopoDS_Wire wire, OCgp_Pnt point,
            double gap = 0)
        {
            return SplitWire(wire, new[] { point }, gap);
        }

        public SplitWireResult SplitWire(OCTopoDS_Wire wire, IEnumerable<OCgp_Pnt> points,
            double gap = 0)
        {
            // A zero gap is replaced by 0.1, so the pieces are always separated by a gap of at
            // least that size.
            if (gap.IsZero())
                gap = 0.1;

            this.wire = wire;
            adWire = new OCBRepAdaptor_CompCurve(wire, true);
            extreme = new ExtremeOnWire(adWire);
            var pts = new List<PointOnWire>();
            foreach (var item in points)
            {
                var prData = ProjectPoint(item);
                if (prData != null)
                    pts.Add(prData);
            }

            // Returns null, not an empty result, when no point projects onto the wire.
            if (pts.Count == 0)
                return null;
            // Points are ordered by parameter along the whole wire so the edge walk below meets
            // them in order; points at equal parameters compare as equal.
            pts.Sort((a, b) =>
            {
                var valueResault = a.OnWire.Parameter() - b.OnWire.Parameter();
                if (valueResault.IsZero()) return 0;
                else if (valueResault > 0) return 1;
                else return -1;
            });

            var edges = OCIt.EdgesOfWire(wire).ToList();
            OCTopoDS_Edge firstEdge = null;
            OCTopoDS_Edge firstRest = null;
            // A closed wire has no natural start, so it is first cut at the lowest-parameter point
            // and the edge list is rotated to begin at the cut edge, whose walk below goes on from
            // the piece after that cut. Without this the first and last sections would stay joined.
            if (wire.Closed())
            {
                PointOnWire prj = pts.First();
                pts.Remove(prj);
                SplittedEdge r = Split(prj, prj.EdgeOnWire, gap);
                int index = prj.IndexOfEdgeOnWire;
                firstEdge = edges[index];
                firstRest = r.NewEdge2;

                // NewEdge1 goes before the cut edge, so it ends the last section.
                if (r.NewEdge1 != null)
                    edges.Insert(index, r.NewEdge1);
                // The rotation starts at the cut edge, which follows NewEdge1 only when that exists.
                SetStartIndex(edges, r.NewEdge1 != null ? index + 1 : index);
            }

            var wires = new List<OCTopoDS_Wire>();

            var section = new List<OCTopoDS_Edge>();
            foreach (var w in edges)
            {
                // Every point on this edge is cut in turn from the piece the previous cut left.
                var rest = w == firstEdge ? firstRest : w;
                var pr = pts.FirstOrDefault();
                while (pr != null && w.IsPartner(pr.EdgeOnWire))
                {
                    pts.Remove(pr);
                    // A point inside the gap that already ends this edge needs no cut of its own.
                    if (rest != null)
                    {
                        SplittedEdge r = Split(pr, rest, gap);
                        if (r.NewEdge1 != null)
                            section.Add(r.NewEdge1);
                        // A section can be empty here when the cut falls at the wire start or right
                        // after another cut, producing a wire from no edges.
                        wires.Add(MakeWire(section));
                        section = new List<OCTopoDS_Edge>();
                        rest = r.NewEdge2;
                    }
                    pr = pts.FirstOrDefault();
                }
                if (rest != null)
                    section.Add(rest);
            }

            if (section.Count > 0)
                wires.Add(MakeWire(section));

            return new SplitWireResult(wires);
        }

        /// <summary>
        /// Trims half the gap off each side of the projected parameter within the given piece of
        /// its edge. A piece shorter than zero, or equal to the piece end, is left null, so a cut
        /// near an end yields one piece or none.
        /// </summary>
        private SplittedEdge Split(PointOnWire prj, OCTopoDS_Edge piece, double gap)
        {
            var halfGap = gap * 0.5;
            double first;
            double last;
            OCGeom_Curve curve = piece.Curve(out first, out last);
            OCTopoDS_Edge e1 = null;
            OCTopoDS_Edge e2 = null;
            double t1 = prj.ParamOnEdge - halfGap;
            double t2 = prj.ParamOnEdge + halfGap;
            if (first < t1 && !first.EqualValue(t1))
                e1 = new OCBRepBuilderAPI_MakeEdge(curve, first, t1).Edge();

            if (last > t2 && !last.EqualValue(t2))
                e2 = new OCBRepBuilderAPI_MakeEdge(curve, t2, last).Edge();

            return new SplittedEdge { NewEdge1 = e1, NewEdge2 = e2 };
        }

        private OCTopoDS_Wire MakeWire(IEnumerable<OCTopoDS_Edge> edges)
        {
            OCBRepBuilderAPI_MakeWire wireBuilder = new OCBRepBuilderAPI_MakeWire();
            foreach (OCTopoDS_Edge item in edges)
            {
                wireBuilder.Add(item);
            }

            return wireBuilder.Wire();
        }

        public PointOnWire ProjectPoint(OCgp_Pnt point)
        {
            if (extreme == null)
                extreme = new ExtremeOnWire(adWire);
            return extreme.Perform(point);
        }

        #endregion methods

        #region auxiliary

        private class SplittedEdge
        {
            public OCTopoDS_Edge NewEdge1;
            public OCTopoDS_Edge NewEdge2;
        }

        /// <summary>
        /// Rotates the list in place so the element at index becomes first; index 0 leaves it
        /// unchanged.
        /// </summary>
        private static void SetStartIndex(List<OCTopoDS_Edge> list, int index)
        {
            if (index > 0)
            {
                var newList = new List<OCTopoDS_Edge>(list);
                list.Clear();
                list.AddRange(newList.Skip(index));
                list.AddRange(newList.Take(index));
            }
        }

        #endregion auxiliary
    }
}
