/*
 * Wraps one point read from a drawing, plus the shared style details.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.DxfLib
{
	public class DwgDxfPoint : DwgDxfEntity
	{
		public OCgp_Pnt Point { get; set; }
		public DwgDxfPoint(OCgp_Pnt point)
		{
			Point = point;
		}
	}
}
