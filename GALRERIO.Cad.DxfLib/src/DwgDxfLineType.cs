/*
 * Line styles a caller can request; Unknown leaves the style unset.
 */
namespace GALRERIO.Cad.DxfLib
{
    public enum DwgDxfLineType
    {
        Solid,
        Dashed,
        Unknown,
        Continuous,
        Center,
        BreakLeft
    }
}
