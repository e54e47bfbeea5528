/*
 * Groups the points of several frames by position, so callers can list the points that two or more
 * entries share and those that stand alone. Each point is filed under its coordinates with a
 * comparer based on EqualPoint, so points it counts as equal end up in the same list.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public sealed class FEXYZShared
    {
        Dictionary<OCgp_Pnt, List<FEXYZPoint>> dict;
        public FEXYZShared(IEnumerable<FETubeBase> frames)
        {
            dict = new Dictionary<OCgp_Pnt, List<FEXYZPoint>>(new PointEqualityComparer());
            foreach (var f in frames)
            {
                AddPoints(f.XyzPoints);
            }
        }

        private void AddPoints(FEXYZPoints xyzPoints)
        {
            // Frames without a point set add nothing.
            if (null == xyzPoints)
            {
                return;
            }
            foreach( var p in xyzPoints.Points)
            {
                AddPoint(p);
            }
        }

        /// <summary>
        /// Static and independent of the grouped points: it searches the given frames directly and
        /// yields the found point of each frame that has one.
        /// </summary>
        public static IEnumerable<FEXYZPoint> GetShared(OCgp_Pnt p, IEnumerable<FEFrame> frames)
        {

            foreach (var f in frames)
            {
                var point = f.XyzPoints.FindPoint(p);
                if (null != point)
                {
                    yield return point;
                }
            }


        }
        private void AddPoint(FEXYZPoint xyzPoint)
        {
            var p = xyzPoint.GetPoint();
            if (!dict.ContainsKey(p))
            {
                dict.Add(p, new List<FEXYZPoint>());
            }

            dict[p].Add(xyzPoint);
        }

        /// <summary>
        /// More than one entry means the position is shared, even if both entries came from the
        /// same frame.
        /// </summary>
        public IEnumerable<List<FEXYZPoint>> SharedPoints()
        {
            foreach( var pl in dict.Values)
            {
                if (pl.Count > 1)
                {
                    yield return pl;
                }
            }
        }

        public IEnumerable<FEXYZPoint> Shared()
        {
            foreach (var pl in dict.Values)
            {
                if (pl.Count > 1)
                {
                    foreach (var p in pl)
                    {
                        yield return p;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the single point of each unshared position.
        /// </summary>
        public IEnumerable<FEXYZPoint> NonShared()
        {
            foreach( var pl in dict.Values)
            {
                if( pl.Count == 1)
                {
                    yield return pl[0];
                }
            }
        }

        public bool HaveShared()
        {
            foreach (var pl in dict.Values)
            {
                if (pl.Count > 1)
                {
                    return true;
                }
            }
            return false;
        }

        class PointEqualityComparer : IEqualityComparer<OCgp_Pnt>
        {
            public bool Equals(OCgp_Pnt x, OCgp_Pnt y)
            {
                return x.EqualPoint(y);
            }

            /// <summary>
            /// A constant hash puts every key in one bucket, so lookups compare keys one by one
            /// with EqualPoint and stay consistent with whatever it treats as equal.
            /// </summary>
            public int GetHashCode(OCgp_Pnt obj)
            {
                return 0;
            }
        }
    }
}
