/*
 * Compares doubles by EqualValue within a tolerance, 0.001 by default, for use as a dictionary or
 * set comparer.
 */
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class ValueCompare : IEqualityComparer<double>
    {
        private double tolerance;

        public ValueCompare(double tolerance = 0.001)
        {
            this.tolerance = tolerance;
        }

        public bool Equals(double x, double y)
        {
            return x.EqualValue(y, tolerance);
        }

        /// <summary>
        /// A constant hash forces every lookup to go through the tolerant Equals.
        /// </summary>
        public int GetHashCode(double obj)
        {
            return 0;
        }
    }
}
