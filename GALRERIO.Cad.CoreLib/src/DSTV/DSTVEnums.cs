/*
 * Declares the DSTV enumerations, each member with an explicit integer value, so reordering
 * members leaves their numbers unchanged and each enum's 0 member is the value of an unset field.
 */
namespace GALRERIO.Cad.CoreLib.DSTV
{
    public enum DSTVBlockType
    {
        /// <summary>
        /// None is 0, so a block type that was never set reads as None.
        /// </summary>
        None = 0,
        Start = 1,
        End = 2,
        Hole = 3,
        Text = 4,
        ExternalContour = 5,
        InternalContour = 6,
        Powder = 7,
        Mark = 8,
        Cut = 9,
        Tolerance = 10,
        Camber = 11,
        Profile = 12,
        Bending = 13,
        Comment = 14,
        Header = 15,
    }

    public enum DSTVContourPointType
    {
        None = 0,
        StartEnd = 1,
        Line = 2,
        Arc = 3,
        HoleNotch = 4,
        TangentialNotch = 5,
    }

    public enum DSTVHoleType
    {
        /// <summary>
        /// Full is 0, so an unset DSTVHoleType reads as a full hole, not as a thread, mark or
        /// counter.
        /// </summary>
        Full = 0,
        RightThread = 1,
        LeftThread = 2,
        Mark = 3,
        Counter = 4,
    }

    public enum DSTVPlaneType
    {
        /// <summary>
        /// Custom is 0, so an unset plane type reads as Custom rather than as one of the four named
        /// planes.
        /// </summary>
        Custom = 0,
        WebFront = 1,
        Bottom = 2,
        Top = 3,
        Behind = 4,
    }

    public enum DSTVPointDimensionReferenceType
    {
        /// <summary>
        /// None is 0, the value of an unset reference type.
        /// </summary>
        None = 0,
        TopEdge = 1,
        BottomEdge = 2,
        Axis = 3,
        Previous = 4,
    }

    public enum DSTVProfileType
    {
        None = 0,
        I = 1,
        U = 2,
        L = 3,
        M = 4,
        RO = 5,
        RU = 6,
        B = 7,
        C = 8,
        T = 9,
        SO = 10,
    }

    public enum DSTVTextModifierType
    {
        None = 0,
        Rotate = 1,
        ForceAllParameters = 2,
    }
}
