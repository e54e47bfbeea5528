namespace GALRERIO.Cad.CoreLib
{
	/// <summary>
	/// Description of Materialtypes.
	/// </summary>
	public class Materialtypes
	{
		/// <summary>
		/// Kind number with its readable description.
		/// </summary>
		public int Kind{get;set;}
		public string Description{get;set;}
	}
}
