/*
 * Holders for per-tube cached data: the tube, its infinite shape, snap lines, and an EndInfo slot
 * for each of the two ends (0, 1).
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public class EndInfo
    {
        public int End;
        public int IsPlanerToTube = -1;
        public TubeHole Hole;
        public OCgp_Pnt[] SnapPoints;
    }
    public class TubeCache
    {
        public Tube Tube;
        public OCTopoDS_Shape InfiniteShape;
        public OCgp_Lin[] SnapLines;

        public EndInfo[] EndInfo = new EndInfo[2];
    }
}
