/*
 * Converts colors between the OCC color type and System.Drawing.Color, scaling each RGB channel
 * between the 0 to 1 range and 0 to 255; alpha is not carried across.
 */
using BELTETRA.OCDotNet;
using System;
using System.Drawing;

namespace GALRERIO.Cad.CCUtils
{
    public static class OCColors
    {
        public static Color GetColor(OCQuantity_Color qc)
        {
            // Convert.ToInt32 rounds to the nearest even integer, so a channel of 0.5 gives 127.5
            // and becomes 128.
            return Color.FromArgb(
                Convert.ToInt32(qc.Red() * 255),
                Convert.ToInt32(qc.Green() * 255),
                Convert.ToInt32(qc.Blue() * 255));
        }

        public static Color ToColor(this OCQuantity_Color qc)
        {
            return GetColor(qc);
        }

        public static Color GetColor(OCQuantity_NameOfColor c)
        {
            return GetColor(new OCQuantity_Color(c));
        }

        public static OCQuantity_Color GetOCCColor(Color c)
        {
            // Dividing by 255.0 keeps the result fractional; 128 becomes about 0.502.
            return new OCQuantity_Color(c.R / 255.0, c.G / 255.0, c.B / 255.0, OCQuantity_TypeOfColor.Quantity_TOC_RGB);
        }

        public static OCQuantity_Color ToOCCColor(this Color c)
        {
            return GetOCCColor(c);
        }
    }
}
