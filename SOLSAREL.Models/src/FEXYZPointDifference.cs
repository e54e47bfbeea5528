/*
 * Pairs each point of a new point set with the point of the same ID in an old set, so callers can
 * ask which points stayed the same and whether all of them are new. The constructor walks the new
 * points first and then the old ones. Points found only in the old set therefore also get a diff,
 * with a null new side. List.Contains relies on the diff type's equality to keep one entry per
 * pair.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class FEXYZPointDifference
    {
        private List<FEXYZPointDiff> list = new List<FEXYZPointDiff>();

        public FEXYZPointDifference(FEXYZPoints newPoints, FEXYZPoints oldPoints)
        {
            foreach (var p in newPoints.Points)
            {

                if (null == oldPoints)
                {
                    FEXYZPointDiff diff = new FEXYZPointDiff(null, p);
                    list.Add(diff);
                }
                else
                {
                    FEXYZPointDiff diff = new FEXYZPointDiff(oldPoints.PointList.GetFirstById(p.ID), p);
                    if (!list.Contains(diff))
                    {
                        list.Add(diff);
                    }
                }
            }

            if (null != oldPoints)
            {
                foreach (var p in oldPoints.Points)
                {
                    var newPoint = newPoints.PointList.GetFirstById(p.ID);
                    FEXYZPointDiff diff = new FEXYZPointDiff(p, newPoint);
                    if (!list.Contains(diff))
                    {
                        list.Add(diff);
                    }
                }
            }


        }
        public IEnumerable<FEXYZPointDiff> SamedPoints()
        {
            foreach (var d in list)
            {
                if (d.IsSame)
                {
                    yield return d;
                }
            }
        }
        /// <summary>
        /// Yields every stored diff in insertion order, same ones included.
        /// </summary>
        public IEnumerable<FEXYZPointDiff> ChangedPoints()
        {
            foreach (var d in list)
            {
                yield return d;
            }
        }

        /// <summary>
        /// Returns true for an empty list, since no diff disproves it.
        /// </summary>
        public bool AllNew()
        {
            foreach (var d in list)
            {
                if (!d.IsNew)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
