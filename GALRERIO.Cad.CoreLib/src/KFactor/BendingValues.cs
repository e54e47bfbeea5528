/*
 * Parses a text cell such as "1-3:5" into numeric ranges and single values, then tests whether a
 * number matches any of them. AddValues can be called more than once and adds to both lists;
 * Compare then checks a value against each range and each single value. KFactorTable builds one
 * instance per pattern column of each row it scans.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GALRERIO.Cad.CoreLib.KFactor
{
    internal class BendingValues
    {
        public BendingValues()
        {
            Ranges = new List<DoubleRange>();
            Values = new List<double>();
        }

        public List<DoubleRange> Ranges { get; set; }
        public List<double> Values { get; set; }

        public void AddValues(string vstring)
        {
            string s = "";
            if (vstring != null)
                s = vstring;
            
            // Spaces are removed, commas become dots, and ':' separates entries. For example, "0,5
            // - 2 : 3" gives the range 0.5..2 and the value 3. A null input becomes an empty
            // string, which yields one empty entry that the checks reject, so nothing is added.
            foreach(string se in s.Replace(" ","").Replace(",",".").Split(':'))
            {
                if(se.Contains("-"))
                {
                    // Exactly two parts are required, so an entry with a leading minus such as
                    // -1-2 splits into three parts and is skipped.
                    string[] delRange = se.Split('-');
                    if(delRange.Length == 2)
                    {
                        if (OnlyAllowedValues(delRange[0]) && OnlyAllowedValues(delRange[1]))
                        {
                            var sDouble = System.Convert.ToDouble(delRange[0], CultureInfo.GetCultureInfo("en-US"));
                            var eDouble = System.Convert.ToDouble(delRange[1], CultureInfo.GetCultureInfo("en-US"));
                            DoubleRange range = new DoubleRange(sDouble, eDouble);
                            // A range written high to low, such as 5-2, has SwapValues called on
                            // it.
                            if (sDouble > eDouble)
                                range.SwapValues();
                            
                            Ranges.Add(range);
                        }
                    }
                }
                else
                {
                    double cDouble;
                    // Minus is rejected here, so negative single values are dropped. Entries that
                    // fail TryParse are dropped without notice.
                    if (OnlyAllowedValues2(se) && double.TryParse(se, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.GetCultureInfo("en-US"), out cDouble))
                    {
                        Values.Add(cDouble);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the value lies in any range or equals any single value. An instance
        /// with no ranges and no values returns false.
        /// </summary>
        public bool Compare(double value)
        {
            bool compared = true;
            bool range = true;
            bool val = true;
            if (!IsInRange(value))
                range = false;
            if (!IsInValues(value))
                val = false;

            if (!range & !val)
                compared = false;

            return compared;
        }

        /// <summary>
        /// Check if the given value is in the given list of values
        /// </summary>
        /// <param name="dval"></param>
        /// <returns></returns>
        private bool IsInValues(double dval)
        {
            bool retVal = false;
            try
            {
                foreach (var item in Values)
                {
                    if (GALRERIO.Cad.CCUtils.OCUtils.EqualValue(item, dval))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// Check if the given value is in this instance range
        /// </summary>
        /// <param name="dval"></param>
        /// <returns></returns>
        private bool IsInRange(double dval)
        {
            bool retVal = false;
            try
            {
                foreach (var range in this.Ranges)
                {
                    if (GALRERIO.Cad.CCUtils.OCUtils.IsInRange(range.StartValue, range.EndValue, dval))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// Allows only digits, dot, comma and minus; a null or empty string returns false.
        /// </summary>
        public static bool OnlyAllowedValues(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            Regex regex = new Regex(@"[^0-9\.,-]");
            if (regex.IsMatch(s))
                return false;
            return true;
        }

        /// <summary>
        /// Same check as OnlyAllowedValues but without minus.
        /// </summary>
        public static bool OnlyAllowedValues2(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            Regex regex = new Regex(@"[^0-9\.,]");
            if (regex.IsMatch(s))
                return false;
            return true;
        }
    }
}
