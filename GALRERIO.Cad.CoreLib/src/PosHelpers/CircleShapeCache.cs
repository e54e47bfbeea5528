/*
 * Builds cylinder solids on request and keeps each one in a static dictionary keyed by width,
 * height and overlap, so repeated requests with matching sizes return the stored shape instead of
 * building a new one. Keys are matched within the tolerance of OCUtils.EqualValue rather than by
 * exact doubles.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib.PosHelpers;
public class CircleShapeCache
{
	private class CircleShapeParam
	{
		public double Overlap;

		public double Width;

		public double Height;

		public CircleShapeParam(double w, double h, double o)
		{
			Width = w;
			Height = h;
			Overlap = o;
		}
	}

	private class CircleShapeComparer : IEqualityComparer<CircleShapeParam>
	{
		public bool Equals(CircleShapeParam x, CircleShapeParam y)
		{
			if (!CCUtils.OCUtils.EqualValue(x.Width, y.Width))
			{
				return false;
			}
			if (!CCUtils.OCUtils.EqualValue(x.Height, y.Height))
			{
				return false;
			}
			if (!CCUtils.OCUtils.EqualValue(x.Overlap, y.Overlap))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A constant hash puts every key in one bucket, so each lookup checks Equals against every
		/// stored key; a tolerance-based Equals cannot be paired with a per-value hash.
		/// </summary>
		public int GetHashCode(CircleShapeParam obj)
		{
			return 0;
		}
	}

	private static Dictionary<CircleShapeParam, OCTopoDS_Shape> _shapes = new Dictionary<CircleShapeParam, OCTopoDS_Shape>(new CircleShapeComparer());

	public static OCTopoDS_Shape GetRoundShape(double w, double h, double overlap)
	{
		CircleShapeParam key = new CircleShapeParam(w, h, overlap);
		if (!_shapes.ContainsKey(key))
		{
			OCTopoDS_Shape value = CreateShape(w, h, overlap);
			_shapes.Add(key, value);
		}
		return _shapes[key];
	}

	private static OCTopoDS_Shape CreateShape(double w, double h, double overlap)
	{
		// Cylinder of radius w and height h on the Y axis through the origin, so it spans Y from 0
		// to h before the moves below.
		OCBRepPrimAPI_MakeCylinder oCBRepPrimAPI_MakeCylinder = new OCBRepPrimAPI_MakeCylinder(new OCgp_Ax2(OCgp.Origin(), OCgp.DY()), w, h);
		// Shifts by overlap along Z, then by -h/2 along Y to centre it on the XZ plane; for
		// example, h = 10 spans Y from -5 to 5.
		return CCUtils.OCUtils.TranslateShape(CCUtils.OCUtils.TranslateShape(oCBRepPrimAPI_MakeCylinder.Shape(), OCgp.DZ(), overlap), OCgp.DY(), (0.0 - h) * 0.5);
	}
}
