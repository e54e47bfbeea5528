using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    /// <summary>
    /// Length dimensions along a nest tube, drawn in the plane of the tube direction and the tool
    /// direction and set off from the tube by offset.
    /// </summary>
    public static class TubeDimensionHelper
    {
        /// <summary>
        /// Null when start and end coincide.
        /// </summary>
        public static OCAIS_LengthDimension MakeDimension(double offset, OCgp_Pnt start, OCgp_Pnt end, string text)
        {
            return DimensionItem.CreateDimension(start, end, offset, text, TubeCamNestTube.ToolDirection);
        }
    }
}
