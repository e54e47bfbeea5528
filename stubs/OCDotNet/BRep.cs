// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: BRep_Builder, BRep_Tool, BRepTools and
// BRepTools_ShapeSet. Shapes are built, queried, copied and written to / read from streams from
// what they hold (the stream format is the stand-in's own binary one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BELTETRA.OCDotNet
{
    public partial class OCBRep_Builder
    {
        private static void Make(OCTopoDS_Shape s, OCTopAbs_ShapeEnum type)
        {
            s.TS = new TShape(type);
            s.Loc = new OCTopLoc_Location();
            s.Ori = OCTopAbs_Orientation.TopAbs_FORWARD;
        }
        public void MakeCompound(OCTopoDS_Compound c) => Make(c, OCTopAbs_ShapeEnum.TopAbs_COMPOUND);
        public void MakeCompSolid(OCTopoDS_CompSolid c) => Make(c, OCTopAbs_ShapeEnum.TopAbs_COMPSOLID);
        public void MakeSolid(OCTopoDS_Solid s) => Make(s, OCTopAbs_ShapeEnum.TopAbs_SOLID);
        public void MakeShell(OCTopoDS_Shell s) => Make(s, OCTopAbs_ShapeEnum.TopAbs_SHELL);
        public void MakeWire(OCTopoDS_Wire w) => Make(w, OCTopAbs_ShapeEnum.TopAbs_WIRE);

        /// <summary>The child is stored relative to the parent's location and orientation.</summary>
        internal static OCTopoDS_Shape Relative(OCTopoDS_Shape parent, OCTopoDS_Shape child)
        {
            var ori = parent.Ori == OCTopAbs_Orientation.TopAbs_REVERSED ? OCTopoDS_Shape.Flip(child.Ori) : child.Ori;
            return child.With(parent.Loc.Inverted().Multiplied(child.Loc), ori);
        }

        public void Add(OCTopoDS_Shape parent, OCTopoDS_Shape child)
        {
            // Any child type is accepted and null shapes are skipped without error, unlike OCCT's
            // builder, which raises an error when the child cannot go into that parent type (for
            // example a solid added to a wire).
            if (parent?.TS == null || child?.TS == null) return;
            parent.TS.Children.Add(Relative(parent, child));
        }

        public void Remove(OCTopoDS_Shape parent, OCTopoDS_Shape child)
        {
            if (parent?.TS == null || child?.TS == null) return;
            var c = Relative(parent, child);
            var i = parent.TS.Children.FindIndex(x => x.IsEqual(c));
            if (i >= 0) parent.TS.Children.RemoveAt(i);
        }
    }

    public partial class OCBRep_Tool
    {
        public static OCgp_Pnt Pnt(OCTopoDS_Vertex v) => v.TS.Point.Transformed(v.Loc.trsf);

        /// <summary>The edge curve placed where the edge is, and its range.</summary>
        public static OCGeom_Curve Curve(OCTopoDS_Edge e, ref double first, ref double last)
        {
            if (e?.TS?.Curve == null) return null;
            first = e.TS.First;
            last = e.TS.Last;
            return e.Loc.IsIdentity() ? e.TS.Curve : e.TS.Curve.Moved(e.Loc.trsf);
        }

        public static void Range(OCTopoDS_Edge e, ref double first, ref double last)
        {
            first = e.TS.First;
            last = e.TS.Last;
        }

        /// <summary>The parameter of a vertex of the edge: the range end it bounds.</summary>
        public static double Parameter(OCTopoDS_Vertex v, OCTopoDS_Edge e)
        {
            var same = e.SubShapes(false).Where(c => c.IsSame(v)).ToList();
            if (same.Count > 0)
            {
                var c = same.FirstOrDefault(x => x.Ori == v.Ori) ?? same[0];
                return c.Ori == OCTopAbs_Orientation.TopAbs_REVERSED ? e.TS.Last : e.TS.First;
            }
            // A vertex that is not among the edge's own vertices gets the curve parameter of its
            // projected point. OCCT's BRep_Tool::Parameter raises an error when the vertex has no
            // parameter on the edge.
            double f = 0, l = 0;
            return Curve(e, ref f, ref l).ParameterOf(Pnt(v));
        }

        /// <summary>The face surface placed where the face is.</summary>
        public static OCGeom_Surface Surface(OCTopoDS_Face f)
        {
            if (f?.TS?.Surface == null) return null;
            return f.Loc.IsIdentity() ? f.TS.Surface : f.TS.Surface.Moved(f.Loc.trsf);
        }

        /// <summary>The surface as stored; its placement goes into L.</summary>
        public static OCGeom_Surface Surface(OCTopoDS_Face f, OCTopLoc_Location L)
        {
            L.trsf.m = f.Loc.trsf.m;
            return f.TS.Surface;
        }
    }

    public partial class OCBRepTools
    {
        public static void Write(OCTopoDS_Shape shape, Stream stream)
        {
            var set = new OCBRepTools_ShapeSet(false);
            set.Add(shape);
            set.Write(stream);
            set.Write(shape, stream);
        }

        public static void Read(OCTopoDS_Shape shape, Stream stream, OCBRep_Builder builder)
        {
            var set = new OCBRepTools_ShapeSet(builder, false);
            set.Read(stream);
            set.Read(shape, stream);
        }

        public static bool Write(OCTopoDS_Shape shape, string fileName)
        {
            // This returns true whenever File.Create and the write succeed; a failure throws
            // rather than giving false as OCCT does.
            using (var f = File.Create(fileName)) Write(shape, f);
            return true;
        }

        public static bool Read(OCTopoDS_Shape shape, string fileName, OCBRep_Builder builder)
        {
            if (!File.Exists(fileName)) return false;
            using (var f = File.OpenRead(fileName)) Read(shape, f, builder);
            return true;
        }

        /// <summary>A short text description, written as one length-prefixed string.</summary>
        public static void Dump(OCTopoDS_Shape shape, Stream stream)
        {
            var sb = new StringBuilder();
            DumpShape(shape, sb, 0);
            new BinaryWriter(stream, Encoding.UTF8, true).Write(sb.ToString());
        }

        private static void DumpShape(OCTopoDS_Shape s, StringBuilder sb, int depth)
        {
            sb.Append(' ', depth * 2);
            if (s.IsNull()) { sb.Append("Null shape\n"); return; }
            sb.Append(s.TS.Type.ToString().Substring(7)).Append(' ').Append(s.Ori.ToString().Substring(7));
            if (s.TS.Type == OCTopAbs_ShapeEnum.TopAbs_VERTEX)
            {
                var p = OCBRep_Tool.Pnt(OCTopoDS.Vertex(s));
                sb.Append($" ({p.X()}, {p.Y()}, {p.Z()})");
            }
            sb.Append('\n');
            foreach (var c in s.SubShapes()) DumpShape(c, sb, depth + 1);
        }

        /// <summary>The parameter bounds of the face boundary on its surface.</summary>
        public static void UVBounds(OCTopoDS_Face face, ref double umin, ref double umax, ref double vmin, ref double vmax)
        {
            // The bounds come from 3D points sampled on the boundary (every vertex, and 33 points
            // per finite edge) and projected onto the surface, not from the edges' curves on the
            // surface as in OCCT. With no surface, the minima stay at double.MaxValue and the
            // maxima at double.MinValue.
            var surface = OCBRep_Tool.Surface(face);
            umin = vmin = double.MaxValue;
            umax = vmax = double.MinValue;
            if (surface == null) return;
            foreach (var p in Samples(face, 32))
            {
                var uv = surface.ParametersOf(p);
                umin = Math.Min(umin, uv.x); umax = Math.Max(umax, uv.x);
                vmin = Math.Min(vmin, uv.y); vmax = Math.Max(vmax, uv.y);
            }
        }

        /// <summary>Points along every edge (n + 1 per edge) and every vertex of the shape, where it is.</summary>
        internal static IEnumerable<OCgp_Pnt> Samples(OCTopoDS_Shape shape, int n)
        {
            for (var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_VERTEX); ex.More(); ex.Next())
                yield return OCBRep_Tool.Pnt(OCTopoDS.Vertex(ex.Current()));
            for (var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE); ex.More(); ex.Next())
            {
                double f = 0, l = 0;
                var c = OCBRep_Tool.Curve(OCTopoDS.Edge(ex.Current()), ref f, ref l);
                if (c == null || double.IsInfinity(f) || double.IsInfinity(l)) continue;
                for (int i = 0; i <= n; i++) yield return c.Value(f + (l - f) * i / n);
            }
        }

        /// <summary>
        /// A copy with new TShapes, placed by trsf and the shapes' own locations (which become
        /// identity). Shared sub-shapes stay shared. The geometry is shared only when nothing moves
        /// and copyGeom is false.
        /// </summary>
        internal static OCTopoDS_Shape Copy(OCTopoDS_Shape s, OCgp_Trsf trsf, bool copyGeom)
        {
            if (s == null || s.IsNull()) return OCTopoDS_Shape.Handle<OCTopoDS_Shape>(s);
            var done = new List<Tuple<TShape, OCgp_Trsf, TShape>>();
            var r = OCTopoDS_Shape.Make(s.TS.Type);
            r.TS = CopyT(s.TS, trsf.Multiplied(s.Loc.trsf), copyGeom, done);
            r.Ori = s.Ori;
            return r;
        }

        private static TShape CopyT(TShape t, OCgp_Trsf at, bool copyGeom, List<Tuple<TShape, OCgp_Trsf, TShape>> done)
        {
            var loc = new OCTopLoc_Location(at);
            var known = done.FirstOrDefault(d => d.Item1 == t && new OCTopLoc_Location(d.Item2).IsEqual(loc));
            if (known != null) return known.Item3;
            var move = copyGeom || !at.IsIdentity();
            var n = new TShape(t.Type)
            {
                ClosedFlag = t.ClosedFlag,
                Tolerance = t.Tolerance,
                Point = t.Point?.Transformed(at),
                Curve = t.Curve == null ? null : move ? t.Curve.Moved(at) : t.Curve,
                // A moved line keeps its origin, so its parameter range scales with the move.
                First = t.Curve is OCGeom_Line ? t.First * Math.Abs(at.ScaleFactor()) : t.First,
                Last = t.Curve is OCGeom_Line ? t.Last * Math.Abs(at.ScaleFactor()) : t.Last,
                Surface = t.Surface == null ? null : move ? t.Surface.Moved(at) : t.Surface,
            };
            foreach (var c in t.Children)
            {
                var nc = OCTopoDS_Shape.Make(c.TS.Type);
                nc.TS = CopyT(c.TS, at.Multiplied(c.Loc.trsf), copyGeom, done);
                nc.Ori = c.Ori;
                n.Children.Add(nc);
            }
            done.Add(Tuple.Create(t, at, n));
            return n;
        }
    }

    /// <summary>
    /// A table of shapes for streams: Add collects every TShape, Write(stream) writes the table,
    /// Write(shape, stream) a reference into it; reading goes the same way into new shapes.
    /// </summary>
    public partial class OCBRepTools_ShapeSet
    {
        private readonly List<TShape> table = new List<TShape>();
        private readonly Dictionary<TShape, int> index = new Dictionary<TShape, int>();

        /// <summary>
        /// Both constructors ignore their arguments: no triangulation is written or read here,
        /// unlike OCCT's BRepTools_ShapeSet, which stores triangulations when withTriangles is
        /// true.
        /// </summary>
        public OCBRepTools_ShapeSet(bool withTriangles = true) { }
        public OCBRepTools_ShapeSet(OCBRep_Builder builder, bool withTriangles = true) { }

        public int Add(OCTopoDS_Shape s)
        {
            if (s == null || s.IsNull()) return 0;
            return AddT(s.TS) + 1;
        }

        private int AddT(TShape t)
        {
            if (index.TryGetValue(t, out var i)) return i;
            foreach (var c in t.Children) AddT(c.TS);
            table.Add(t);
            index[t] = table.Count - 1;
            return table.Count - 1;
        }

        public int NbShapes() => table.Count;

        private static BinaryWriter Writer(Stream s) => new BinaryWriter(s, Encoding.UTF8, true);
        private static BinaryReader Reader(Stream s) => new BinaryReader(s, Encoding.UTF8, true);

        private void WriteRef(BinaryWriter w, OCTopoDS_Shape s)
        {
            if (s == null || s.IsNull() || !index.ContainsKey(s.TS)) { w.Write(-1); return; }
            w.Write(index[s.TS]);
            w.Write((int)s.Ori);
            foreach (var v in s.Loc.trsf.m) w.Write(v);
        }

        private void ReadRef(BinaryReader r, OCTopoDS_Shape s)
        {
            var i = r.ReadInt32();
            if (i < 0) { s.TS = null; return; }
            s.TS = table[i];
            s.Ori = (OCTopAbs_Orientation)r.ReadInt32();
            var m = new double[3, 4];
            for (int k = 0; k < 12; k++) m[k / 4, k % 4] = r.ReadDouble();
            s.Loc = new OCTopLoc_Location(new OCgp_Trsf(m));
        }

        public void Write(Stream stream)
        {
            var w = Writer(stream);
            w.Write(table.Count);
            foreach (var t in table)
            {
                w.Write((int)t.Type);
                w.Write(t.ClosedFlag);
                w.Write(t.Tolerance);
                w.Write(t.Point != null);
                if (t.Point != null) OCStandard_Transient.SaveXYZ(w, t.Point.c);
                OCStandard_Transient.SaveObject(w, t.Curve);
                w.Write(t.First);
                w.Write(t.Last);
                OCStandard_Transient.SaveObject(w, t.Surface);
                w.Write(t.Children.Count);
                foreach (var c in t.Children) WriteRef(w, c);
            }
            w.Flush();
        }

        public void Write(OCTopoDS_Shape shape, Stream stream)
        {
            var w = Writer(stream);
            WriteRef(w, shape);
            w.Flush();
        }

        public void Read(Stream stream)
        {
            var r = Reader(stream);
            table.Clear();
            index.Clear();
            var n = r.ReadInt32();
            for (int i = 0; i < n; i++)
            {
                var t = new TShape((OCTopAbs_ShapeEnum)r.ReadInt32()) { ClosedFlag = r.ReadBoolean(), Tolerance = r.ReadDouble() };
                if (r.ReadBoolean()) t.Point = new OCgp_Pnt(OCStandard_Transient.LoadXYZ(r));
                t.Curve = OCStandard_Transient.LoadObject<OCGeom_Curve>(r);
                t.First = r.ReadDouble();
                t.Last = r.ReadDouble();
                t.Surface = OCStandard_Transient.LoadObject<OCGeom_Surface>(r);
                var nc = r.ReadInt32();
                for (int k = 0; k < nc; k++)
                {
                    var c = new OCTopoDS_Shape();
                    ReadRef(r, c);
                    var typed = OCTopoDS_Shape.Make(c.TS.Type);
                    typed.CopyFrom(c);
                    t.Children.Add(typed);
                }
                table.Add(t);
                index[t] = i;
            }
        }

        public void Read(OCTopoDS_Shape shape, Stream stream) => ReadRef(Reader(stream), shape);
    }
}
