/*
 * Describes one hole by up to two wires, an outer and an inner, plus a cutting attribute that
 * drives the Is... flags and the display colour. A hole with a missing wire counts as blind.
 * Vertex points and a text hash are computed lazily from the wires on first read and then kept, so
 * they reflect the wires as they were at that moment. Static helpers compare holes and wires by
 * vertex position using EqualPoint, and one shared point is enough for a match.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace GALRERIO.Cad.CoreLib
{
    public class ItemHole : ModelItem
    {
        public OCTopoDS_Wire OuterWire { get; set; }
        public OCTopoDS_Wire InnerWire { get; set; }
        /// <summary>
        /// Plain field that stays false unless a caller sets it; HolesCollection splits holes into
        /// open and closed by it.
        /// </summary>
        public bool IsOpen = false;

        private string _hash;
        private HoleCuttingAttribute _cuttingAttribute;

        /// <summary>
        /// Cache filled by AllVertices on first access and never cleared.
        /// </summary>
        private List<OCgp_Pnt> _allVertices;

        public HoleCuttingAttribute CuttingAttribute
        {
            get { return _cuttingAttribute; }
            set { _cuttingAttribute = value; }
        }

        public bool IsEngraved
        {
            get
            {
                return this.CuttingAttribute == HoleCuttingAttribute.Engraved;
            }
        }

        public bool IsPierced
        {
            get
            {
                return this.CuttingAttribute == HoleCuttingAttribute.Pierced;
            }
        }

        public bool IsIgnored
        {
            get
            {
                return this.CuttingAttribute == HoleCuttingAttribute.Ignore;
            }
        }

        /// <summary>
        /// Prefers the outer wire; returns null only when both wires are null.
        /// </summary>
        public OCTopoDS_Wire GetOuterOrInnerWire()
        {
            if (OuterWire != null) {
                return OuterWire;
            } else {
                return InnerWire;
            }
        }

        /// <summary>
        /// One common vertex position makes the holes equal, e.g. two squares touching at a single
        /// corner. The tolerance is whatever EqualPoint applies.
        /// </summary>
        public bool EqualHole(ItemHole other)
        {
            var myV = this.AllVertices;
            var otherV = other.AllVertices;
            foreach (var item in myV) {
                if (ContainsPoint(otherV, item)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Side 0 selects the outer wire; every other value, not only 1, selects the inner wire.
        /// </summary>
        public OCTopoDS_Wire GetWire(int side)
        {
            return side == 0 ? this.OuterWire : this.InnerWire;
        }

        public static bool ContainsPoint(IEnumerable<OCgp_Pnt> points, OCgp_Pnt p)
        {
            foreach (var item in points) {
                if (item.EqualPoint(p)) {
                    return true;
                }
            }
            return false;
        }

        public List<OCgp_Pnt> AllVertices
        {
            get
            {
                if (_allVertices == null) {
                    // An indexed shape map keeps each vertex once, so a vertex reached through
                    // both wires is listed once.
                    OCTopTools_IndexedMapOfShape map = new OCTopTools_IndexedMapOfShape();
                    if (InnerWire != null) {
                        OCTopExp.MapShapes(InnerWire, OCTopAbs_ShapeEnum.TopAbs_VERTEX, map);
                    }
                    if (OuterWire != null) {
                        OCTopExp.MapShapes(OuterWire, OCTopAbs_ShapeEnum.TopAbs_VERTEX, map);
                    }
                    var hash = (map.ToDictionary<OCTopoDS_Vertex>().Keys).ToPoints();
                    _allVertices = new List<OCgp_Pnt>(hash);
                }
                return _allVertices;
            }
        }

        /// <summary>
        /// Wires with different vertex counts never share, even with common points: a square and a
        /// triangle meeting at a corner give false. When the counts agree, one matching position is
        /// enough.
        /// </summary>
        public static bool ShareVertex(OCTopoDS_Wire w1, OCTopoDS_Wire w2)
        {
            if (w1 == null || w2 == null) {
                return false;
            }
            var v1a = w1.MapVertex().ToDictionary<OCTopoDS_Vertex>();
            var v2a = w2.MapVertex().ToDictionary<OCTopoDS_Vertex>();
            if (v1a.Count != v2a.Count) {
                return false;
            }
            foreach (var item in v1a.Keys) {
                if (ContainsPoint(v2a.Keys, item.ToPoint())) {
                    return true;
                }
            }
            return false;
        }

        public static bool ContainsPoint(IEnumerable<OCTopoDS_Vertex> vertices, OCgp_Pnt p)
        {
            foreach (var item in vertices) {
                if (item.ToPoint().EqualPoint(p)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True on the first point of points1 found in points2; false when either sequence is
        /// empty.
        /// </summary>
        public static bool ShareSamePoints(IEnumerable<OCgp_Pnt> points1, IEnumerable<OCgp_Pnt> points2)
        {
            foreach (var item in points1) {
                if (ContainsPoint(points2, item)) {
                    return true;
                }
            }
            return false;
        }

        public bool IsBlindHole
        {
            get
            {
                // Also true when both wires are null.
                return this.OuterWire == null || this.InnerWire == null;
            }
        }

        public string Hash
        {
            get
            {
                if (_hash == null) {
                    _hash = MakeHash();
                }
                return _hash;
            }
        }

        private string MakeHash()
        {
            // Without any wire the hash is a fresh GUID, unique to this hole.
            var hash = Guid.NewGuid().ToString();
            var wire = GetOuterOrInnerWire();
            if (wire != null) {
                var p = wire.Vertices().First().ToPoint();
                // Math.Round rounds halves to even, so a first vertex at (12.4, -3.6, 2.5) yields
                // "12_-4_2". Holes that start at the same rounded point share a hash.
                hash = string.Format("{0}_{1}_{2}", Math.Round(p.X(), 0), Math.Round(p.Y(), 0), Math.Round(p.Z(), 0));
            }
            return hash;
        }

        public double CutLength
        {
            get { return _cutLength; }
            set { _cutLength = value; }
        }



        /// <summary>
        /// NaN until CutLength is assigned, marking the length as not yet known.
        /// </summary>
        protected double _cutLength = double.NaN;

        public ItemHole()
        {

        }

        /// <summary>
        /// Virtual hook for changing the attribute; the blind-hole methods of HolesCollection set
        /// CuttingAttribute directly instead.
        /// </summary>
        public virtual void ChangeAttribute(HoleCuttingAttribute attribute)
        {
            this.CuttingAttribute = attribute;
        }

        /// <summary>
        /// Pierced, Engraved and Ignore have their own colours; every other attribute falls back to
        /// black.
        /// </summary>
        public Color GetHoleCuttingAttributeColor()
        {
            switch (this.CuttingAttribute) {
            case HoleCuttingAttribute.Pierced:
                return Color.DarkOrange;
            case HoleCuttingAttribute.Engraved:
                return Color.Yellow;
            case HoleCuttingAttribute.Ignore:
                return Color.LightGray;
            default:
                return Color.Black;
            }
        }

        public static class EventType
        {
            public const string HoleCuttingAttributeChanged = "HoleCuttingAttributeChanged";
        }
    }
}
