using System.Collections.Generic;

namespace SharpNest
{
    /// <summary>
    /// A closed outline of XY points with optional holes (Children). id is shared by copies of
    /// one part and keys the NFP cache; index is unique per part; rotation is in degrees.
    /// x, y, width and height hold its bounds where a caller has set them.
    /// </summary>
    public class Polygon
    {
        public List<XY> points = new List<XY>();
        public int id;
        public int index;
        public double rotation;
        public bool AllowRotation = true;
        public double x, y, width, height;
        List<Polygon> children = new List<Polygon>();

        public XY this[int i] => points[i];
        public int length => points.Count;
        public List<Polygon> Children => children;
        public bool HasChildren => children.Count > 0;

        public void push(double x, double y) => points.Add(new XY(x, y));
        public void reverse() => points.Reverse();
        public void InsertChild(Polygon child) => children.Add(child);

        public List<Polygon> RemoveAllChildren()
        {
            var removed = children;
            children = new List<Polygon>();
            return removed;
        }
    }

    public class Rectangle
    {
        public double x, y, width, height;
    }

    /// <summary>The JavaScript array members the nesting code is written with.</summary>
    public static class JsList
    {
        extension<T>(List<T> list)
        {
            public int length => list.Count;
            public List<T> slice() => new List<T>(list);
            public void push(T item) => list.Add(item);

            public T pop()
            {
                var last = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                return last;
            }

            /// <summary>Removes deleteCount items from start and returns them.</summary>
            public List<T> splice(int start, int deleteCount)
            {
                var removed = list.GetRange(start, deleteCount);
                list.RemoveRange(start, deleteCount);
                return removed;
            }
        }
    }
}
