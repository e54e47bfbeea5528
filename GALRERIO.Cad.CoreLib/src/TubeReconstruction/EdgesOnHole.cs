/*
 * Tests whether each hole edge meets the tube shell at a right angle by comparing the two surface
 * normals along the edge.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class EdgesOnHole
{
	public Dictionary<OCTopoDS_Edge, EdgeOnHole> EdgeHoles = new Dictionary<OCTopoDS_Edge, EdgeOnHole>();

	/// <summary>
	/// An empty dictionary returns true; an edge lacking either 2D curve returns false.
	/// </summary>
	public bool AllSideEdgesNormalToShell()
	{
		foreach (EdgeOnHole value in EdgeHoles.Values)
		{
			if (value.CurveOnSideFace == null || value.CurveOnShellFace == null)
			{
				return false;
			}
			if (!IsNormal(value))
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsNormal(EdgeOnHole eh)
	{
		// At each sampled parameter, both 2D curves are evaluated with the same value, and each
		// normal is the cross product of the surface's first derivatives. The two normals must be
		// perpendicular within the 0.1 tolerance of gp_Vec.IsNormal.
		foreach (double param in eh.Uniform.Params)
		{
			OCgp_Pnt p = new OCgp_Pnt();
			OCgp_Vec d = new OCgp_Vec();
			OCgp_Vec d2 = new OCgp_Vec();
			OCgp_Pnt2d p2 = eh.CurveOnShellFace.Curve2D.Value(param);
			eh.CurveOnShellFace.Surface.D1(p2.X(), p2.Y(), p, d, d2);
			OCgp_Vec in2 = d.Crossed(d2);
			OCgp_Pnt2d p3 = eh.CurveOnSideFace.Curve2D.Value(param);
			eh.CurveOnSideFace.Surface.D1(p3.X(), p3.Y(), p, d, d2);
			OCgp_Vec in3 = d.Crossed(d2);
			if (!in2.IsNormal(in3, 0.1))
			{
				return false;
			}
		}
		return true;
	}
}
