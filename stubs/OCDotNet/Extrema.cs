// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: projections, extrema and intersections
// (Extrema, GeomAPI, Geom2dInt, IntCurvesFace, GeomLib_Tool) need the real kernel and give a plain
// result here: done with no solution (a nearest point is the input point). The elementary
// helpers ElSLib, ProjLib (point on a plane) and Precision are real, and so are the nearest
// points of a curve to a point (sampled) and of two lines.
using System;
using System.IO;
using System.Text;

namespace BELTETRA.OCDotNet
{
    public enum OCExtrema_ExtAlgo { Extrema_ExtAlgo_Grad, Extrema_ExtAlgo_Tree }

    public partial class OCExtrema_POnCurv
    {
        internal OCgp_Pnt point = new OCgp_Pnt();
        internal double param;
        public OCgp_Pnt Value() => new OCgp_Pnt(point);
        public double Parameter() => param;
    }

    public partial class OCExtrema_ExtPC
    {
        private readonly OCAdaptor3d_Curve curve;
        private OCExtrema_POnCurv nearest;

        public OCExtrema_ExtPC(OCgp_Pnt p, OCAdaptor3d_Curve c) { curve = c; Perform(p); }

        /// <summary>
        /// The nearest point of the curve, found by sampling it at 4000 steps.
        /// </summary>
        public void Perform(OCgp_Pnt p)
        {
            nearest = null;
            double first = curve.FirstParameter(), last = curve.LastParameter(), best = double.MaxValue;
            for (int i = 0; i <= 4000; i++)
            {
                var u = first + (last - first) * i / 4000.0;
                var q = curve.Value(u);
                if (q.Distance(p) < best)
                {
                    best = q.Distance(p);
                    nearest = new OCExtrema_POnCurv { point = q, param = u };
                }
            }
        }
        public bool IsDone() => true;
        public int NbExt() => nearest == null ? 0 : 1;
        public OCExtrema_POnCurv Point(int i) => nearest;
    }

    public partial class OCExtrema_ExtCC
    {
        public OCExtrema_ExtCC(OCAdaptor3d_Curve c1, OCAdaptor3d_Curve c2) { }
        public void Perform() { }
        public bool IsDone() => true;
        public int NbExt() => 0;
        public void Points(int i, OCExtrema_POnCurv p1, OCExtrema_POnCurv p2) { }
    }

    public partial class OCGeomAPI_ProjectPointOnCurve
    {
        private readonly OCgp_Pnt point;
        public OCGeomAPI_ProjectPointOnCurve(OCgp_Pnt p, OCGeom_Curve c) { point = p; }
        public int NbPoints() => 0;
        public OCgp_Pnt NearestPoint() => new OCgp_Pnt(point);
    }

    public partial class OCGeomAPI_ProjectPointOnSurf
    {
        private readonly OCgp_Pnt point;
        public OCGeomAPI_ProjectPointOnSurf(OCgp_Pnt p, OCGeom_Surface s, OCExtrema_ExtAlgo algo) { point = p; }
        public OCGeomAPI_ProjectPointOnSurf(OCgp_Pnt p, OCGeom_Surface s, double umin, double umax, double vmin, double vmax, double tol, OCExtrema_ExtAlgo algo) { point = p; }
        public bool IsDone() => true;
        public int NbPoints() => 0;
        public OCgp_Pnt NearestPoint() => new OCgp_Pnt(point);
        public OCgp_Pnt Point(int i) => new OCgp_Pnt(point);
        public double LowerDistance() => 0;
        public void LowerDistanceParameters(ref double u, ref double v) { }
        public void Parameters(int i, ref double u, ref double v) { }
    }

    /// <summary>
    /// The nearest points of two lines (or lines trimmed), worked out on the lines' own points and
    /// directions: one extremum when they lie within the curves' ranges. Parallel lines and other
    /// curves need the kernel and give none.
    /// </summary>
    public partial class OCGeomAPI_ExtremaCurveCurve
    {
        private readonly OCGeom_Curve curve1, curve2;
        private readonly int count;
        private readonly double param1, param2;

        public OCGeomAPI_ExtremaCurveCurve(OCGeom_Curve c1, OCGeom_Curve c2)
            : this(c1, c2, c1.FirstParameter(), c1.LastParameter(), c2.FirstParameter(), c2.LastParameter()) { }
        public OCGeomAPI_ExtremaCurveCurve(OCGeom_Curve c1, OCGeom_Curve c2, double u1min, double u1max, double u2min, double u2max)
        {
            curve1 = c1; curve2 = c2;
            OCGeom_Line l1 = Line(c1), l2 = Line(c2);
            if (l1 == null || l2 == null) return;
            // P1 + s D1 and P2 + t D2 are nearest where P1 + s D1 - P2 - t D2 is normal to D1 and D2.
            OCgp_XYZ d1 = l1.pos.dir.c, d2 = l2.pos.dir.c, w = l1.pos.loc.c.Subtracted(l2.pos.loc.c);
            double b = d1.Dot(d2), d = d1.Dot(w), e = d2.Dot(w), den = 1 - b * b;
            if (den < 1e-12) return;
            param1 = (b * e - d) / den;
            param2 = (e - b * d) / den;
            const double tol = 1e-9;
            if (param1 >= u1min - tol && param1 <= u1max + tol && param2 >= u2min - tol && param2 <= u2max + tol) count = 1;
        }
        private static OCGeom_Line Line(OCGeom_Curve c) => ((c as OCGeom_TrimmedCurve)?.BasisCurve() ?? c) as OCGeom_Line;
        public int NbExtrema() => count;
        public void NearestPoints(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            if (count == 0) return;
            p1.c = curve1.Value(param1).c;
            p2.c = curve2.Value(param2).c;
        }
        public void LowerDistanceParameters(ref double u1, ref double u2) { if (count > 0) { u1 = param1; u2 = param2; } }
        public void Parameters(int i, ref double u1, ref double u2) => LowerDistanceParameters(ref u1, ref u2);
    }

    public partial class OCGeomAPI_IntCS
    {
        public OCGeomAPI_IntCS(OCGeom_Curve c, OCGeom_Surface s) { }
        public bool IsDone() => true;
        public int NbPoints() => 0;
        public OCgp_Pnt Point(int i) => new OCgp_Pnt();
        public void Parameters(int i, ref double u, ref double v, ref double w) { }
    }

    public partial class OCIntCurvesFace_ShapeIntersector
    {
        public void Load(OCTopoDS_Shape s, double tol) { }
        public void Perform(OCgp_Lin l, double pinf, double psup) { }
        public bool IsDone() => true;
        public int NbPnt() => 0;
        public OCgp_Pnt Pnt(int i) => new OCgp_Pnt();
        public double WParameter(int i) => 0;
        public OCTopoDS_Face Face(int i) => new OCTopoDS_Face();
    }

    public static partial class OCGeomLib_Tool
    {
        public static bool Parameters(OCGeom_Surface s, OCgp_Pnt p, double maxDist, ref double u, ref double v) => false;
    }

    public partial class OCGeom2d_Curve : OCStandard_Transient { }

    public static partial class OCGeomAPI
    {
        /// <summary>Needs the kernel: no 2d curve is made (null).</summary>
        public static OCGeom2d_Curve To2d(OCGeom_Curve c, OCgp_Pln p) => null;
    }

    public partial class OCGeom2dAdaptor_Curve
    {
        public OCGeom2dAdaptor_Curve(OCGeom2d_Curve c) { }
    }

    public partial class OCIntRes2d_IntersectionPoint
    {
        public double ParamOnFirst() => 0;
        public double ParamOnSecond() => 0;
    }

    public partial class OCGeom2dInt_GInter
    {
        public OCGeom2dInt_GInter(OCGeom2dAdaptor_Curve c1, OCGeom2dAdaptor_Curve c2, double tolInter, double tol) { }
        public bool IsDone() => true;
        public int NbPoints() => 0;
        public OCIntRes2d_IntersectionPoint Point(int i) => new OCIntRes2d_IntersectionPoint();
    }

    public static partial class OCElSLib
    {
        public static OCgp_Pnt Value(double u, double v, OCgp_Pln p) => new OCGeom_Plane(p).Value(u, v);
    }

    public static partial class OCProjLib
    {
        /// <summary>The (u, v) of the point projected onto the plane.</summary>
        public static OCgp_Pnt2d Project(OCgp_Pln p, OCgp_Pnt point) => new OCgp_Pnt2d(new OCGeom_Plane(p).ParametersOf(point));
    }

    public static partial class OCPrecision
    {
        public static double Infinite() => 2e100;
    }

    public static partial class OCGeomTools
    {
        /// <summary>A short text description, written as one length-prefixed string.</summary>
        public static void Dump(OCStandard_Transient g, Stream stream) =>
            new BinaryWriter(stream, Encoding.UTF8, true).Write(g == null ? "Null" : g.DynamicType().Name() + "\n");
    }
}
