// Part of the BELTETRA.OCDotNet stand-in: what the DXF reader and writer (006 DxfLib) call. Ellipses
// evaluate for real; edges on circles and ellipses between parameters take the range the kernel
// takes; B-spline curves hold their poles, weights, knots and multiplicities.
using System;
using System.IO;

namespace BELTETRA.OCDotNet
{
    public partial class OCgp_Elips
    {
        internal OCgp_Ax2 pos;
        internal double majorRadius, minorRadius;
        public OCgp_Elips(OCgp_Ax2 a, double majorRadius, double minorRadius)
        {
            pos = new OCgp_Ax2(a);
            this.majorRadius = majorRadius;
            this.minorRadius = minorRadius;
        }
    }

    /// <summary>P(u) = centre + X·major·cos u + Y·minor·sin u.</summary>
    public partial class OCGeom_Ellipse : OCGeom_Conic
    {
        internal double majorRadius, minorRadius;
        internal OCGeom_Ellipse() { }
        public OCGeom_Ellipse(OCgp_Elips e) : this(e.pos, e.majorRadius, e.minorRadius) { }
        public OCGeom_Ellipse(OCgp_Ax2 a, double major, double minor) { pos = new OCgp_Ax2(a); majorRadius = major; minorRadius = minor; }
        public OCgp_Ax1 XAxis() => new OCgp_Ax1(pos.loc, pos.x);
        public double MajorRadius() => majorRadius;
        public double MinorRadius() => minorRadius;
        internal override void Eval(double u, out OCgp_XYZ p, out OCgp_XYZ d1, out OCgp_XYZ d2)
        {
            var x = pos.x.c.Multiplied(majorRadius);
            var y = pos.y.c.Multiplied(minorRadius);
            double c = Math.Cos(u), s = Math.Sin(u);
            p = pos.loc.c.Added(x.Multiplied(c)).Added(y.Multiplied(s));
            d1 = x.Multiplied(-s).Added(y.Multiplied(c));
            d2 = x.Multiplied(-c).Added(y.Multiplied(-s));
        }
        internal override OCGeom_Curve Moved(OCgp_Trsf t) =>
            new OCGeom_Ellipse(pos.Transformed(t), majorRadius * Math.Abs(t.ScaleFactor()), minorRadius * Math.Abs(t.ScaleFactor()));
        internal override double ParameterOf(OCgp_Pnt p)
        {
            var d = p.c.Subtracted(pos.loc.c);
            var a = Math.Atan2(d.Dot(pos.y.c) / minorRadius, d.Dot(pos.x.c) / majorRadius);
            return a < 0 ? a + 2 * Math.PI : a;
        }
        internal override void Save(BinaryWriter w) { SaveAx3(w, new OCgp_Ax3(pos)); w.Write(majorRadius); w.Write(minorRadius); }
        internal override void Load(BinaryReader r) { pos = LoadAx3(r).Ax2(); majorRadius = r.ReadDouble(); minorRadius = r.ReadDouble(); }
    }

    public partial class OCBRepBuilderAPI_MakeEdge
    {
        /// <summary>
        /// As the kernel does for periodic curves, u1 is brought into [0, 2PI[ and u2 into
        /// ]u1, u1 + 2PI], so 270° to 90° runs through 0° and equal parameters give a full turn.
        /// </summary>
        public OCBRepBuilderAPI_MakeEdge(OCgp_Circ c, double u1, double u2) { result = NewPeriodicEdge(new OCGeom_Circle(c), u1, u2); }
        public OCBRepBuilderAPI_MakeEdge(OCgp_Elips e, double u1, double u2) { result = NewPeriodicEdge(new OCGeom_Ellipse(e), u1, u2); }

        static OCTopoDS_Edge NewPeriodicEdge(OCGeom_Curve c, double u1, double u2)
        {
            const double period = 2 * Math.PI;
            u1 -= period * Math.Floor(u1 / period);
            u2 -= period * Math.Floor((u2 - u1) / period);
            if (u2 - u1 < 1e-12) u2 += period;
            return NewEdge(c, u1, u2);
        }
    }

    /// <summary>Holds poles, weights, knots and multiplicities (1-based, as in the kernel).</summary>
    public partial class OCGeom_BSplineCurve
    {
        internal OCgp_Pnt[] poles = new OCgp_Pnt[0];
        internal double[] weights;
        internal int[] mults = new int[0];
        internal bool periodic;
        internal OCGeom_BSplineCurve() { }
        public OCGeom_BSplineCurve(OCTColgp_Array1OfPnt poles, OCTColStd_Array1OfReal knots, OCTColStd_Array1OfInteger multiplicities, int degree, bool periodic)
            : this(poles, null, knots, multiplicities, degree, periodic) { }
        /// <summary>
        /// Copies the arrays without checking them, unlike the kernel, which throws a construction
        /// error when the pole, weight, knot and multiplicity counts do not agree with the degree.
        /// </summary>
        public OCGeom_BSplineCurve(OCTColgp_Array1OfPnt poles, OCTColStd_Array1OfReal weights, OCTColStd_Array1OfReal knots,
            OCTColStd_Array1OfInteger multiplicities, int degree, bool periodic)
        {
            this.poles = (OCgp_Pnt[])poles.items.Clone();
            this.weights = (double[])weights?.items.Clone();
            this.knots = (double[])knots.items.Clone();
            mults = (int[])multiplicities.items.Clone();
            this.degree = degree;
            this.periodic = periodic;
        }
        public int NbPoles() => poles.Length;
        /// <summary>
        /// An index out of range throws the .NET IndexOutOfRangeException here, where the kernel
        /// throws its own out-of-range exception.
        /// </summary>
        public OCgp_Pnt Pole(int i) => poles[i - 1];
        public double Knot(int i) => knots[i - 1];
        public int Multiplicity(int i) => mults[i - 1];
        public bool IsRational() => weights != null;
        public double Weight(int i) => weights == null ? 1 : weights[i - 1];
        public override double FirstParameter() => knots.Length > 0 ? knots[0] : 0;
        public override double LastParameter() => knots.Length > 0 ? knots[knots.Length - 1] : 0;
        public override bool IsPeriodic() => periodic;
        public override bool IsClosed() => periodic || (poles.Length > 1 && poles[0].Distance(poles[poles.Length - 1]) <= 1e-7);
    }

    // 006 builds these in using blocks; they hold no native memory here.
    public partial class OCBRepBuilderAPI_MakeShape : IDisposable { }
    public partial class OCTColgp_Array1OfPnt : IDisposable { public void Dispose() { } }
    public partial class OCTColStd_Array1OfReal : IDisposable { public void Dispose() { } }
    public partial class OCTColStd_Array1OfInteger : IDisposable { public void Dispose() { } }
}
