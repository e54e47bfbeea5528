/*
 * Holds a hole contour as an ordered, cyclic list of edge point groups and reshapes it for cutting
 * output. Edges can be split in place by copying the source edge's 2D curve and surface with a
 * narrower parameter range, and the list can be rotated so that a chosen edge comes first.
 * CreateLeadIn adds one point in front of the first point of the first edge. That point is taken
 * one unit away from the nearest side face, must lie on the tube's infinite outer shell and must
 * classify outside the tube solid. Because the lead-in goes into whatever is FirstEdge at that
 * moment, any rotation of the list must happen before it.
 */
using System.Collections.Generic;
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
	/// <summary>
	/// In this file LeadInLenght only places the debug points; the lead-in point itself is offset
	/// by a fixed 1, and LeadInAngle is not read.
	/// </summary>
	internal static class LeadInParams
	{
		public static double LeadInLenght = 2; // Leadin is 2mm
		public static double LeadInAngle = 80; // angle in deg.
	}


	public class EdgePointsCollection : IEnumerable<EdgePoints>
	{
		/// <summary>
		/// Set to true only when TryCreateLeadIn reaches its end after inserting the lead-in point;
		/// nothing here resets it.
		/// </summary>
		public bool HasLeadIn;

		/// <summary>
		/// List order is the travel order of the contour, and LastEdge is followed by FirstEdge.
		/// FirstEdge and LastEdge throw on an empty list.
		/// </summary>
		private List<EdgePoints> _edgepoints = new List<EdgePoints>();

		public void Add(EdgePoints edgePoints)
		{
			_edgepoints.Add(edgePoints);
		}

		public EdgePoints FirstEdge
		{
			get { return _edgepoints[0]; }
		}

		public EdgePoints LastEdge
		{
			get { return _edgepoints[_edgepoints.Count - 1]; }
		}

		/// <summary>
		/// Wraps from the last edge to the first. An edge not in the list gives IndexOf -1 and so
		/// returns element 0.
		/// </summary>
		public EdgePoints GetNextEdge(EdgePoints e)
		{
			if (e == LastEdge)
				return FirstEdge;
			return _edgepoints[_edgepoints.IndexOf(e) + 1];
		}

		/// <summary>
		/// Wraps from the first edge to the last. An edge not in the list gives index -2, which
		/// throws.
		/// </summary>
		public EdgePoints GetPrevEdge(EdgePoints e)
		{
			if (e == FirstEdge)
				return LastEdge;
			return _edgepoints[_edgepoints.IndexOf(e) - 1];
		}

		/// <summary>
		/// Example with a total of 10: the first split leaves a tail of length 5 as LastEdge, and
		/// the second split cuts 4 from it, giving 5, 4 and 1. With a total of 3 (≤ 5), only one
		/// split is made, at 2.4, giving 2.4 and 0.6.
		/// </summary>
		public void SplitLastEdgeForAdigeXML()
		{// never should the last-edge be cut
		 // but here, for adige-xml we'll make an exception

			double total = LastEdge.Length;
			double param1 = 4;
			double param2 = 1;
			double param3 = param1 + param2;
			if (total <= param3)
			{
				param1 = 0.8 * total;
			}
			else
			{
				Split(LastEdge, LastEdge.GetParameter(total - param3));
			}
			Split(LastEdge, LastEdge.GetParameter(param1));
		}


		/// <summary>
		/// Compares the first vertex of each edge in the tube's local frame and keeps the smallest
		/// X; ties keep the earlier edge. Returns null on an empty collection.
		/// </summary>
		public EdgePoints FindOuterEdgeOnX(TubeHole h, Tube t)
		{
			double bestx = double.NaN;
			EdgePoints cedge = null;
			foreach (EdgePoints points in this)
			{
				var p = t.TransFormToLocal(points.Edge.FirstVertex().ToPoint());
				if (double.IsNaN(bestx) || p.X() < bestx)
				{
					cedge = points;
					bestx = p.X();
				}
			}
			return cedge;
		}

		/// <summary>
		/// Makes no split. It only rotates the list so that the edge nearest the midpoint of the
		/// hole's longest straight wire edge comes first, and leaves the list unchanged when the
		/// wire has no line edges.
		/// </summary>
		public void SplitAndRewindToLongestEdge(TubeHole h, Tube t)
		{
			EdgePoints p = FindLongestStraighEdge(h);
			if (p != null)
			{
				MakeFirstEdge(p);
			}
		}

		/// <summary>
		/// The copy shares the Curve2D and Surface objects with the source and gets only a new
		/// parameter range. Its 3D edge is rebuilt from e.Curve between those two parameters.
		/// </summary>
		private EdgePoints CopyFromFromEdge(EdgePoints e, double param1, double param2)
		{
			EdgePoints newPoints = new EdgePoints();
			newPoints.CurveOnSurface = new TubeReconstruction.Curve2DOnSurface();
			newPoints.Parent = e.Parent;
			// copy
			newPoints.CurveOnSurface.Curve2D = e.CurveOnSurface.Curve2D;
			newPoints.CurveOnSurface.Surface = e.CurveOnSurface.Surface;
			newPoints.CurveOnSurface.Param1 = param1;
			newPoints.CurveOnSurface.Param2 = param2;
			// Create a new 3d curve on surce
			var mkEdge = new OCBRepBuilderAPI_MakeEdge(e.Curve, newPoints.CurveOnSurface.Param1, newPoints.CurveOnSurface.Param2);
			mkEdge.IsDone();
			newPoints.Edge = mkEdge.Edge();
			return newPoints;
		}

		/// <summary>
		/// Splits and inserts the two new edges
		/// </summary>
		/// <param name="e"></param>
		/// <param name="param"></param>
		public SplitEdgeResult Split(EdgePoints e, double param)
		{
			// The index is read before the removal so that both halves take the original slot:
			// splitting B in [A,B,C] gives [A,B1,B2,C].
			var index = _edgepoints.IndexOf(e);
			var e1 = CopyFromFromEdge(e, e.CurveOnSurface.Param1, param);
			var e2 = CopyFromFromEdge(e, param, e.CurveOnSurface.Param2);
			_edgepoints.Remove(e);
			_edgepoints.Insert(index, e1);
			_edgepoints.Insert(index + 1, e2);
			return
				new SplitEdgeResult
				{
					NewEdge1 = e1,
					NewEdge2 = e2
				};
		}

		/// <summary>
		/// Only edges whose curve is a Geom_Line count. The midpoint is evaluated at the mean of
		/// the edge's parameter range, and the result is null when the wire has no straight edge.
		/// </summary>
		private OCgp_Pnt FindMidOfLongestEdge(TubeHole h)
		{
			var edgePnt = OCIt.Edges(h.OuterWire);
			// find the longest edge
			OCTopoDS_Edge longestEdge = null;
			OCgp_Pnt mid = null;
			double length = 0;
			double p1, p2;
			foreach (var e in edgePnt)
			{
				var curve = OCUtils.GetCurveFromEdge(e, out p1, out p2);
				if (curve is OCGeom_Line)
				{

					double d = OCUtils.GetEdgeLength(e);
					if (longestEdge == null || d > length)
					{
						longestEdge = e;
						length = d;
						mid = curve.Value((p1 + p2) * 0.5);
					}
				}
			}
			return mid;
		}

		/// <summary>
		/// Picks the group whose Param1 point is closest, by squared distance, to that midpoint;
		/// ties keep the earlier group.
		/// </summary>
		public EdgePoints FindLongestStraighEdge(TubeHole h)
		{
			var mid = FindMidOfLongestEdge(h);
			if (mid != null)
			{
				EdgePoints longestEdgePnts = null;
				double mindist = 0;
				foreach (var edge in this)
				{
					var d = edge.GetPointAtParam1().SquareDistance(mid);
					if (longestEdgePnts == null || d < mindist)
					{
						longestEdgePnts = edge;
						mindist = d;
					}
				}
				return longestEdgePnts;
			}
			return null;
		}

		/// <summary>
		/// Rotates the list without changing the cyclic order: [A,B,C,D] with C gives [C,D,A,B]. An
		/// edge not in the list makes index -1, which throws on the first read.
		/// </summary>
		public void MakeFirstEdge(EdgePoints makeFirst)
		{
			if (makeFirst == null) return;
			List<EdgePoints> newEdges = new List<EdgePoints>();
			int firstIndex = _edgepoints.IndexOf(makeFirst);
			for (int i = 0; i < _edgepoints.Count; i++)
			{
				if (firstIndex > _edgepoints.Count - 1) firstIndex = 0;
				newEdges.Add(_edgepoints[firstIndex]);
				firstIndex++;
			}
			_edgepoints = newEdges;
		}

		public int Count
		{
			get { return _edgepoints.Count; }
		}

		#region validations and corrections
		/// <summary>
		/// Fails as soon as any group reports an invalid point; an empty collection counts as
		/// valid.
		/// </summary>
		public bool AllEdgePointsValid()
		{
			foreach (EdgePoints ep in _edgepoints)
			{
				if (!ep.AllEdgePointsValid())
				{
					return false;
				}
			}
			return true;
		}

		public void RemoveInvalidPoints()
		{
			foreach (EdgePoints ep in _edgepoints)
			{
				ep.RemoveInvalidPoints();
			}
		}

		#endregion
		#region LeadInCreation

		public IEnumerator<EdgePoints> GetEnumerator()
		{
			return _edgepoints.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _edgepoints.GetEnumerator();
		}

		/// <summary>
		/// Sums the point counts of all groups, and so includes a lead-in point once one has been
		/// inserted.
		/// </summary>
		public int TotalHolePointCount()
		{
			int sum = 0;
			foreach (EdgePoints pnt in this)
			{
				sum += pnt.Count;
			}
			return sum;
		}

		/// <summary>
		/// Any exception from the attempt is discarded. HasLeadIn becomes true only if the attempt
		/// runs to its end.
		/// </summary>
		public void CreateLeadIn(Tube tube, TubeHole h)
		{
			try
			{
				TryCreateLeadIn(tube, h);
			}
			catch { ; }
		}

		/// <summary>
		/// Projects the point onto the underlying surface of every face in the shell and keeps the
		/// face with the lowest distance, together with its UV. Face stays null if no projection
		/// succeeds.
		/// </summary>
		private static FindSideFace FindFaceForPoint(OCTopoDS_Shape sideShell, OCgp_Pnt p)
		{
			FindSideFace sd = new FindSideFace();
			sd.Distance = double.MaxValue;
			foreach (var f in OCIt.Faces(sideShell, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
			{
				var pp = new OCGeomAPI_ProjectPointOnSurf(p, f.Surface(), OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
				if (pp.IsDone())
				{
					var d = pp.LowerDistance();
					if (sd.Face == null || d < sd.Distance)
					{
						sd.Face = f;
						sd.Distance = d;
						pp.LowerDistanceParameters(ref sd.U, ref sd.V);
					}
				}
			}
			return sd;
		}
		private void TryCreateLeadIn(Tube tube, TubeHole h)
		{
			HolePoint hp = FirstEdge.FirstPoint;
			FirstEdge.GetNextPoint(hp);
			var sd = FindFaceForPoint(h.SideFacesCompound, hp.Point);
			// No lead-in is made when no side face was found or the first point is more than 2
			// away from it.
			if (sd.Face == null || sd.Distance > 2) return;
			// Create an axis perpendicular to the face

			OCgp_Pnt lp1 = null;

			var axis = sd.Face.GetAxis(sd.U, sd.V);

			// Make a point in this direction and try it

			double l = 1;

			// Tries +1 along the face axis first and the reversed direction only if that candidate
			// is rejected.
			OCgp_Pnt p = hp.Point.Translated(axis.Direction().ToVec(l));
			lp1 = this.MakeLeadinPoint(p, tube);
			if (lp1 == null)
			{
				p = hp.Point.Translated(axis.Direction().Reversed().ToVec(l));
				lp1 = this.MakeLeadinPoint(p, tube);
			}
			// When both directions fail, points at ±LeadInLenght are only collected into a debug
			// view, and the method then returns without a change.
			if (lp1 == null)
			{
				OCgp_Pnt p1 = hp.Point.Translated(axis.Direction().ToVec(LeadInParams.LeadInLenght));
				OCgp_Pnt p2 = hp.Point.Translated(axis.Direction().Reversed().ToVec(LeadInParams.LeadInLenght));
				DebugShapes d = new DebugShapes("Lead in");
				d.AddAxis("axis", axis, LeadInParams.LeadInLenght);
				d.AddShape("tube", tube.Shape, Color.Gray, 0.7);
				d.AddPoint("first point", hp.Point.XYZ(), 0.1, Color.Blue);
				d.AddPoint("lp1", p1.XYZ(), 0.1, Color.Green);
				d.AddPoint("lp2", p2.XYZ(), 0.1, Color.Yellow);
			}
			if (lp1 == null) return;
			// The new point copies the first point's normal, corner flag and U/V directions but
			// takes the new position. Inserting it at index 0 of FirstEdge makes it the start of
			// the contour.
			HolePoint h1 = new HolePoint();
			h1.NormalToTube = hp.NormalToTube;
			h1.IsOnCornerRadius = hp.IsOnCornerRadius;
			h1.DirectionV = hp.DirectionV;
			h1.DirectionU = hp.DirectionU;
			h1.Point = lp1;
			FirstEdge.Insert(0, h1);
			HasLeadIn = true;
		}

		/// <summary>
		/// Returns true when the point is within tolerance of an inner or outer tube face and the
		/// face classifier does not call it OUT. It also returns true as soon as any projection
		/// fails.
		/// </summary>
		private bool IsOnTubeShell(OCgp_Pnt point, Tube t, double tolerance)
		{
			foreach (var face in t.TubeShapeSorter.GetInnerOrOuterFacesOfShape(true))
			{
				var surface = OCUtils.GetSurface(face);
				var ppos = OCUtils.GetProjectPointOnSurf(point, surface);
				if (ppos.IsDone())
				{
					if (ppos.NearestPoint().Distance(point) < tolerance)
					{
						double u = 0;// defaulr
						double v = 0;// default
						ppos.LowerDistanceParameters(ref u, ref v);
						OCgp_Pnt2d uv = new OCgp_Pnt2d(u, v);

						var classifier = new OCBRepClass_FClassifier();
						classifier.Perform(new OCBRepClass_FaceExplorer(face), uv, tolerance);
						if (classifier.State() != OCTopAbs_State.TopAbs_OUT) return true;
					}
				}
				else return true;//if we have to be ready for failure, it's more secure to return true;
			}
			return false;
		}

		/// <summary>
		/// Only the OUT state counts as outside; ON and IN both give false.
		/// </summary>
		private bool IsOutsideShell(OCgp_Pnt pp, OCTopoDS_Shell shell, double tol)
		{
			var slc = new OCBRepClass3d_SolidClassifier(shell);
			slc.Perform(pp, tol);
			if (slc.State() == OCTopAbs_State.TopAbs_OUT)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Projection is bounded to each face's UV range. The first face within tolerance decides:
		/// IN or ON returns the projected point and that face, and any other state returns null
		/// without trying the remaining faces.
		/// </summary>
		private OCgp_Pnt FindPointOnfaces(OCgp_Pnt point, IEnumerable<OCTopoDS_Face> faces, double tolerance, out OCTopoDS_Face faceOnPoint)
		{
			faceOnPoint = null;
			foreach (var face in faces)
			{
				var surface = OCUtils.GetSurface(face);
				double uMin, uMax, vMin, vMax;
				OCUtils.GetBoundsOfFace(face, out uMin, out uMax, out vMin, out vMax);
				var ppos = new OCGeomAPI_ProjectPointOnSurf(point, surface, uMin, uMax, vMin, vMax, tolerance, OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
				if (ppos.IsDone() && ppos.NearestPoint().Distance(point) < tolerance)
				{
					double u = 0;// defaulr
					double v = 0;// default
					ppos.LowerDistanceParameters(ref u, ref v);
					OCgp_Pnt2d uv = new OCgp_Pnt2d(u, v);

					var classifier = new OCBRepClass_FClassifier();
					classifier.Perform(new OCBRepClass_FaceExplorer(face), uv, tolerance);
					var state = classifier.State();
					if (state == OCTopAbs_State.TopAbs_IN || state == OCTopAbs_State.TopAbs_ON)
					{
						faceOnPoint = face;
						return ppos.NearestPoint();// Return point with the correct suface representation
					}
					else
					{
						return null;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Accepts the candidate only if it lies on the infinite outer shell within
		/// Precision::Confusion and the tube's shared solid classifier rates the projected point
		/// OUT. Each call runs Perform on that shared classifier and so changes its state.
		/// </summary>
		private OCgp_Pnt MakeLeadinPoint(OCgp_Pnt point, Tube t)
		{
			var tol = OCPrecision.Confusion();
			OCTopoDS_Face foundFace = null;
			var lp1 = FindPointOnfaces(point, OCIt.Faces(t.TubeShapeSorter.InfiniteOuterShell, OCTopAbs_ShapeEnum.TopAbs_SHAPE), OCPrecision.Confusion(), out foundFace);
			if (lp1 != null)
			{
				t.TubeShapeSorter.SolidClassifier.Perform(lp1, tol);
				if (t.TubeShapeSorter.SolidClassifier.State() == OCTopAbs_State.TopAbs_OUT)
				{
					return lp1;
				}
			}
			return null;
		}

		internal bool HasMicroJoint()
		{
			foreach (var p in _edgepoints)
			{
				if (p.IsMicrojoint) return true;
			}
			return false;
		}

		/// <summary>
		/// Only points strictly closer than criteria count, and the nearest one wins. For example,
		/// with criteria 0.5, distances 0.3 then 0.2 give the 0.2 point, and ties keep the earlier
		/// point.
		/// </summary>
		internal bool FindHolePointNearPoint(OCgp_Pnt pOnCurve, double criteria, out HolePoint retPoint, out EdgePoints edgePoints)
		{
			double mindist = 0;
			retPoint = null;
			edgePoints = null;
			foreach (var ep in _edgepoints)
			{
				foreach (var p in ep)
				{
					var d = pOnCurve.Distance(p.Point);
					if (d < criteria)
					{
						if (retPoint == null || d < mindist)
						{
							edgePoints = ep;
							retPoint = p;
							mindist = d;
						}
					}
				}
			}

			return retPoint != null;
		}

		/// <summary>
		/// Returns the microjoint groups themselves, in list order, not a number.
		/// </summary>
		public List<EdgePoints> GetNrOfEdgePointsContainingMicroJoints()
		{
			var res = new List<EdgePoints>();

			foreach (var p in _edgepoints)
			{
				if (p.IsMicrojoint)
				{
					res.Add(p);
				}
			}
			return res;
		}

		#endregion

		/// <summary>
		/// Compares with == and returns -1 when the group is absent.
		/// </summary>
		public int LookupIndex(EdgePoints ep)
		{
			int ci = 0;
			foreach (var edgePoints in _edgepoints)
			{
				if (edgePoints == ep) return ci;
				ci++;
			}
			return -1;
		}

		public double GetTotalLength()
		{
			var total = 0d;
			foreach (var edgePoints in _edgepoints)
			{
				total += edgePoints.Length;
			}
			return total;
		}

		/// <summary>
		/// NewEdge1 covers Param1 to the split parameter, and NewEdge2 covers the split parameter
		/// to Param2.
		/// </summary>
		public class SplitEdgeResult
		{
			public EdgePoints NewEdge1;
			public EdgePoints NewEdge2;
		}

		private class FindSideFace
		{
			/// <summary>
			/// Distance starts at double.MaxValue, so the first successful projection always sets
			/// these values.
			/// </summary>
			public double U, V;
			public double Distance;

			public OCTopoDS_Face Face;

		}
	}
}
