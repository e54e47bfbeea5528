/*
 * Settings for cutting edges into point sequences: a deflection, a control flag, a maximum
 * straight-segment length and a minimal count of straight segments. All values are fixed at
 * construction.
 */
namespace GALRERIO.Cad.CoreLib
{
    public class SegmentationParameters
    {
        /// <summary>
        /// The single constructor overwrites every initializer, so only the constructor's arguments
        /// and defaults take effect.
        /// </summary>
        public double Deflection { get; } = 0.1;
        public bool WithControl { get; } = true;
        public int MinimalNumberStraightSegments { get; } = 1;

        public SegmentationParameters(double deflection, bool withControl = true, double maximumStraightSegmentLength = 0, int minimalNumberStraightSegments = 1)
        {
            this.Deflection = deflection;
            this.WithControl = withControl;
            this.MaximumStraightSegmentLength = maximumStraightSegmentLength;
            this.MinimalNumberStraightSegments = minimalNumberStraightSegments;
        }

        public double MaximumStraightSegmentLength { get; }
    }
}
