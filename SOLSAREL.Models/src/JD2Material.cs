using Solsarel.Tech.Plasma;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Pairs a material with its thickness
    /// </summary>
    public class JD2Material
    {
		/// <summary>
		/// Constructor
		/// </summary>
		public JD2Material(Solsarel.Tech.Plasma.Material mat, MaterialThicknessWrapper thickness)
        {
			Material = mat;
			Thickness = thickness;
		}

		/// <summary>
		/// Material
		/// </summary>
		public Material Material { get; }

		/// <summary>
		/// Thickness
		/// </summary>
		public MaterialThicknessWrapper Thickness { get; }

		/// <summary>
		/// Gets the thickness in mm
		/// </summary>
		public double ThicknessMM => Thickness.Thickness * 25.4;
    }
}
