/*
 * Model node typed on FETubeBase children, adding no members of its own.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class FETubeBaseParts : JD2ModelSameChildType<FETubeBase>
    {
        public FETubeBaseParts()
        {
        }
    }
}
