/*
 * Stores a shape's extent along an axis as signed distances from the axis location and precomputes
 * the matching points. Example: location at the origin, direction Z and Min -5 give MinPoint (0,
 * 0, -5).
 */
namespace GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

public class ShapeExtremeInfo
{
    public ShapeExtremeInfo(OCgp_Ax1 axis, OCTopoDS_Shape shape, double min, double max)
    {
        this.Axis = axis;
        this.Shape = shape;
        this.Min = min;
        this.Max = max;
        MinPoint = axis.Location().Translated(axis.Direction().ToVec(min));
        MaxPoint = axis.Location().Translated(axis.Direction().ToVec(max));
    }

    public OCgp_Ax1 Axis { get; }

    public OCTopoDS_Shape Shape { get; }

    public double Min { get; }

    public double Max { get; }

    public OCgp_Pnt MinPoint { get; }

    public OCgp_Pnt MaxPoint { get; }
}
