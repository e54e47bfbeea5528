/*
 * Tube base-type codes, and a base type derived from a kind by integer division.
 */
namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Description of TubeBaseType.
    /// </summary>
    public class TubeBaseType
    {
        public const int TYPE_ROUND = 1;
        public const int TYPE_SQUARE = 2;
        public const int TYPE_RECTANGULAR = 3;

        /// <summary>
        /// Drops the last digit: kind 23 gives 2, TYPE_SQUARE; kinds 0 to 9 give 0.
        /// </summary>
        public static int BaseTypeFromKind(int kind)
        {
            return kind / 10;
        }
    }
}
