/*
 * Holds nesting settings with inline defaults. ResetToDefault reassigns the same values, so a
 * changed default must be edited in both places. The archive overrides only call the base node
 * handling.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class NestOptions : JD2Node
    {
        public BoolYesNo UseHoles { get; set; } = BoolYesNo.Yes;

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
        }

        /// <summary>
        /// E.g. Space returns to a quarter inch, 6.35 mm, and Rotations to 4, the same as a freshly
        /// built instance.
        /// </summary>
        public void ResetToDefault()
        {
            OverrideDesiredNumberForAll = BoolYesNo.No;
            DesiredNumberForAll = 1;
            Space = ConvertExtensions.InchToMM(0.25);
            Rotations = 4;
            TimeOutInSeconds = 120;
            UseHoles = BoolYesNo.Yes;
            WeightFactorArea = 3.0;
            WeightFactorWidth = 1.0;
            WeightFactorHeight = 3.0;
            WeightFactorY = 0.03;
            WeightFactorX = 0.01;
        }

        public BoolYesNo OverrideDesiredNumberForAll { get; set; } = BoolYesNo.No;
        public int DesiredNumberForAll { get; set; } = 1;
        public double Space { get; set; } = ConvertExtensions.InchToMM(0.25);
        public int Rotations { get; set; } = 4;
        public int TimeOutInSeconds { get; set; } = 120;
        public double WeightFactorArea { get; set; } = 3.0;
        public double WeightFactorWidth { get; set; } = 1.0;
        public double WeightFactorHeight { get; set; } = 3.0;
        public double WeightFactorY { get; set; } = 0.03;
        public double WeightFactorX { get; set; } = 0.01;



    }

}
