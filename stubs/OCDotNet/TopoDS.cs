// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: topology (TopoDS shapes, TopLoc
// locations, TopAbs enums and the OCTopoDS casts). A shape is a shared TShape (what it was built
// from: vertex point, edge curve and range, sub-shapes) plus a location and an orientation, as in
// the real kernel, so IsSame/IsPartner/IsEqual, explorers and transforms answer from it.
using System;
using System.Collections.Generic;

namespace BELTETRA.OCDotNet
{
    public enum OCTopAbs_ShapeEnum { TopAbs_COMPOUND, TopAbs_COMPSOLID, TopAbs_SOLID, TopAbs_SHELL, TopAbs_FACE, TopAbs_WIRE, TopAbs_EDGE, TopAbs_VERTEX, TopAbs_SHAPE }
    public enum OCTopAbs_Orientation { TopAbs_FORWARD, TopAbs_REVERSED, TopAbs_INTERNAL }
    public enum OCTopAbs_State { TopAbs_IN, TopAbs_OUT, TopAbs_ON, TopAbs_UNKNOWN }

    /// <summary>The shared part of a shape: its type, what it was built from and its sub-shapes.</summary>
    internal class TShape
    {
        internal OCTopAbs_ShapeEnum Type;
        internal readonly List<OCTopoDS_Shape> Children = new List<OCTopoDS_Shape>();
        internal bool ClosedFlag;
        internal OCgp_Pnt Point;             // vertex, local coordinates
        internal double Tolerance = 1e-7;    // vertex and edge
        internal OCGeom_Curve Curve;         // edge, local coordinates
        internal double First, Last;         // edge range
        internal OCGeom_Surface Surface;     // face, local coordinates
        internal TShape(OCTopAbs_ShapeEnum type) { Type = type; }
    }

    public partial class OCTopLoc_Location
    {
        internal readonly OCgp_Trsf trsf;
        public OCTopLoc_Location() { trsf = new OCgp_Trsf(); }
        public OCTopLoc_Location(OCgp_Trsf t) { trsf = new OCgp_Trsf(t.m); }
        internal bool IsIdentity() => trsf.IsIdentity();
        public OCgp_Trsf Transformation() => new OCgp_Trsf(trsf.m);
        public OCTopLoc_Location Multiplied(OCTopLoc_Location o) => new OCTopLoc_Location(trsf.Multiplied(o.trsf));
        public OCTopLoc_Location Inverted() => new OCTopLoc_Location(trsf.Inverted());
        public bool IsEqual(OCTopLoc_Location o)
        {
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 4; c++)
                    if (Math.Abs(trsf.m[r, c] - o.trsf.m[r, c]) > 1e-12) return false;
            return true;
        }
        internal int Hash()
        {
            if (IsIdentity()) return 0;
            int h = 17;
            foreach (var v in trsf.m) h = h * 31 + Math.Round(v, 9).GetHashCode();
            return h;
        }
    }

    public partial class OCTopoDS_Shape
    {
        internal TShape TS;
        internal OCTopLoc_Location Loc = new OCTopLoc_Location();
        internal OCTopAbs_Orientation Ori = OCTopAbs_Orientation.TopAbs_FORWARD;

        public OCTopoDS_Shape() { }

        internal void CopyFrom(OCTopoDS_Shape s)
        {
            TS = s?.TS;
            Loc = s?.Loc ?? new OCTopLoc_Location();
            Ori = s?.Ori ?? OCTopAbs_Orientation.TopAbs_FORWARD;
        }

        internal static OCTopoDS_Shape Make(OCTopAbs_ShapeEnum type)
        {
            switch (type)
            {
                case OCTopAbs_ShapeEnum.TopAbs_VERTEX: return new OCTopoDS_Vertex();
                case OCTopAbs_ShapeEnum.TopAbs_EDGE: return new OCTopoDS_Edge();
                case OCTopAbs_ShapeEnum.TopAbs_WIRE: return new OCTopoDS_Wire();
                case OCTopAbs_ShapeEnum.TopAbs_FACE: return new OCTopoDS_Face();
                case OCTopAbs_ShapeEnum.TopAbs_SHELL: return new OCTopoDS_Shell();
                case OCTopAbs_ShapeEnum.TopAbs_SOLID: return new OCTopoDS_Solid();
                case OCTopAbs_ShapeEnum.TopAbs_COMPSOLID: return new OCTopoDS_CompSolid();
                case OCTopAbs_ShapeEnum.TopAbs_COMPOUND: return new OCTopoDS_Compound();
                default: return new OCTopoDS_Shape();
            }
        }

        /// <summary>A new handle of the class matching the shape type, sharing TShape, location and orientation.</summary>
        internal static T Handle<T>(OCTopoDS_Shape s) where T : OCTopoDS_Shape
        {
            var r = s == null || s.TS == null ? Activator.CreateInstance<T>() : Make(s.TS.Type) as T;
            if (r == null) throw new InvalidCastException("Standard_TypeMismatch: the shape is a " + s.TS.Type + ", not a " + typeof(T).Name);
            r.CopyFrom(s);
            return r;
        }

        internal OCTopoDS_Shape With(OCTopLoc_Location loc, OCTopAbs_Orientation ori)
        {
            var r = Handle<OCTopoDS_Shape>(this);
            r.Loc = loc;
            r.Ori = ori;
            return r;
        }

        internal static OCTopAbs_Orientation Compose(OCTopAbs_Orientation parent, OCTopAbs_Orientation child)
        {
            if (parent == OCTopAbs_Orientation.TopAbs_FORWARD) return child;
            if (parent == OCTopAbs_Orientation.TopAbs_REVERSED) return Flip(child);
            return parent;
        }

        internal static OCTopAbs_Orientation Flip(OCTopAbs_Orientation o) =>
            o == OCTopAbs_Orientation.TopAbs_FORWARD ? OCTopAbs_Orientation.TopAbs_REVERSED :
            o == OCTopAbs_Orientation.TopAbs_REVERSED ? OCTopAbs_Orientation.TopAbs_FORWARD : o;

        /// <summary>The direct sub-shapes with location and orientation composed with this shape's.</summary>
        internal IEnumerable<OCTopoDS_Shape> SubShapes(bool cumOri = true)
        {
            if (TS == null) yield break;
            foreach (var c in TS.Children)
                yield return c.With(Loc.Multiplied(c.Loc), cumOri ? Compose(Ori, c.Ori) : c.Ori);
        }

        public bool IsNull() => TS == null;
        public OCTopAbs_ShapeEnum ShapeType()
        {
            if (TS == null) throw new InvalidOperationException("TopoDS_Shape::ShapeType() - the shape is null");
            return TS.Type;
        }
        public OCTopAbs_Orientation Orientation() => Ori;
        public OCTopoDS_Shape Oriented(OCTopAbs_Orientation o) => With(Loc, o);
        public OCTopLoc_Location Location() => Loc;
        public void Location(OCTopLoc_Location loc) => Loc = loc;
        public OCTopoDS_Shape Located(OCTopLoc_Location loc) => With(loc, Ori);
        public void Move(OCTopLoc_Location loc) => Loc = loc.Multiplied(Loc);
        public OCTopoDS_Shape Moved(OCTopLoc_Location loc) => With(loc.Multiplied(Loc), Ori);
        public void Reverse() => Ori = Flip(Ori);
        public OCTopoDS_Shape Reversed() => With(Loc, Flip(Ori));

        /// <summary>Same TShape.</summary>
        public bool IsPartner(OCTopoDS_Shape o) => o != null && TS == o.TS;
        /// <summary>Same TShape and location.</summary>
        public bool IsSame(OCTopoDS_Shape o) => IsPartner(o) && Loc.IsEqual(o.Loc);
        /// <summary>Same TShape, location and orientation.</summary>
        public bool IsEqual(OCTopoDS_Shape o) => IsSame(o) && Ori == o.Ori;

        /// <summary>
        /// Closed flag: for wires and edges it is found from the shared vertices, for other shapes
        /// it is what the builder set.
        /// </summary>
        public bool Closed()
        {
            if (TS == null) return false;
            if (TS.Type == OCTopAbs_ShapeEnum.TopAbs_EDGE || TS.Type == OCTopAbs_ShapeEnum.TopAbs_WIRE)
            {
                // Unlike the kernel, whose Closed() only reads the flag kept on the shared shape,
                // edges and wires are judged here by counting how often each shared vertex is
                // reached. A triangle wire reaches each of its three vertices twice and is closed.
                // A single open edge reaches its two vertices once each and is not closed. An edge
                // or wire with no vertices is not closed.
                var count = new Dictionary<TShape, int>();
                var ex = new OCTopExp_Explorer(this, OCTopAbs_ShapeEnum.TopAbs_VERTEX, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                for (; ex.More(); ex.Next())
                {
                    var v = ex.Current().TS;
                    count[v] = count.TryGetValue(v, out var n) ? n + 1 : 1;
                }
                if (count.Count == 0) return false;
                foreach (var n in count.Values)
                    if (n % 2 != 0) return false;
                return true;
            }
            return TS.ClosedFlag;
        }
        /// <summary>
        /// For edges and wires the flag set here is stored but never read back, because Closed()
        /// works their answer out from the vertices; the kernel returns whatever was set here.
        /// </summary>
        public void Closed(bool closed) { if (TS != null) TS.ClosedFlag = closed; }

        /// <summary>Shapes are keys by IsSame, as in the kernel's shape maps.</summary>
        public override bool Equals(object obj) => obj is OCTopoDS_Shape s && (TS == null ? s.TS == null : IsSame(s));
        public override int GetHashCode() => TS == null ? 0 : TS.GetHashCode() ^ Loc.Hash();
    }

    public partial class OCTopoDS_Vertex : OCTopoDS_Shape { }
    public partial class OCTopoDS_Edge : OCTopoDS_Shape { }
    public partial class OCTopoDS_Wire : OCTopoDS_Shape { }
    public partial class OCTopoDS_Face : OCTopoDS_Shape { }
    public partial class OCTopoDS_Shell : OCTopoDS_Shape { }
    public partial class OCTopoDS_Solid : OCTopoDS_Shape { }
    public partial class OCTopoDS_CompSolid : OCTopoDS_Shape { }
    public partial class OCTopoDS_Compound : OCTopoDS_Shape { }

    /// <summary>Casts of a shape to the class of its type (a null shape casts to any).</summary>
    public static partial class OCTopoDS
    {
        public static OCTopoDS_Vertex Vertex(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Vertex>(s);
        public static OCTopoDS_Edge Edge(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Edge>(s);
        public static OCTopoDS_Wire Wire(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Wire>(s);
        public static OCTopoDS_Face Face(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Face>(s);
        public static OCTopoDS_Shell Shell(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Shell>(s);
        public static OCTopoDS_Solid Solid(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Solid>(s);
        public static OCTopoDS_CompSolid CompSolid(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_CompSolid>(s);
        public static OCTopoDS_Compound Compound(OCTopoDS_Shape s) => OCTopoDS_Shape.Handle<OCTopoDS_Compound>(s);
    }
}
