/*
 * String extensions that parse a double with the current culture. GetDbl throws a plain Exception
 * on failure, while IsValidDbl only reports whether parsing succeeds.
 */
using System;

namespace GALRERIO.Cad.Utils
{
    public static class StringExtensions
    {
        public static double GetDbl(this string text)
        {
            double d = 0;
            if (double.TryParse(text, out d) == false)
            {
                throw new Exception("Double parse error");
            }

            return d;
        }

        public static bool IsValidDbl(this string text)
        {
            double d = 0;
            if (double.TryParse(text, out d) == false)
            {
                return false;
            }
            return true;
        }



    }
}
