// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: geometry (Standard_Transient and its
// type info, Geom curves and surfaces). Evaluation of lines, circles and planes is real; every
// class saves and loads itself for the BRep shape streams.
using System;
using System.IO;

namespace BELTETRA.OCDotNet
{
    /// <summary>The run-time type of a kernel object, named as in the kernel (class name without "OC").</summary>
    public partial class OCStandard_Type
    {
        private readonly Type type;
        internal OCStandard_Type(Type t) { type = t; }
        internal static string KernelName(Type t) => t.Name.StartsWith("OC") ? t.Name.Substring(2) : t.Name;
        public string Name() => KernelName(type);
        /// <summary>True when the type is the named one or derives from it.</summary>
        public bool SubType(string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (KernelName(t) == name) return true;
            return false;
        }
    }

    public partial class OCStandard_Transient : IDisposable
    {
        /// <summary>Releases the handle; nothing is held outside managed memory here.</summary>
        public void Dispose() { }
        public OCStandard_Type DynamicType() => new OCStandard_Type(GetType());
        public bool IsEqualTransient(OCStandard_Transient o) => ReferenceEquals(this, o);
        /// <summary>Writes the data that Load reads back (BRep shape streams).</summary>
        internal virtual void Save(BinaryWriter w) { }
        internal virtual void Load(BinaryReader r) { }
        internal static void SaveObject(BinaryWriter w, OCStandard_Transient o)
        {
            w.Write(o == null ? "" : o.GetType().FullName);
            o?.Save(w);
        }
        internal static T LoadObject<T>(BinaryReader r) where T : OCStandard_Transient
        {
            var name = r.ReadString();
            if (name.Length == 0) return null;
            var o = (T)Activator.CreateInstance(typeof(OCStandard_Transient).Assembly.GetType(name), true);
            o.Load(r);
            return o;
        }
        internal static void SaveXYZ(BinaryWriter w, OCgp_XYZ c) { w.Write(c.x); w.Write(c.y); w.Write(c.z); }
        internal static OCgp_XYZ LoadXYZ(BinaryReader r) => new OCgp_XYZ(r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
        internal static void SaveAx3(BinaryWriter w, OCgp_Ax3 a) { SaveXYZ(w, a.loc.c); SaveXYZ(w, a.z.c); SaveXYZ(w, a.x.c); SaveXYZ(w, a.y.c); }
        internal static OCgp_Ax3 LoadAx3(BinaryReader r)
        {
            var a = new OCgp_Ax3();
            a.loc = new OCgp_Pnt(LoadXYZ(r)); a.z = new OCgp_Dir(LoadXYZ(r)); a.x = new OCgp_Dir(LoadXYZ(r)); a.y = new OCgp_Dir(LoadXYZ(r));
            return a;
        }
    }

    /// <summary>A parametric 3d curve: P(u), first derivative and second derivative.</summary>
    public abstract partial class OCGeom_Curve : OCStandard_Transient
    {
        internal abstract void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2);
        /// <summary>A new curve moved by the transform.</summary>
        internal abstract OCGeom_Curve Moved(OCgp_Trsf t);
        /// <summary>The parameter of the curve point nearest to p (closed form where there is one).</summary>
        internal virtual double ParameterOf(OCgp_Pnt p)
        {
            double f = Math.Max(FirstParameter(), -1e6), l = Math.Min(LastParameter(), 1e6), best = f, bd = double.MaxValue;
            for (int i = 0; i <= 200; i++)
            {
                var u = f + (l - f) * i / 200;
                var d = Value(u).SquareDistance(p);
                if (d < bd) { bd = d; best = u; }
            }
            return best;
        }

        public OCgp_Pnt Value(double u) { Eval(u, out var p, out _, out _); return new OCgp_Pnt(p); }
        public void D0(double u, OCgp_Pnt p) { Eval(u, out var c, out _, out _); p.c = c; }
        public void D1(double u, OCgp_Pnt p, OCgp_Vec v1) { Eval(u, out var c, out var d1, out _); p.c = c; v1.c = d1; }
        /// <summary>
        /// A line's parameter range here is the double infinities, while the kernel's Geom_Line
        /// gives minus and plus Precision::Infinite(), a large finite value.
        /// </summary>
        public virtual double FirstParameter() => double.NegativeInfinity;
        public virtual double LastParameter() => double.PositiveInfinity;
        public virtual bool IsClosed() => false;
        public virtual bool IsPeriodic() => false;
        /// <summary>
        /// In this stub, every curve reports a period of 2π, even one that is not periodic. In the
        /// kernel, Geom_Curve::Period raises an exception when the curve is not periodic.
        /// </summary>
        public virtual double Period() => 2 * Math.PI;
    }

    public partial class OCGeom_Line : OCGeom_Curve
    {
        internal OCgp_Ax1 pos;
        internal OCGeom_Line() { }
        public OCGeom_Line(OCgp_Lin l) { pos = l.Position(); }
        public OCGeom_Line(OCgp_Ax1 a) { pos = new OCgp_Ax1(a.loc, a.dir); }
        public OCGeom_Line(OCgp_Pnt p, OCgp_Dir d) { pos = new OCgp_Ax1(p, d); }
        public OCgp_Lin Lin() => new OCgp_Lin(pos);
        public OCgp_Ax1 Position() => new OCgp_Ax1(pos.loc, pos.dir);
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2)
        {
            p = pos.loc.c.Added(pos.dir.c.Multiplied(u));
            d1 = pos.dir.XYZ();
            d2 = new OCgp_XYZ();
        }
        internal override OCGeom_Curve Moved(OCgp_Trsf t) => new OCGeom_Line(pos.Transformed(t));
        internal override double ParameterOf(OCgp_Pnt p) => p.c.Subtracted(pos.loc.c).Dot(pos.dir.c);
        internal override void Save(BinaryWriter w) { SaveXYZ(w, pos.loc.c); SaveXYZ(w, pos.dir.c); }
        internal override void Load(BinaryReader r) { pos = new OCgp_Ax1(new OCgp_Pnt(LoadXYZ(r)), new OCgp_Dir(LoadXYZ(r))); }
    }

    public abstract partial class OCGeom_Conic : OCGeom_Curve
    {
        internal OCgp_Ax2 pos;
        public OCgp_Ax2 Position() => new OCgp_Ax2(pos);
        public OCgp_Pnt Location() => pos.Location();
        public OCgp_Ax1 Axis() => pos.Axis();
        public override double FirstParameter() => 0;
        public override double LastParameter() => 2 * Math.PI;
        public override bool IsClosed() => true;
        public override bool IsPeriodic() => true;
        /// <summary>The angle of p around the axis, measured from the X direction, in [0, 2PI[.</summary>
        internal double AngleOf(OCgp_Pnt p)
        {
            var d = p.c.Subtracted(pos.loc.c);
            var a = Math.Atan2(d.Dot(pos.y.c), d.Dot(pos.x.c));
            return a < 0 ? a + 2 * Math.PI : a;
        }
    }

    public partial class OCGeom_Circle : OCGeom_Conic
    {
        internal double radius;
        internal OCGeom_Circle() { }
        public OCGeom_Circle(OCgp_Circ c) { pos = new OCgp_Ax2(c.pos); radius = c.radius; }
        public OCGeom_Circle(OCgp_Ax2 a, double r) { pos = new OCgp_Ax2(a); radius = r; }
        public OCgp_Circ Circ() => new OCgp_Circ(pos, radius);
        public double Radius() => radius;
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2)
        {
            double c = Math.Cos(u) * radius, s = Math.Sin(u) * radius;
            var x = pos.x.c; var y = pos.y.c;
            p = pos.loc.c.Added(x.Multiplied(c)).Added(y.Multiplied(s));
            d1 = x.Multiplied(-s).Added(y.Multiplied(c));
            d2 = x.Multiplied(-c).Added(y.Multiplied(-s));
        }
        internal override OCGeom_Curve Moved(OCgp_Trsf t) => new OCGeom_Circle(pos.Transformed(t), radius * Math.Abs(t.ScaleFactor()));
        internal override double ParameterOf(OCgp_Pnt p) => AngleOf(p);
        internal override void Save(BinaryWriter w) { SaveAx3(w, new OCgp_Ax3(pos)); w.Write(radius); }
        internal override void Load(BinaryReader r) { pos = LoadAx3(r).Ax2(); radius = r.ReadDouble(); }
    }

    /// <summary>Only its type is asked for here (degree and knots); nothing in the stand-in builds one.</summary>
    public partial class OCGeom_BSplineCurve : OCGeom_Curve
    {
        internal int degree;
        internal double[] knots = new double[0];
        public int Degree() => degree;
        public int NbKnots() => knots.Length;
        /// <summary>
        /// In this stub, every parameter evaluates to the origin with zero derivatives, and the
        /// range is the base class's infinities. The kernel evaluates the B-spline from its poles
        /// and knots and bounds it by its first and last knots.
        /// </summary>
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2) { p = new OCgp_XYZ(); d1 = new OCgp_XYZ(); d2 = new OCgp_XYZ(); }
        internal override OCGeom_Curve Moved(OCgp_Trsf t) => this;
    }

    /// <summary>A parametric surface: P(u, v) and its first derivatives.</summary>
    public abstract partial class OCGeom_Surface : OCStandard_Transient
    {
        internal abstract void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv);
        internal abstract OCGeom_Surface Moved(OCgp_Trsf t);
        /// <summary>The (u, v) of the surface point nearest to p.</summary>
        internal abstract OCgp_XY ParametersOf(OCgp_Pnt p);
        public OCgp_Pnt Value(double u, double v) { Eval(u, v, out var p, out _, out _); return new OCgp_Pnt(p); }
        public void D1(double u, double v, OCgp_Pnt p, OCgp_Vec du, OCgp_Vec dv) { Eval(u, v, out var c, out var a, out var b); p.c = c; du.c = a; dv.c = b; }
    }

    public partial class OCGeom_Plane : OCGeom_Surface
    {
        internal OCgp_Ax3 pos;
        internal OCGeom_Plane() { }
        public OCGeom_Plane(OCgp_Pln p) { pos = p.Position(); }
        public OCGeom_Plane(OCgp_Ax3 a) { pos = new OCgp_Ax3(a); }
        public OCGeom_Plane(OCgp_Pnt p, OCgp_Dir n) { pos = new OCgp_Ax3(p, n); }
        public OCgp_Pln Pln() => new OCgp_Pln(pos);
        public OCgp_Ax3 Position() => new OCgp_Ax3(pos);
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            du = pos.x.XYZ();
            dv = pos.y.XYZ();
            p = pos.loc.c.Added(du.Multiplied(u)).Added(dv.Multiplied(v));
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_Plane(pos.Transformed(t));
        internal override OCgp_XY ParametersOf(OCgp_Pnt p) { var d = p.c.Subtracted(pos.loc.c); return new OCgp_XY(d.Dot(pos.x.c), d.Dot(pos.y.c)); }
        internal override void Save(BinaryWriter w) => SaveAx3(w, pos);
        internal override void Load(BinaryReader r) => pos = LoadAx3(r);
    }

    public partial class OCGeom_SphericalSurface : OCGeom_Surface
    {
        internal OCgp_Ax3 pos;
        internal double radius;
        internal OCGeom_SphericalSurface() { }
        public OCGeom_SphericalSurface(OCgp_Sphere s) { pos = s.Position(); radius = s.Radius(); }
        internal override void Eval(double u, double v, out OCgp_XYZ p, out OCgp_XYZ du, out OCgp_XYZ dv)
        {
            double cu = Math.Cos(u), su = Math.Sin(u), cv = Math.Cos(v), sv = Math.Sin(v);
            OCgp_XYZ x = pos.x.c, y = pos.y.c, z = pos.z.c;
            p = pos.loc.c.Added(x.Multiplied(radius * cv * cu)).Added(y.Multiplied(radius * cv * su)).Added(z.Multiplied(radius * sv));
            du = x.Multiplied(-radius * cv * su).Added(y.Multiplied(radius * cv * cu));
            dv = x.Multiplied(-radius * sv * cu).Added(y.Multiplied(-radius * sv * su)).Added(z.Multiplied(radius * cv));
        }
        internal override OCGeom_Surface Moved(OCgp_Trsf t) => new OCGeom_SphericalSurface(new OCgp_Sphere(pos.Transformed(t), radius * Math.Abs(t.ScaleFactor())));
        internal override OCgp_XY ParametersOf(OCgp_Pnt p)
        {
            var d = p.c.Subtracted(pos.loc.c);
            double x = d.Dot(pos.x.c), y = d.Dot(pos.y.c), z = d.Dot(pos.z.c);
            var u = Math.Atan2(y, x);
            return new OCgp_XY(u < 0 ? u + 2 * Math.PI : u, Math.Atan2(z, Math.Sqrt(x * x + y * y)));
        }
        internal override void Save(BinaryWriter w) { SaveAx3(w, pos); w.Write(radius); }
        internal override void Load(BinaryReader r) { pos = LoadAx3(r); radius = r.ReadDouble(); }
    }
}
