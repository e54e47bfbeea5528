/*
 * Treats two points as equal when OCUtils.EqualPoint matches them within a tolerance, 0.001 by
 * default.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class PointCompare : IEqualityComparer<OCgp_Pnt>
    {
        private double tolerance;

        public PointCompare(double tolerance = 0.001)
        {
            this.tolerance = tolerance;
        }

        public bool Equals(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return GALRERIO.Cad.CCUtils.OCUtils.EqualPoint(p1, p2, tolerance);
        }

        /// <summary>
        /// Close points would hash differently, so a constant hash makes hashed collections always
        /// decide by the tolerant Equals.
        /// </summary>
        public int GetHashCode(OCgp_Pnt obj)
        {
            return 0;
        }
    }
}
