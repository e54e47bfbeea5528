using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    /// <summary>
    /// The nest tubes (raw tubes with their placed parts) of a tube CAM job.
    /// </summary>
    public class TubeCamNestTubes : NestingCollection
    {
        public IEnumerable<TubeCamNestTube> Nestings => Children.Cast<TubeCamNestTube>();

        public TubeCamNestTubes()
        {
        }
    }
}
