/*
 * Holds FECutInfo children and can strip references shared with another info. RemoveItems removes
 * from each stored info every tool and shape to cut whose object ID also occurs in otherInfo.
 */
using SOLSAREL.AppFrameWork;
using System.Linq;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Stores FECutInfo
    /// </summary>
    public class FECutInfos : JD2ModelSameChildType<FECutInfo>
    {
        public void RemoveItems(FECutInfo otherInfo)
        {
            // Iterates over a copy because RemoveChild changes Children during the loop.
            var copyItems = this.Children.ToList();
            foreach (var item in copyItems)
            {
                if (this.RemoveFromOrginal(item, otherInfo))
                {
                    RemoveChild(item);
                }
            }
        }

        private bool RemoveFromOrginal(FECutInfo orginal, FECutInfo other)
        {
            orginal.Tools.RemoveIfContains(other.Tools);
            orginal.ShapesToCut.RemoveIfContains(other.ShapesToCut);
            // Emptiness is judged only by ShapesToCut, so an info whose tools remain is still
            // removed once it has no shapes to cut.
            return orginal.ShapesToCut.Count == 0;
        }
    }

    public static class CutInfoHelpers
    {
        /// <summary>
        /// Removes from this info ref objs if they are
        /// contained in the other info
        /// </summary>
        /// <param name="orginal"></param>
        /// <param name="other"></param>
        public static void RemoveIfContains(this FERefInfos orginal, FERefInfos other)
        {
            foreach (var info in orginal.Children.ToList())
            {
                if (info.ContainsObject(other))
                {
                    orginal.RemoveChild(info);
                }
            }
        }
        public static bool ContainsObject(this FERefInfo i, FERefInfos cutInfo)
        {
            // Only the object ID is passed, so the part index plays no part in the match.
            return cutInfo.ContainsObject(i.ObjectId);
        }


    }
}
