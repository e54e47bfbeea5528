/*
 * Wraps one edge built by the reader, plus the shared style details.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.DxfLib
{
	public class DwgDxfEdge : DwgDxfEntity
	{
		public OCTopoDS_Edge Edge { get; set; }
		public DwgDxfEdge(OCTopoDS_Edge edge)
		{
			Edge = edge;
		}
	}
}
