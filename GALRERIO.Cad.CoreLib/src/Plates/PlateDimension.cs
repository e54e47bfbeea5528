/*
 * Holds a plate's corner placement together with its width and height.
 */
namespace GALRERIO.Cad.CoreLib.Plates
{
    using BELTETRA.OCDotNet;

    public class PlateDimension
    {
        public OCgp_Ax3 Corner;
        public double Width;
        public double Height;
    }
}
