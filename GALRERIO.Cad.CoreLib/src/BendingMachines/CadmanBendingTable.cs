/*
 * Loads a semicolon-separated bending table from a text file into a shared static instance and
 * answers lookups by material and thickness. InitFromFile must run first: it replaces Instance,
 * which stays null when the file is missing, and the lookup methods then read that instance's
 * Rows. GetDie and GetMachine return fields of the first matching 90-degree row. GetData collects
 * the rows on the same side of 90 degrees as the requested angle, sorts them by angle and hands
 * them to InterpolateAngle, which blends their bend deduction and radius by Lagrange
 * interpolation.
 */
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.BendingMachines
{
    public class CadmanBendingTable
    {
        /// <summary>
        /// Holds the table loaded by InitFromFile; it is null when the file name is empty or the
        /// file does not exist.
        /// </summary>
        public static CadmanBendingTable Instance { get; set; }

        public List<CadmanBendingTableRow> Rows { get; set; }

        public static void InitFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                Instance = null;
                return;
            }
            // Instance is assigned before any line is parsed, so an exception from a malformed
            // line leaves it holding only the rows read before that line.
            Instance = new CadmanBendingTable();
            Instance.Rows = new List<CadmanBendingTableRow>();

            CultureInfo culture = CultureInfo.InvariantCulture.Clone() as CultureInfo;
            culture.NumberFormat.NumberDecimalSeparator = ".";

            foreach (string r in File.ReadAllLines(fileName))
            {
                // Commas anywhere in the line become dots before splitting on ';', so a decimal
                // comma such as 1,5 parses as 1.5; this also applies to the material and die text.
                var nRid = r.Replace(',', '.');
                // Field order is material, thickness, angle, bend deduction, radius, die and an
                // optional machine. A line with fewer than six fields throws
                // IndexOutOfRangeException, and a non-numeric number field throws FormatException.
                string[] row = nRid.Split(';');
                CadmanBendingTableRow newRow = new CadmanBendingTableRow
                {
                    Material = row[0],
                    Thickness = double.Parse(row[1], culture),
                    Angle = double.Parse(row[2], culture),
                    BendDeduction = double.Parse(row[3], culture),
                    CalculatedRadius = double.Parse(row[4], culture),
                    Die = row[5]
                };
                if (row.Length > 6)
                {
                    newRow.Machine = row[6];
                }
                else
                {
                    // When there is no seventh field, the machine is chosen from the first
                    // character of the material.
                    newRow.Machine = newRow.Material.StartsWith("1") ? "36142" : "35834";
                }
                Instance.Rows.Add(newRow);
            }
        }

        public string GetDie(string material, double thickness)
        {
            // Only rows with an angle of exactly 90 are considered, and the first one in file
            // order wins; GetMachine uses the same match.
            CadmanBendingTableRow row = Rows.FirstOrDefault(r => r.Material == material
                && OCUtils.EqualValue(r.Thickness, thickness)
                && r.Angle == 90.0
                );
            if (row == null)
            {
                return string.Empty;
            }
            return row.Die;
        }

        public string GetMachine(string material, double thickness)
        {
            CadmanBendingTableRow row = Rows.FirstOrDefault(r => r.Material == material
                && OCUtils.EqualValue(r.Thickness, thickness)
                && r.Angle == 90.0
                );
            if (row == null)
            {
                return string.Empty;
            }
            return row.Machine;
        }

        public bool GetData(string material, double thickness, double angle,
            out double bendDeduction, out double calculatedRadius)
        {
            CadmanBendingTableRow[] results;
            // An angle of exactly 90 takes this branch. Rows at 90 belong to both sets, so
            // interpolation on either side passes through the 90-degree row.
            if (angle >= 90.0)
            {
                results = Rows.Where(r => r.Material == material
                    && OCUtils.EqualValue(r.Thickness, thickness)
                    && r.Angle >= 90.0
                    ).OrderBy(r => r.Angle).ToArray();
            }
            else
            {
                results = Rows.Where(r => r.Material == material
                    && OCUtils.EqualValue(r.Thickness, thickness)
                    && r.Angle <= 90.0
                    ).OrderBy(r => r.Angle).ToArray();
            }
            if (results.Length == 0)
            {
                bendDeduction = double.NaN;
                calculatedRadius = double.NaN;
                return false;
            }
            return InterpolateAngle(angle, results, out bendDeduction, out calculatedRadius);
        }

        /// <summary>
        /// Computes a Lagrange polynomial: row j is weighted by the product over every other row m
        /// of (angle - angle_m) / (angle_j - angle_m). With rows at 90 and 120 and an angle of 100,
        /// the weights are 2/3 and 1/3. A single row returns its own values for any angle. The
        /// angles in results must be distinct, because an equal pair makes div zero. The method
        /// always returns true.
        /// </summary>
        public bool InterpolateAngle(double angle, CadmanBendingTableRow[] results, out double bendDeduction, out double calculatedRadius)
        {
            double sBD = 0.0;
            double sR = 0.0;
            for (int j = 0; j < results.Length; j++)
            {
                double mul = 1;
                double div = 1;
                for (int m = 0; m < results.Length; m++)
                {
                    if (m != j)
                    {
                        mul *= (angle - results[m].Angle);
                        div *= (results[j].Angle - results[m].Angle);
                    }
                }
                sBD += results[j].BendDeduction * (mul / div);
                sR += results[j].CalculatedRadius * (mul / div);
            }
            bendDeduction = sBD;
            calculatedRadius = sR;
            return true;
        }

    }

    public class CadmanBendingTableRow
    {
        public string Material { get; set; }
        public double Thickness { get; set; }
        public double Angle { get; set; }
        public double BendDeduction { get; set; }
        public double CalculatedRadius { get; set; }
        public string Die { get; set; }
        public string Machine { get; set; }
        public override string ToString()
        {
            return $"{Material} ({Thickness} mm - {Angle} gr): BD={BendDeduction}, R={CalculatedRadius}, Die={Die}, Machine={Machine}";
        }
    }
}
