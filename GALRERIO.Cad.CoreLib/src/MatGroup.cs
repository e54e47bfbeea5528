/*
 * Holds a material group's kind, code, weight density and description as plain settable
 * properties.
 */
namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Description of MatGroup.
    /// </summary>
    public class MatGroup
    {
        public int Kind { get; set; }
        public int MatCode { get; set; }
        public double Weightdensity { get; set; }
        public string Description { get; set; }
    }
}
