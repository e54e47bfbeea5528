/*
 * Groups one hole edge with its sampled points, its side and shell faces, and its 2D curve on each
 * of them.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class EdgeOnHole
{
	public OCTopoDS_Edge Edge;

	public UniformResult Uniform;

	public OCTopoDS_Face SideFace;

	public OCTopoDS_Face ShellFace;

	public Curve2DOnSurface CurveOnSideFace;

	public Curve2DOnSurface CurveOnShellFace;
}
