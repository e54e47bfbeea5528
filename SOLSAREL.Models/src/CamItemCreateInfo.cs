/*
 * An immutable pair of a tube and its unbent straight-tube info, both fixed at construction.
 */
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    public class CamItemCreateInfo
    {
        public CamItemCreateInfo(Tube tube, StraightTubeInfo unbentTubeInfo)
        {
            Tube = tube;
            UnbentTubeInfo = unbentTubeInfo;
        }

        public Tube Tube { get; }
        public StraightTubeInfo UnbentTubeInfo { get; }
    }
}
