/*
 * Degree and radian conversion as double extensions: 180.0.ToRad() is about 3.14159, and
 * Math.PI.ToDeg() is about 180.
 */
using System; 

namespace GALRERIO.Cad.Utils
{
    public static class UnitConversion
    {
        static double DegToRad = Math.PI / 180.0;
        static double RadToDeg = 180.0 / Math.PI;

        public static double ToRad(this double deg)
        {
            return deg * DegToRad;
        }
        public static double ToDeg(this double rad)
        {
            return rad * RadToDeg;
        }
    }
}
