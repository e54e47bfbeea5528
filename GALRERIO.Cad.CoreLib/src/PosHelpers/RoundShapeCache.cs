/*
 * Builds and caches solids made from a width-by-length rectangle in the XZ plane, extruded along Y
 * by the height. When the width allows it, the two corners at z = length are rounded with a
 * radius-2 fillet. Shapes are stored in a static dictionary whose keys are matched within
 * EqualValue tolerance, and a constant hash code sends every lookup through Equals.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib.PosHelpers;
public class RoundShapeCache
{
	private class RoundShapeParam
	{
		public double Width;

		public double Height;

		public double Length;

		public RoundShapeParam(double w, double h, double l)
		{
			Width = w;
			Height = h;
			Length = l;
		}
	}

	private class RoundShapeComparer : IEqualityComparer<RoundShapeParam>
	{
		public bool Equals(RoundShapeParam x, RoundShapeParam y)
		{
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
		/// Constant hash, because tolerance-based equality cannot be hashed per value; each lookup
		/// scans every stored key.
		/// </summary>
		public int GetHashCode(RoundShapeParam obj)
		{
			return 0;
		}
	}

	private static Dictionary<RoundShapeParam, OCTopoDS_Shape> _shapes = new Dictionary<RoundShapeParam, OCTopoDS_Shape>(new RoundShapeComparer());

	public static OCTopoDS_Shape GetRoundShape(double w, double h, double l)
	{
		RoundShapeParam key = new RoundShapeParam(w, h, l);
		if (!_shapes.ContainsKey(key))
		{
			_shapes.Add(key, DoCreateRoundShape(w, h, l));
		}
		return _shapes[key];
	}

	private static OCTopoDS_Shape DoCreateRoundShape(double width, double height, double length)
	{
		double halfWidth = 0.5 * width;
		OCgp_Pnt[] points = new OCgp_Pnt[4];
		// Rectangle corners run from (w/2, 0, 0) up to z = length and back to (-w/2, 0, 0); for
		// example, w = 10 and length = 20 gives X from -5 to 5 and Z from 0 to 20.
		points[0] = new OCgp_Pnt(halfWidth, 0.0, 0.0);
		points[1] = new OCgp_Pnt(halfWidth, 0.0, length);
		points[2] = new OCgp_Pnt(0.0 - halfWidth, 0.0, length);
		points[3] = new OCgp_Pnt(0.0 - halfWidth, 0.0, 0.0);
		PosHelperLocation.MakeFaceResult faceResult = PosHelperLocation.MakeFaceFromPoints(points);
		double filletRadius = 2.0;
		OCTopoDS_Shape shape = faceResult.Face;
		// Two radius-2 fillets on one edge need more than 4 units of width: width 4 skips
		// filleting, width 5 gets it.
		if (filletRadius * 2.0 < width)
		{
			OCBRepFilletAPI_MakeFillet2d fillet = new OCBRepFilletAPI_MakeFillet2d(faceResult.Face);
			// Fillets the vertices at indices 1 and 2 of the wire built from the four points.
			fillet.AddFillet(faceResult.MakeWireResult.Vertices[1], filletRadius);
			fillet.AddFillet(faceResult.MakeWireResult.Vertices[2], filletRadius);
			fillet.Build();
			// If the fillet fails, the sharp rectangle is used.
			if (fillet.IsDone())
			{
				shape = fillet.Shape();
			}
		}
		// Lifting the face to Y = h/2 before extruding in -Y over the height leaves the solid
		// centred on Y = 0.
		shape = CCUtils.OCUtils.TranslateShape(shape, OCgp.DY(), 0.5 * height);
		return CCUtils.OCUtils.MakePrism(shape, OCgp.DY().Reversed(), 0.0, height);
	}
}
