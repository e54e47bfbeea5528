/*
 * Holds a frame's XYZ points as children of one model type, and can be built empty, copied from
 * another list, or filled with cloned points; members of this assembly can insert, add and remove
 * points by position.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using BELTETRA.OCDotNet;

using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class FEXYZPointsList : JD2ModelSameChildType<FEXYZPoint>
    {
        public FEXYZPointsList()
        {

        }

        public FEXYZPointsList(FEXYZPointsList orginal) : base(orginal)
        {
            
        }

        public FEXYZPointsList(IEnumerable<FEXYZPoint> points)
        {
            foreach (var p in points)
            {
                // Each point is cloned before it is added, so the list holds the clones rather
                // than the caller's point objects.
                AddChild(p.Clone());
            }
        }

        /// <summary>
        /// The copy constructor copies from the original list, and the children are then added
        /// again as clones.
        /// </summary>
        public FEXYZPointsList Clone()
        {
            var result = new FEXYZPointsList(this);

            foreach (var p in Children)
            {
                result.AddChild(p.Clone());
            }
            return result;
        }

        public IEnumerable<FEXYZPoint> Points => Children;

        /// <summary>
        /// An index without a child is ignored.
        /// </summary>
        internal void RemoveAt(int index)
        {

            var child = GetByIndex(index);
            if (null != child)
            {
                RemoveChild(child);
            }
        }

        internal void Insert(int index, FEXYZPoint p)
        {
            InsertChild(index,p);
        }

        internal void Add(FEXYZPoint p)
        {
            // The point is passed on as given, without the cloning that the enumerable constructor
            // does.
            AddChild(p);
        }
    }
}
