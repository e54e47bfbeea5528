/*
 * Generic container typed to CamItem subtypes; it adds no members beyond its base class.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class CamItems<T> : JD2ModelSameChildType<T>
              where T : CamItem
    {

    }


}
