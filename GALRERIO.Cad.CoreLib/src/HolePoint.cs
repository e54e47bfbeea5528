/*
 * One sampled point on a hole edge: its position, the surface derivatives there, the normal to the
 * tube, and whether it lies on a corner radius.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class HolePoint
    {
        private OCgp_Dir _normalToTube;

        public OCgp_Pnt Point { get; set; }
        public bool IsOnCornerRadius { get; set; }
        public OCgp_Dir NormalToTube
        {
            get { return _normalToTube; }
            set
            {
                _normalToTube = value;
            }
        }

        public OCgp_Vec DirectionU { get; set; }

        public HolePoint()
        {
            IsOnCornerRadius = false;
        }

        public OCgp_Vec DirectionV { get; set; }
    }
}
