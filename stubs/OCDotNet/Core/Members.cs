// Part of the BELTETRA.OCDotNet stand-in: members of the stand-in's classes that the CAD core
// (027 CoreLib) calls besides those the stand-in already has. gp math, surface parameters,
// bounding boxes, shape maps and linear properties are real; what needs the kernel answers
// plainly (unknown state, no projection, no triangulation).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    public partial class OCgp_XYZ
    {
        public void SetX(double X) => x = X;
        public void SetY(double Y) => y = Y;
        public void SetZ(double Z) => z = Z;
    }

    public partial class OCgp_Pnt
    {
        public void Rotate(OCgp_Ax1 axis, double angle) => c = Rotated(axis, angle).c;
        public OCgp_Pnt Mirrored(OCgp_Ax1 axis) { var t = new OCgp_Trsf(); t.SetMirror(axis); return Transformed(t); }
    }

    public partial class OCgp_Pnt2d
    {
        public OCgp_Pnt2d Transformed(OCgp_Trsf2d t) => new OCgp_Pnt2d(t.Apply(c));
        public void Translate(OCgp_Vec2d v) => c = c.Added(v.c);
    }

    public partial class OCgp_Vec
    {
        public bool IsParallel(OCgp_Vec o) => IsParallel(o, 1e-12);
    }

    public partial class OCgp_Dir
    {
        public OCgp_Dir(OCgp_Dir d) : this(d.c) { }
        /// <summary>This ^ (v1 ^ v2).</summary>
        public OCgp_Dir CrossCrossed(OCgp_Dir v1, OCgp_Dir v2) => new OCgp_Dir(c.Crossed(v1.c.Crossed(v2.c)));
    }

    public partial class OCgp_Ax1
    {
        public OCgp_Ax1(OCgp_Ax1 a) : this(a.loc, a.dir) { }
        public void Reverse() => dir = dir.Reversed();
        public bool IsParallel(OCgp_Ax1 o, double angularTolerance) => dir.IsParallel(o.dir, angularTolerance);
        public bool IsCoaxial(OCgp_Ax1 o, double angularTolerance, double linearTolerance) =>
            dir.IsParallel(o.dir, angularTolerance) &&
            new OCgp_Lin(this).Distance(o.loc) <= linearTolerance && new OCgp_Lin(o).Distance(loc) <= linearTolerance;
    }

    public partial class OCgp_Ax3
    {
        public OCgp_Ax3 Rotated(OCgp_Ax1 axis, double angle) { var t = new OCgp_Trsf(); t.SetRotation(axis, angle); return Transformed(t); }
        public OCgp_Ax3 Translated(OCgp_Vec v) { var t = new OCgp_Trsf(); t.SetTranslation(v); return Transformed(t); }
    }

    public partial class OCgp_Pln
    {
        public OCgp_Pln Translated(OCgp_Vec v) { var t = new OCgp_Trsf(); t.SetTranslation(v); return Transformed(t); }
    }

    public partial class OCgp_Lin
    {
        public double SquareDistance(OCgp_Pnt p) { var d = Distance(p); return d * d; }
        public void Transform(OCgp_Trsf t) => pos = pos.Transformed(t);
    }

    public partial class OCgp_Torus
    {
        public OCgp_Ax3 Position() => new OCgp_Ax3(pos);
        public OCgp_Ax1 Axis() => pos.Axis();
        public double MajorRadius() => major;
        public double MinorRadius() => minor;
    }

    public partial class OCgp_Cylinder
    {
        internal OCgp_Ax3 pos;
        internal double radius;
        public OCgp_Cylinder(OCgp_Ax3 a, double r) { pos = new OCgp_Ax3(a); radius = r; }
        public OCgp_Ax3 Position() => new OCgp_Ax3(pos);
        public OCgp_Ax1 Axis() => pos.Axis();
        public OCgp_Pnt Location() => pos.Location();
        public double Radius() => radius;
    }

    /// <summary>A 2d affine transform: 2x2 linear part and translation.</summary>
    public partial class OCgp_Trsf2d
    {
        internal double[,] m = { { 1, 0, 0 }, { 0, 1, 0 } };
        internal OCgp_XY Apply(OCgp_XY p) => new OCgp_XY(m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2], m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2]);
    }

    public static partial class OCgp
    {
        public static OCgp_Pnt2d Origin2d() => new OCgp_Pnt2d(0, 0);
    }

    public static partial class OCPrecision
    {
        public static double Confusion() => 1e-7;
        public static double PConfusion() => 1e-9;
    }

    public partial class OCTopLoc_Location
    {
        public OCTopLoc_Location Divided(OCTopLoc_Location o) => Multiplied(o.Inverted());
    }

    public abstract partial class OCGeom_Surface
    {
        public void D0(double u, double v, OCgp_Pnt p) { Eval(u, v, out var c, out _, out _); p.c = c; }
        /// <summary>The parameter range (periodic directions span one turn, open ones are infinite).</summary>
        internal virtual void ParamBounds(out double u1, out double u2, out double v1, out double v2)
        {
            u1 = v1 = double.NegativeInfinity;
            u2 = v2 = double.PositiveInfinity;
        }
        public void Bounds(ref double u1, ref double u2, ref double v1, ref double v2) => ParamBounds(out u1, out u2, out v1, out v2);
        public OCGeom_Curve UIso(double u) => new IsoCurve(this, u, true);
        public OCGeom_Curve VIso(double v) => new IsoCurve(this, v, false);

        /// <summary>The surface curve at a fixed u (or v).</summary>
        internal class IsoCurve : OCGeom_Curve
        {
            private readonly OCGeom_Surface s;
            private readonly double k;
            private readonly bool isU;
            internal IsoCurve(OCGeom_Surface surface, double value, bool uIso) { s = surface; k = value; isU = uIso; }
            internal override void Eval(double t, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2)
            {
                s.Eval(isU ? k : t, isU ? t : k, out p, out var du, out var dv);
                d1 = isU ? dv : du;
                // The second derivative here is always a default-built vector, whereas Open
                // CASCADE iso curves give the surface's true second derivative along the iso
                // direction.
                d2 = new OCgp_XYZ();
            }
            internal override OCGeom_Curve Moved(OCgp_Trsf t) => new IsoCurve(s.Moved(t), k, isU);
            public override double FirstParameter() { s.ParamBounds(out var u1, out _, out var v1, out _); return isU ? v1 : u1; }
            public override double LastParameter() { s.ParamBounds(out _, out var u2, out _, out var v2); return isU ? v2 : u2; }
        }
    }

    public partial class OCGeom_Plane
    {
        public OCgp_Pnt Location() => pos.Location();
        public OCgp_Ax1 Axis() => pos.Axis();
    }

    public partial class OCGeom_SphericalSurface
    {
        public OCGeom_SphericalSurface(OCgp_Ax3 a, double r) { pos = new OCgp_Ax3(a); radius = r; }
        public void Transform(OCgp_Trsf t) { pos = pos.Transformed(t); radius *= Math.Abs(t.ScaleFactor()); }
        internal override void ParamBounds(out double u1, out double u2, out double v1, out double v2) { u1 = 0; u2 = 2 * Math.PI; v1 = -Math.PI / 2; v2 = Math.PI / 2; }
    }

    public partial class OCGeom_CylindricalSurface
    {
        public OCgp_Cylinder Cylinder() => new OCgp_Cylinder(pos, radius);
        public OCgp_Ax3 Position() => new OCgp_Ax3(pos);
        public OCgp_Ax1 Axis() => pos.Axis();
        public OCgp_Pnt Location() => pos.Location();
        public double Radius() => radius;
        internal override void ParamBounds(out double u1, out double u2, out double v1, out double v2) { u1 = 0; u2 = 2 * Math.PI; v1 = double.NegativeInfinity; v2 = double.PositiveInfinity; }
    }

    public partial class OCGeom_ConicalSurface
    {
        public OCgp_Ax1 Axis() => pos.Axis();
        internal override void ParamBounds(out double u1, out double u2, out double v1, out double v2) { u1 = 0; u2 = 2 * Math.PI; v1 = double.NegativeInfinity; v2 = double.PositiveInfinity; }
    }

    public partial class OCGeom_ToroidalSurface
    {
        public OCgp_Torus Torus() => new OCgp_Torus(torus.pos, torus.major, torus.minor);
        public OCgp_Ax1 Axis() => torus.pos.Axis();
        public double MajorRadius() => torus.major;
        public double MinorRadius() => torus.minor;
        internal override void ParamBounds(out double u1, out double u2, out double v1, out double v2) { u1 = v1 = 0; u2 = v2 = 2 * Math.PI; }
    }

    public partial class OCGeom_SurfaceOfRevolution
    {
        public OCGeom_Curve BasisCurve() => basis;
        public OCgp_Ax1 Axis() => new OCgp_Ax1(axis.loc, axis.dir);
        public OCgp_Pnt Location() => axis.Location();
        internal override void ParamBounds(out double u1, out double u2, out double v1, out double v2) { u1 = 0; u2 = 2 * Math.PI; v1 = basis.FirstParameter(); v2 = basis.LastParameter(); }
    }

    public partial class OCGeom_RectangularTrimmedSurface
    {
        internal override void ParamBounds(out double U1, out double U2, out double V1, out double V2) { U1 = u1; U2 = u2; V1 = v1; V2 = v2; }
    }

    public partial class OCGeom_Circle
    {
        public OCgp_Ax1 XAxis() => new OCgp_Ax1(pos.loc, pos.x);
        /// <summary>The circle run the other way round (its normal reversed).</summary>
        public OCGeom_Curve Reversed() => new OCGeom_Circle(new OCgp_Ax2(pos.loc, pos.z.Reversed(), pos.x), radius);
    }

    public partial class OCGeomAdaptor_Surface
    {
        internal readonly OCGeom_Surface surface;
        /// <summary>
        /// The parameter range and both tolerances are dropped here, so the adaptor covers the
        /// whole surface, whereas in Open CASCADE this constructor limits the adaptor to [u1, u2] x
        /// [v1, v2].
        /// </summary>
        public OCGeomAdaptor_Surface(OCGeom_Surface s, double u1, double u2, double v1, double v2, double tolU, double tolV) { surface = s; }
    }

    public partial class OCGeomLProp_SLProps
    {
        private readonly OCGeom_Surface surface;
        /// <summary>Properties at (u, v) given later by SetParameters.</summary>
        public OCGeomLProp_SLProps(OCGeom_Surface s, int n, double resolution)
        {
            surface = s;
            p = new OCgp_XYZ(); du = new OCgp_XYZ(); dv = new OCgp_XYZ();
        }
        public void SetParameters(double u, double v)
        {
            surface.Eval(u, v, out var a, out var b, out var c);
            p.SetCoord(a.x, a.y, a.z); du.SetCoord(b.x, b.y, b.z); dv.SetCoord(c.x, c.y, c.z);
        }
        public bool IsTangentUDefined() => du.Modulus() > 1e-12;
        public bool IsTangentVDefined() => dv.Modulus() > 1e-12;
        public bool IsNormalDefined() => du.Crossed(dv).Modulus() > 1e-12;
    }

    public partial class OCGeomLProp_CLProps
    {
        /// <summary>Needs the second derivative the stand-in does not keep: 0.</summary>
        public double Curvature() => 0;
    }

    public partial class OCBnd_Box
    {
        public void Get(ref double x0, ref double y0, ref double z0, ref double x1, ref double y1, ref double z1)
        {
            x0 = xmin - gap; y0 = ymin - gap; z0 = zmin - gap;
            x1 = xmax + gap; y1 = ymax + gap; z1 = zmax + gap;
        }
        public void Add(OCBnd_Box o)
        {
            if (o.IsVoid()) return;
            Add(o.CornerMin());
            Add(o.CornerMax());
        }
        public void SetGap(double g) => gap = g;
        public double SquareExtent() => IsVoid() ? 0 : CornerMin().SquareDistance(CornerMax());
        public bool IsOut(OCBnd_Box o) =>
            IsVoid() || o.IsVoid() ||
            o.xmin - o.gap > xmax + gap || o.xmax + o.gap < xmin - gap ||
            o.ymin - o.gap > ymax + gap || o.ymax + o.gap < ymin - gap ||
            o.zmin - o.gap > zmax + gap || o.zmax + o.gap < zmin - gap;
    }

    public partial class OCBnd_Box2d
    {
        internal double xmin = double.MaxValue, ymin = double.MaxValue, xmax = double.MinValue, ymax = double.MinValue, gap;
        public bool IsVoid() => xmin > xmax;
        public void Add(OCgp_Pnt2d p)
        {
            xmin = Math.Min(xmin, p.X()); ymin = Math.Min(ymin, p.Y());
            xmax = Math.Max(xmax, p.X()); ymax = Math.Max(ymax, p.Y());
        }
        /// <summary>
        /// In Open CASCADE the other box's gap is not folded into the bounds; the merged box keeps
        /// the larger of the two gaps.
        /// </summary>
        public void Add(OCBnd_Box2d o)
        {
            if (o.IsVoid()) return;
            Add(new OCgp_Pnt2d(o.xmin - o.gap, o.ymin - o.gap));
            Add(new OCgp_Pnt2d(o.xmax + o.gap, o.ymax + o.gap));
        }
        public void SetGap(double g) => gap = g;
        public void Get(ref double x0, ref double y0, ref double x1, ref double y1) { x0 = xmin - gap; y0 = ymin - gap; x1 = xmax + gap; y1 = ymax + gap; }
    }

    public partial class OCGProp_GProps
    {
        internal OCgp_XYZ centre = new OCgp_XYZ();
        internal double[,] inertia = new double[3, 3];
        public OCgp_Pnt CentreOfMass() => new OCgp_Pnt(centre);
        /// <summary>The principal axes of the inertia about the centre of mass.</summary>
        public OCGProp_PrincipalProps PrincipalProperties() => new OCGProp_PrincipalProps(inertia);
    }

    /// <summary>
    /// Principal moments and axes from the inertia matrix (Jacobi eigen decomposition), sorted by
    /// moment from the largest (the axis normal to a planar outline comes first).
    /// </summary>
    public partial class OCGProp_PrincipalProps
    {
        private readonly double[] moments = new double[3];
        private readonly OCgp_Vec[] axes = new OCgp_Vec[3];

        internal OCGProp_PrincipalProps(double[,] m)
        {
            var a = (double[,])m.Clone();
            var v = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            for (int sweep = 0; sweep < 50; sweep++)
                for (int p = 0; p < 2; p++)
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (Math.Abs(a[p, q]) < 1e-15) continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = Math.Sign(theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        if (theta == 0) t = 1;
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq; a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk; a[q, k] = s * apk + c * aqk;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - s * vkq; v[k, q] = s * vkp + c * vkq;
                        }
                    }
            var order = Enumerable.Range(0, 3).OrderByDescending(i => a[i, i]).ToArray();
            for (int i = 0; i < 3; i++)
            {
                moments[i] = a[order[i], order[i]];
                axes[i] = new OCgp_Vec(v[0, order[i]], v[1, order[i]], v[2, order[i]]);
            }
        }

        private bool Same(int i, int j, double tolerance) => Math.Abs(moments[i] - moments[j]) <= tolerance * Math.Max(Math.Abs(moments[i]), 1e-12);
        /// <summary>Two equal moments: the shape turns round the third axis.</summary>
        public bool HasSymmetryAxis(double tolerance) => Same(0, 1, tolerance) || Same(1, 2, tolerance);
        /// <summary>All three moments equal.</summary>
        public bool HasSymmetryPoint(double tolerance) => Same(0, 1, tolerance) && Same(1, 2, tolerance);
        public OCgp_Vec FirstAxisOfInertia() => new OCgp_Vec(axes[0].c);
        public OCgp_Vec SecondAxisOfInertia() => new OCgp_Vec(axes[1].c);
        public OCgp_Vec ThirdAxisOfInertia() => new OCgp_Vec(axes[2].c);
    }

    public static partial class OCBRepGProp
    {
        /// <summary>Length, centre and inertia of the edges, from points along them.</summary>
        public static void LinearProperties(OCTopoDS_Shape shape, OCGProp_GProps props)
        {
            var pts = new List<Tuple<OCgp_XYZ, double>>();
            for (var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE); ex.More(); ex.Next())
            {
                double f = 0, l = 0;
                var c = OCBRep_Tool.Curve(OCTopoDS.Edge(ex.Current()), ref f, ref l);
                if (c == null || double.IsInfinity(f) || double.IsInfinity(l)) continue;
                // Each edge is sampled as 256 chords, so the length of a curved edge comes out
                // slightly short, whereas Open CASCADE integrates along the curve. Edges with no
                // curve or an infinite range are skipped and add nothing.
                const int n = 256;
                for (int i = 0; i < n; i++)
                {
                    var a = c.Value(f + (l - f) * i / n).c;
                    var b = c.Value(f + (l - f) * (i + 1) / n).c;
                    pts.Add(Tuple.Create(a.Added(b).Multiplied(0.5), b.Subtracted(a).Modulus()));
                }
            }
            double mass = pts.Sum(t => t.Item2);
            props.mass = mass;
            props.centre = mass <= 0 ? new OCgp_XYZ() : pts.Aggregate(new OCgp_XYZ(), (s, t) => s.Added(t.Item1.Multiplied(t.Item2))).Divided(mass);
            var m = new double[3, 3];
            foreach (var t in pts)
            {
                var d = OCgp_XYZ.Arr(t.Item1.Subtracted(props.centre));
                double r2 = d[0] * d[0] + d[1] * d[1] + d[2] * d[2];
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        m[i, j] += t.Item2 * ((i == j ? r2 : 0) - d[i] * d[j]);
            }
            props.inertia = m;
        }

        /// <summary>
        /// Here eps and onlyClosed are ignored, whereas in Open CASCADE eps is the target relative
        /// error and onlyClosed keeps only closed shells.
        /// </summary>
        public static void VolumeProperties(OCTopoDS_Shape shape, OCGProp_GProps props, double eps, bool onlyClosed) => VolumeProperties(shape, props);
    }

    public partial class OCBRep_Tool
    {
        /// <summary>Needs the kernel: continuity across an edge is not known, C0.</summary>
        public static OCGeomAbs_Shape Continuity(OCTopoDS_Edge e, OCTopoDS_Face f1, OCTopoDS_Face f2) => OCGeomAbs_Shape.GeomAbs_C0;
        /// <summary>
        /// Here no edge is ever reported as having continuity, whereas Open CASCADE returns true
        /// when a continuity is stored on the edge for some pair of faces.
        /// </summary>
        public static bool HasContinuity(OCTopoDS_Edge e) => false;
        /// <summary>The edge curve seen in the (u, v) of the face's surface; null without either.</summary>
        public static OCGeom2d_Curve CurveOnSurface(OCTopoDS_Edge e, OCTopoDS_Face f, ref double first, ref double last)
        {
            // The curve is rebuilt from the 3d curve each call, whereas Open CASCADE returns the
            // pcurve stored on the edge for the face, and null when none is stored.
            var c = Curve(e, ref first, ref last);
            var s = Surface(f);
            return c == null || s == null ? null : new OCGeom2d_OnSurface(c, s);
        }
        /// <summary>The (u, v) of the vertex on the face's surface.</summary>
        public static OCgp_Pnt2d Parameters(OCTopoDS_Vertex v, OCTopoDS_Face f)
        {
            var s = Surface(f);
            return s == null ? new OCgp_Pnt2d() : new OCgp_Pnt2d(s.ParametersOf(Pnt(v)));
        }
        /// <summary>The (u, v) of the edge's end points on the face's surface.</summary>
        public static void UVPoints(OCTopoDS_Edge e, OCTopoDS_Face f, OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            p1.c = Parameters(OCTopExp.FirstVertex(e), f).c;
            p2.c = Parameters(OCTopExp.LastVertex(e), f).c;
        }
        /// <summary>Needs the kernel: no mesh is made, so there is none (null).</summary>
        public static OCPoly_Triangulation Triangulation(OCTopoDS_Face f, OCTopLoc_Location l) => null;
    }

    public partial class OCBRepTools
    {
        public static void Write(OCTopoDS_Shape shape, Stream stream, object progress) => Write(shape, stream);
        public static void Read(OCTopoDS_Shape shape, Stream stream, OCBRep_Builder builder, object progress) => Read(shape, stream, builder);
        /// <summary>The first wire of the face.</summary>
        public static OCTopoDS_Wire OuterWire(OCTopoDS_Face f)
        {
            var w = f.SubShapes().FirstOrDefault(s => s.TS.Type == OCTopAbs_ShapeEnum.TopAbs_WIRE);
            return w == null ? new OCTopoDS_Wire() : OCTopoDS.Wire(w);
        }
        /// <summary>Same edge, or edges whose end points coincide.</summary>
        public static bool Compare(OCTopoDS_Edge e1, OCTopoDS_Edge e2)
        {
            if (e1.IsSame(e2)) return true;
            OCgp_Pnt a1 = OCBRep_Tool.Pnt(OCTopExp.FirstVertex(e1)), a2 = OCBRep_Tool.Pnt(OCTopExp.LastVertex(e1));
            OCgp_Pnt b1 = OCBRep_Tool.Pnt(OCTopExp.FirstVertex(e2)), b2 = OCBRep_Tool.Pnt(OCTopExp.LastVertex(e2));
            const double tol = 1e-7;
            return (a1.Distance(b1) <= tol && a2.Distance(b2) <= tol) || (a1.Distance(b2) <= tol && a2.Distance(b1) <= tol);
        }
    }

    public static partial class OCTopExp
    {
        /// <summary>Every sub-shape of type ts with the list of its ancestors of type ta.</summary>
        public static void MapShapesAndAncestors(OCTopoDS_Shape shape, OCTopAbs_ShapeEnum ts, OCTopAbs_ShapeEnum ta, OCTopTools_IndexedDataMapOfShapeListOfShape map)
        {
            for (var ex = new OCTopExp_Explorer(shape, ta); ex.More(); ex.Next())
            {
                var anc = ex.Current();
                for (var sub = new OCTopExp_Explorer(anc, ts); sub.More(); sub.Next())
                {
                    var key = sub.Current();
                    if (!map.Contains(key)) map.Add(key, new OCTopTools_ListOfShape());
                    var list = map.FindFromKey(key);
                    if (!list.items.Any(s => s.IsSame(anc))) list.Append(anc);
                }
            }
        }
    }

    /// <summary>Shapes (compared by IsSame) with a list of shapes each, indexed from 1 in insertion order.</summary>
    public partial class OCTopTools_IndexedDataMapOfShapeListOfShape
    {
        private readonly List<OCTopoDS_Shape> keys = new List<OCTopoDS_Shape>();
        private readonly Dictionary<OCTopoDS_Shape, OCTopTools_ListOfShape> values = new Dictionary<OCTopoDS_Shape, OCTopTools_ListOfShape>();
        public OCTopTools_IndexedDataMapOfShapeListOfShape() { }
        public OCTopTools_IndexedDataMapOfShapeListOfShape(int size) { }
        public int Extent() => keys.Count;
        public bool Contains(OCTopoDS_Shape s) => values.ContainsKey(s);
        public int Add(OCTopoDS_Shape s, OCTopTools_ListOfShape l)
        {
            if (values.ContainsKey(s)) return keys.IndexOf(s) + 1;
            keys.Add(s);
            values[s] = l;
            return keys.Count;
        }
        public OCTopTools_ListOfShape FindFromKey(OCTopoDS_Shape s) => values[s];
        public OCTopoDS_Shape FindKey(int i) => keys[i - 1];
    }

    public partial class OCTopTools_MapOfShape
    {
        private readonly HashSet<OCTopoDS_Shape> set = new HashSet<OCTopoDS_Shape>();
        public bool Add(OCTopoDS_Shape s) => set.Add(s);
        public bool Contains(OCTopoDS_Shape s) => set.Contains(s);
    }

    public partial class OCBRepBuilderAPI_MakeEdge
    {
        public OCBRepBuilderAPI_MakeEdge(OCgp_Circ c, OCgp_Pnt p1, OCgp_Pnt p2) : this(new OCGeom_Circle(c), p1, p2) { }
        /// <summary>Needs the kernel (curves on surfaces): not done, a null edge.</summary>
        public OCBRepBuilderAPI_MakeEdge(OCGeom2d_Curve c, OCGeom_Surface s) { done = false; result = new OCTopoDS_Edge(); }
        public OCBRepBuilderAPI_MakeEdge(OCGeom2d_Curve c, OCGeom_Surface s, double u1, double u2) : this(c, s) { }
    }

    public enum OCBRepBuilderAPI_WireError { BRepBuilderAPI_WireDone, BRepBuilderAPI_EmptyWire, BRepBuilderAPI_DisconnectedWire, BRepBuilderAPI_NonManifoldWire }

    public partial class OCBRepBuilderAPI_MakeWire
    {
        public OCBRepBuilderAPI_MakeWire(OCTopoDS_Edge e1, OCTopoDS_Edge e2) : this() { Add(e1); Add(e2); }
        public OCBRepBuilderAPI_MakeWire(OCTopoDS_Edge e1, OCTopoDS_Edge e2, OCTopoDS_Edge e3) : this() { Add(e1); Add(e2); Add(e3); }
        public OCBRepBuilderAPI_WireError Error() =>
            result.IsNull() ? OCBRepBuilderAPI_WireError.BRepBuilderAPI_EmptyWire :
            done ? OCBRepBuilderAPI_WireError.BRepBuilderAPI_WireDone : OCBRepBuilderAPI_WireError.BRepBuilderAPI_DisconnectedWire;
    }

    public partial class OCBRepBuilderAPI_MakeFace
    {
        /// <summary>An unbounded face on the plane.</summary>
        public OCBRepBuilderAPI_MakeFace(OCgp_Pln p) { result = NewFace(new OCGeom_Plane(p)); }
        /// <summary>A face on the same surface with the face's wires, to which more can be added.</summary>
        public OCBRepBuilderAPI_MakeFace(OCTopoDS_Face f)
        {
            result = NewFace(OCBRep_Tool.Surface(f));
            foreach (var w in f.SubShapes()) new OCBRep_Builder().Add(result, w);
        }
        public OCBRepBuilderAPI_MakeFace(OCGeom_Surface s, OCTopoDS_Wire w, bool inside = true)
        {
            result = NewFace(s);
            new OCBRep_Builder().Add(result, w);
        }
        /// <summary>A face on the surface; its boundary in the parameter range needs the kernel and is left out.</summary>
        public OCBRepBuilderAPI_MakeFace(OCGeom_Surface s, double u1, double u2, double v1, double v2, double tolDegen) { result = NewFace(s); }
    }

    public partial class OCBRepBuilderAPI_MakeSolid
    {
        public OCBRepBuilderAPI_MakeSolid()
        {
            var s = new OCTopoDS_Solid();
            new OCBRep_Builder().MakeSolid(s);
            result = s;
        }
        public void Add(OCTopoDS_Shell shell) => new OCBRep_Builder().Add(result, shell);
    }

    public partial class OCBRepPrimAPI_MakeCylinder
    {
        /// <summary>Needs the kernel: an empty solid.</summary>
        public OCBRepPrimAPI_MakeCylinder(OCgp_Ax2 a, double r, double h) { result = EmptySolid(); }
    }

    public partial class OCBRepAlgoAPI_Cut
    {
        private OCTopTools_ListOfShape arguments;
        public OCBRepAlgoAPI_Cut() { }
        public void SetArguments(OCTopTools_ListOfShape l) => arguments = l;
        /// <summary>
        /// The tools are dropped here, so nothing is cut away from the arguments, unlike the Open
        /// CASCADE boolean operation.
        /// </summary>
        public void SetTools(OCTopTools_ListOfShape l) { }
        /// <summary>
        /// The fuzzy value is ignored here, whereas Open CASCADE widens its intersection tolerance
        /// by it.
        /// </summary>
        public void SetFuzzyValue(double v) { }
        /// <summary>Needs the kernel: the result is the first argument.</summary>
        public override void Build() { if (arguments != null && !arguments.IsEmpty()) result = arguments.First(); }
    }

    public partial class OCBRepClass_FaceClassifier
    {
        public OCBRepClass_FaceClassifier() { }
        public OCBRepClass_FaceClassifier(OCTopoDS_Face f, OCgp_Pnt p, double tol) { }
        /// <summary>
        /// Neither Perform classifies anything here, whereas the Open CASCADE classifier finds
        /// whether the point is in, on or out of the face.
        /// </summary>
        public void Perform(OCTopoDS_Face f, OCgp_Pnt2d p, double tol) { }
        public void Perform(OCTopoDS_Face f, OCgp_Pnt p, double tol) { }
        /// <summary>
        /// This is always a default-built edge here, not the edge that the point was found on.
        /// </summary>
        public OCTopoDS_Edge Edge() => new OCTopoDS_Edge();
        public double EdgeParameter() => 0;
    }

    public partial class OCShapeFix_Shape
    {
        public int FixFreeFaceMode { get; set; } = -1;
        public int FixFreeWireMode { get; set; } = -1;
        public int FixSameParameterMode { get; set; } = -1;
        public int FixVertexTolMode { get; set; } = -1;
        /// <summary>
        /// The precision and tolerance setters store nothing here, so they do not change how
        /// Perform fixes the shape.
        /// </summary>
        public void SetPrecision(double p) { }
        public void SetMinTolerance(double t) { }
        public void SetMaxTolerance(double t) { }
        public bool Perform(object progress) => Perform();
    }

    public partial class OCGeomAPI_ProjectPointOnCurve
    {
        /// <summary>
        /// The range u1 to u2 is dropped here, whereas Open CASCADE searches for projections only
        /// within it.
        /// </summary>
        public OCGeomAPI_ProjectPointOnCurve(OCgp_Pnt p, OCGeom_Curve c, double u1, double u2) : this(p, c) { }
        public void Perform(OCgp_Pnt p) => point.c = p.XYZ();
        /// <summary>
        /// Both of these always give 0 here, whereas Open CASCADE gives the distance to the nearest
        /// projection and its curve parameter, and throws when there is none.
        /// </summary>
        public double LowerDistance() => 0;
        public double LowerDistanceParameter() => 0;
    }

    public partial class OCGeomAPI_ProjectPointOnSurf
    {
        public OCGeomAPI_ProjectPointOnSurf(OCgp_Pnt p, OCGeom_Surface s) { point = p; }
    }

    public partial class OCGeomAPI_ExtremaCurveCurve
    {
        /// <summary>
        /// Here p1 and p2 are left unchanged, whereas Open CASCADE sets them to the two points of
        /// the i-th extremum.
        /// </summary>
        public void Points(int i, OCgp_Pnt p1, OCgp_Pnt p2) { }
    }

    public partial class OCAIS_InteractiveObject
    {
        internal int selectionMode;
        public void SetSelectionMode(int mode) => selectionMode = mode;
        public void SetColor(OCQuantity_NameOfColor name) => SetColor(new OCQuantity_Color(name));
    }

    public partial class OCPrs3d_Drawer
    {
        internal OCPrs3d_TextAspect textAspect;
        internal OCPrs3d_LineAspect wireAspect;
        public void SetTextAspect(OCPrs3d_TextAspect a) => textAspect = a;
        public void SetWireAspect(OCPrs3d_LineAspect a) => wireAspect = a;
    }

    /// <summary>A curve on a surface in the surface's (u, v): the point of the 3d curve, found on the surface.</summary>
    internal class OCGeom2d_OnSurface : OCGeom2d_Curve
    {
        private readonly OCGeom_Curve curve;
        private readonly OCGeom_Surface surface;
        internal OCGeom2d_OnSurface(OCGeom_Curve c, OCGeom_Surface s) { curve = c; surface = s; }
        internal override OCgp_XY Eval2d(double u) => surface.ParametersOf(curve.Value(u));
    }
}
