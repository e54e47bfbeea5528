/*
 * Holds points sampled along an edge's curve, with their parameters and deflection; FirstParam and
 * LastParam read the ends of Params.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class UniformResult
{
	public OCBRepAdaptor_Curve Curve;

	public OCTopoDS_Edge Edge;

	public double Deflection;

	public List<OCgp_Pnt> Points = new List<OCgp_Pnt>();

	public List<double> Params = new List<double>();

	public double LengthForLineEdges;

	/// <summary>
	/// Throws when Params is empty.
	/// </summary>
	public double FirstParam => Params[0];

	public double LastParam => Params[Params.Count - 1];
}
