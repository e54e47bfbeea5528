/*
 * Holds the settings PathMaker reads to shape a cut path: lead, overcut and offset lengths, start
 * and end rotations, direction, resampling tolerance and wire kind. Values are fixed at
 * construction except StartPointInfo and the two rotations, which have setters. A zero lead-in,
 * lead-out or overcut length turns that part off.
 */
namespace SOLSAREL.Models
{
    public sealed class PathMakerInput
    {
        public double LeadInLength { get; }
        public double LeadOutLength { get; }
        public double OverCutLength { get; }
        public GALRERIO.Cad.CoreLib.StartPointInfo StartPointInfo { get; set; }
        public bool IsOpenWire { get; }
        public double StartOffset { get; }
        public bool LeadInAtCenter { get; }
        public double EndOffset { get; }
        /// <summary>
        /// Used as the angle of OCgp_Trsf.SetRotation about the point normal; zero skips the
        /// rotation.
        /// </summary>
        public double RotationStart { get; set; }
        public double RotationEnd { get; set; }
        public bool Reversed { get; }
        /// <summary>
        /// Zero makes PathMaker use 0.01 instead.
        /// </summary>
        public double Deflection { get; }
        public double MaxSegmentLengthStraightEdges { get; }

        public PathMakerInput(
            double leadInLength,
            double leadOutLength,
            double overCutLength,
            double startOffset,
            double endOffset,
            double rotationStart,
            double rotationEnd,
            bool reversed,
            bool leadInAtCenter,
            GALRERIO.Cad.CoreLib.StartPointInfo startPointInfo,
            double deflection,
            double maxSegmentLengthStraightEdges,
            bool isOpenWire)
        {
            LeadInLength = leadInLength;
            LeadOutLength = leadOutLength;
            OverCutLength = overCutLength;
            StartPointInfo = startPointInfo;
            RotationStart = rotationStart;
            RotationEnd = rotationEnd;
            IsOpenWire = isOpenWire;
            StartOffset = startOffset;
            LeadInAtCenter = leadInAtCenter;
            EndOffset = endOffset;
            Reversed = reversed;
            Deflection = deflection;
            MaxSegmentLengthStraightEdges = maxSegmentLengthStraightEdges;
        }
    }
}
