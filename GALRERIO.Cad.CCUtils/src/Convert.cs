/*
 * Holds extension methods for angle and inch/millimetre conversion, plus tolerance-based equality
 * tests for numbers, coordinates, points, directions, vectors and shapes. Most overloads without a
 * tolerance use an absolute 0.001. The direction and parallel tests use 0.01, and every overload
 * with a tolerance argument passes it straight on.
 */
using System;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class ConvertExtensions
    {
        public static double ToRadians(this double deg)
        {
            // For example, 90 / 180 * π gives π/2.
            return deg / 180 * Math.PI;
        }

        public static double ToDegrees(this double rad)
        {
            return (180 * rad / Math.PI);
        }

        public static double InchToMM(this double inch)
        {
            return 25.4 * inch;
        }

        public static double MMToInch(this double mm)
        {
            // 0.03937 is a rounded reciprocal of 25.4, so a round trip is not exact: 100 mm gives
            // 3.937 in, and converting back gives 99.9998 mm.
            return 0.03937 * mm;
        }
    }

    public static class CompareExtensions
    {
        public static bool IsZero(this double val)
        {
            return val.EqualValue(0.0);
        }

        public static bool IsZero(this double val, double tolerance)
        {
            return val.EqualValue(0.0, tolerance);
        }

        public static bool IsZeroXYZ(this OCgp_XYZ val)
        {
            return val.EqualXYZ(OCgp.Origin().XYZ());
        }

        public static bool EqualValue(this double val1, double val2)
        {
            return val1.EqualValue(val2, 0.001);
        }

        public static bool EqualValue(this double val1, double val2, double tolerance)
        {
            // The comparison includes the boundary, so a difference exactly equal to the tolerance
            // counts as equal; for example, 0.0005 is zero under the default 0.001.
            return Math.Abs(val2 - val1) <= tolerance;
        }

        public static bool EqualXYZ(this OCgp_XYZ p1, OCgp_XYZ p2)
        {
            return p1.IsEqual(p2, 1e-3);
        }

        public static bool EqualPoint(this OCTopoDS_Vertex v1, OCTopoDS_Vertex v2)
        {
            return  v1.ToPoint().IsEqual(v2.ToPoint(), 1e-3);
        }

        public static bool EqualPoint(this OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return p1.IsEqual(p2, 1e-3);
        }

        public static bool EqualPoint(this OCgp_Pnt p1, OCgp_Pnt p2, double tolerance)
        {
            return p1.IsEqual(p2, tolerance);
        }

        public static bool EqualDir(this OCgp_Dir d1, OCgp_Dir d2, double tol)
        {
            return d1.IsEqual(d2, tol);
        }

        public static bool EqualVec(this OCgp_Vec v1,OCgp_Vec v2)
        {
            // The arguments are a linear tolerance of 0.001 and an angular tolerance of 0.01
            // radians.
            return v1.IsEqual(v2,0.001,0.01);
        }

        public static bool Parallel(this OCgp_Dir d1, OCgp_Dir d2)
        {
            // Parallel ignores orientation, so opposite directions pass this test but fail
            // EqualDir.
            return d1.IsParallel(d2, 0.01);
        }

        public static bool EqualDir(this OCgp_Dir d1, OCgp_Dir d2)
        {
            return d1.IsEqual(d2, 1e-2);
        }

        public static bool EqualPoint(this OCgp_Pnt2d p1, OCgp_Pnt2d p2, double tolerance)
        {
            return p1.IsEqual(p2, tolerance);
        }

        public static bool EqualPoint(this OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return p1.IsEqual(p2, 1e-3);
        }

        /// <summary>
        /// Identical references, including two nulls, are equal, and exactly one null is unequal.
        /// Otherwise IsEqual compares the underlying shape, its location and its orientation.
        /// </summary>
        public static bool EqualShapeRef(this OCTopoDS_Shape s1, OCTopoDS_Shape s2)
        {
            if (object.ReferenceEquals(s1, s2))
                return true;

            if (s1 is null || s2 is null)
                return false;

            return s1.IsEqual(s2);
        }
    }
}
