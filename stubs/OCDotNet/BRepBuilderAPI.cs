// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: building shapes (BRepBuilderAPI_*,
// BRepPrimAPI_MakeBox). Vertices, edges, wires, planar faces, solids, boxes, copies and transforms
// are really built from their input; cylinders and cones give an empty solid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    /// <summary>The common part of the builders: the result and whether it was made.</summary>
    public partial class OCBRepBuilderAPI_MakeShape
    {
        internal OCTopoDS_Shape result = new OCTopoDS_Shape();
        internal bool done = true;
        public virtual void Build() { }
        public bool IsDone() => done;
        public OCTopoDS_Shape Shape() => result;
        public void Dispose() { }

        internal static OCTopoDS_Vertex NewVertex(OCgp_Pnt p)
        {
            var v = new OCTopoDS_Vertex { TS = new TShape(OCTopAbs_ShapeEnum.TopAbs_VERTEX) { Point = new OCgp_Pnt(p) } };
            return v;
        }

        /// <summary>
        /// An edge on the curve between the parameters; missing end vertices are made at the curve
        /// ends (one shared vertex when the curve closes on itself, none at an infinite end).
        /// </summary>
        internal static OCTopoDS_Edge NewEdge(OCGeom_Curve c, double f, double l, OCTopoDS_Vertex v1 = null, OCTopoDS_Vertex v2 = null)
        {
            var e = new OCTopoDS_Edge { TS = new TShape(OCTopAbs_ShapeEnum.TopAbs_EDGE) { Curve = c, First = f, Last = l } };
            if (v1 == null && !double.IsInfinity(f)) v1 = NewVertex(c.Value(f));
            if (v2 == null && !double.IsInfinity(l))
                v2 = v1 != null && c.IsPeriodic() && Math.Abs(Math.Abs(l - f) - c.Period()) < 1e-12 ? v1 : NewVertex(c.Value(l));
            if (v1 != null) e.TS.Children.Add(v1.Oriented(OCTopAbs_Orientation.TopAbs_FORWARD));
            if (v2 != null) e.TS.Children.Add(v2.Oriented(OCTopAbs_Orientation.TopAbs_REVERSED));
            return e;
        }
    }

    public partial class OCBRepBuilderAPI_MakeVertex : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepBuilderAPI_MakeVertex(OCgp_Pnt p) { result = NewVertex(p); }
        public OCTopoDS_Vertex Vertex() => OCTopoDS.Vertex(result);
    }

    /// <summary>Two coincident ends (a line through identic points) give a not done, null edge.</summary>
    public partial class OCBRepBuilderAPI_MakeEdge : OCBRepBuilderAPI_MakeShape
    {
        private const double Confusion = 1e-7;

        public OCBRepBuilderAPI_MakeEdge(OCgp_Pnt p1, OCgp_Pnt p2) : this(NewVertex(p1), NewVertex(p2)) { }

        public OCBRepBuilderAPI_MakeEdge(OCTopoDS_Vertex v1, OCTopoDS_Vertex v2)
        {
            OCgp_Pnt p1 = OCBRep_Tool.Pnt(v1), p2 = OCBRep_Tool.Pnt(v2);
            var d = p1.Distance(p2);
            if (d <= Confusion) { done = false; result = new OCTopoDS_Edge(); return; }
            result = NewEdge(new OCGeom_Line(p1, new OCgp_Dir(new OCgp_Vec(p1, p2))), 0, d, v1, v2);
        }

        public OCBRepBuilderAPI_MakeEdge(OCGeom_Curve c) : this(c, c.FirstParameter(), c.LastParameter()) { }

        public OCBRepBuilderAPI_MakeEdge(OCGeom_Curve c, double u1, double u2)
        {
            if (Math.Abs(u2 - u1) <= 1e-12) { done = false; result = new OCTopoDS_Edge(); return; }
            result = NewEdge(c, u1, u2);
        }

        /// <summary>The range runs between the curve parameters of the two points.</summary>
        public OCBRepBuilderAPI_MakeEdge(OCGeom_Curve c, OCgp_Pnt p1, OCgp_Pnt p2)
        {
            double u1 = c.ParameterOf(p1), u2 = c.ParameterOf(p2);
            bool same = p1.Distance(p2) <= Confusion;
            if (c.IsPeriodic() && (u2 <= u1 || same)) u2 = same ? u1 + c.Period() : u2 + c.Period();
            var v1 = NewVertex(p1);
            result = NewEdge(c, u1, u2, v1, same ? v1 : NewVertex(p2));
        }

        public OCBRepBuilderAPI_MakeEdge(OCgp_Circ c) : this(new OCGeom_Circle(c)) { }

        public OCTopoDS_Edge Edge() => OCTopoDS.Edge(result);
    }

    /// <summary>
    /// Adds edges that touch the wire built so far (coincident vertices are shared); a
    /// disconnected edge is left out and makes the builder not done.
    /// </summary>
    public partial class OCBRepBuilderAPI_MakeWire : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepBuilderAPI_MakeWire() { done = false; }
        public OCBRepBuilderAPI_MakeWire(OCTopoDS_Edge e) : this() { Add(e); }

        public void Add(OCTopoDS_Wire w)
        {
            foreach (var e in new OCTopExp_Explorer(w, OCTopAbs_ShapeEnum.TopAbs_EDGE).All()) Add(OCTopoDS.Edge(e));
        }

        public void Add(OCTopoDS_Edge e)
        {
            if (e == null || e.IsNull()) return;
            if (result.IsNull())
            {
                result = new OCTopoDS_Wire();
                new OCBRep_Builder().MakeWire((OCTopoDS_Wire)result);
                new OCBRep_Builder().Add(result, e);
                done = true;
                return;
            }
            var wireVertices = new OCTopExp_Explorer(result, OCTopAbs_ShapeEnum.TopAbs_VERTEX).All().Select(OCTopoDS.Vertex).ToList();
            bool connected = false, replaced = false;
            var children = new List<OCTopoDS_Shape>();
            foreach (var v in e.SubShapes())
            {
                var p = OCBRep_Tool.Pnt(OCTopoDS.Vertex(v));
                var match = wireVertices.FirstOrDefault(w => w.IsSame(v)) ??
                            wireVertices.FirstOrDefault(w => OCBRep_Tool.Pnt(w).Distance(p) <= w.TS.Tolerance + v.TS.Tolerance);
                if (match != null)
                {
                    connected = true;
                    replaced |= !match.IsSame(v);
                    // Stored relative to the edge, with the edge's own vertex orientation.
                    children.Add(match.With(e.Loc.Inverted().Multiplied(match.Loc), e.TS.Children[children.Count].Ori));
                }
                else children.Add(e.TS.Children[children.Count]);
            }
            if (!connected) { done = false; return; }
            var edge = e.With(e.Loc, e.Ori);
            if (replaced) edge.TS = new TShape(OCTopAbs_ShapeEnum.TopAbs_EDGE) { Curve = e.TS.Curve, First = e.TS.First, Last = e.TS.Last, Tolerance = e.TS.Tolerance };
            if (replaced) edge.TS.Children.AddRange(children);
            new OCBRep_Builder().Add(result, edge);
        }

        public OCTopoDS_Wire Wire() => OCTopoDS.Wire(result);
    }

    /// <summary>
    /// Faces on planes: from a planar wire (the plane normal is chosen so the wire runs
    /// counter-clockwise around it), or a plane with parameter bounds; more wires go in as holes.
    /// </summary>
    public partial class OCBRepBuilderAPI_MakeFace : OCBRepBuilderAPI_MakeShape
    {
        private static OCTopoDS_Face NewFace(OCGeom_Surface s) =>
            new OCTopoDS_Face { TS = new TShape(OCTopAbs_ShapeEnum.TopAbs_FACE) { Surface = s } };

        public OCBRepBuilderAPI_MakeFace(OCTopoDS_Wire w, bool onlyPlane = false)
        {
            var pts = OCBRepTools.Samples(w, 8).ToList();
            var edgePts = new List<OCgp_Pnt>();
            foreach (var e in new OCBRepTools_WireExplorer(w).All())
            {
                double f = 0, l = 0;
                var c = OCBRep_Tool.Curve(e, ref f, ref l);
                if (c == null) continue;
                bool rev = e.Ori == OCTopAbs_Orientation.TopAbs_REVERSED;
                for (int i = 0; i < 8; i++) edgePts.Add(c.Value(rev ? l - (l - f) * i / 8 : f + (l - f) * i / 8));
            }
            // Newell's normal of the boundary polygon.
            var n = new OCgp_XYZ();
            for (int i = 0; i < edgePts.Count; i++)
            {
                var a = edgePts[i].c; var b = edgePts[(i + 1) % edgePts.Count].c;
                n = n.Added(new OCgp_XYZ((a.y - b.y) * (a.z + b.z), (a.z - b.z) * (a.x + b.x), (a.x - b.x) * (a.y + b.y)));
            }
            if (pts.Count == 0 || n.Modulus() < 1e-12) { done = false; result = new OCTopoDS_Face(); return; }
            var plane = new OCgp_Pln(pts[0], new OCgp_Dir(n));
            if (pts.Any(p => plane.Distance(p) > 1e-4)) { done = false; result = new OCTopoDS_Face(); return; }
            result = NewFace(new OCGeom_Plane(plane));
            new OCBRep_Builder().Add(result, w);
        }

        public OCBRepBuilderAPI_MakeFace(OCgp_Pln p, double umin, double umax, double vmin, double vmax)
        {
            var s = new OCGeom_Plane(p);
            var c = new[] { s.Value(umin, vmin), s.Value(umax, vmin), s.Value(umax, vmax), s.Value(umin, vmax) };
            var mw = new OCBRepBuilderAPI_MakeWire();
            for (int i = 0; i < 4; i++) mw.Add(new OCBRepBuilderAPI_MakeEdge(c[i], c[(i + 1) % 4]).Edge());
            result = NewFace(s);
            new OCBRep_Builder().Add(result, mw.Wire());
        }

        public OCBRepBuilderAPI_MakeFace(OCgp_Sphere s) { result = NewFace(new OCGeom_SphericalSurface(s)); }

        public void Add(OCTopoDS_Wire w) => new OCBRep_Builder().Add(result, w);

        public OCTopoDS_Face Face() => OCTopoDS.Face(result);
    }

    public partial class OCBRepBuilderAPI_MakeSolid : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepBuilderAPI_MakeSolid(OCTopoDS_Shell shell)
        {
            var s = new OCTopoDS_Solid();
            new OCBRep_Builder().MakeSolid(s);
            new OCBRep_Builder().Add(s, shell);
            result = s;
        }
        public OCTopoDS_Solid Solid() => OCTopoDS.Solid(result);
    }

    /// <summary>
    /// Without copy a rigid transform only moves the shape (a partner of the input); with copy,
    /// scaling or mirroring the geometry is copied and transformed.
    /// </summary>
    public partial class OCBRepBuilderAPI_Transform : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepBuilderAPI_Transform(OCTopoDS_Shape s, OCgp_Trsf t, bool copy = false)
        {
            if (s == null || s.IsNull()) return;
            result = !copy && Math.Abs(t.ScaleFactor() - 1) < 1e-12 ? s.Moved(new OCTopLoc_Location(t)) : OCBRepTools.Copy(s, t, true);
        }
    }

    /// <summary>A copy with new sub-shapes (and new geometry when copyGeom).</summary>
    public partial class OCBRepBuilderAPI_Copy : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepBuilderAPI_Copy(OCTopoDS_Shape s, bool copyGeom = true) { result = OCBRepTools.Copy(s, new OCgp_Trsf(), copyGeom); }
    }

    /// <summary>An axis-parallel box from the origin (or a corner) with its faces, edges and vertices shared as in a solid.</summary>
    public partial class OCBRepPrimAPI_MakeBox : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepPrimAPI_MakeBox(double dx, double dy, double dz) : this(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(dx, dy, dz)) { }

        public OCBRepPrimAPI_MakeBox(OCgp_Pnt pMin, OCgp_Pnt pMax)
        {
            double[] x = { Math.Min(pMin.X(), pMax.X()), Math.Max(pMin.X(), pMax.X()) };
            double[] y = { Math.Min(pMin.Y(), pMax.Y()), Math.Max(pMin.Y(), pMax.Y()) };
            double[] z = { Math.Min(pMin.Z(), pMax.Z()), Math.Max(pMin.Z(), pMax.Z()) };
            var v = new OCTopoDS_Vertex[8];
            for (int i = 0; i < 8; i++) v[i] = NewVertex(new OCgp_Pnt(x[i & 1], y[(i >> 1) & 1], z[i >> 2]));
            var edges = new Dictionary<int, OCTopoDS_Edge>();
            OCTopoDS_Edge Edge(int from, int to)
            {
                int lo = Math.Min(from, to), hi = Math.Max(from, to);
                if (!edges.TryGetValue(lo * 8 + hi, out var e)) edges[lo * 8 + hi] = e = new OCBRepBuilderAPI_MakeEdge(v[lo], v[hi]).Edge();
                return from < to ? e : OCTopoDS.Edge(e.Reversed());
            }
            // Corner loops counter-clockwise seen from outside.
            int[][] loops = { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } };
            var b = new OCBRep_Builder();
            var shell = new OCTopoDS_Shell();
            b.MakeShell(shell);
            foreach (var loop in loops)
            {
                var w = new OCTopoDS_Wire();
                b.MakeWire(w);
                for (int i = 0; i < 4; i++) b.Add(w, Edge(loop[i], loop[(i + 1) % 4]));
                var face = new OCBRepBuilderAPI_MakeFace(w, true).Face();
                b.Add(shell, face);
            }
            shell.Closed(true);
            var solid = new OCTopoDS_Solid();
            b.MakeSolid(solid);
            b.Add(solid, shell);
            result = solid;
        }
    }

    /// <summary>Needs the kernel: an empty solid.</summary>
    public partial class OCBRepPrimAPI_MakeCylinder : OCBRepBuilderAPI_MakeShape
    {
        /// <summary>
        /// A solid bounded by its bottom and top circle faces; the side face needs the kernel.
        /// </summary>
        public OCBRepPrimAPI_MakeCylinder(double r, double h)
        {
            var b = new OCBRep_Builder();
            var shell = new OCTopoDS_Shell();
            b.MakeShell(shell);
            foreach (var z in new[] { 0.0, h })
            {
                var circle = new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(0, 0, z), new OCgp_Dir(0, 0, 1)), r);
                var wire = new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(circle).Edge()).Wire();
                b.Add(shell, new OCBRepBuilderAPI_MakeFace(wire, true).Face());
            }
            var solid = new OCTopoDS_Solid();
            b.MakeSolid(solid);
            b.Add(solid, shell);
            result = solid;
        }
    }

    /// <summary>Needs the kernel: an empty solid.</summary>
    public partial class OCBRepPrimAPI_MakeCone : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepPrimAPI_MakeCone(double r1, double r2, double h) { result = EmptySolid(); }
    }

    public partial class OCBRepBuilderAPI_MakeShape
    {
        internal static OCTopoDS_Solid EmptySolid()
        {
            var s = new OCTopoDS_Solid();
            new OCBRep_Builder().MakeSolid(s);
            return s;
        }
    }

    public partial class OCTopExp_Explorer
    {
        internal List<OCTopoDS_Shape> All() => found.ToList();
    }

    public partial class OCBRepTools_WireExplorer
    {
        internal List<OCTopoDS_Edge> All() => edges.ToList();
    }
}
