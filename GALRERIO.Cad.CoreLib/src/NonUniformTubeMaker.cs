/*
 * Builds a straight tube for a variable-radius solid from the calculator's end points P1 and P2.
 * The profile comes from NonUniformProfileMaker, and the orientation vector is the axis Y
 * direction. The tube is created without holes and marked as not uniform.
 */
namespace GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;

public static class NonUniformTubeMaker
{
    public static Tube Make(NonUniformProfileSurfaceCalculator calculator)
    {
        OCgp_Pnt p1 = calculator.P1;
        OCgp_Pnt p2 = calculator.P2;
        OCgp_Dir dir = calculator.Axis.YDirection();
        OCTopoDS_Shape shape = calculator.Shape;
        var nonUniformProfile = NonUniformProfileMaker.Make(calculator);
        Profile2D material = nonUniformProfile.Profile;
        MaterialDescription? materialDescription = nonUniformProfile.MaterialDescription;

        Tube tube = new FixedStraightTube(shape, dir, material, materialDescription, p1, p2, createTubeHoles: false)
            { HasUniformProfile = false };
        return tube;
    }
}
