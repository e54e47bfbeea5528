/*
 * Yields sample parameters along a curve adaptor, either at even arc-length spacing for straight
 * edges or at spacing bounded by a deflection for other curves, optionally in reverse order. The
 * two-argument overload fills in a spacing of 5 and a tolerance of 0.5 and forwards to the full
 * overload. The full overload is an iterator, so the sampler is built only when enumeration
 * starts.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public static class CurveUniform
    {
        public static IEnumerable<double> Uniform(this OCGeomAdaptor_Curve aCurve, bool reversed, bool straightEdge)
        {
            double abscissa = 5;
            double tolerance = 0.5;
            return aCurve.Uniform(reversed, straightEdge, abscissa, tolerance);
        }

        public static IEnumerable<double> Uniform(this OCGeomAdaptor_Curve aCurve, bool reversed, bool straightEdge, double abscissa, double tolerance)
        {
            const bool WITH_FIRST_LAST = false;

            //straight edges need UniformAbscissa
            if (straightEdge)
            {
                OCGCPnts_UniformAbscissa ua = new OCGCPnts_UniformAbscissa(aCurve, abscissa, tolerance);
                var nrOfPoints = ua.NbPoints();
                for (int i = 1; i <= nrOfPoints; i++)
                {
                    int j = i;
                    if (reversed)
                    {
                        // Mirrors the 1-based index: with 4 points, i = 1..4 maps to j = 4..1.
                        j = nrOfPoints - i +1;
                    }

                    yield return ua.Parameter(j);
                }
            }
            else
            {
                // Here tolerance acts as the deflection and abscissa is not used.
                OCGCPnts_UniformDeflection ud = new OCGCPnts_UniformDeflection(aCurve, tolerance, WITH_FIRST_LAST);
                var nrOfPoints = ud.NbPoints();
                for (int i = 1; i <= nrOfPoints; i++)
                {
                    int j = i;
                    if (reversed)
                    {
                        j = nrOfPoints - i + 1;
                    }

                    yield return ud.Parameter(j);
                }
            }
        }
    }
}
