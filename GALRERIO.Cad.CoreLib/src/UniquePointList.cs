/*
 * Keeps points without near-duplicates: a dictionary keyed with PointCompare finds a stored match
 * within 0.001, and a parallel list gives each distinct point a stable index in first-seen order.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
namespace GALRERIO.Cad.CoreLib
{
    public class UniquePointList : IEnumerable<OCgp_Pnt>
    {
        /// <summary>
        /// Maps each stored point to its position in _pointList; both grow together, so the values
        /// are exactly 0 to Count-1.
        /// </summary>
        private Dictionary<OCgp_Pnt, int> _points = new Dictionary<OCgp_Pnt, int>(new PointCompare());
        private List<OCgp_Pnt> _pointList = new List<OCgp_Pnt>();

        public UniquePointList()
        {

        }

        public UniquePointList(IEnumerable<OCgp_Pnt> range)
        {
            AddRange(range);
        }

        public bool ExistPoint(OCgp_Pnt pnt)
        {
            return _points.ContainsKey(pnt);
        }

        public void AddRange(IEnumerable<OCgp_Pnt> range)
        {
            foreach (var item in range)
            {
                AddPoint(item);
            }
        }

        public int Count
        {
            get
            {
                return _points.Count;
            }
        }

        /// <summary>
        /// Returns the index of the point, or of the stored point that matches it. For example,
        /// adding a point matched to the first stored point returns 0 and leaves Count unchanged.
        /// </summary>
        public int AddPoint(OCgp_Pnt pnt)
        {
            if (!ExistPoint(pnt))
            {
                _points.Add(pnt, _pointList.Count);
                _pointList.Add(pnt);
            }
            return _points[pnt];
        }

        public OCgp_Pnt this[int index]
        {
            get
            {
                // Since the values run from 0 to Count-1, this check returns null for any index
                // outside that range instead of throwing.
                if (_points.ContainsValue(index))
                {
                    return _pointList[index];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 生成顶点
        /// </summary>
        public List<OCTopoDS_Vertex> GenererateVertexList()
        {
            List<OCTopoDS_Vertex> vtxList = new List<OCTopoDS_Vertex>();
            foreach (var item in this)
            {
                vtxList.Add(OCUtils.MakeVertex(item));
            }
            return vtxList;
        }

        /// <summary>
        /// Yields the stored representatives, not later points that matched them.
        /// </summary>
        public IEnumerator<OCgp_Pnt> GetEnumerator()
        {
            return _points.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _points.Keys.GetEnumerator();
        }
    }
}
