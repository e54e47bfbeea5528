// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: exploring topology (TopExp_Explorer,
// TopExp, BRepTools_WireExplorer) and the shape collections (TopTools, TColgp, TColStd).
// Everything answers from what the shapes were built from.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    /// <summary>
    /// Depth-first walk yielding each sub-shape of the type to find (with location and orientation
    /// composed), not descending into shapes of the type to avoid. Shared sub-shapes come once per
    /// place they occur.
    /// </summary>
    public partial class OCTopExp_Explorer
    {
        private readonly List<OCTopoDS_Shape> found = new List<OCTopoDS_Shape>();
        private int index;

        public OCTopExp_Explorer() { }
        public OCTopExp_Explorer(OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toFind, OCTopAbs_ShapeEnum toAvoid = OCTopAbs_ShapeEnum.TopAbs_SHAPE) => Init(shape, toFind, toAvoid);

        public void Init(OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toFind, OCTopAbs_ShapeEnum toAvoid = OCTopAbs_ShapeEnum.TopAbs_SHAPE)
        {
            found.Clear();
            index = 0;
            if (shape != null && !shape.IsNull()) Walk(shape, toFind, toAvoid, true);
        }

        private void Walk(OCTopoDS_Shape s, OCTopAbs_ShapeEnum toFind, OCTopAbs_ShapeEnum toAvoid, bool top)
        {
            var t = s.TS.Type;
            if (t == toFind)
            {
                found.Add(s);
                return;
            }
            if (!top && t == toAvoid) return;
            foreach (var c in s.SubShapes()) Walk(c, toFind, toAvoid, false);
        }

        public bool More() => index < found.Count;
        public void Next() => index++;
        public OCTopoDS_Shape Current() => found[index];
        public void Dispose() { }
    }

    public static partial class OCTopExp
    {
        public static void MapShapes(OCTopoDS_Shape shape, OCTopAbs_ShapeEnum type, OCTopTools_IndexedMapOfShape map)
        {
            for (var ex = new OCTopExp_Explorer(shape, type); ex.More(); ex.Next()) map.Add(ex.Current());
        }

        private static OCTopoDS_Vertex EndVertex(OCTopoDS_Edge edge, bool cumOri, OCTopAbs_Orientation wanted)
        {
            foreach (var v in edge.SubShapes(cumOri))
                if (v.Ori == wanted) return OCTopoDS.Vertex(v);
            return new OCTopoDS_Vertex();
        }

        /// <summary>The vertex stored FORWARD; with cumOri the edge orientation is taken into account.</summary>
        public static OCTopoDS_Vertex FirstVertex(OCTopoDS_Edge edge, bool cumOri = false) => EndVertex(edge, cumOri, OCTopAbs_Orientation.TopAbs_FORWARD);
        public static OCTopoDS_Vertex LastVertex(OCTopoDS_Edge edge, bool cumOri = false) => EndVertex(edge, cumOri, OCTopAbs_Orientation.TopAbs_REVERSED);
    }

    /// <summary>
    /// Walks the edges of a wire in connection order: each next edge starts where the current one
    /// ends (orientation taken into account). An open wire starts at its free end.
    /// </summary>
    public partial class OCBRepTools_WireExplorer
    {
        private readonly List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
        private readonly List<OCTopoDS_Vertex> vertices = new List<OCTopoDS_Vertex>();
        private int index;

        public OCBRepTools_WireExplorer(OCTopoDS_Wire wire)
        {
            if (wire == null || wire.IsNull()) return;
            var rest = wire.SubShapes().Select(OCTopoDS.Edge).ToList();
            if (rest.Count == 0) return;
            var ends = rest.Select(e => OCTopExp.LastVertex(e, true)).ToList();
            // Start with an edge whose start vertex is no other edge's end, when there is one.
            int start = 0;
            for (int i = 0; i < rest.Count; i++)
            {
                var first = OCTopExp.FirstVertex(rest[i], true);
                if (!ends.Where((v, k) => k != i).Any(v => v.IsSame(first))) { start = i; break; }
            }
            var cur = rest[start];
            rest.RemoveAt(start);
            while (cur != null)
            {
                edges.Add(cur);
                vertices.Add(OCTopExp.FirstVertex(cur, true));
                var end = OCTopExp.LastVertex(cur, true);
                cur = rest.FirstOrDefault(e => OCTopExp.FirstVertex(e, true).IsSame(end));
                if (cur == null)
                {
                    // A reversed continuation or a disconnected remainder: take it as it comes.
                    cur = rest.FirstOrDefault(e => OCTopExp.LastVertex(e, true).IsSame(end));
                    // Edges left over past a gap are still walked here; the Open CASCADE wire
                    // explorer ends its walk at the first edge it cannot connect.
                    if (cur == null && rest.Count > 0) cur = rest[0];
                }
                if (cur != null) rest.Remove(cur);
            }
        }

        public bool More() => index < edges.Count;
        public void Next() => index++;
        public OCTopoDS_Edge Current() => edges[index];
        public OCTopoDS_Vertex CurrentVertex() => vertices[index];
        public OCTopAbs_Orientation Orientation() => edges[index].Ori;
    }

    /// <summary>Each shape once (by IsSame), with a 1-based index.</summary>
    public partial class OCTopTools_IndexedMapOfShape
    {
        private readonly List<OCTopoDS_Shape> keys = new List<OCTopoDS_Shape>();
        private readonly Dictionary<OCTopoDS_Shape, int> index = new Dictionary<OCTopoDS_Shape, int>();
        public OCTopTools_IndexedMapOfShape() { }
        public OCTopTools_IndexedMapOfShape(int nbBuckets) { }
        public int Add(OCTopoDS_Shape s)
        {
            if (index.TryGetValue(s, out var i)) return i;
            keys.Add(s);
            index[s] = keys.Count;
            return keys.Count;
        }
        public bool Contains(OCTopoDS_Shape s) => index.ContainsKey(s);
        public int FindIndex(OCTopoDS_Shape s) => index.TryGetValue(s, out var i) ? i : 0;
        public OCTopoDS_Shape FindKey(int i) => keys[i - 1];
        public int Extent() => keys.Count;
        public int Size() => keys.Count;
        public bool IsEmpty() => keys.Count == 0;
        public void Clear() { keys.Clear(); index.Clear(); }
    }

    public partial class OCTopTools_ListOfShape
    {
        internal readonly List<OCTopoDS_Shape> items = new List<OCTopoDS_Shape>();
        public void Append(OCTopoDS_Shape s) => items.Add(s);
        public int Extent() => items.Count;
        public int Size() => items.Count;
        public bool IsEmpty() => items.Count == 0;
        public OCTopoDS_Shape First() => items[0];
        public OCTopoDS_Shape Last() => items[items.Count - 1];
        public void Clear() => items.Clear();
    }

    public partial class OCTopTools_ListIteratorOfListOfShape
    {
        private List<OCTopoDS_Shape> items = new List<OCTopoDS_Shape>();
        private int index;
        public OCTopTools_ListIteratorOfListOfShape() { }
        public OCTopTools_ListIteratorOfListOfShape(OCTopTools_ListOfShape list) => Initialize(list);
        public void Initialize(OCTopTools_ListOfShape list) { items = list.items.ToList(); index = 0; }
        public bool More() => index < items.Count;
        public void Next() => index++;
        public OCTopoDS_Shape Value() => items[index];
    }

    /// <summary>A 1-based sequence of shapes.</summary>
    public partial class OCTopTools_HSequenceOfShape
    {
        internal readonly List<OCTopoDS_Shape> items = new List<OCTopoDS_Shape>();
        public void Append(OCTopoDS_Shape s) => items.Add(s);
        public int Length() => items.Count;
        public OCTopoDS_Shape Value(int i) => items[i - 1];
        public bool IsEmpty() => items.Count == 0;
        public void Dispose() { }
    }

    /// <summary>A 1-based (lower..upper) array of points.</summary>
    public partial class OCTColgp_Array1OfPnt
    {
        internal readonly int lower;
        internal readonly OCgp_Pnt[] items;
        public OCTColgp_Array1OfPnt(int low, int up) { lower = low; items = new OCgp_Pnt[Math.Max(0, up - low + 1)]; }
        public void SetValue(int i, OCgp_Pnt p) => items[i - lower] = p;
        public OCgp_Pnt Value(int i) => items[i - lower];
        public int Lower() => lower;
        public int Upper() => lower + items.Length - 1;
        public int Length() => items.Length;
    }

    public partial class OCTColgp_Array1OfPnt2d
    {
        internal readonly int lower;
        internal readonly OCgp_Pnt2d[] items;
        public OCTColgp_Array1OfPnt2d(int low, int up) { lower = low; items = new OCgp_Pnt2d[Math.Max(0, up - low + 1)]; }
        public void SetValue(int i, OCgp_Pnt2d p) => items[i - lower] = p;
        public OCgp_Pnt2d Value(int i) => items[i - lower];
        public int Lower() => lower;
        public int Upper() => lower + items.Length - 1;
        public int Length() => items.Length;
    }

    public partial class OCTColStd_Array1OfReal
    {
        internal readonly int lower;
        internal readonly double[] items;
        public OCTColStd_Array1OfReal(int low, int up) { lower = low; items = new double[Math.Max(0, up - low + 1)]; }
        public void SetValue(int i, double v) => items[i - lower] = v;
        public double Value(int i) => items[i - lower];
        public int Lower() => lower;
        public int Upper() => lower + items.Length - 1;
        public int Length() => items.Length;
    }

    public partial class OCTColStd_Array1OfInteger
    {
        internal readonly int lower;
        internal readonly int[] items;
        public OCTColStd_Array1OfInteger(int low, int up) { lower = low; items = new int[Math.Max(0, up - low + 1)]; }
        public void SetValue(int i, int v) => items[i - lower] = v;
        public int Value(int i) => items[i - lower];
        public int Lower() => lower;
        public int Upper() => lower + items.Length - 1;
        public int Length() => items.Length;
    }

    public partial class OCTColStd_ListOfInteger
    {
        internal readonly List<int> items = new List<int>();
        public void Append(int v) => items.Add(v);
        public int First => items[0];
        public int Last => items[items.Count - 1];
    }

    /// <summary>An array of kernel objects indexed from lower to upper; unset items are null.</summary>
    public partial class OCTColStd_Array1OfTransient
    {
        internal readonly int lower;
        internal readonly OCStandard_Transient[] items;
        public OCTColStd_Array1OfTransient(int low, int up) { lower = low; items = new OCStandard_Transient[Math.Max(0, up - low + 1)]; }
        public void SetValue(int i, OCStandard_Transient v) => items[i - lower] = v;
        public OCStandard_Transient ChangeValue(int i) => items[i - lower];
    }

    /// <summary>The handled (kernel object) form of OCTColStd_Array1OfReal.</summary>
    public partial class OCTColStd_HArray1OfReal : OCStandard_Transient
    {
        internal readonly int lower;
        internal readonly double[] items;
        public OCTColStd_HArray1OfReal(int low, int up) { lower = low; items = new double[Math.Max(0, up - low + 1)]; }
        public void SetValue(int i, double v) => items[i - lower] = v;
    }
}
