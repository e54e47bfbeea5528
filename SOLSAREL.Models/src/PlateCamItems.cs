/*
 * Typed collection holding the PlateCamItem children of a plate model.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class PlateCamItems : CamItems<PlateCamItem>
    {
        public PlateCamItems() { }
    }
}
