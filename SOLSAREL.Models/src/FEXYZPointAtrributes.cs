using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    /// <summary>
    /// This node adds no members of its own.
    /// </summary>
    public class FEXYZPointAtrributes : JD2Node
    {

    }
}
