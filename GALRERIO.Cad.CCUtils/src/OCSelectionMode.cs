/*
 * Numbers selection modes: None is -1, the shape itself 0, sub-shape kinds 1 to 7.
 */
namespace GALRERIO.Cad.CCUtils
{
    public enum OCSelectionMode
    {
        None = -1,

        ShapeSelf = 0,

        Vertices = 1,

        Edges = 2,

        Wires = 3,

        Faces = 4,

        Shells = 5,

        Solids = 6,

        Compounds = 7
    }
}
