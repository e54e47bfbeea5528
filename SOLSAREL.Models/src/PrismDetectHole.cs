using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    using EdgeP = Tuple<OCTopoDS_Edge, double>;

    public class PrismDetectHole
    {
        /// <summary>
        /// 判断一组点的方向是否相同,只有轴向完全相同时,才返回方向,否则返回 null
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static OCgp_Dir GetPrismDirection(IEnumerable<ParamOnEdge> points)
        {
            var plist = points.ToList();
            OCgp_Dir axisDir = null;
            for (int i = 0; i < plist.Count - 1; i++)
            {
                var d1 = plist[i].Side.Normal;
                var d2 = plist[i + 1].Side.Normal;
                // Side normals that differ by more than 1e-2 give an axis candidate from their
                // cross product. With fewer than two points nothing is compared, so the result
                // is null.
                if (!d1.IsEqual(d2, 1e-2))
                {
                    var dir = d1.Crossed(d2);
                    if (axisDir == null)
                        axisDir = dir;
                    else if (!axisDir.EqualDir(dir))
                        return null;
                }

            }

            return axisDir;
        }
    }
}
