/*
 * Holds one axial position, the point stored there as PoinOnNeutralLine, and the shell radius at
 * that position.
 */
namespace GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;

public class PointOnNonUniformShell
{
    public PointOnNonUniformShell(double xCoordinate, OCgp_Pnt poinOnNeutralLine, double radius)
    {
        XCoordinate = xCoordinate;
        PoinOnNeutralLine = poinOnNeutralLine;
        Radius = radius;
    }

    public double XCoordinate { get; }
    public OCgp_Pnt PoinOnNeutralLine { get; }
    public double Radius { get; }
}
