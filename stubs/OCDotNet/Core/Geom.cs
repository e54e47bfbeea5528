// Part of the BELTETRA.OCDotNet stand-in: the surfaces, 2d geometry and bounding boxes the CAD core
// (027 CoreLib) uses. Cylinders, cones, tori, surfaces of revolution and trimmed surfaces evaluate
// for real; 2d curves hold what they were built from.
using System;
using System.IO;

namespace BELTETRA.OCDotNet
{
    /// <summary>P(u, v) = location + r (cos u X + sin u Y) + v Z.</summary>
    public partial class OCGeom_CylindricalSurface : OCGeom_Surface
    {
        internal OCgp_Ax3 pos;
        internal double radius;
        internal OCGeom_CylindricalSurface() { }
        public OCGeom_CylindricalSurface(OCgp_Ax3 a, double r) { pos = new OCgp_Ax3(a); radius = r; }
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            double c = Math.Cos(u) * radius, s = Math.Sin(u) * radius;
            p = pos.loc.c.Added(pos.x.c.Multiplied(c)).Added(pos.y.c.Multiplied(s)).Added(pos.z.c.Multiplied(v));
            du = pos.x.c.Multiplied(-s).Added(pos.y.c.Multiplied(c));
            dv = pos.z.XYZ();
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_CylindricalSurface(pos.Transformed(t), radius * Math.Abs(t.ScaleFactor()));
        internal override OCgp_XY ParametersOf(OCgp_Pnt p)
        {
            var d = p.c.Subtracted(pos.loc.c);
            var u = Math.Atan2(d.Dot(pos.y.c), d.Dot(pos.x.c));
            return new OCgp_XY(u < 0 ? u + 2 * Math.PI : u, d.Dot(pos.z.c));
        }
        internal override void Save(BinaryWriter w) { SaveAx3(w, pos); w.Write(radius); }
        internal override void Load(BinaryReader r) { pos = LoadAx3(r); radius = r.ReadDouble(); }
    }

    public partial class OCgp_Torus
    {
        internal OCgp_Ax3 pos;
        internal double major, minor;
        public OCgp_Torus(OCgp_Ax3 a, double majorRadius, double minorRadius) { pos = new OCgp_Ax3(a); major = majorRadius; minor = minorRadius; }
    }

    /// <summary>P(u, v) = location + (R + r cos v)(cos u X + sin u Y) + r sin v Z.</summary>
    public partial class OCGeom_ToroidalSurface : OCGeom_Surface
    {
        internal OCgp_Torus torus;
        internal OCGeom_ToroidalSurface() { }
        public OCGeom_ToroidalSurface(OCgp_Torus t) { torus = new OCgp_Torus(t.pos, t.major, t.minor); }
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            var a = torus.pos;
            double R = torus.major, r = torus.minor, cu = Math.Cos(u), su = Math.Sin(u), cv = Math.Cos(v), sv = Math.Sin(v);
            var radial = a.x.c.Multiplied(cu).Added(a.y.c.Multiplied(su));
            p = a.loc.c.Added(radial.Multiplied(R + r * cv)).Added(a.z.c.Multiplied(r * sv));
            du = a.x.c.Multiplied(-su).Added(a.y.c.Multiplied(cu)).Multiplied(R + r * cv);
            dv = radial.Multiplied(-r * sv).Added(a.z.c.Multiplied(r * cv));
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t)
        {
            var s = Math.Abs(t.ScaleFactor());
            return new OCGeom_ToroidalSurface(new OCgp_Torus(torus.pos.Transformed(t), torus.major * s, torus.minor * s));
        }
        internal override OCgp_XY ParametersOf(OCgp_Pnt p)
        {
            var a = torus.pos;
            var d = p.c.Subtracted(a.loc.c);
            double x = d.Dot(a.x.c), y = d.Dot(a.y.c), z = d.Dot(a.z.c);
            var u = Math.Atan2(y, x);
            var v = Math.Atan2(z, Math.Sqrt(x * x + y * y) - torus.major);
            return new OCgp_XY(u < 0 ? u + 2 * Math.PI : u, v < 0 ? v + 2 * Math.PI : v);
        }
        internal override void Save(BinaryWriter w) { SaveAx3(w, torus.pos); w.Write(torus.major); w.Write(torus.minor); }
        internal override void Load(BinaryReader r) { torus = new OCgp_Torus(LoadAx3(r), r.ReadDouble(), r.ReadDouble()); }
    }

    /// <summary>A surface limited to a (u, v) range; it evaluates as its basis surface.</summary>
    public partial class OCGeom_RectangularTrimmedSurface : OCGeom_Surface
    {
        internal OCGeom_Surface basis;
        internal double u1, u2, v1, v2;
        internal OCGeom_RectangularTrimmedSurface() { }
        public OCGeom_RectangularTrimmedSurface(OCGeom_Surface s, double U1, double U2, double V1, double V2) { basis = s; u1 = U1; u2 = U2; v1 = V1; v2 = V2; }
        public OCGeom_Surface BasisSurface() => basis;
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv) => basis.Eval(u, v, out p, out du, out dv);
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_RectangularTrimmedSurface(basis.Moved(t), u1, u2, v1, v2);
        internal override OCgp_XY ParametersOf(OCgp_Pnt p) => basis.ParametersOf(p);
        internal override void Save(BinaryWriter w) { SaveObject(w, basis); w.Write(u1); w.Write(u2); w.Write(v1); w.Write(v2); }
        internal override void Load(BinaryReader r) { basis = LoadObject<OCGeom_Surface>(r); u1 = r.ReadDouble(); u2 = r.ReadDouble(); v1 = r.ReadDouble(); v2 = r.ReadDouble(); }
    }

    public enum OCGeomAbs_Shape { GeomAbs_C0, GeomAbs_C1, GeomAbs_C2 }

    /// <summary>A surface of revolution of a basis curve about an axis (u: angle, v: curve parameter).</summary>
    public partial class OCGeom_SurfaceOfRevolution : OCGeom_Surface
    {
        internal OCGeom_Curve basis;
        internal OCgp_Ax1 axis;
        internal OCGeom_SurfaceOfRevolution() { }
        public OCGeom_SurfaceOfRevolution(OCGeom_Curve c, OCgp_Ax1 a) { basis = c; axis = new OCgp_Ax1(a.loc, a.dir); }
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            var t = new OCgp_Trsf();
            t.SetRotation(axis, u);
            basis.Eval(v, out var c, out var d1, out _);
            p = t.Apply(c);
            dv = t.ApplyLinear(d1);
            du = axis.dir.c.Crossed(p.Subtracted(axis.loc.c));
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_SurfaceOfRevolution(basis.Moved(t), axis.Transformed(t));
        internal override OCgp_XY ParametersOf(OCgp_Pnt p) => new OCgp_XY(0, basis.ParameterOf(p));
        internal override void Save(BinaryWriter w) { SaveObject(w, basis); SaveXYZ(w, axis.loc.c); SaveXYZ(w, axis.dir.c); }
        internal override void Load(BinaryReader r) { basis = LoadObject<OCGeom_Curve>(r); axis = new OCgp_Ax1(new OCgp_Pnt(LoadXYZ(r)), new OCgp_Dir(LoadXYZ(r))); }
    }

    /// <summary>P(u, v) = location + (r + v sin a)(cos u X + sin u Y) + v cos a Z.</summary>
    public partial class OCGeom_ConicalSurface : OCGeom_Surface
    {
        internal OCgp_Ax3 pos;
        internal double angle, radius;
        internal OCGeom_ConicalSurface() { }
        public OCGeom_ConicalSurface(OCgp_Ax3 a, double semiAngle, double r) { pos = new OCgp_Ax3(a); angle = semiAngle; radius = r; }
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            var radial = pos.x.c.Multiplied(Math.Cos(u)).Added(pos.y.c.Multiplied(Math.Sin(u)));
            var rr = radius + v * Math.Sin(angle);
            p = pos.loc.c.Added(radial.Multiplied(rr)).Added(pos.z.c.Multiplied(v * Math.Cos(angle)));
            du = pos.x.c.Multiplied(-Math.Sin(u)).Added(pos.y.c.Multiplied(Math.Cos(u))).Multiplied(rr);
            dv = radial.Multiplied(Math.Sin(angle)).Added(pos.z.c.Multiplied(Math.Cos(angle)));
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_ConicalSurface(pos.Transformed(t), angle, radius * Math.Abs(t.ScaleFactor()));
        internal override OCgp_XY ParametersOf(OCgp_Pnt p)
        {
            var d = p.c.Subtracted(pos.loc.c);
            var u = Math.Atan2(d.Dot(pos.y.c), d.Dot(pos.x.c));
            return new OCgp_XY(u < 0 ? u + 2 * Math.PI : u, d.Dot(pos.z.c) / Math.Cos(angle));
        }
        internal override void Save(BinaryWriter w) { SaveAx3(w, pos); w.Write(angle); w.Write(radius); }
        internal override void Load(BinaryReader r) { pos = LoadAx3(r); angle = r.ReadDouble(); radius = r.ReadDouble(); }
    }

    /// <summary>A curve limited to a parameter range; it evaluates as its basis curve.</summary>
    public partial class OCGeom_TrimmedCurve : OCGeom_Curve
    {
        internal OCGeom_Curve basis;
        internal double u1, u2;
        internal OCGeom_TrimmedCurve() { }
        public OCGeom_TrimmedCurve(OCGeom_Curve c, double U1, double U2) { basis = c; u1 = U1; u2 = U2; }
        public OCGeom_Curve BasisCurve() => basis;
        public override double FirstParameter() => u1;
        public override double LastParameter() => u2;
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2) => basis.Eval(u, out p, out d1, out d2);
        internal override OCGeom_Curve Moved(OCgp_Trsf t) => new OCGeom_TrimmedCurve(basis.Moved(t), u1, u2);
        internal override double ParameterOf(OCgp_Pnt p) => basis.ParameterOf(p);
        internal override void Save(BinaryWriter w) { SaveObject(w, basis); w.Write(u1); w.Write(u2); }
        internal override void Load(BinaryReader r) { basis = LoadObject<OCGeom_Curve>(r); u1 = r.ReadDouble(); u2 = r.ReadDouble(); }
    }

    public partial class OCgp_Ax2d
    {
        internal OCgp_Pnt2d loc;
        internal OCgp_Dir2d dir;
        public OCgp_Ax2d() : this(new OCgp_Pnt2d(), new OCgp_Dir2d()) { }
        public OCgp_Ax2d(OCgp_Pnt2d p, OCgp_Dir2d d) { loc = new OCgp_Pnt2d(p); dir = new OCgp_Dir2d(d.c); }
        public OCgp_Pnt2d Location() => new OCgp_Pnt2d(loc);
        public OCgp_Dir2d Direction() => new OCgp_Dir2d(dir.c);
    }

    /// <summary>A 2d frame: location, X direction and Y direction (counter-clockwise when sense is true).</summary>
    public partial class OCgp_Ax22d
    {
        internal OCgp_Pnt2d loc;
        internal OCgp_Dir2d x, y;
        public OCgp_Ax22d(OCgp_Pnt2d p, OCgp_Dir2d vx, bool sense = true)
        {
            loc = new OCgp_Pnt2d(p);
            x = new OCgp_Dir2d(vx.c);
            y = sense ? new OCgp_Dir2d(-vx.c.y, vx.c.x) : new OCgp_Dir2d(vx.c.y, -vx.c.x);
        }
        public OCgp_Ax22d(OCgp_Ax2d a, bool sense = true) : this(a.loc, a.dir, sense) { }
        public OCgp_Pnt2d Location() => new OCgp_Pnt2d(loc);
        public OCgp_Dir2d XDirection() => new OCgp_Dir2d(x.c);
        public OCgp_Dir2d YDirection() => new OCgp_Dir2d(y.c);
        internal OCgp_XY At(double a, double b) => new OCgp_XY(loc.c.x + a * x.c.x + b * y.c.x, loc.c.y + a * x.c.y + b * y.c.y);
    }

    public partial class OCgp_Lin2d
    {
        internal OCgp_Ax2d pos;
        public OCgp_Lin2d(OCgp_Ax2d a) { pos = new OCgp_Ax2d(a.loc, a.dir); }
        public OCgp_Lin2d(OCgp_Pnt2d p, OCgp_Dir2d d) { pos = new OCgp_Ax2d(p, d); }
        public OCgp_Pnt2d Location() => pos.Location();
        public OCgp_Dir2d Direction() => pos.Direction();
        public OCgp_Ax2d Position() => new OCgp_Ax2d(pos.loc, pos.dir);
        public double Distance(OCgp_Pnt2d p)
        {
            double dx = p.c.x - pos.loc.c.x, dy = p.c.y - pos.loc.c.y;
            return Math.Abs(dx * pos.dir.c.y - dy * pos.dir.c.x);
        }
    }

    public partial class OCgp_Circ2d
    {
        internal OCgp_Ax22d pos;
        internal double radius;
        /// <summary>
        /// No radius check is made here, whereas gp_Circ2d in Open CASCADE throws
        /// Standard_ConstructionError for a negative radius.
        /// </summary>
        public OCgp_Circ2d(OCgp_Ax2d a, double r, bool sense = true) { pos = new OCgp_Ax22d(a, sense); radius = r; }
        public OCgp_Circ2d(OCgp_Ax22d a, double r) { pos = a; radius = r; }
        public OCgp_Pnt2d Location() => pos.Location();
        public OCgp_Ax22d Position() => pos;
        public double Radius() => radius;
    }


    /// <summary>A parametric 2d curve; the classes below evaluate P(u).</summary>
    public partial class OCGeom2d_Curve
    {
        /// <summary>
        /// The base evaluates every u to a default-built OCgp_XY, whereas Geom2d_Curve in Open
        /// CASCADE is abstract and has no value of its own.
        /// </summary>
        internal virtual OCgp_XY Eval2d(double u) => new OCgp_XY();
        public OCgp_Pnt2d Value(double u) => new OCgp_Pnt2d(Eval2d(u));
        public void D0(double u, OCgp_Pnt2d p) => p.c = Eval2d(u);
    }

    public partial class OCGeom2d_Line : OCGeom2d_Curve
    {
        internal OCgp_Ax2d pos;
        public OCGeom2d_Line(OCgp_Lin2d l) { pos = l.Position(); }
        public OCGeom2d_Line(OCgp_Pnt2d p, OCgp_Dir2d d) { pos = new OCgp_Ax2d(p, d); }
        internal override OCgp_XY Eval2d(double u) => new OCgp_XY(pos.loc.c.x + u * pos.dir.c.x, pos.loc.c.y + u * pos.dir.c.y);
        public OCgp_Pnt2d Location() => pos.Location();
        public OCgp_Ax2d Position() => new OCgp_Ax2d(pos.loc, pos.dir);
        public double Distance(OCgp_Pnt2d p) => new OCgp_Lin2d(pos).Distance(p);
    }

    public partial class OCGeom2d_Circle : OCGeom2d_Curve
    {
        internal OCgp_Ax22d pos;
        internal double radius;
        public OCGeom2d_Circle(OCgp_Circ2d c) { pos = c.Position(); radius = c.Radius(); }
        public OCGeom2d_Circle(OCgp_Ax2d a, double r) { pos = new OCgp_Ax22d(a); radius = r; }
        internal override OCgp_XY Eval2d(double u) => pos.At(Math.Cos(u) * radius, Math.Sin(u) * radius);
        public OCgp_Pnt2d Location() => pos.Location();
        public OCgp_Ax22d Position() => pos;
        public double Radius() => radius;
    }

    public partial class OCGeom2d_Ellipse : OCGeom2d_Curve
    {
        internal OCgp_Ax22d pos;
        internal double major, minor;
        /// <summary>
        /// The radii are not checked here, whereas Open CASCADE throws Standard_ConstructionError
        /// when the major radius is below the minor one or the minor one is negative.
        /// </summary>
        public OCGeom2d_Ellipse(OCgp_Ax22d a, double majorRadius, double minorRadius) { pos = a; major = majorRadius; minor = minorRadius; }
        internal override OCgp_XY Eval2d(double u) => pos.At(major * Math.Cos(u), minor * Math.Sin(u));
    }

    public partial class OCGeom2d_TrimmedCurve : OCGeom2d_Curve
    {
        internal OCGeom2d_Curve basis;
        internal double u1, u2;
        /// <summary>
        /// Here sense is ignored and equal U1 and U2 are accepted. In Open CASCADE, sense false on
        /// a periodic basis gives the trimmed curve the opposite orientation, and U1 equal to U2
        /// throws Standard_ConstructionError.
        /// </summary>
        public OCGeom2d_TrimmedCurve(OCGeom2d_Curve c, double U1, double U2, bool sense = true) { basis = c; u1 = U1; u2 = U2; }
        internal override OCgp_XY Eval2d(double u) => basis.Eval2d(u);
    }

    /// <summary>The segment between two 2d points, parametrised by length from the first.</summary>
    public partial class OCGCE2d_MakeSegment
    {
        private readonly OCGeom2d_TrimmedCurve segment;
        /// <summary>
        /// Coincident points are not checked here, whereas GCE2d_MakeSegment in Open CASCADE then
        /// reports gce_ConfusedPoints and its Value throws StdFail_NotDone.
        /// </summary>
        public OCGCE2d_MakeSegment(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            var d = p1.Distance(p2);
            segment = new OCGeom2d_TrimmedCurve(new OCGeom2d_Line(p1, new OCgp_Dir2d(p2.c.x - p1.c.x, p2.c.y - p1.c.y)), 0, d);
        }
        public OCGeom2d_TrimmedCurve Value() => segment;
    }
    public partial class OCBnd_Box2d { }
    public partial class OCGeomAdaptor_Surface { }
    public partial class OCGProp_PrincipalProps { }
    public partial class OCGCPnts_QuasiUniformDeflection { }
}
