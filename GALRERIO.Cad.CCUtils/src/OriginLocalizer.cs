/*
 * Builds a pure translation that moves the bounding-box center of a set of shapes to the origin,
 * together with its inverse. It applies either transform to shapes, edges, wires and points, and
 * the conversion methods return null for null input.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    /// <summary>
    /// Translates shapes to a workpiece-local frame whose origin is the
    /// bounding-box center of the supplied shapes.
    /// </summary>
    public class OriginLocalizer
    {
        public OCgp_Trsf ToLocal { get; }
        public OCgp_Trsf ToWorld { get; }
        public OCgp_Pnt Anchor { get; }
        private OriginLocalizer(OCgp_Pnt anchor)
        {
            Anchor = anchor;
            var trsf = new OCgp_Trsf();
            // ToLocal subtracts the anchor and ToWorld adds it back. With anchor (10, 20, 0), the
            // point (10, 20, 0) maps to the origin and back to itself.
            trsf.SetTranslation(new OCgp_Vec(-anchor.X(), -anchor.Y(), -anchor.Z()));
            ToLocal = trsf;
            ToWorld = trsf.Inverted();
        }

        public static OriginLocalizer From(params OCTopoDS_Shape[] shapes) => From((IEnumerable<OCTopoDS_Shape>)shapes);
        public static OriginLocalizer From(IEnumerable<OCTopoDS_Shape> shapes)
        {
            var list = new List<OCTopoDS_Shape>();
            // Null shapes are skipped; if none remain, the anchor is the origin and both
            // transforms leave geometry in place.
            foreach (var s in shapes) if ((object)s != null) list.Add(s);
            if (list.Count == 0) return new OriginLocalizer(new OCgp_Pnt(0, 0, 0));

            OCBnd_Box box = ((IEnumerable<OCTopoDS_Shape>)list).BoundingBox(true);
            OCgp_Pnt fromCorner = box.CornerMin();
            OCgp_Pnt toCorner = box.CornerMax();

            // The anchor is the midpoint of the box's min and max corners on each axis.
            var anchor = new OCgp_Pnt(
                0.5 * (fromCorner.X() + toCorner.X()),
                0.5 * (fromCorner.Y() + toCorner.Y()),
                0.5 * (fromCorner.Z() + toCorner.Z()));
            return new OriginLocalizer(anchor);
        }

        public OCTopoDS_Shape Local(OCTopoDS_Shape s) => (object)s == null ? null : s.Transformed(ToLocal);
        public OCTopoDS_Shape Global(OCTopoDS_Shape s) => (object)s == null ? null : s.Transformed(ToWorld);

        public OCTopoDS_Edge LocalEdge(OCTopoDS_Edge e) => (object)e == null ? null : e.Transformed(ToLocal).AsEdge();
        public OCTopoDS_Edge GlobalEdge(OCTopoDS_Edge e) => (object)e == null ? null : e.Transformed(ToWorld).AsEdge();
        public OCTopoDS_Wire GlobalWire(OCTopoDS_Wire w) => (object)w == null ? null : w.Transformed(ToWorld).AsWire();

        public OCgp_Pnt Global(OCgp_Pnt p) => (object)p == null ? null : p.Transformed(ToWorld);
    }
}
