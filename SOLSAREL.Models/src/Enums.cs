/*
 * Declares the value sets used by the model types in namespace SOLSAREL.Models, plus one
 * point-in-polygon result in namespace SharpNest. Most enums leave their values implicit. Their
 * members therefore number from zero in declaration order, so reordering or inserting a member
 * changes every integer already stored for the members after it.
 */
using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    /// <summary>
    /// The values are pinned explicitly from 0 to 9, so Manual is also what an uninitialized field
    /// of this type holds.
    /// </summary>
    public enum PlateOriginType
    {
        Manual = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
        Type7 = 7,
        Type8 = 8,
        Type9 = 9
    }

    public enum EndType
    {
        etClosedPolygon,
        etClosedLine,
        etOpenButt,
        etOpenSquare,
        etOpenRound
    }

    public enum MachineToolType
    {
        Plasma,
        Scriber,
        Marker,
        DrillHead1,
        DrillHead2
    }

    public enum BendLocation
    {
        Start,
        Center,
        End
    }

    public enum MotionType
    {
        LeadIn,
        LeadOut,
        Overcut,
        Feed,
        Drill
    }

    public enum ContourMethod
    {
        InsideOffset,
        OutsideOffset,
        NoOffset
    }

    public enum ConnectionType
    {
        None,
        Mitter,
        Bend,
        TangBendCW,
        TangBendCCW,
        Wedge
    }

    public enum CutType
    {
        None,
        CutThisWithOthers,
        CutOthersWithThis
    }

    /// <summary>
    /// Yes is declared first and so equals 0, which makes default(BoolYesNo) Yes rather than No.
    /// </summary>
    public enum BoolYesNo
    {
        Yes,
        No
    }

    /// <summary>
    /// These two enums have no access modifier, so they are internal and visible only inside this
    /// assembly.
    /// </summary>
    enum Direction { dRightToLeft, dLeftToRight };
    enum EdgeSide { esLeft, esRight };

    public enum AxisPlacement
    {
        Start,
        End,
        Manual
    }

    public enum DieType
    {
        Rotating,
        Static
    }

    public enum ContourOrderMethod
    {
        FromLowToHigh,
        FromHighToLow
    }

    public enum PolyType
    {
        ptSubject,
        ptClip
    }

    public enum PolyFillType
    {
        pftEvenOdd,
        pftNonZero,
        pftPositive,
        pftNegative
    }

    public enum SplitPart
    {
        Part1,
        Part2
    }

    public enum JoinType
    {
        jtSquare,
        jtRound,
        jtMiter
    }

    public enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    }
}

namespace SharpNest
{
    /// <summary>
    /// This enum lives in namespace SharpNest, so code in SOLSAREL.Models needs that namespace in
    /// scope to use it.
    /// </summary>
    public enum PointInPolyResult
    {
        Inside, Outside, On
    }
}
