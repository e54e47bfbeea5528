using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
	/// <summary>
	/// Holds one or more Contour Sources
	/// </summary>
	public class ContourSources : JD2ModelSameChildType<ContourSource>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ContourSources() { }
	}
}
