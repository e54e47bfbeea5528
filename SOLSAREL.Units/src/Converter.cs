/*
 * Converts lengths and volumes between units by passing through millimeters and cubic millimeters,
 * and formats the results as text with a unit label. Each To table holds how many target units one
 * base unit makes, and each From table holds the reciprocals built by Inverted. A conversion
 * multiplies by From[from] and then by To[to]. Strings are parsed with the invariant culture, so a
 * dot is always the decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SOLSAREL.Units
{
    public enum VolumeUnit { CubicMeter, CubicFeet, Barrels }
    public enum LengthUnit { Feet, Meter, Decimeter, Centimeter, Milimeter, Inch, Km }
    public static class Converter
    {
        /// <summary>
        /// Barrels per cubic millimeter. It must stay above VolumeTo because static fields
        /// initialize in textual order and VolumeTo reads this value.
        /// </summary>
        private static double BARREL = 6.2898105697751 / Math.Pow(1000, 3);
        /// <summary>
        /// Base unit that GlobalUnitSystem converts from and to. The factor tables are fixed per
        /// millimeter and do not change when this field changes.
        /// </summary>
        public static LengthUnit InternalLength = LengthUnit.Milimeter;
        /// <summary>
        /// Units per millimeter: a millimeter value times the factor gives the target unit, e.g.
        /// 1000 mm * 0.001 = 1 m.
        /// </summary>
        private static Dictionary<LengthUnit, double> LengthTo = new Dictionary<LengthUnit, double>()
        {
            { LengthUnit.Meter, 0.001 },
            { LengthUnit.Decimeter, 0.01 },
            { LengthUnit.Centimeter, 0.1 },
            { LengthUnit.Milimeter, 1 },
            { LengthUnit.Feet, FEET },
            {LengthUnit.Inch,  0.0393700788 },
            {LengthUnit.Km,  1 / (Math.Pow(1000, 2))}
        };
        /// <summary>
        /// Millimeters per unit. It is declared after LengthTo so that table already exists when it
        /// is inverted.
        /// </summary>
        private static Dictionary<LengthUnit, double> LengthFrom = LengthTo.Inverted();
        /// <summary>
        /// Units per cubic millimeter, e.g. 1e9 mm3 * 1e-9 = 1 m3.
        /// </summary>
        private static Dictionary<VolumeUnit, double> VolumeTo = new Dictionary<VolumeUnit, double>()
        {
            { VolumeUnit.CubicMeter, 1 / Math.Pow(1000, 3) },
            { VolumeUnit.CubicFeet, 3.531466688252347e-08 },
            { VolumeUnit.Barrels, BARREL }
        };
        private static Dictionary<VolumeUnit, double> VolumeFrom = VolumeTo.Inverted();
        private const double FEET = 0.0032808399;
        public static double ConvertVolume(this double val, VolumeUnit from, VolumeUnit to)
        {
            if (from == to)
                return val;
			// Goes through cubic millimeters: 1 m3 to bbl is 1 * 1e9 * 6.2898e-9, which is about
			// 6.29.
			return val * VolumeFrom[from] *  VolumeTo[to];
        }

        public static double ConvertLength(this double val, LengthUnit from, LengthUnit to)
        {
            if (from == to)
                return val;
			// Example: 2 ft to m is 2 * (1 / 0.0032808399) = 609.6 mm, then 609.6 * 0.001 = 0.6096
			// m. When the units are equal, the input is returned untouched, which avoids rounding
			// drift from the two factors.
			return val * LengthFrom[from] * LengthTo[to];
        }

        public static double Parse(this string s)
        {
            // With the invariant culture, "1.5" parses the same on every machine; malformed text
            // throws FormatException.
            return Double.Parse(s, CultureInfo.InvariantCulture);
        }

        public static IEnumerable<double> ConvertLength(this IEnumerable<string> values, LengthUnit from, LengthUnit to)
        {
            // Lazy: parsing and conversion happen only when the result is enumerated, so a bad
            // string throws at that point and not here.
            return values.Select(v => ConvertLength(v.Parse(), from, to));
        }

        public static IEnumerable<double> Convert(this IEnumerable<double> values, LengthUnit from, LengthUnit to)
        {
            return values.Select(v => ConvertLength(v, from, to));
        }

        public static string ToFriendly(this double val, LengthUnit from, LengthUnit to, int digits = 2)
        {
            // Rounds after converting, e.g. 1500 mm to m with 2 digits gives "1.5 [mtr]"; trailing
            // zeros are not padded.
            var real = Math.Round(val.ConvertLength(from, to), digits).ToString(CultureInfo.InvariantCulture);
            return $"{real} [{LenghtNames[to]}]";
        }

        public static string ToFriendly(this double val, VolumeUnit from, VolumeUnit to, int digits = 2)
        {
            var real = Math.Round(val.ConvertVolume(from, to), digits).ToString(CultureInfo.InvariantCulture);
            return $"{real} [{VolumeNames[to]}]";
        }

        public static Dictionary<LengthUnit, string> LenghtNames = new Dictionary<LengthUnit, string>()
        {
            { LengthUnit.Meter, "mtr" },

            { LengthUnit.Centimeter, "cm" },
            { LengthUnit.Decimeter, "dm" },
            { LengthUnit.Milimeter, "mm" },
            { LengthUnit.Feet, "ft" },
            { LengthUnit.Inch, "inch" },
            { LengthUnit.Km, "km" },
        };
        private static Dictionary<VolumeUnit, string> VolumeNames = new Dictionary<VolumeUnit, string>()
        {
            { VolumeUnit.CubicMeter, "m3" },
            { VolumeUnit.CubicFeet, "ft3" },
            { VolumeUnit.Barrels, "bbl" }
        };

        /// <summary>
        /// Builds a new dictionary of reciprocals and leaves the input unchanged.
        /// </summary>
        private static Dictionary<T, double> Inverted<T>(this Dictionary<T, double> orginal)
        {
            var result = new Dictionary<T, double>();
            foreach(var item in orginal)
            {
                result[item.Key] = 1 / item.Value;
            }
            return result;
        }
    }
}
