// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: curve and surface adaptors
// (Adaptor3d_Curve, GeomAdaptor_Curve, BRepAdaptor_Curve / _CompCurve / _Surface), points along
// curves (GCPnts) and local properties (GeomLProp, BRepLProp). Evaluated from the real curves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    public abstract partial class OCAdaptor3d_Curve
    {
        internal abstract void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2);
        public abstract double FirstParameter();
        public abstract double LastParameter();
        /// <summary>Parameters where the curve may have a corner (the ends included).</summary>
        internal virtual double[] Breaks() => new[] { FirstParameter(), LastParameter() };
        public OCgp_Pnt Value(double u) { Eval(u, out var p, out _, out _); return new OCgp_Pnt(p); }
        public void D0(double u, OCgp_Pnt p) { Eval(u, out var c, out _, out _); p.c = c; }
        public void D1(double u, OCgp_Pnt p, OCgp_Vec v) { Eval(u, out var c, out var d, out _); p.c = c; v.c = d; }
    }

    public partial class OCGeomAdaptor_Curve : OCAdaptor3d_Curve
    {
        internal readonly OCGeom_Curve curve;
        private readonly double first, last;
        public OCGeomAdaptor_Curve(OCGeom_Curve c) : this(c, c.FirstParameter(), c.LastParameter()) { }
        public OCGeomAdaptor_Curve(OCGeom_Curve c, double u1, double u2) { curve = c; first = u1; last = u2; }
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2) => curve.Eval(u, out p, out d1, out d2);
        public override double FirstParameter() => first;
        public override double LastParameter() => last;
        public OCGeom_Curve Curve() => curve;
    }

    /// <summary>The edge curve where the edge is, over the edge range.</summary>
    public partial class OCBRepAdaptor_Curve : OCAdaptor3d_Curve
    {
        private readonly OCTopoDS_Edge edge;
        internal readonly OCGeom_Curve curve;
        private readonly double first, last;
        public OCBRepAdaptor_Curve(OCTopoDS_Edge e)
        {
            edge = e;
            curve = OCBRep_Tool.Curve(e, ref first, ref last);
        }
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2) => curve.Eval(u, out p, out d1, out d2);
        public override double FirstParameter() => first;
        public override double LastParameter() => last;
        public OCTopoDS_Edge Edge() => edge;
    }

    /// <summary>
    /// The edges of a wire, in connection order, as one curve. Each edge spans its parameter range
    /// (or its length when knotByCurvilinearAbcissa), one after the other from 0; reversed edges
    /// are run backwards.
    /// </summary>
    public partial class OCBRepAdaptor_CompCurve : OCAdaptor3d_Curve
    {
        private readonly OCTopoDS_Wire wire;
        private readonly List<OCBRepAdaptor_Curve> curves = new List<OCBRepAdaptor_Curve>();
        private readonly List<bool> reversed = new List<bool>();
        private readonly List<double> knots = new List<double> { 0 };

        public OCBRepAdaptor_CompCurve(OCTopoDS_Wire w, bool knotByCurvilinearAbcissa = false)
        {
            wire = w;
            for (var ex = new OCBRepTools_WireExplorer(w); ex.More(); ex.Next())
            {
                var c = new OCBRepAdaptor_Curve(ex.Current());
                if (c.curve == null) continue;
                curves.Add(c);
                reversed.Add(ex.Current().Ori == OCTopAbs_Orientation.TopAbs_REVERSED);
                var span = knotByCurvilinearAbcissa ? OCGCPnts_AbscissaPoint.Length(c) : c.LastParameter() - c.FirstParameter();
                knots.Add(knots[knots.Count - 1] + span);
            }
        }

        public OCTopoDS_Wire Wire() => wire;
        public override double FirstParameter() => 0;
        public override double LastParameter() => knots[knots.Count - 1];
        internal override double[] Breaks() => knots.ToArray();

        /// <summary>The piece holding u and the parameter on its edge.</summary>
        private int Locate(double u, out double t, out double scale)
        {
            int i = 0;
            while (i < curves.Count - 1 && u > knots[i + 1]) i++;
            var c = curves[i];
            double f = c.FirstParameter(), l = c.LastParameter(), k0 = knots[i], k1 = knots[i + 1];
            scale = k1 > k0 ? (l - f) / (k1 - k0) : 1;
            t = reversed[i] ? l - (u - k0) * scale : f + (u - k0) * scale;
            return i;
        }

        /// <summary>The edge holding the wire parameter u (put into e) and the parameter on it.</summary>
        public void Edge(double u, OCTopoDS_Edge e, ref double edgeParam)
        {
            if (curves.Count == 0) return;
            var i = Locate(u, out edgeParam, out _);
            e.CopyFrom(curves[i].Edge());
        }

        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2)
        {
            if (curves.Count == 0) { p = d1 = d2 = new OCgp_XYZ(); return; }
            var i = Locate(u, out var t, out var scale);
            curves[i].Eval(t, out p, out d1, out d2);
            var s = reversed[i] ? -scale : scale;
            d1 = d1.Multiplied(s);
            d2 = d2.Multiplied(scale * scale);
        }
    }

    /// <summary>The face surface where the face is.</summary>
    public partial class OCBRepAdaptor_Surface
    {
        internal readonly OCGeom_Surface surface;
        public OCBRepAdaptor_Surface(OCTopoDS_Face f, bool restriction = true) { surface = OCBRep_Tool.Surface(f); }
        public OCgp_Pnt Value(double u, double v) => surface.Value(u, v);
    }

    /// <summary>Arc length along a curve, and the parameter at a given arc length.</summary>
    public partial class OCGCPnts_AbscissaPoint
    {
        private readonly double param;

        /// <summary>The parameter at the (signed) arc length from u0.</summary>
        public OCGCPnts_AbscissaPoint(OCAdaptor3d_Curve c, double abscissa, double u0)
        {
            double u = u0;
            for (int i = 0; i < 50; i++)
            {
                var err = abscissa - Length(c, u0, u) * (u >= u0 ? 1 : -1);
                if (Math.Abs(err) < 1e-10) break;
                c.Eval(u, out _, out var d1, out _);
                var speed = d1.Modulus();
                if (speed < 1e-12) break;
                u += err / speed;
            }
            param = u;
        }

        public double Parameter() => param;
        public bool IsDone() => true;

        public static double Length(OCAdaptor3d_Curve c) => Length(c, c.FirstParameter(), c.LastParameter());

        /// <summary>Gauss-Legendre integration of the speed, piece by piece between the curve's breaks.</summary>
        public static double Length(OCAdaptor3d_Curve c, double u1, double u2)
        {
            if (u1 > u2) { var t = u1; u1 = u2; u2 = t; }
            // A line runs at constant speed: its length is exact, as the kernel gives it.
            if (((c as OCGeomAdaptor_Curve)?.curve ?? (c as OCBRepAdaptor_Curve)?.curve) is OCGeom_Line)
            {
                c.Eval(u1, out _, out var speed, out _);
                return speed.Modulus() * (u2 - u1);
            }
            var cuts = new List<double> { u1 };
            cuts.AddRange(c.Breaks().Where(b => b > u1 && b < u2));
            cuts.Add(u2);
            double[] x = { -0.9061798459386640, -0.5384693101056831, 0, 0.5384693101056831, 0.9061798459386640 };
            double[] w = { 0.2369268850561891, 0.4786286704993665, 0.5688888888888889, 0.4786286704993665, 0.2369268850561891 };
            double len = 0;
            for (int k = 0; k < cuts.Count - 1; k++)
            {
                const int n = 16;
                double a = cuts[k], h = (cuts[k + 1] - a) / n;
                for (int s = 0; s < n; s++)
                {
                    double mid = a + (s + 0.5) * h;
                    for (int g = 0; g < 5; g++)
                    {
                        c.Eval(mid + x[g] * h / 2, out _, out var d1, out _);
                        len += w[g] * d1.Modulus() * h / 2;
                    }
                }
            }
            return len;
        }
    }

    /// <summary>
    /// Points along a curve whose chords stay within the deflection: each piece between breaks is
    /// split into equal parameter steps, doubled until every chord fits. As in the kernel, the
    /// parameters rise whichever way the range is given.
    /// </summary>
    public partial class OCGCPnts_UniformDeflection
    {
        private readonly List<double> parameters = new List<double>();
        private readonly OCAdaptor3d_Curve curve;

        public OCGCPnts_UniformDeflection(OCAdaptor3d_Curve c, double deflection, bool withControl = true)
            : this(c, deflection, c.FirstParameter(), c.LastParameter(), withControl) { }

        public OCGCPnts_UniformDeflection(OCAdaptor3d_Curve c, double deflection, double u1, double u2, bool withControl = true)
        {
            curve = c;
            if (u1 > u2) { var u = u1; u1 = u2; u2 = u; }
            var cuts = new List<double> { u1 };
            cuts.AddRange(c.Breaks().Where(b => b > u1 && b < u2));
            cuts.Add(u2);
            parameters.Add(u1);
            for (int k = 0; k < cuts.Count - 1; k++)
            {
                int n = 1;
                while (n < 65536 && !Fits(cuts[k], cuts[k + 1], n, deflection)) n *= 2;
                for (int i = 1; i <= n; i++) parameters.Add(cuts[k] + (cuts[k + 1] - cuts[k]) * i / n);
            }
        }

        private bool Fits(double a, double b, int n, double deflection)
        {
            for (int i = 0; i < n; i++)
            {
                double s = a + (b - a) * i / n, e = a + (b - a) * (i + 1) / n;
                var ps = curve.Value(s);
                var line = new OCgp_Vec(ps, curve.Value(e));
                foreach (var f in new[] { 0.25, 0.5, 0.75 })
                {
                    var q = new OCgp_Vec(ps, curve.Value(s + (e - s) * f));
                    var dist = line.Magnitude() < 1e-15 ? q.Magnitude() : q.Crossed(line).Magnitude() / line.Magnitude();
                    if (dist > deflection) return false;
                }
            }
            return true;
        }

        public bool IsDone() => true;
        public int NbPoints() => parameters.Count;
        public double Parameter(int i) => parameters[i - 1];
        public OCgp_Pnt Value(int i) => curve.Value(parameters[i - 1]);
    }

    /// <summary>Curve point, derivative and tangent at a parameter.</summary>
    public partial class OCGeomLProp_CLProps
    {
        private readonly OCgp_XYZ p, d1;
        public OCGeomLProp_CLProps(OCGeom_Curve c, double u, int n, double resolution) { c.Eval(u, out p, out d1, out _); }
        public OCgp_Pnt Value() => new OCgp_Pnt(p);
        public OCgp_Vec D1() => new OCgp_Vec(d1);
        public void Tangent(OCgp_Dir d) => d.c = d1.Normalized();
    }

    /// <summary>Surface point, first derivatives, tangents and normal at (u, v).</summary>
    public partial class OCGeomLProp_SLProps
    {
        internal readonly OCgp_XYZ p, du, dv;
        public OCGeomLProp_SLProps(OCGeom_Surface s, double u, double v, int n, double resolution) { s.Eval(u, v, out p, out du, out dv); }
        public OCgp_Pnt Value() => new OCgp_Pnt(p);
        public OCgp_Vec D1U() => new OCgp_Vec(du);
        public OCgp_Vec D1V() => new OCgp_Vec(dv);
        public void TangentU(OCgp_Dir d) => d.c = du.Normalized();
        public void TangentV(OCgp_Dir d) => d.c = dv.Normalized();
        public OCgp_Dir Normal() => new OCgp_Dir(du.Crossed(dv));
    }

    public partial class OCBRepLProp_SLProps : OCGeomLProp_SLProps
    {
        public OCBRepLProp_SLProps(OCBRepAdaptor_Surface s, double u, double v, int n, double resolution) : base(s.surface, u, v, n, resolution) { }
    }
}
