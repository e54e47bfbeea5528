/*
 * Estimates a springback angle and a stretch factor from measurements of a bent tube. Calculate
 * runs the same leg geometry twice, once with B and once with C. It then divides the measured
 * length by the sum of the two computed leg lengths and subtracts the two leg angles from π. Test
 * feeds one fixed set of measurements through Calculate.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System;

namespace VelviZa.Unbending
{
    public class Measurements
    {
        public double Length;
        public double A;
        public double B;
        public double C;
        public double CLR;
    }

    public class SpringbackResult
    {
        public double SpringbackAngle;
        public double StretchFactor;
    }

    public class SpringBackCalc
    {
        public static SpringbackResult Test()
        {
            Measurements m = new Measurements()
            {
                A = 300,
                B = 250,
                C = 250,
                CLR = 200,
                Length = 600
            };
            var sc = new SpringBackCalc();
            return sc.Calculate(m);
        }

        public SpringbackResult Calculate(Measurements m)
        {
            var lg0 = CalcSideLength(m, m.B);
            var lg1 = CalcSideLength(m, m.C);
            var measured =
                m.Length /
            (lg0.Length + lg1.Length);

            var alpha = Math.PI - (lg0.Alpha + lg1.Alpha);
            return new SpringbackResult()
            {
                SpringbackAngle = alpha,
                StretchFactor = measured
            };
        }

        private class LegResult
        {
            public double Length;
            public double Alpha;
        }

        /// <summary>
        /// AB must be at least A/2, or ac becomes NaN. With the Test values (A 300, B 250, CLR
        /// 200), ac is 200, ab1 is about 180.3 and bc1 is 150. The arc angle is about 1.176 rad,
        /// the leg length about 267.6 and alpha about 0.927 rad. With C equal to B, Calculate then
        /// gives a stretch factor of about 1.12 and an angle of about 1.287 rad.
        /// </summary>
        private LegResult CalcSideLength(Measurements m, double AB)
        {
            // OB
            double ob = AB;
            // Arc 1 begin to center
            double ocArc1 = 0.5 * m.CLR;
            // Arc 2 begin to center
            double oa = 0.5 * m.A;

            // Top triangle
            double ac = Math.Sqrt(ob * ob - oa * oa);
            double oa2 = ac - ocArc1;
            double ab1 = Math.Sqrt(oa2 * oa2 + oa * oa);
            double bc1 = Math.Sqrt(ab1 * ab1 - ocArc1 * ocArc1);

            var alpha1 = Math.Asin(oa / ab1);
            var afi1 = Math.Asin(bc1 / ab1);
            var AB0C = Math.PI - afi1 - alpha1;

            var l = (ocArc1 * AB0C) + bc1;

            var alpha = Math.Atan(ac / oa);
            return new LegResult()
            {
                Alpha = alpha,
                Length = l,
            };
        }
    }
}
