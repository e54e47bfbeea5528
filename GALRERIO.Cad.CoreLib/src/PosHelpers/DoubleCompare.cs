/*
 * Orders doubles in descending order. Values within the tolerance (default 0.001) compare as
 * equal. For example, Compare(1, 2) returns 1, so 1 sorts after 2.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public class DoubleCompare : IComparer<double>
    {
        double _tolerance = 0.001;

        public DoubleCompare()
        {

        }

        public DoubleCompare(double tolerance)
        {
            this._tolerance = tolerance;
        }
        public int Compare(double x, double y)
        {
            if(OCUtils.EqualValue(x, y, _tolerance))
            {
                return 0;
            }

            if (!(x > y))
            {
                return 1;
            }


            return -1;
        }
    }
}
