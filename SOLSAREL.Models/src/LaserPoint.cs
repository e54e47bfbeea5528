/*
 * Plain data for one laser point: a position plus angle, tilt and angle-with-surface values, with
 * no behavior.
 */
using BELTETRA.OCDotNet;




namespace SOLSAREL.Models
{
    public class LaserPoint
    {
        public OCgp_Pnt Point;
        public double Angle;
        public double Tilt;
        public double AngleWithSurface;


    }
}
