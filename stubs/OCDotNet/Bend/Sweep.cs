// Part of the BELTETRA.OCDotNet stand-in: prisms, revolutions and straight pipes
// (BRepPrimAPI_MakePrism, BRepPrimAPI_MakeRevol, BRepOffsetAPI_MakePipe) built from what is swept,
// as the kernel's BRepSweep does: a vertex gives an edge (a line, or a circular arc about the
// axis), an edge a face (plane, cylinder, torus where the curve allows, else a surface of
// extrusion or revolution), a wire a shell, a face a solid bounded by the face, its swept copy and
// the faces of its edges, a compound the compound of its swept children. The swept copy is the
// input moved by the sweep's end transform. Other shapes, and pipes along other than one straight
// edge, need the kernel and give an empty solid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    internal class Sweep
    {
        private readonly OCgp_Trsf end = new OCgp_Trsf();
        private readonly OCgp_Vec vec;          // prism
        private readonly OCgp_Ax1 axis;         // revolution
        private readonly double angle;
        private readonly Dictionary<OCTopoDS_Shape, OCTopoDS_Shape> made = new Dictionary<OCTopoDS_Shape, OCTopoDS_Shape>();

        private Sweep(OCgp_Vec v) { vec = v; end.SetTranslation(v); }
        private Sweep(OCgp_Ax1 a, double ang) { axis = a; angle = ang; end.SetRotation(a, ang); }

        internal static OCTopoDS_Shape Prism(OCTopoDS_Shape s, OCgp_Vec v) => new Sweep(v).Make(s);
        internal static OCTopoDS_Shape Revol(OCTopoDS_Shape s, OCgp_Ax1 a, double angle) => new Sweep(a, angle).Make(s);

        /// <summary>The profile swept along a spine of one straight edge; other spines give an empty solid.</summary>
        internal static OCTopoDS_Shape Pipe(OCTopoDS_Wire spine, OCTopoDS_Shape profile)
        {
            var edges = spine == null || spine.IsNull() ? new List<OCTopoDS_Shape>() : new OCTopExp_Explorer(spine, OCTopAbs_ShapeEnum.TopAbs_EDGE).All();
            double f = 0, l = 0;
            var line = edges.Count == 1 ? OCBRep_Tool.Curve(OCTopoDS.Edge(edges[0]), ref f, ref l) as OCGeom_Line : null;
            if (line == null) return OCBRepBuilderAPI_MakeShape.EmptySolid();
            return Prism(profile, new OCgp_Vec(line.Value(f), line.Value(l)));
        }

        private OCTopoDS_Shape Make(OCTopoDS_Shape s)
        {
            var r = s == null || s.IsNull() ? null : Swept(s);
            return r ?? OCBRepBuilderAPI_MakeShape.EmptySolid();
        }

        private OCTopoDS_Shape Top(OCTopoDS_Shape s) => s.Moved(new OCTopLoc_Location(end));

        /// <summary>The shape swept from s (null when it degenerates), made once per shape.</summary>
        private OCTopoDS_Shape Swept(OCTopoDS_Shape s)
        {
            var key = s.Oriented(OCTopAbs_Orientation.TopAbs_FORWARD);
            if (made.TryGetValue(key, out var known)) return known;
            OCTopoDS_Shape r = null;
            var b = new OCBRep_Builder();
            switch (s.ShapeType())
            {
                case OCTopAbs_ShapeEnum.TopAbs_VERTEX:
                    r = SweptVertex(OCTopoDS.Vertex(key));
                    break;
                case OCTopAbs_ShapeEnum.TopAbs_EDGE:
                    r = SweptEdge(OCTopoDS.Edge(key));
                    break;
                case OCTopAbs_ShapeEnum.TopAbs_WIRE:
                    var shell = new OCTopoDS_Shell();
                    b.MakeShell(shell);
                    AddSides(shell, key);
                    r = shell;
                    break;
                case OCTopAbs_ShapeEnum.TopAbs_FACE:
                    var fshell = new OCTopoDS_Shell();
                    b.MakeShell(fshell);
                    b.Add(fshell, key.Reversed());
                    b.Add(fshell, Top(key));
                    AddSides(fshell, key);
                    fshell.Closed(true);
                    var solid = new OCTopoDS_Solid();
                    b.MakeSolid(solid);
                    b.Add(solid, fshell);
                    r = solid;
                    break;
                case OCTopAbs_ShapeEnum.TopAbs_COMPOUND:
                    var c = new OCTopoDS_Compound();
                    b.MakeCompound(c);
                    foreach (var child in key.SubShapes())
                    {
                        var sc = Swept(child);
                        if (sc != null) b.Add(c, sc);
                    }
                    r = c;
                    break;
            }
            made[key] = r;
            return r;
        }

        /// <summary>Adds the faces swept from the edges of s.</summary>
        private void AddSides(OCTopoDS_Shape shell, OCTopoDS_Shape s)
        {
            for (var ex = new OCTopExp_Explorer(s, OCTopAbs_ShapeEnum.TopAbs_EDGE); ex.More(); ex.Next())
            {
                var f = Swept(ex.Current());
                if (f != null) new OCBRep_Builder().Add(shell, f);
            }
        }

        private OCTopoDS_Shape SweptVertex(OCTopoDS_Vertex v)
        {
            var p = OCBRep_Tool.Pnt(v);
            if (axis == null)
            {
                var len = vec.Magnitude();
                if (len <= 1e-7) return null;
                return OCBRepBuilderAPI_MakeShape.NewEdge(new OCGeom_Line(p, new OCgp_Dir(vec)), 0, len, v, OCTopoDS.Vertex(Top(v)));
            }
            // The arc about the axis; a negative angle runs about the reversed axis.
            var q = AxisPoint(p.c);
            var radial = p.c.Subtracted(q);
            var r = radial.Modulus();
            if (r <= 1e-7 || Math.Abs(angle) <= 1e-12) return null;
            var z = angle < 0 ? axis.dir.c.Multiplied(-1) : axis.dir.c;
            var circle = new OCGeom_Circle(new OCgp_Ax2(new OCgp_Pnt(q), new OCgp_Dir(z), new OCgp_Dir(radial)), r);
            return OCBRepBuilderAPI_MakeShape.NewEdge(circle, 0, Math.Abs(angle), v, OCTopoDS.Vertex(Top(v)));
        }

        /// <summary>The face bounded by the edge, the path of its last vertex, its swept copy and the path of its first vertex.</summary>
        private OCTopoDS_Shape SweptEdge(OCTopoDS_Edge e)
        {
            double f = 0, l = 0;
            var curve = OCBRep_Tool.Curve(e, ref f, ref l);
            var surface = curve == null ? null : Surface(curve);
            if (surface == null) return null;
            var b = new OCBRep_Builder();
            var w = new OCTopoDS_Wire();
            b.MakeWire(w);
            var v1 = OCTopExp.FirstVertex(e);
            var v2 = OCTopExp.LastVertex(e);
            b.Add(w, e);
            if (!v2.IsNull() && Swept(v2) != null) b.Add(w, Swept(v2));
            b.Add(w, Top(e).Reversed());
            if (!v1.IsNull() && Swept(v1) != null) b.Add(w, Swept(v1).Reversed());
            var face = new OCTopoDS_Face { TS = new TShape(OCTopAbs_ShapeEnum.TopAbs_FACE) { Surface = surface } };
            b.Add(face, w);
            return face;
        }

        private OCgp_XYZ AxisPoint(OCgp_XYZ p) => axis.loc.c.Added(axis.dir.c.Multiplied(p.Subtracted(axis.loc.c).Dot(axis.dir.c)));

        private static bool Zero(double d) => Math.Abs(d) <= 1e-9;

        private OCGeom_Surface Surface(OCGeom_Curve c)
        {
            var basis = c is OCGeom_TrimmedCurve t ? t.BasisCurve() : c;
            if (axis == null)
            {
                var d = new OCgp_Dir(vec);
                if (basis is OCGeom_Line line)
                {
                    var n = line.pos.dir.c.Crossed(d.c);
                    return n.Modulus() <= 1e-9 ? null : new OCGeom_Plane(new OCgp_Pnt(line.pos.loc), new OCgp_Dir(n));
                }
                if (basis is OCGeom_Circle circle && circle.pos.z.c.Crossed(d.c).Modulus() <= 1e-9)
                    return new OCGeom_CylindricalSurface(new OCgp_Ax3(circle.pos.loc, d, circle.pos.x), circle.radius);
                return new OCGeom_SurfaceOfLinearExtrusion(c, d);
            }
            var a = axis.dir.c;
            if (basis is OCGeom_Line l)
            {
                var p = l.pos.loc.c;
                var radial = p.Subtracted(AxisPoint(p));
                if (l.pos.dir.c.Crossed(a).Modulus() <= 1e-9 && radial.Modulus() > 1e-9)
                    return new OCGeom_CylindricalSurface(new OCgp_Ax3(new OCgp_Pnt(AxisPoint(p)), axis.dir, new OCgp_Dir(radial)), radial.Modulus());
                if (Zero(l.pos.dir.c.Dot(a)))
                    return new OCGeom_Plane(new OCgp_Pnt(p), axis.dir);
            }
            else if (basis is OCGeom_Circle circle)
            {
                var center = circle.pos.loc.c;
                var q = AxisPoint(center);
                var radial = center.Subtracted(q);
                var n = circle.pos.z.c;
                // The axis lies in the circle's plane: a torus.
                if (Zero(n.Dot(a)) && Zero(center.Subtracted(axis.loc.c).Dot(n)) && radial.Modulus() > 1e-9)
                    return new OCGeom_ToroidalSurface(new OCgp_Torus(new OCgp_Ax3(new OCgp_Pnt(q), axis.dir, new OCgp_Dir(radial)), radial.Modulus(), circle.radius));
                // The circle lies across the axis, centred on it: a plane.
                if (n.Crossed(a).Modulus() <= 1e-9 && radial.Modulus() <= 1e-9)
                    return new OCGeom_Plane(new OCgp_Pnt(center), axis.dir);
            }
            return new OCGeom_SurfaceOfRevolution(c, axis);
        }
    }

    /// <summary>P(u, v) = C(u) + v D: the basis curve swept along a direction.</summary>
    internal class OCGeom_SurfaceOfLinearExtrusion : OCGeom_Surface
    {
        internal OCGeom_Curve basis;
        internal OCgp_Dir dir;
        internal OCGeom_SurfaceOfLinearExtrusion() { }
        internal OCGeom_SurfaceOfLinearExtrusion(OCGeom_Curve c, OCgp_Dir d) { basis = c; dir = new OCgp_Dir(d.c); }
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            basis.Eval(u, out var c, out du, out _);
            dv = dir.XYZ();
            p = c.Added(dv.Multiplied(v));
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_SurfaceOfLinearExtrusion(basis.Moved(t), new OCgp_Dir(t.ApplyLinear(dir.c)));
        internal override OCgp_XY ParametersOf(OCgp_Pnt p)
        {
            var u = basis.ParameterOf(p);
            return new OCgp_XY(u, p.c.Subtracted(basis.Value(u).c).Dot(dir.c));
        }
        internal override void ParamBounds(out double u1, out double u2, out double v1, out double v2)
        {
            u1 = basis.FirstParameter(); u2 = basis.LastParameter();
            v1 = double.NegativeInfinity; v2 = double.PositiveInfinity;
        }
        internal override void Save(BinaryWriter w) { SaveObject(w, basis); SaveXYZ(w, dir.c); }
        internal override void Load(BinaryReader r) { basis = LoadObject<OCGeom_Curve>(r); dir = new OCgp_Dir(LoadXYZ(r)); }
    }
}
