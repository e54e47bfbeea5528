// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: modelling algorithms that need the real
// kernel (booleans, fillets, offsets, meshing, fixing, checking, classifying) give a plain result
// here: done, with the input shape or an empty solid, and never throw. ShapeAnalysis_FreeBounds
// really chains edges (or wires) whose ends meet into wires, and the free bounds of a shape are
// found from the faces that use its edges.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    public enum OCGeomAbs_JoinType { GeomAbs_Arc, GeomAbs_Tangent, GeomAbs_Intersection }
    public enum OCBRepOffset_Mode { BRepOffset_Skin, BRepOffset_Pipe, BRepOffset_RectoVerso }

    /// <summary>A fuse keeps both arguments, side by side in a compound (Bend/Fuse.cs); merging them needs the kernel.</summary>
    public partial class OCBRepAlgoAPI_Fuse : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepAlgoAPI_Fuse(OCTopoDS_Shape s1, OCTopoDS_Shape s2) { result = Booleans.Joined(s1, s2); }
    }

    /// <summary>Other boolean operations need the kernel: the result is the first argument.</summary>
    public partial class OCBRepAlgoAPI_Cut : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepAlgoAPI_Cut(OCTopoDS_Shape s1, OCTopoDS_Shape s2) { result = s1; }
    }

    public partial class OCBRepAlgoAPI_Common : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepAlgoAPI_Common(OCTopoDS_Shape s1, OCTopoDS_Shape s2) { result = s1; }
    }

    /// <summary>The shape swept along the vector (Bend/Sweep.cs).</summary>
    public partial class OCBRepPrimAPI_MakePrism : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepPrimAPI_MakePrism(OCTopoDS_Shape s, OCgp_Vec v, bool copy = false, bool canonize = true) { result = Sweep.Prism(s, v); }
    }

    /// <summary>Needs the kernel: the face comes back without fillets.</summary>
    public partial class OCBRepFilletAPI_MakeFillet2d : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepFilletAPI_MakeFillet2d(OCTopoDS_Face f) { result = f; }
        public OCTopoDS_Edge AddFillet(OCTopoDS_Vertex v, double radius) => new OCTopoDS_Edge();
    }

    /// <summary>Needs the kernel: the shape comes back as it is.</summary>
    public partial class OCBRepOffsetAPI_MakeOffsetShape : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepOffsetAPI_MakeOffsetShape(OCTopoDS_Shape s, double offset, double tol, OCBRepOffset_Mode mode, bool intersection, bool selfInter, OCGeomAbs_JoinType join) { result = s; }
    }

    /// <summary>Needs the kernel: no mesh is made.</summary>
    public partial class OCBRepMesh_IncrementalMesh
    {
        public OCBRepMesh_IncrementalMesh(OCTopoDS_Shape s, double deflection) { }
        public void Perform() { }
    }

    /// <summary>Needs the kernel: nothing is fixed, the shape comes back as it is.</summary>
    public partial class OCShapeFix_Shape
    {
        private readonly OCTopoDS_Shape shape;
        public OCShapeFix_Shape(OCTopoDS_Shape s) { shape = s; }
        public bool Perform() => true;
        public OCTopoDS_Shape Shape() => shape;
    }

    /// <summary>Needs the kernel: every shape counts as valid.</summary>
    public partial class OCBRepCheck_Analyzer
    {
        public OCBRepCheck_Analyzer(OCTopoDS_Shape s, bool geomControls = true) { }
        public bool IsValid() => true;
    }

    public partial class OCBRepClass_FaceExplorer
    {
        public OCBRepClass_FaceExplorer(OCTopoDS_Face f) { }
    }

    /// <summary>Needs the kernel: the state is unknown.</summary>
    public partial class OCBRepClass_FaceClassifier
    {
        public void Perform(OCBRepClass_FaceExplorer f, OCgp_Pnt2d p, double tol) { }
        public OCTopAbs_State State() => OCTopAbs_State.TopAbs_UNKNOWN;
        public bool Rejected() => false;
    }

    /// <summary>
    /// The free bounds of a shape: the edges that only one of its faces uses (a seam, used twice by
    /// its face, is not free), chained where their ends meet within the tolerance; a chain that
    /// comes back to its start is a closed bound.
    /// </summary>
    public partial class OCShapeAnalysis_FreeBoundsProperties
    {
        private readonly OCTopoDS_Shape shape;
        private readonly double tolerance;
        private readonly List<OCTopoDS_Wire> closed = new List<OCTopoDS_Wire>(), open = new List<OCTopoDS_Wire>();
        public OCShapeAnalysis_FreeBoundsProperties(OCTopoDS_Shape s, double tolerance, bool splitClosed, bool splitOpen) { shape = s; this.tolerance = tolerance; }

        public bool Perform()
        {
            closed.Clear(); open.Clear();
            var uses = new List<Tuple<OCTopoDS_Shape, int>>();
            for (var f = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_FACE); f.More(); f.Next())
                foreach (var e in new OCTopExp_Explorer(f.Current(), OCTopAbs_ShapeEnum.TopAbs_EDGE).All())
                {
                    int i = uses.FindIndex(u => u.Item1.IsSame(e));
                    if (i < 0) uses.Add(Tuple.Create(e, 1));
                    else uses[i] = Tuple.Create(uses[i].Item1, uses[i].Item2 + 1);
                }
            var free = uses.Where(u => u.Item2 == 1).Select(u => OCTopoDS.Edge(u.Item1)).ToList();
            Func<OCTopoDS_Edge, OCgp_Pnt> start = e => OCBRep_Tool.Pnt(OCTopExp.FirstVertex(e, true));
            Func<OCTopoDS_Edge, OCgp_Pnt> end = e => OCBRep_Tool.Pnt(OCTopExp.LastVertex(e, true));
            while (free.Count > 0)
            {
                var chain = new List<OCTopoDS_Edge> { free[0] };
                free.RemoveAt(0);
                while (end(chain.Last()).Distance(start(chain[0])) > tolerance)
                {
                    var last = end(chain.Last());
                    int i = free.FindIndex(e => start(e).Distance(last) <= tolerance || end(e).Distance(last) <= tolerance);
                    if (i < 0) break;
                    var next = free[i];
                    free.RemoveAt(i);
                    chain.Add(start(next).Distance(last) <= tolerance ? next : OCTopoDS.Edge(next.Reversed()));
                }
                var wire = new OCTopoDS_Wire();
                var b = new OCBRep_Builder();
                b.MakeWire(wire);
                foreach (var e in chain) b.Add(wire, e);
                (end(chain.Last()).Distance(start(chain[0])) <= tolerance ? closed : open).Add(wire);
            }
            return true;
        }
        public int NbFreeBounds() => closed.Count + open.Count;
        public int NbClosedFreeBounds() => closed.Count;
        public int NbOpenFreeBounds() => open.Count;
        public OCShapeAnalysis_FreeBoundData ClosedFreeBound(int i) => new OCShapeAnalysis_FreeBoundData { wire = closed[i - 1] };
    }

    public partial class OCShapeAnalysis_FreeBoundData
    {
        internal OCTopoDS_Wire wire = new OCTopoDS_Wire();
        public OCTopoDS_Wire FreeBound() => wire;
    }

    /// <summary>Needs the kernel: the order stays as the edges were added.</summary>
    public partial class OCShapeAnalysis_WireOrder
    {
        private int count;
        public OCShapeAnalysis_WireOrder(bool mode3d, double tolerance) { }
        public void Add(OCgp_XYZ start, OCgp_XYZ end) => count++;
        public void Perform(bool closed = true) { }
        public bool IsDone() => true;
        public int NbEdges() => count;
        public int Ordered(int n) => n;
    }

    /// <summary>
    /// Joins edges (or whole wires) into wires where their ends meet within the tolerance; an
    /// edge is reversed when it fits the other way round.
    /// </summary>
    public static partial class OCShapeAnalysis_FreeBounds
    {
        public static void ConnectEdgesToWires(OCTopTools_HSequenceOfShape edges, double tolerance, bool shared, OCTopTools_HSequenceOfShape wires)
            => Connect(edges.items.Select(e => new List<OCTopoDS_Edge> { OCTopoDS.Edge(e) }).ToList(), tolerance, wires);

        public static void ConnectWiresToWires(OCTopTools_HSequenceOfShape iwires, double tolerance, bool shared, OCTopTools_HSequenceOfShape owires)
            => Connect(iwires.items.Select(w => new OCBRepTools_WireExplorer(OCTopoDS.Wire(w)).All()).ToList(), tolerance, owires);

        private static OCgp_Pnt Start(List<OCTopoDS_Edge> chain) => OCBRep_Tool.Pnt(OCTopExp.FirstVertex(chain[0], true));
        private static OCgp_Pnt End(List<OCTopoDS_Edge> chain) => OCBRep_Tool.Pnt(OCTopExp.LastVertex(chain[chain.Count - 1], true));
        private static List<OCTopoDS_Edge> Reversed(List<OCTopoDS_Edge> chain) => chain.Select(e => OCTopoDS.Edge(e.Reversed())).Reverse().ToList();

        private static void Connect(List<List<OCTopoDS_Edge>> pieces, double tolerance, OCTopTools_HSequenceOfShape wires)
        {
            pieces = pieces.Where(p => p.Count > 0).ToList();
            while (pieces.Count > 0)
            {
                var chain = pieces[0];
                pieces.RemoveAt(0);
                bool grown = true;
                while (grown && Start(chain).Distance(End(chain)) > tolerance)
                {
                    grown = false;
                    for (int i = 0; i < pieces.Count && !grown; i++)
                    {
                        var p = pieces[i];
                        List<OCTopoDS_Edge> add = null;
                        bool atEnd = true;
                        if (End(chain).Distance(Start(p)) <= tolerance) add = p;
                        else if (End(chain).Distance(End(p)) <= tolerance) add = Reversed(p);
                        else if (Start(chain).Distance(End(p)) <= tolerance) { add = p; atEnd = false; }
                        else if (Start(chain).Distance(Start(p)) <= tolerance) { add = Reversed(p); atEnd = false; }
                        if (add == null) continue;
                        chain = atEnd ? chain.Concat(add).ToList() : add.Concat(chain).ToList();
                        pieces.RemoveAt(i);
                        grown = true;
                    }
                }
                var mw = new OCBRepBuilderAPI_MakeWire();
                foreach (var e in chain) mw.Add(Moved(e, mw, tolerance));
                wires.Append(mw.Wire());
            }
        }

        /// <summary>
        /// Edges whose ends are apart by more than the wire builder's own precision (but within
        /// the tolerance) are joined by sharing the vertex already in the wire.
        /// </summary>
        private static OCTopoDS_Edge Moved(OCTopoDS_Edge e, OCBRepBuilderAPI_MakeWire mw, double tolerance)
        {
            if (mw.result.IsNull()) return e;
            var wireVertices = new OCTopExp_Explorer(mw.result, OCTopAbs_ShapeEnum.TopAbs_VERTEX).All();
            var copy = e.With(e.Loc, e.Ori);
            copy.TS = new TShape(OCTopAbs_ShapeEnum.TopAbs_EDGE) { Curve = e.TS.Curve, First = e.TS.First, Last = e.TS.Last };
            int k = 0;
            foreach (var v in e.SubShapes())
            {
                var p = OCBRep_Tool.Pnt(OCTopoDS.Vertex(v));
                var match = wireVertices.FirstOrDefault(w => OCBRep_Tool.Pnt(OCTopoDS.Vertex(w)).Distance(p) <= tolerance);
                var stored = e.TS.Children[k++];
                copy.TS.Children.Add(match == null ? stored : match.With(e.Loc.Inverted().Multiplied(match.Loc), stored.Ori));
            }
            return OCTopoDS.Edge(copy);
        }
    }
}
