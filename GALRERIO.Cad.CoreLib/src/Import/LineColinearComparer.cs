/*
 * Compares lines for collinearity as an equality comparer: two lines match when their directions
 * are parallel within 0.02 and the first line's location projects onto the second within 0.001.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;

namespace GALRERIO.Cad.CoreLib.Import
{
	public class LineColinearComparer : IEqualityComparer<OCGeom_Line>
	{
		public bool Equals(OCGeom_Line x, OCGeom_Line y)
		{
			return IsColinear(x, y);
		}

		public int GetHashCode(OCGeom_Line obj)
		{
			// A constant hash puts every line in one bucket, so hashed collections compare each
			// pair through Equals.
			return 0;
		}

		public static bool IsParalell(OCGeom_Line l1, OCGeom_Line l2)
		{		
			return l1.Lin().Direction().IsParallel(l2.Lin().Direction(), 0.02);	
		}

		public static bool IsColinear(OCGeom_Line l1, OCGeom_Line l2)
		{
			if (!IsParalell(l1, l2))
				return false;

			var l1Point = OCUtils.ProjectPointOnLine(l1.Lin().Location(), l2); 
			if (!OCUtils.EqualPoint(l1Point, l1.Lin().Location(), 0.001))
				return false;
			
			return true;
		}
	}
	
}
