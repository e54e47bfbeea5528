/*
 * Cuts tubes where their centre lines cross tool tubes, and rebuilds each piece as a new frame.
 * GetIntersections pairs every part of a tube with every part of each tool and records how far
 * along each frame every crossing lies. SplitTubes then runs one fresh instance per tube, because
 * the walk keeps its state in fields. SplitTube walks parts and corner points together, collecting
 * points into pointsDone until it reaches the next crossing; there it closes a frame and starts
 * the next one at the crossing. Each new frame has its ends cut by the shapes of the tool parts it
 * crosses.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
	public sealed class FESplitTubeAlgo
	{
		/// <summary>
		/// Crossings sorted by length along the tube; currentIntersection indexes the next one
		/// still to be reached.
		/// </summary>
		private List<FEFrameIntersectInfo> intersections;
		private List<FETubePart> partsToHandle;
		/// <summary>
		/// Absolute clones of the tube's corner points not yet used; pointsDone holds the points of
		/// the piece being built, and newFrames holds the finished pieces.
		/// </summary>
		private List<FEXYZPoint> pointsToHandle;
		private List<FEXYZPoint> pointsDone = new List<FEXYZPoint>();
		private List<FEFrame> newFrames = new List<FEFrame>();
		/// <summary>
		/// Length along the tube at the start of the part being handled.
		/// </summary>
		private double currentLength;
		private int currentIntersection;
		private FEFrame tubeToSplit;

		public static List<FEModifiedItems> SplitTubes(List<FEFrameIntersections> intersections)
		{
			List<FEModifiedItems> modifiedItems = new List<FEModifiedItems>();
			foreach (var info in intersections)
			{
				List<FEFrame> newFrames = Split(info);
				// Tubes that give no new frame are left out, so each returned item pairs an
				// original frame with its replacement pieces.
				if (newFrames.Count > 0)
				{
					FEModifiedItems modifiedItem = new FEModifiedItems(info.OrginalFrame, newFrames);
					modifiedItems.Add(modifiedItem);
				}
			}
			return modifiedItems;
		}

		private static List<FEFrame> Split(FEFrameIntersections intersection)
		{
			// A new instance per tube, since SplitTube keeps its walk in fields that would
			// otherwise carry over from the previous tube.
			FESplitTubeAlgo item = new FESplitTubeAlgo();
			return item.SplitTube(intersection.OrginalFrame, intersection.Intersections);
		}

		private List<FEFrame> SplitTube(FEFrame tubeToSplit, IEnumerable<FEFrameIntersectInfo> isections)
		{
			this.tubeToSplit = tubeToSplit;
			intersections = isections.ToList();
			// Ascending by length along this tube, with lengths equal within EqualValue's
			// tolerance treated as ties, so the walk meets crossings in order.
			intersections.Sort((a, b) => a.LengthOnFrame1.EqualValue(b.LengthOnFrame1) ? 0 : a.LengthOnFrame1 > b.LengthOnFrame1 ? 1 : -1);
			partsToHandle = tubeToSplit.AllParts().ToList();
			// Works on clones with new IDs in absolute coordinates, so the original frame's points
			// stay unchanged and the new frames get their own point objects.
			FEXYZPoints points = tubeToSplit.XyzPoints.DeepCloneNewIds();
			points.MakeAbsoluteAll();
			pointsToHandle = points.Points.ToList();
			currentLength = 0;
			currentIntersection = 0;
			// Each pass consumes or splits the first part. A split puts the remainder back at the
			// front, so the loop ends only once every part has been consumed whole.
			while (partsToHandle.Count > 0)
			{
				FETubePart currentPart = partsToHandle.First();
				FEXYZPoint currentPoint = pointsToHandle.First();
				if (currentIntersection >= intersections.Count)
				{   //no more intersections 
					RemovePart(currentPart, currentPoint);
					continue;
				}
				var intersection = intersections[currentIntersection];
				double partLength = currentPart.GetLength();
				double lengthAtPartEnd = currentLength + partLength;
				// A crossing belongs to the part whose range (currentLength, lengthAtPartEnd]
				// holds it. E.g. with currentLength 100 and a part 50 long, a crossing at 100.0
				// fails and one at 150.0 matches, so a crossing at a part's end splits that part,
				// not the next.
				if (intersection.LengthOnFrame1 > currentLength && intersection.LengthOnFrame1 <= lengthAtPartEnd)
				{  //intersection in current part;
					// Bends are not cut: the bend is consumed whole and its crossing is dropped,
					// so no piece ends inside a bend.
					if (currentPart is FETubeBendPart)
					{
						RemovePart(currentPart, currentPoint);
						currentIntersection++;
					}
					else
					{
						SplitPart(currentPart, currentPoint, intersection);
						currentIntersection++;
					}
				}
				else
				{  //intersection outside current part
					// The crossing lies further on, so this part joins the current piece
					// unchanged.
					RemovePart(currentPart, currentPoint);
				}
			}
			// Points gathered since the last crossing, plus the points not yet consumed, form the
			// final piece; a single point cannot make a frame.
			List<FEXYZPoint> points1 = GetRemainingPoints();
			if (points1.Count > 1)
			{
				AddFrameFromPoints(points1);
			}
			return this.newFrames;
		}

		private List<FEXYZPoint> GetRemainingPoints()
		{
			var remainingPoints = new List<FEXYZPoint>();
			remainingPoints.AddRange(pointsDone);
			remainingPoints.AddRange(pointsToHandle);
			return remainingPoints;
		}

		/// <summary>
		/// Closes the current piece at the crossing and starts the next piece there.
		/// </summary>
		private void SplitPart(FETubePart currentPart, FEXYZPoint currentPoint, FEFrameIntersectInfo intersection)
		{
			FEXYZPoint intersectPoint;
			var p = intersection.Info.Edges.IntersectionPoint;
			// For a crossing at the part's start, a clone of that point is used, so the closed
			// piece gets two separate point objects rather than the same one twice.
			if (currentPoint.EqualPoint(p))
			{
				intersectPoint = currentPoint.DeepCloneNewIds();
			}
			else
			{
				intersectPoint = new FEXYZPoint(p);
			}
			pointsDone.Add(currentPoint);
			pointsDone.Add(intersectPoint);
			// Built while currentIntersection still points at this crossing, so AddFrameFromPoints
			// cuts the piece's last part with this crossing's tool shape.
			AddFrameFromPoints(pointsDone);

			partsToHandle.Remove(currentPart);
			pointsToHandle.Remove(currentPoint);

			// A fresh clone becomes the first point of the next piece, so the two pieces share no
			// point object.
			pointsToHandle.Insert(0, intersectPoint.DeepCloneNewIds());
			pointsDone.Clear();
			var P1 = currentPart.P1;
			var splitPoint = p;
			var P2 = currentPart.P2;
			// When the crossing lies inside the part, a straight part from the crossing to the old
			// end, with the same profile and up direction, is put back at the front for the next
			// pass.
			if (!splitPoint.EqualPoint(P2))
			{
				var splitEdge = splitPoint.MakeEdgeTo(P2);
				var tubePart = currentPart as FETubeStraightPart;
				var splitPart = BendedTubePartMaker.MakeStraightPart(splitPoint, P2, currentPart.GetProfile(), tubePart.UpDir);
				partsToHandle.Insert(0, splitPart);
			}
			else
			{
				// No remainder part takes the copy as its start point. When a bend follows, the
				// next point is its corner, so the copy starts the next frame here; otherwise the
				// next point lies on the crossing and starts the next frame itself.
				FEXYZPoint nextStart = pointsToHandle.First();
				pointsToHandle.Remove(nextStart);
				if (!pointsToHandle.First().EqualPoint(p))
				{
					pointsDone.Add(nextStart);
				}
			}
			// Only the length up to the crossing is added, since the remainder part adds its own
			// length when it is consumed. E.g. a part starting at 100 and cut 30 from P1 leaves
			// currentLength at 130, the remainder's start.
			currentLength += P1.Distance(p);
		}

		/// <summary>
		/// Frames use the original tube's profile and bend tool; a null result adds nothing.
		/// </summary>
		private FEFrame AddFrameFromPoints(List<FEXYZPoint> points)
		{
			FEFrame newFrame = MakeFrame(points, tubeToSplit);

			if (newFrame != null)
			{
				var newTubeParts = newFrame.AllParts().ToList();
				// The piece's last part is cut by the tool of the crossing still ahead, and its
				// first part by the tool of the crossing just passed. The final piece, built once
				// currentIntersection has reached the end of the list, gets only the first cut.
				if (currentIntersection < intersections.Count)
				{
					var lastPart = newTubeParts.Last();
					var iscItem = intersections[currentIntersection];
					lastPart.CutAndApplyShape(iscItem.Info.Part2.Shape);
				}
				if (currentIntersection > 0 && currentIntersection - 1 < intersections.Count)
				{
					var first = newTubeParts.First();
					var iscItem = intersections[currentIntersection - 1];
					first.CutAndApplyShape(iscItem.Info.Part2.Shape);
				}
				newFrame.UpdateShape(false);
				newFrames.Add(newFrame);
			}

			return newFrame;
		}

		/// <summary>
		/// Consumes the bend's length and the part, but no point.
		/// </summary>
		private void RemoveBentPart(FETubePart part )
		{
			double partLength = part.GetLength();
			currentLength += partLength;
			partsToHandle.Remove(part);
		}

		private void RemovePart(FETubePart part, FEXYZPoint currentPoint)
		{
			if (part is FETubeBendPart)
			{
				RemoveBentPart(part);
			}
			else
			{
				RemoveStraightPart(part, currentPoint);
			}
		}
		
		/// <summary>
		/// The part's start point joins the piece being built.
		/// </summary>
		private void RemoveStraightPart(FETubePart part, FEXYZPoint currentPoint)
		{
			double partLength = part.GetLength();
			currentLength += partLength;
			partsToHandle.Remove(part);
			pointsDone.Add(currentPoint);
			pointsToHandle.Remove(currentPoint);	
		}

		private static FEFrame MakeFrame(List<FEXYZPoint> points, FEFrame tubeToSplit)
		{
			var frame = FEFrameMaker.MakeFrame(new FEXYZPoints(points), tubeToSplit.GetProfile(), tubeToSplit.GetBendTool());
			return frame;
		}

		/// <summary>
		/// Lengths along each frame are the summed lengths of the earlier parts plus the crossing's
		/// offset within its own part. E.g. parts 100 and 50 long, with a crossing 20 into the
		/// second, give LengthOnFrame1 120. lengthOnFrame2 restarts for every part of the first
		/// frame.
		/// </summary>
		private static List<FEFrameIntersectInfo> GetIntersections(FEFrame tubeToSplit, FEFrame tubeTool)
		{
			var intersections = new List<FEFrameIntersectInfo>();
			var parts1 = tubeToSplit.AllParts().ToList();
			var parts2 = tubeTool.AllParts().ToList();
			double lengthOnFrame1 = 0;
			double lengthOnFrame2 = 0;
			for (int i = 0; i < parts1.Count; i++)
			{
				var part1 = parts1[i];			
				lengthOnFrame2 = 0;
				for (int j = 0; j < parts2.Count; j++)
				{
					var part2 = parts2[j];
					var intersection = GetIntersection(part1, part2);
					if (intersection != null)
					{
						var info = new FEFrameIntersectInfo {  Info = intersection };
						
						info.LengthOnFrame1 = lengthOnFrame1 + intersection.Edges.Length1;
						info.PartIndex1 = i;
						info.LengthOnFrame2 = lengthOnFrame2 + intersection.Edges.Length2;
						info.PartIndex2 = j;
						intersections.Add(info);
					}
					lengthOnFrame2 += part2.GetLength();
				}
				lengthOnFrame1 += part1.GetLength();
			}
			return intersections;
		}

		/// <summary>
		/// Arc length of the curve between two parameters given in either order; a null curve
		/// measures 0.
		/// </summary>
		public static double Lenght(OCGeom_Curve curve, double firstParam, double lastParam)
		{
			if (curve == null)
			{
				return 0;
			}
			OCGeomAdaptor_Curve aCurve = new OCGeomAdaptor_Curve(curve);
			double maxPar = (firstParam > lastParam ? firstParam : lastParam);
			double minPar = (firstParam < lastParam ? firstParam : lastParam);
			return OCGCPnts_AbscissaPoint.Length(aCurve, minPar, maxPar);
		}

		private static FEPartIntersection GetIntersection(FETubePart part, FETubePart toolPart)
		{
			// Parts are compared by their centre lines only, not by their full shapes.
			OCTopoDS_Edge edge1 = part.GetCenterLineEdge();
			OCTopoDS_Edge edge2 = toolPart.GetCenterLineEdge();
			var info = Intersection(edge1, edge2);
			if (info != null)
			{
				return new FEPartIntersection { Part1 = part, Part2 = toolPart, Edges = info };
			}

			return null;
		}

		private static IntersectEdgesInfo Intersection(OCTopoDS_Edge edge1, OCTopoDS_Edge edge2)
		{
			if (edge1 == null || edge2 == null)
			{
				return null;
			}
			OCBRepAdaptor_Curve aCurve1 = new OCBRepAdaptor_Curve(edge1);
			OCBRepAdaptor_Curve aCurve2 = new OCBRepAdaptor_Curve(edge2);
			IntersectEdgesInfo intersection = null;
			// Finds the extremal distances between the two curves. An extremum whose two points
			// lie within 0.1 counts as a crossing, and when several do, the last one is kept.
			// Indices start at 1.
			OCExtrema_ECC ex = new OCExtrema_ECC(aCurve1, aCurve2);
			ex.Perform();

			if (!ex.IsDone())
			{
				return null;
			}
			var numOfExt = ex.NbExt();
			for (int i = 1; i <= numOfExt; i++)
			{
				OCExtrema_POnCurv P1 = new OCExtrema_POnCurv();
				OCExtrema_POnCurv P2 = new OCExtrema_POnCurv();
				ex.Points(i, P1, P2);
				var pnt1 = P1.Value();
				var pnt2 = P2.Value();
				if (pnt1.EqualPoint(pnt2, 0.1))
				{
					intersection = new IntersectEdgesInfo(pnt1, P1.Parameter(), P2.Parameter(), edge1, edge2);
				}
			}
			return intersection;
		}

		private static IntersectEdgesInfo __Intersection(OCTopoDS_Edge edge1, OCTopoDS_Edge edge2)
		{
			if(edge1 == null || edge2 == null)
			{
				return null;
			}
			IntersectEdgesInfo intersection = null;
			// Parallel edges give no result here, and points are compared with EqualPoint's
			// default tolerance rather than 0.1.
			OCBRepExtrema_ExtCC ex = new OCBRepExtrema_ExtCC(edge1, edge2);
			if (!ex.IsDone() || ex.IsParallel())
			{
				return null;
			}
			var numOfExt = ex.NbExt();
			for (int i = 1; i <= numOfExt; i++)
			{
				var pnt1 = ex.PointOnE1(i);
				var pnt2 = ex.PointOnE2(i);
				double dist = pnt1.Distance(pnt2);
				if (pnt1.EqualPoint(pnt2))
				{
					intersection = new IntersectEdgesInfo(pnt1, ex.ParameterOnE1(i), ex.ParameterOnE2(i), edge1, edge2);
				}
			}
			return intersection;
		}

		/// <summary>
		/// Gathers, for each tube to split, its crossings with all tools in tool order; tubes with
		/// none are left out, and SplitTube sorts each list later.
		/// </summary>
		public static List<FEFrameIntersections> GetIntersections(IEnumerable<FEFrame> tubesToSplit, IEnumerable<FEFrame> tubeTools)
		{
			var intersections = new List<FEFrameIntersections>();
			foreach (var tubeToSplit in tubesToSplit)
			{
				var frameIntersections = new FEFrameIntersections(tubeToSplit);
				foreach (var tubeTool in tubeTools)
				{
					var intersection = GetIntersections(tubeToSplit, tubeTool);
					if (intersection.Count > 0)
					{
						frameIntersections.Intersections.AddRange(intersection);
					}
				}
				if (frameIntersections.Intersections.Count > 0)
				{
					intersections.Add(frameIntersections);
				}
			}
			return intersections;
		}

		public static bool Intersects(FEFrame tubeToSplit, FEFrame tubeTool)
		{
			return GetIntersections(tubeToSplit, tubeTool).Count > 0;
		}
	}

	public class FECutWedgeCommonPoints
	{
		public OCgp_Pnt StartPoint;
		public OCgp_Pnt Common;
		public OCgp_Pnt EndPoint;
	}

	/// <summary>
	/// Both shapes start as the part's own shape and move with it.
	/// </summary>
	public class FECutWedgePartItem
	{
		public FETubeStraightPart Part;
		public OCTopoDS_Shape Shape;
		public OCTopoDS_Shape AsBuildShape;
		public OCgp_Trsf Transform = new OCgp_Trsf();

		public FECutWedgePartItem(FETubeStraightPart part)
		{
			Part = part;
			Shape = part.Shape;
			AsBuildShape = part.Shape;
		}

		public void ApplyTransform(OCgp_Trsf tr)
		{
			Part.TransForm(tr);
			Shape = Shape.Transformed(tr);
			AsBuildShape = AsBuildShape.Transformed(tr);

			// Composes the new transform after the earlier ones (tr times Transform), so Transform
			// maps the part's initial placement to its current one.
			Transform = tr.Multiplied(Transform);
		}

		internal void FlipStartEnd()
		{
			// Only the part is reversed; Shape, AsBuildShape and Transform stay as they are.
			Part.Reverse();
		}
	}
}
