// Part of the BELTETRA.OCDotNet stand-in: the nearest points of two bounded curves, found by
// sampling both and refining the best pair by turns on each curve.
using System;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    internal static class CurveExtrema
    {
        /// <summary>The nearest points on c1 and c2; null when a curve is unbounded.</summary>
        internal static OCExtrema_POnCurv[] Nearest(OCAdaptor3d_Curve c1, OCAdaptor3d_Curve c2)
        {
            double f1 = c1.FirstParameter(), l1 = c1.LastParameter(), f2 = c2.FirstParameter(), l2 = c2.LastParameter();
            if (new[] { f1, l1, f2, l2 }.Any(double.IsInfinity)) return null;
            const int n = 200;
            var pts2 = new OCgp_Pnt[n + 1];
            for (int j = 0; j <= n; j++) pts2[j] = c2.Value(f2 + (l2 - f2) * j / n);
            double u = f1, v = f2, best = double.MaxValue;
            for (int i = 0; i <= n; i++)
            {
                var p = c1.Value(f1 + (l1 - f1) * i / n);
                for (int j = 0; j <= n; j++)
                {
                    var d = p.SquareDistance(pts2[j]);
                    if (d < best) { best = d; u = f1 + (l1 - f1) * i / n; v = f2 + (l2 - f2) * j / n; }
                }
            }
            double h1 = (l1 - f1) / n, h2 = (l2 - f2) / n;
            for (int k = 0; k < 20; k++)
            {
                var q = c1.Value(u);
                v = Refine(c2, q, Math.Max(f2, v - h2), Math.Min(l2, v + h2));
                q = c2.Value(v);
                u = Refine(c1, q, Math.Max(f1, u - h1), Math.Min(l1, u + h1));
            }
            return new[] { new OCExtrema_POnCurv { point = c1.Value(u), param = u }, new OCExtrema_POnCurv { point = c2.Value(v), param = v } };
        }

        /// <summary>The parameter in [a, b] of the point of c nearest to p (ternary search).</summary>
        private static double Refine(OCAdaptor3d_Curve c, OCgp_Pnt p, double a, double b)
        {
            for (int k = 0; k < 60; k++)
            {
                double m1 = a + (b - a) / 3, m2 = b - (b - a) / 3;
                if (c.Value(m1).SquareDistance(p) < c.Value(m2).SquareDistance(p)) b = m2; else a = m1;
            }
            return (a + b) / 2;
        }
    }
}
