/*
 * Keeps lazily computed geometry for each tube in a static TubeCache keyed by tube.Id. This covers
 * the extended sub-shape, per-end contour info with a planarity flag, four snap lines and their
 * intersection points with each end contour. A second cache stores boxes by size and chamfer flag,
 * with tolerance-matched keys. Cached tube data is reused until InvalidateCache drops it, so
 * callers must invalidate after a tube changes. Snap points depend on snap lines, and
 * GetSnapPoints fills the lines first.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib.PosHelpers;
public class PosHelperShapeCache
{
	/// <summary>
	/// The chamfer flag must match exactly, while width, height and length only need to agree
	/// within EqualValue tolerance.
	/// </summary>
	public class BoxShapeSizeComparer : IEqualityComparer<BoxShapeSize>
	{
		public bool Equals(BoxShapeSize x, BoxShapeSize y)
		{
			if (x.MakeChamfer != y.MakeChamfer)
			{
				return false;
			}
			if (!CCUtils.OCUtils.EqualValue(x.Width, y.Width))
			{
				return false;
			}
			if (!CCUtils.OCUtils.EqualValue(x.Height, y.Height))
			{
				return false;
			}
			if (!CCUtils.OCUtils.EqualValue(x.Length, y.Length))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A constant hash is needed because tolerance-based equality cannot be hashed per value,
		/// so every lookup compares against all stored sizes.
		/// </summary>
		public int GetHashCode(BoxShapeSize obj)
		{
			return 0;
		}
	}

	public class BoxShapeSize
	{
		public bool MakeChamfer;

		public double Width;

		public double Height;

		public double Length;

		public BoxShapeSize(double w, double h, double l, bool makeChamfer)
		{
			Width = w;
			Height = h;
			Length = l;
			MakeChamfer = makeChamfer;
		}
	}

	private class FaceToChamfer
	{
		public OCTopoDS_Face Face;

		public OCTopoDS_Edge Edge1;

		public OCTopoDS_Edge Edge2;
	}

	/// <summary>
	/// Keyed by Id, so a different Tube object with the same Id receives the data computed for the
	/// first one until invalidated.
	/// </summary>
	private static Dictionary<string, TubeCache> _tubeCache = new Dictionary<string, TubeCache>();

	private static Dictionary<BoxShapeSize, OCTopoDS_Shape> _boxShapes = new Dictionary<BoxShapeSize, OCTopoDS_Shape>(new BoxShapeSizeComparer());

	private static TubeCache GetOrCreateCache(Tube tube)
	{
		if (!_tubeCache.ContainsKey(tube.Id))
		{
			TubeCache tubeCache = new TubeCache();
			tubeCache.Tube = tube;
			_tubeCache.Add(tube.Id, tubeCache);
		}
		return _tubeCache[tube.Id];
	}

	public static OCTopoDS_Shape GetInfiniteShape(Tube tube)
	{
		TubeCache orCreateCache = GetOrCreateCache(tube);
		if (orCreateCache.InfiniteShape == null)
		{
			// Built once per tube and then reused by both overloads.
			orCreateCache.InfiniteShape = tube.CreateSubShape(-1.0, 2.0);
		}
		return orCreateCache.InfiniteShape;
	}

	public static OCTopoDS_Shape GetInfiniteShape(Tube tube, double offset)
	{
		TubeCache orCreateCache = GetOrCreateCache(tube);
		if (orCreateCache.InfiniteShape == null)
		{
			orCreateCache.InfiniteShape = tube.CreateSubShape(-1.0, 2.0);
		}
		// Only the base shape is cached; a new offset shape with arc joins is built on every call.
		return CCUtils.OCUtils.CreateOffsetShape(orCreateCache.InfiniteShape, offset, OCGeomAbs_JoinType.GeomAbs_Arc);
	}

	private static EndInfo GetOrCreateEndInfo(Tube tube, int end)
	{
		TubeCache orCreateCache = GetOrCreateCache(tube);
		if (orCreateCache.EndInfo[end] == null)
		{
			orCreateCache.EndInfo[end] = new EndInfo();
			orCreateCache.EndInfo[end].End = end;
			// End 1 maps to the start contour and any other value maps to the end contour.
			orCreateCache.EndInfo[end].Hole = ((end == 1) ? tube.TubeHoles.StartContour : tube.TubeHoles.EndContour);
		}
		return orCreateCache.EndInfo[end];
	}

	public static bool IsPlaner(Tube tube, int end)
	{
		EndInfo orCreateEndInfo = GetOrCreateEndInfo(tube, end);
		// -1 marks "not yet computed"; the result is then stored as 1 or 0 so the vertex scan runs
		// once per end.
		if (orCreateEndInfo.IsPlanerToTube == -1)
		{
			orCreateEndInfo.IsPlanerToTube = (IsPlanerShape(orCreateEndInfo.Hole.OuterWire, tube.GetPlaneOnMid()) ? 1 : 0);
		}
		return orCreateEndInfo.IsPlanerToTube == 1;
	}

	/// <summary>
	/// Creates a line through p along Z and maps it with tr into the tube's placement.
	/// </summary>
	private static void SetLine(OCgp_Lin[] lines, int index, OCgp_Pnt p, OCgp_Trsf tr)
	{
		OCgp_Dir @in = OCgp.DZ();
		OCgp_Lin oCgp_Lin = new OCgp_Lin(p, @in);
		oCgp_Lin.Transform(tr);
		lines[index] = oCgp_Lin;
	}

	public static OCgp_Lin[] GetSnapLines(Tube tube)
	{
		TubeCache orCreateCache = GetOrCreateCache(tube);
		if (orCreateCache.SnapLines == null)
		{
			OCgp_Pnt2d max = null;
			OCgp_Pnt2d min = null;
			tube.MaterialDescription.GetMaxMin2D(out min, out max);
			// Index 0 is at max X, 1 at min X, 2 at max Y and 3 at min Y of the material's 2D
			// extent, all parallel to local Z, then mapped back by InverseTransFormationXY.
			orCreateCache.SnapLines = new OCgp_Lin[4];
			OCgp_Trsf transFormationXY = tube.InverseTransFormationXY;
			SetLine(orCreateCache.SnapLines, 0, new OCgp_Pnt(max.X(), 0.0, 0.0), transFormationXY);
			SetLine(orCreateCache.SnapLines, 1, new OCgp_Pnt(min.X(), 0.0, 0.0), transFormationXY);
			SetLine(orCreateCache.SnapLines, 2, new OCgp_Pnt(0.0, max.Y(), 0.0), transFormationXY);
			SetLine(orCreateCache.SnapLines, 3, new OCgp_Pnt(0.0, min.Y(), 0.0), transFormationXY);
		}
		return orCreateCache.SnapLines;
	}

	public static void InvalidateCache()
	{
		_tubeCache.Clear();
	}

	public static void InvalidateCache(Tube tube)
	{
		if(_tubeCache.ContainsKey(tube.Id))
			_tubeCache.Remove(tube.Id);
	}

	public static OCgp_Pnt[] GetSnapPoints(Tube tube, int end)
	{
		EndInfo orCreateEndInfo = GetOrCreateEndInfo(tube, end);
		// Recomputes when no points are stored yet, or when any stored point is null because a
		// previous intersection found nothing; in that case the search repeats on every call.
		bool flag = orCreateEndInfo.SnapPoints == null;
		if (!flag)
		{
			OCgp_Pnt[] snapPoints = orCreateEndInfo.SnapPoints;
			foreach (OCgp_Pnt oCgp_Pnt in snapPoints)
			{
				if (oCgp_Pnt == null)
				{
					flag = true;
					break;
				}
			}
		}
		if (flag)
		{
			OCgp_Lin[] snapLines = GetSnapLines(tube);
			orCreateEndInfo.SnapPoints = new OCgp_Pnt[4];
			int num = 0;
			OCgp_Lin[] array = snapLines;
			foreach (OCgp_Lin val in array)
			{
				OCGeom_Line from = new OCGeom_Line(val);
				// Intersects the end contour's outer wire with each snap line, searched between
				// line parameters -100000 and 100000; the result keeps the same index as its line.
				OCgp_Pnt oCgp_Pnt2 = CCUtils.OCUtils.IntersectionPointsWireLine(orCreateEndInfo.Hole.OuterWire, from, -100000.0, 100000.0, 1.0);
				orCreateEndInfo.SnapPoints[num] = oCgp_Pnt2;
				num++;
			}
		}
		return orCreateEndInfo.SnapPoints;
	}

	private static bool IsPlanerShape(OCTopoDS_Shape shape, OCgp_Pln plane)
	{
		// Signed distances that DoubleCompare with 0.1 treats as equal fall into one key, so small
		// scatter still counts as one level.
		SortedDictionary<double, int> sortedDictionary = new SortedDictionary<double, int>(new DoubleCompare(0.1));
		OCTopExp_Explorer val = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_VERTEX, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
		while (val.More())
		{
			double key = CCUtils.OCUtils.SignedDistance(CCUtils.OCUtils.VertextToPnt(OCTopoDS.Vertex(val.Current())), plane);
			if (!sortedDictionary.ContainsKey(key))
			{
				sortedDictionary.Add(key, 0);
				// Stops at the second distinct distance. A count of 1 means every vertex sits at
				// the same signed distance from the plane; a shape with no vertices gives 0, which
				// returns false.
				if (sortedDictionary.Count > 1)
				{
					break;
				}
			}
			val.Next();
		}
		return sortedDictionary.Count == 1;
	}

	/// <summary>
	/// Picks the box face whose vertices all have Z equal to length, which is the top face since
	/// MakeBox spans Z from 0 to length. On that face it keeps the edges whose direction has a
	/// non-zero Y component, which are the two edges running along Y.
	/// </summary>
	private static FaceToChamfer FindFaceToChamfer(OCTopoDS_Shape box, double width, double height, double length)
	{
		FaceToChamfer faceToChamfer = new FaceToChamfer();
		foreach (OCTopoDS_Face item in CCUtils.OCIt.Faces(box, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
		{
			bool flag = true;
			foreach (OCgp_Pnt item2 in CCUtils.OCIt.VerticesPoints(item, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
			{
				if (!CCUtils.OCUtils.EqualValue(item2.Z(), length))
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				faceToChamfer.Face = item;
				break;
			}
		}
		foreach (OCTopoDS_Edge item3 in CCUtils.OCIt.Edges(faceToChamfer.Face))
		{
			CCUtils.OCUtils.GetPointsOfEdge(item3, out var p, out var p2);
			if (!CCUtils.OCUtils.IsZero(CCUtils.OCUtils.GetVec(p, p2).Y()))
			{
				if (faceToChamfer.Edge1 == null)
				{
					faceToChamfer.Edge1 = item3;
				}
				else
				{
					faceToChamfer.Edge2 = item3;
				}
			}
		}
		return faceToChamfer;
	}

	public static OCTopoDS_Shape GetBoxShape(double width, double height, double length, bool makeChamfer)
	{
		BoxShapeSize key = new BoxShapeSize(width, height, length, makeChamfer);
		if (!_boxShapes.ContainsKey(key))
		{
			OCTopoDS_Shape value = CreateBoxShape(width, height, length, makeChamfer);
			_boxShapes.Add(key, value);
		}
		return _boxShapes[key];
	}

	private static OCTopoDS_Shape CreateBoxShape(double width, double height, double length, bool makeChamfer)
	{
		OCBRepPrimAPI_MakeBox oCBRepPrimAPI_MakeBox = new OCBRepPrimAPI_MakeBox(width, height, length);
		OCTopoDS_Shape oCTopoDS_Shape = oCBRepPrimAPI_MakeBox.Shape();
		if (makeChamfer)
		{
			// Asymmetric chamfer distances; for example, width 10 gives 2 and 4.
			double num = width * 0.2;
			double dist = 2.0 * num;
			FaceToChamfer faceToChamfer = FindFaceToChamfer(oCTopoDS_Shape, width, height, length);
			OCBRepFilletAPI_MakeChamfer oCBRepFilletAPI_MakeChamfer = new OCBRepFilletAPI_MakeChamfer(oCTopoDS_Shape);
			oCBRepFilletAPI_MakeChamfer.Add(num, dist, faceToChamfer.Edge1, faceToChamfer.Face);
			oCBRepFilletAPI_MakeChamfer.Add(num, dist, faceToChamfer.Edge2, faceToChamfer.Face);
			oCBRepFilletAPI_MakeChamfer.Build();
			// If the chamfer fails, the plain box is kept.
			if (oCBRepFilletAPI_MakeChamfer.IsDone())
			{
				oCTopoDS_Shape = oCBRepFilletAPI_MakeChamfer.Shape();
			}
		}
		// Centres the box in X and Y while Z stays from 0 to length; for example, width 10 spans X
		// from -5 to 5.
		oCTopoDS_Shape = CCUtils.OCUtils.TranslateShape(oCTopoDS_Shape, OCgp.DX(), (0.0 - width) * 0.5);
		return CCUtils.OCUtils.TranslateShape(oCTopoDS_Shape, OCgp.DY(), (0.0 - height) * 0.5);
	}
}
