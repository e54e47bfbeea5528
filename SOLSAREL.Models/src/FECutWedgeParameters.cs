/*
 * Holds the bend radius, two clearance values and two gap widths that drive a cut wedge, all in
 * millimetres. It reads and writes them through an archive dictionary named FECutWedgeParameters.
 * Both constructors and LoadFromArchive end with a non-empty Name, derived from BR when none is
 * supplied.
 */
using System;
using BELTETRA.OCDotNet;
using WindMill.Archive;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models

{
    public sealed class FECutWedgeParameters : FEXYZPointAtrributes
    {
        /// <summary>
        /// Lower bound that the value constructor applies to ASW and ASO; LoadFromArchive and the
        /// ASO setter do not apply it.
        /// </summary>
        static readonly double MINIMAL_DISTANCE_BORDER = 1;
        /// <summary>
        /// Defaults are given in inches: ASW 2.032 mm, ASO 0.762 mm, BR 38.1 mm and both gaps 0,
        /// which names the set R1.5.
        /// </summary>
        public FECutWedgeParameters()
        {
            this.ASW = ConvertExtensions.InchToMM(0.080);
            this.ASO = ConvertExtensions.InchToMM(0.030);
            this.Gap2 = ConvertExtensions.InchToMM(0.0);
            this.BR = ConvertExtensions.InchToMM(1.5);
            this.Gap1 = ConvertExtensions.InchToMM(0.0);
            this.Gap2 = ConvertExtensions.InchToMM(0.0);
            this.Name = "R" + Math.Round(ConvertExtensions.MMToInch(this.BR), 1);
        }
        /// <summary>
        /// ASW and ASO below 1 are raised to 1; BR and both gaps are taken exactly as given.
        /// </summary>
        public FECutWedgeParameters(double aSW, double oBR, double aSO, double gap1, double gap2, string name = null)
        {
            this.Name = name;
            this.ASW = aSW;
            this.BR = oBR;
            this.ASO = aSO;
            this.Gap2 = gap2;
            this.Gap1 = gap1;
            if (ASW < MINIMAL_DISTANCE_BORDER)
            {
                ASW = MINIMAL_DISTANCE_BORDER;
            }

            if (ASO < MINIMAL_DISTANCE_BORDER)
            {
                ASO = MINIMAL_DISTANCE_BORDER;
            }

            this.EnsureProperName();
        }
        public double ASW { get; private set; }
        public double BR { get; private set; }
        public double ASO { get; set; }
        public double Gap2 { get; private set; }
        public double Gap1 { get; private set; }
        /// <summary>
        /// ASO, ASW and BR must be present in the dictionary; Gap1 and Gap2 keep their current
        /// values when their keys are absent.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            DataDictionary d = folder.LoadDataDictionary("FECutWedgeParameters");
            this.ASO = d.GetDouble("ASO");
            this.ASW = d.GetDouble("ASW");
            this.BR = d.GetDouble("BR");
            if (d.Contains("Gap2"))
            {
                this.Gap2 = d.GetDouble("Gap2");
            }

            if (d.Contains("Gap1"))
            {
                this.Gap1 = d.GetDouble("Gap1");
            }

            this.EnsureProperName();
        }

        /// <summary>
        /// Builds the name from BR in inches rounded to one decimal: 50 mm is 1.9685 in, so the
        /// name becomes R2.
        /// </summary>
        private void EnsureProperName()
        {
            if (string.IsNullOrEmpty(this.Name))
            {
                this.Name = "R" + Math.Round(ConvertExtensions.MMToInch(this.BR), 1);
            }
        }

        /// <summary>
        /// Gap2 is written under both PL and Gap2, while LoadFromArchive reads only the Gap2 key.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            DataDictionary d = new DataDictionary();
            d.AddValue("ASO", this.ASO);
            d.AddValue("ASW", this.ASW);
            d.AddValue("BR", this.BR);
            d.AddValue("PL", this.Gap2);
            d.AddValue("Gap1", this.Gap1);
            d.AddValue("Gap2", this.Gap2);
            folder.StoreDataDictionary("FECutWedgeParameters", d);
        }
    }
}
