/*
 * Holds public static tessellation settings for tube reconstruction, choosing deflection by tube
 * shape and using one fixed abscissa.
 */
namespace GALRERIO.Cad.CoreLib.TubeReconstruction
{
    public static class ReconstructionDeflection
    {
        public static double DeflectionOfRoundTubes = 0.03;
        public static double DeflectionOfSquareRectTubes = 0.004;
        public static double AbscissaForTubes = 5.0;

        /// <summary>
        /// Circular tubes get 0.03 and all others 0.004; Abscissa ignores its tube.
        /// </summary>
        public static double Deflection(Tube t)
        {
            if (t.MaterialDescription.IsCicular)
                return DeflectionOfRoundTubes;
            else
                return DeflectionOfSquareRectTubes;
        }
        public static double Abscissa(Tube t)
        {
            return AbscissaForTubes;
        }
    }
}
