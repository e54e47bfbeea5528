/*
 * Converts between points and spherical coordinates: the radius, the azimuth about Z measured from
 * +X, and the inclination from +Z. It also keeps a sequence of angles from jumping by a full turn.
 */
using System;
using BELTETRA.OCDotNet;
namespace GALRERIO.Cad.CCUtils
{
    public static class PolarCoords
    {
        public static void CartesianToPolar(this OCgp_Pnt cart, out double radius, out double azimuth, out double inclination)
        {
            radius = cart.Distance(OCgp.Origin());
            
            // At the origin both angles are undefined and set to 0. On the Z axis, where
            // inclination is 0 or π, only the azimuth is set to 0.
            if (radius.IsZero())
            {
                inclination = 0.0;
                azimuth = 0.0;
                return;
            }
            OCgp_Dir dir = cart.ToDir();
            inclination = dir.Angle(OCgp.DZ());
            if(inclination.IsZero()||inclination.EqualValue(Math.PI))
            {
                azimuth = 0.0;
                return;
            }
            OCgp_Dir xyDir = new OCgp_Dir(cart.X(), cart.Y(), 0.0);
            // The azimuth is the signed angle from +X to the point's XY projection, taken about
            // +Z.
            azimuth = OCgp.DX().AngleWithRef(xyDir, OCgp.DZ());
        }
        public static OCgp_Pnt PolarToCartesian(double radius, double azimuth, double inclination)
        {
            // A negative inclination is shifted by π, so -π/4 becomes 3π/4.
            if (inclination < 0)
                inclination = Math.PI + inclination;
            double x = radius * (Math.Sin(inclination) * Math.Cos(azimuth));
            double y = radius * (Math.Sin(inclination) * Math.Sin(azimuth));
            double z = radius * (Math.Cos(inclination));
            return new OCgp_Pnt(x, y, z);
        }
        /// <summary>
        /// 防止角度 -pi ~ pi 之间互相跳变
        /// </summary>
        public static double SameAngle(double oldAngleRad, double newAngleRad)
        {
            if (oldAngleRad.EqualValue(newAngleRad, 0.01))
                return oldAngleRad;
            // IEEERemainder reduces the difference to [-π, π]. An old angle of π-0.001 and a new
            // one of -π+0.002 then differ by about 0.003, so the old angle is kept.
            if(Math.Abs(Math.IEEERemainder(newAngleRad - oldAngleRad, 2*Math.PI)).IsZero(0.01))
            {
                return oldAngleRad;
            }else
            {
                return newAngleRad;
            }
        }
    }
}
