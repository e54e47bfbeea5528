/*
 * Applies an OCgp_Trsf lazily to sequences of 3D or 2D points. A 2D point is lifted with To3D,
 * transformed as a 3D point, and turned back into 2D by TopoCast.To2D.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class TransformExtensions
    {
        #region 变换
        /// <summary>
        /// Uses deferred execution, so nothing is transformed until the result is enumerated, and
        /// each enumeration reads the source again.
        /// </summary>
        public static IEnumerable<OCgp_Pnt> TransFormed(this IEnumerable<OCgp_Pnt> points, OCgp_Trsf fransform)
        {
            foreach (var point in points)
            {
                yield return point.Transformed(fransform);
            }
        }

        public static IEnumerable<OCgp_Pnt2d> TransFormed(this IEnumerable<OCgp_Pnt2d> points, OCgp_Trsf fransform)
        {
            foreach (var point in points)
            {
                yield return point.TransFormed(fransform);
            }
        }

        /// <summary>
        /// The sequence overload above calls this once for each 2D point.
        /// </summary>
        public static OCgp_Pnt2d TransFormed(this OCgp_Pnt2d pnt, OCgp_Trsf fransform)
        {
            return TopoCast.To2D(pnt.To3D().Transformed(fransform));
        }
        #endregion
    }
}
