/*
 * Holds the holes of a part and answers lookups over them: the hole that owns a given edge or
 * wire, the hole that matches a hash or another hole, and the closed hole with the largest
 * bounding box. Edge lookups come in two strengths. One is a topological IsPartner test; the other
 * is a geometric test that compares curve type and end points within 0.001. Holes are split by two
 * flags read from each item: IsOpen, and IsBlindHole, where blind means one of the two wires is
 * missing. The blind-hole methods set the cutting attribute of every such hole in one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.Utils;

namespace GALRERIO.Cad.CoreLib
{
    public class HolesCollection<T> : TypedModelItemCollection<T> where T : ItemHole
    {
        /// <summary>
        /// Searches holes in collection order and returns the first whose inner wire, then outer
        /// wire, has an edge geometrically equal to the given edge; null when nothing matches or
        /// the collection is empty.
        /// </summary>
        public T LookupHoleByEdge(OCTopoDS_Edge edge)
        {
            foreach (var hole in this) {
                if (hole.InnerWire != null && ContainsSomeEqualEdges(edge, hole.InnerWire.Edges())) {
                    return hole;
                }
                if (hole.OuterWire != null && ContainsSomeEqualEdges(edge, hole.OuterWire.Edges())) {
                    return hole;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as LookupHoleByEdge but with the IsPartner test, so matching end points
        /// alone are not enough; an edge of the wire must pass IsPartner against an edge of the
        /// hole.
        /// </summary>
        public T LookupHoleByWire(OCTopoDS_Wire w)
        {
            foreach (var hole in this) {
                if (hole.InnerWire != null && ContainsSomePartnerEdges(w, hole.InnerWire.Edges())) {
                    return hole;
                }
                if (hole.OuterWire != null && ContainsSomePartnerEdges(w, hole.OuterWire.Edges())) {
                    return hole;
                }
            }
            return null;
        }



        /// <summary>
        /// Returns true on the first pair in which an edge of the shape and a listed edge pass
        /// IsPartner; false when either side has no edges.
        /// </summary>
        public static bool ContainsSomePartnerEdges(OCTopoDS_Shape shape, IEnumerable<OCTopoDS_Edge> edges)
        {
            foreach (var e1 in shape.Edges()) {
                foreach (var e2 in edges) {
                    if (e2.IsPartner(e1)) {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Counts blind holes that keep only their inner wire. A hole with neither wire is blind,
        /// yet neither this method nor GetBlindHolesOnOuter counts it.
        /// </summary>
        public int GetBlindHolesOnInner()
        {
            var count = 0;
            foreach (var item in this) {
                if (item.IsBlindHole && item.InnerWire != null) {
                    count++;
                }
            }
            return count;
        }

        public int GetBlindHolesOnOuter()
        {
            var count = 0;
            foreach (var item in this) {
                if (item.IsBlindHole && item.OuterWire != null) {
                    count++;
                }
            }
            return count;
        }

        public T FindOuterContour()
        {
            // Starting below any real extent lets the first closed hole win at once. Later holes
            // replace it only when strictly larger, so ties keep the earlier hole.
            double maxsq = double.MinValue;
            T hole = null;
            foreach (var it in ClosedHoles()) {
                OCBnd_Box bnd = new OCBnd_Box();
                // The inner wire is measured when present, otherwise the outer one.
                if (it.InnerWire != null) {
                    OCBRepBndLib.Add(it.InnerWire, bnd);
                } else {
                    OCBRepBndLib.Add(it.OuterWire, bnd);
                }
                // SquareExtent is the squared diagonal of the box, so a 30 by 40 box gives 2500
                // and beats a 20 by 20 box at 800.
                double sq = bnd.SquareExtent();
                if (sq > maxsq) {
                    maxsq = sq;
                    hole = it;
                }
            }
            // Null when there are no closed holes.
            return hole;
        }

        /// <summary>
        /// Lazy filter: IsOpen is read while the sequence is enumerated, not when the method is
        /// called.
        /// </summary>
        public IEnumerable<T> OpenHoles()
        {
            foreach (var hole in this) {
                if (hole.IsOpen) {
                    yield return hole;
                }
            }
        }

        public IEnumerable<T> ClosedHoles()
        {
            foreach (var hole in this) {
                if (!hole.IsOpen) {
                    yield return hole;
                }
            }
        }

        public int GetNrOfEngravings()
        {
            return this.Count<T>(h => h.IsEngraved);
        }

        public bool HasEngravings()
        {
            return this.Any<T>(h => h.IsEngraved);
        }

        /// <summary>
        /// Hash is built from the first vertex rounded to whole units. Two holes that start at the
        /// same rounded point therefore collide, and the first in collection order is returned.
        /// </summary>
        public T LookupByHash(string hash)
        {
            foreach (var hole in this) {
                if (hole.Hash == hash) {
                    return hole;
                }
            }
            return null;
        }

        /// <summary>
        /// EqualHole is true as soon as the two holes share one vertex point, so this returns the
        /// first hole that touches other at any vertex.
        /// </summary>
        public T LookupByEqual(T other)
        {
            foreach (var hole in this) {
                if (hole.EqualHole(other)) {
                    return hole;
                }
            }
            return null;
        }

        public static bool ContainsSomeEqualEdges(OCTopoDS_Shape shape, IEnumerable<OCTopoDS_Edge> edges)
        {
            foreach (var e1 in shape.Edges()) {
                foreach (var e2 in edges) {
                    if (IsEqualEdge(e2, e1)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only curve type and end points count. A line from (0,0,0) to (10,0,0) equals one from
        /// (10,0,0) to (0,0,0.0005) through the reversed check, and two arcs of different radius
        /// with the same ends also compare equal.
        /// </summary>
        private static bool IsEqualEdge(OCTopoDS_Edge a, OCTopoDS_Edge b)
        {
            var ca = a.Curve();
            var cb = b.Curve();
            // Edges without a curve never match.
            if (ca == null || cb == null) {
                return false;
            }
            if (ca.GetType() != cb.GetType()) {
                return false;
            }

            var a1 = a.FirstVertex(false).ToPoint();
            var a2 = a.LastVertex(false).ToPoint();
            var b1 = b.FirstVertex(false).ToPoint();
            var b2 = b.LastVertex(false).ToPoint();
            double tol = 0.001;
            if (a1.IsEqual(b1, tol) && a2.IsEqual(b2, tol)) {
                return true;
            }
            if (a1.IsEqual(b2, tol) && a2.IsEqual(b1, tol)) {
                return true;
            }
            return false;
        }

        #region Blind hole cutting

        private IEnumerable<T> BlindHoles()
        {
            foreach (var hole in this) {
                if (hole.IsBlindHole) {
                    yield return hole;
                }
            }
        }

        /// <summary>
        /// ToList takes a full snapshot of the blind holes before any attribute changes. The
        /// attribute is assigned directly, so overrides of ItemHole.ChangeAttribute are not called;
        /// the three methods below work the same way.
        /// </summary>
        public virtual void MarkBlindHolesAsOuter()
        {
            this.BlindHoles().ToList().ForEach(h => h.CuttingAttribute = HoleCuttingAttribute.Outer);
        }

        public virtual void MarkBlindHolesAsIgnored()
        {
            this.BlindHoles().ToList().ForEach(h => h.CuttingAttribute = HoleCuttingAttribute.Ignore);
        }

        public virtual void MarkBlindHolesAsEngraved()
        {
            this.BlindHoles().ToList().ForEach(h => h.CuttingAttribute = HoleCuttingAttribute.Engraved);
        }

        public virtual void MarkBlindHolesAsCuttings()
        {
            this.BlindHoles().ToList().ForEach(h => h.CuttingAttribute = HoleCuttingAttribute.Combined);
        }

        public bool HasBlindHoles()
        {
            return this.Any<T>(h => h.IsBlindHole);
        }

        #endregion
    }
}
