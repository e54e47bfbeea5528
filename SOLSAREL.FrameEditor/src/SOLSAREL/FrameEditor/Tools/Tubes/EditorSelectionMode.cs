/*
 * Selection states for the tube editor: nothing, a point, or one axis.
 */
namespace SOLSAREL.FrameEditor.Tools.Tubes;

public enum EditorSelectionMode
{
    /// <summary>
    /// As the zero value, None is also what an unassigned field holds.
    /// </summary>
    None,
    Point,
    X,
    Y,
    Z
}
