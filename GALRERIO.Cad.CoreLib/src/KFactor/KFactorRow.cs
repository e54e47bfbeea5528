/*
 * Stores one k-factor table row: nullable thickness, angle and radius plus a k value, each read
 * and written through a short-named property.
 */
using System;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.CoreLib.KFactor
{
    [Serializable]
    public class KFactorRow
    {
        private double? Thickness;
        private double? InAngle;
        private double? Radius;
        private double? KFactor;
        
        
        /// <summary>
        /// Converts the text inputs with TCUtils.StrToDouble and
        /// BendingValues.ConvertAngleStrToDouble, then delegates to the nullable constructor.
        /// </summary>
        public KFactorRow(string thickness, string angle, string radius, double k_factor):
            this(TCUtils.StrToDouble(thickness), BendingValues.ConvertAngleStrToDouble(angle), 
                TCUtils.StrToDouble(radius), k_factor)
        {

        }

        /// <summary>
        /// Both constructors store a non-null k, although the K setter accepts null.
        /// </summary>
        public KFactorRow(double? thicknes, double? angle, double? radius, double k_factor)
        {
            Thickness = thicknes;
            InAngle = angle;
            Radius = radius;
            KFactor = k_factor;
        }

        public double? T
        {
            set { Thickness = value; }
            get { return Thickness; }
        }
        public double? Angle
        {
            set { InAngle = value; }
            get { return InAngle; }
        }
        public double? R
        {
            set { Radius = value; }
            get { return Radius; }
        }
        public double? K
        {
            set { KFactor = value; }
            get { return KFactor; }
        }
    }

}
