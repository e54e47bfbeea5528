/*
 * Holds a 2D curve, the surface it lies on, and its parameter range.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;

public class Curve2DOnSurface
{
	public OCGeom2d_Curve Curve2D;

	public double Param1;

	public double Param2;

	public OCGeom_Surface Surface;
}
