/*
 * Holds the layer name, line type, weight and colour that every reader output carries.
 */
using System.Drawing;

namespace GALRERIO.Cad.DxfLib
{
	public class DwgDxfEntity
	{
		public string Layer { get; set; }
		public DwgDxfLineType LineType { get; set; }
		public int LineWeight { get; set; }
		public Color LineColor { get; set; }
	}
}
