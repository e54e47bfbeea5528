/*
 * Converts a reconstructed tube hole's outer wire into an EdgePointsCollection. It creates one
 * entry per wire edge found on the side shell and pairs each entry with its 2D curve on the first
 * adjacent face. End contours are walked in reverse. The collection is then split and rewound, and
 * hole points are added at each piece's ends. For non-engraved holes of type Hole, micro joints
 * are inserted near both ends of each long straight edge before a lead-in is created. Missing
 * reconstruction data and any thrown exception both yield null.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;
namespace GALRERIO.Cad.CoreLib.TubeReconstruction;
public class CreateEdgePoints
{
	public static class EdgePointsDefines
	{
		/// <summary>
		/// Threshold passed to GetStraightEdges when choosing edges that receive micro joints.
		/// </summary>
		public static double LengthForMicroJoint = 200.0;

		/// <summary>
		/// Distance, in curve parameter, from each end of a straight edge at which a micro joint is
		/// placed.
		/// </summary>
		public static double MicroJointNearBorder = 10.0;
	}

	public static EdgePointsCollection CreateEdgePointsForHole(TubeHole h, Tube t)
	{
		// Every exception is swallowed, so callers only see null and must handle it like missing
		// reconstruction data.
		try
		{
			return _CreateEdgePointsForHole(h, t);
		}
		catch
		{
		}
		return null;
	}

	private static EdgePointsCollection _CreateEdgePointsForHole(TubeHole h, Tube t)
	{
		// End contours are reversed when the collection is built.
		bool flag = h.HoleType == HoleType.EndContour;
		EdgePointsCollection edgePointsCollection = CreateEdgePointCollection(h, t, flag);
		if (edgePointsCollection == null)
		{
			return null;
		}
		edgePointsCollection.SplitAndRewindToLongestEdge(h, t);
		edgePointsCollection.SplitLastEdgeForAdigeXML();
		foreach (EdgePoints item in edgePointsCollection)
		{
			item.AddHolePointOnStartAndEnd(t);
		}
		int count = edgePointsCollection.Count;
		if (h.HoleType == HoleType.Hole && !h.IsEngraved)
		{
			List<OCTopoDS_Edge> straightEdges = h.GetStraightEdges(EdgePointsDefines.LengthForMicroJoint);
			foreach (OCTopoDS_Edge item2 in straightEdges)
			{
				// Two micro joints per straight edge: one near its lower parameter end and one
				// near its upper end.
				AddMicroJointNear(h, t, edgePointsCollection, item2, EdgePointsDefines.MicroJointNearBorder, fromStart: true);
				AddMicroJointNear(h, t, edgePointsCollection, item2, EdgePointsDefines.MicroJointNearBorder, fromStart: false);
			}
			int count2 = edgePointsCollection.GetNrOfEdgePointsContainingMicroJoints().Count;
			edgePointsCollection.CreateLeadIn(t, h);
		}
		return edgePointsCollection;
	}

	private static void AddMicroJointNear(TubeHole h, Tube t, EdgePointsCollection ep, OCTopoDS_Edge e, double distance, bool fromStart)
	{
		double param;
		double param2;
		OCGeom_Curve curveFromEdge = CCUtils.OCUtils.GetCurveFromEdge(e, out param, out param2);
		// For a straight edge the parameter is arc length; for example, parameters 0 to 250 with
		// distance 10 place points at 10 and 240.
		double num = System.Math.Min(param, param2) + distance;
		if (!fromStart)
		{
			num = System.Math.Max(param, param2) - distance;
		}
		OCgp_Pnt p = curveFromEdge.Value(num);
		HolePoint hPoint = null;
		EdgePoints ePoints = null;
		double num2 = 0.7;
		// If no hole point lies within 10 of the target point, no micro joint is added for that
		// end.
		if (!ep.FindHolePointNearPoint(p, 10.0, out hPoint, out ePoints))
		{
			return;
		}
		// A piece longer than 0.7 is split so a 0.7-long micro joint sits in its middle. For
		// example, a length of 10.7 gives num3 = 5.0; the first split leaves 5.7, and the second
		// split cuts a 0.7 joint followed by a 5.0 remainder. Each new piece gets hole points at
		// both ends. A piece no longer than 0.7 becomes a micro joint as a whole.
		if (ePoints.Length > num2)
		{
			double num3 = 0.5 * (ePoints.Length - num2);
			EdgePointsCollection.SplitEdgeResult splitEdgeResult = ep.Split(ePoints, ePoints.GetParameter(num3));
			splitEdgeResult.NewEdge1.AddHolePointOnStartAndEnd(t);
			EdgePoints newEdge = splitEdgeResult.NewEdge2;
			double param3 = num2;
			splitEdgeResult = ep.Split(newEdge, newEdge.GetParameter(param3));
			splitEdgeResult.NewEdge1.AddHolePointOnStartAndEnd(t);
			splitEdgeResult.NewEdge2.AddHolePointOnStartAndEnd(t);
			splitEdgeResult.NewEdge1.IsMicrojoint = true;
			ep.LookupIndex(splitEdgeResult.NewEdge1);
			double length = splitEdgeResult.NewEdge1.Length;
		}
		else
		{
			ePoints.IsMicrojoint = true;
		}
	}

	/// <summary>
	/// Builds a new wire with the edges in reverse order and each edge reversed, so the traversal
	/// direction flips.
	/// </summary>
	private static OCTopoDS_Wire ReverseWire(OCTopoDS_Wire wire)
	{
		List<OCTopoDS_Edge> list = new List<OCTopoDS_Edge>(CCUtils.OCIt.EdgesOfWire(wire));
		OCTopoDS_Wire oCTopoDS_Wire = OCCBuilder.MakeWire();
		for (int num = list.Count - 1; num >= 0; num--)
		{
			OCCBuilder.Add(oCTopoDS_Wire, TopoCast.AsEdge(list[num].Reversed()));
		}
		return oCTopoDS_Wire;
	}

	private static EdgePointsCollection CreateEdgePointCollection(TubeHole hole, Tube tube, bool reverse)
	{
		HoleReconstructionResult reconstructionResult = hole.ReconstructionResult;
		if (reconstructionResult == null || reconstructionResult.SideShell == null || reconstructionResult.OuterWire == null)
		{
			return null;
		}
		EdgePointsCollection edgePointsCollection = new EdgePointsCollection();
		OCTopoDS_Shape sideShell = reconstructionResult.SideShell;
		// Maps each side-shell edge to the faces containing it; wire edges missing from this map
		// are skipped below.
		OCTopTools_IndexedDataMapOfShapeListOfShape oCTopTools_IndexedDataMapOfShapeListOfShape = new OCTopTools_IndexedDataMapOfShapeListOfShape(10);
		OCTopExp.MapShapesAndAncestors(sideShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, oCTopTools_IndexedDataMapOfShapeListOfShape);
		_ = oCTopTools_IndexedDataMapOfShapeListOfShape.Extent();
		OCTopoDS_Wire oCTopoDS_Wire = reconstructionResult.OuterWire;
		if (reverse)
		{
			oCTopoDS_Wire = ReverseWire(oCTopoDS_Wire);
		}
		foreach (OCTopoDS_Edge edgesOfWire in CCUtils.OCIt.EdgesOfWire(oCTopoDS_Wire))
		{
			if (!oCTopTools_IndexedDataMapOfShapeListOfShape.Contains(edgesOfWire))
			{
				continue;
			}
			EdgePoints edgePoints = new EdgePoints();
			edgePoints.Parent = hole;
			edgePoints.Edge = edgesOfWire;
			edgePoints.Parent = hole;
			Curve2DOnSurface curve2DOnSurface = new Curve2DOnSurface();
			// When an edge borders several faces, only the first one supplies the surface and 2D
			// curve.
			OCTopoDS_Face surface = OCTopoDS.Face(oCTopTools_IndexedDataMapOfShapeListOfShape.FindFromKey(edgesOfWire).First());
			curve2DOnSurface.Surface = CCUtils.OCUtils.GetSurface(surface);
			curve2DOnSurface.Curve2D = OCBRep_Tool.CurveOnSurface(edgesOfWire, surface, ref curve2DOnSurface.Param1, ref curve2DOnSurface.Param2);
			// For a reversed edge the parameters are swapped, so going from Param1 to Param2
			// follows the wire's direction.
			if (edgesOfWire.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
			{
				double param = curve2DOnSurface.Param1;
				curve2DOnSurface.Param1 = curve2DOnSurface.Param2;
				curve2DOnSurface.Param2 = param;
			}
			edgePoints.CurveOnSurface = curve2DOnSurface;
			edgePointsCollection.Add(edgePoints);
		}
		return edgePointsCollection;
	}

	/// <summary>
	/// Projects each piece's first point onto the tube axis and takes the radial direction from the
	/// axis. It sums the signed angles between successive directions, measured around tube.Dir, and
	/// returns true when the total is positive. Pieces without points are skipped.
	/// </summary>
	private static bool IsClockWise(EdgePointsCollection edges, Tube tube)
	{
		_ = tube.UpVector;
		OCGeom_Line from = new OCGeom_Line(tube.Axis3.Axis());
		OCgp_Dir first = null;
		double num = 0.0;
		int num2 = 0;
		foreach (EdgePoints edge in edges)
		{
			if(edge.Count == 0)
				continue;
			num2++;
			OCgp_Pnt point = edge.FirstPoint.Point;
			OCgp_Pnt p = CCUtils.OCUtils.ProjectPointOnLine(point, from);
			OCgp_Dir dir = CCUtils.OCUtils.GetDir(p, point);
			if (first == null)
			{
				first = dir;
				continue;
			}
			dir = CCUtils.OCUtils.GetDir(p, point);
			double num3 = dir.AngleWithRef(first, tube.Dir);
			num += num3;
			first = dir;
		}
		return num > 0.0;
	}
}
