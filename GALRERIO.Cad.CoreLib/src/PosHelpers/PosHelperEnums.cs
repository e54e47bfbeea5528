/*
 * Declares the position helper enumerations, each with explicit values starting at 0.
 */
namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public enum PosHelperDirectionType
    {
        UpWards = 0,
        DownWards = 1,
    }

    public enum PosHelperNumberType
    {
        Single = 0,
        Double = 1,
        Quad = 2,
    }

    public enum PosHelperShapeType
    {
        StraightShape = 0,
        StraightShapeCutToInner = 1,
        HookShape = 2,
        MitterType = 3,
        ChampferType = 4,
    }

    public enum PosHelperWidthType
    {
        DifferentWidths = 0,
        AllSameWidth = 1,
    }

    /// <summary>
    /// Read by MitterAlgo's cutting box: CircleShape gives a cylinder, RectangularShape a square
    /// box, and any other value a square box turned 45 degrees about Z.
    /// </summary>
    public enum PositionHelperMitterShape
    {
        CircleShape = 0,
        RectangularShape = 1,
        Triangular = 2,
    }
}
