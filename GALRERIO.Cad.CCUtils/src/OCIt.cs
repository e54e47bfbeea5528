/*
 * Wraps the traversal objects of the shape library in lazy C# sequences and adds conversions
 * between shapes, lists, sequences, indexed maps and dictionaries. Most methods create an explorer
 * or iterator only when enumeration starts, yield the current item and then call Next, so each new
 * enumeration walks the shape again from the beginning. Indexed maps and HSequences are read with
 * indices from 1 up to Extent or Length inclusive. ExploreWire returns EdgeIteraror objects
 * pairing an edge with a vertex, and the Dump methods route text through a memory stream and
 * MemToText.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CCUtils
{
   /// <summary>
   /// Read-only pair of an edge and the vertex reported with it at the same step of ExploreWire;
   /// both values are set once in the constructor and never changed.
   /// </summary>
   public  class EdgeIteraror
    {
       
        public EdgeIteraror(OCTopoDS_Edge currentEdge, OCTopoDS_Vertex currentvertex)
        {
            CurrentEdge = currentEdge;
            Currentvertex = currentvertex;
        }

        public OCTopoDS_Edge CurrentEdge { get;  }
        public OCTopoDS_Vertex Currentvertex { get; }
        
    }

    public static class OCIt
    {


        /// <summary>
        /// Each found item is converted with OCTopoDS.Face before it is yielded; Next is called
        /// only after the yield, so the consumer receives the current face before the explorer
        /// moves on.
        /// </summary>
        public static IEnumerable<OCTopoDS_Face> Faces(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid = OCTopAbs_ShapeEnum.TopAbs_SHAPE)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_FACE, toAvoid);
            while (ex.More())
            {
                yield return OCTopoDS.Face(ex.Current());
                ex.Next();
            }
        }

        /// <summary>
        /// Same walk as Faces with no avoided type, but the items are yielded as plain shapes
        /// without the OCTopoDS.Face conversion.
        /// </summary>
        public static IEnumerable<OCTopoDS_Shape> FaceShapes(this OCTopoDS_Shape shape)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_FACE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            while (ex.More())
            {
                yield return ex.Current();
                ex.Next();
            }
        }

        /// <summary>
        /// Uses the wire explorer and not the general one so each step can also report
        /// CurrentVertex; Current and CurrentVertex are read at the same step, before Next, so each
        /// pair stays matched.
        /// </summary>
        public static IEnumerable<EdgeIteraror> ExploreWire(this OCTopoDS_Wire wire)
        {
            var ex = new OCBRepTools_WireExplorer(wire);
            while (ex.More())
            {
                yield return new EdgeIteraror( ex.Current(),ex.CurrentVertex());
                ex.Next();
            }
        }

        public static IEnumerable<OCTopoDS_Edge> EdgesOfWire(this OCTopoDS_Wire wire)
        {
            var ex = new OCBRepTools_WireExplorer(wire);
            while (ex.More())
            {
                yield return ex.Current();
                ex.Next();
            }
        }

        public static IEnumerable<OCTopoDS_Shell> Shells(this OCTopoDS_Shape shape)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_SHELL, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            while (ex.More())
            {
                yield return OCTopoDS.Shell(ex.Current());
                ex.Next();
            }
        }

        /// <summary>
        /// MakeCompound must run on the new compound before any Add; shapes are then added in
        /// enumeration order, and an empty input gives an empty compound.
        /// </summary>
        public static OCTopoDS_Compound ToCompound(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            var bRep_Builder = new OCBRep_Builder();
            var result = new OCTopoDS_Compound();
            bRep_Builder.MakeCompound(result);
            foreach (var shape in shapes)
            {
                bRep_Builder.Add(result, shape);
            }
            return result;
        }

        /// <summary>
        /// Keeps edges whose Curve() result is an OCGeom_Line at runtime, in input order; it runs
        /// lazily, so Curve() is called only as items are requested.
        /// </summary>
        public static IEnumerable<OCTopoDS_Edge> Lines(this IEnumerable<OCTopoDS_Edge> edges)
        {
            foreach (var edge in edges)
            {
                if (edge.Curve() is OCGeom_Line)
                {
                    yield return edge;
                }
            }
        }

        /// <summary>
        /// Stops at the first edge whose curve is of type T or a subtype of it, and returns false
        /// when the shape has no edges.
        /// </summary>
        public static bool ContainsEdgesofType<T>(this OCTopoDS_Shape shape) where T : OCGeom_Curve
        {
            foreach (var edge in shape.Edges())
            {
                if (edge.Curve() is T)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Same filter as the overload above, applied to every edge the default Edges overload
        /// finds in the shape.
        /// </summary>
        public static IEnumerable<OCTopoDS_Edge> Lines(this OCTopoDS_Shape shape)
        {
            foreach (var edge in shape.Edges())
            {
                if (edge.Curve() is OCGeom_Line)
                {
                    yield return edge;
                }
            }
        }

        /// <summary>
        /// Unlike the iterators here, this runs at once: the mesher is built with the given
        /// deflection and Perform is called explicitly, and the mesher object itself is not kept.
        /// </summary>
        public static void EnsureMesh(this OCTopoDS_Shape shape, double deflection)
        {
            new OCBRepMesh_IncrementalMesh(shape, deflection).Perform();
        }

        public static IEnumerable<OCTopoDS_Edge> Edges(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE, toAvoid);
            while (ex.More())
            {
                yield return OCTopoDS.Edge(ex.Current());
                ex.Next();
            }
        }

        /// <summary>
        /// Passes TopAbs_SHAPE as the type to avoid, the same default that Faces, Vertices, Wires
        /// and Solids use.
        /// </summary>
        public static IEnumerable<OCTopoDS_Edge> Edges(this OCTopoDS_Shape shape)
        {

            return Edges(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE);

        }

        /// <summary>
        /// Converts each vertex to a point with ToPoint as it is reached, so the output follows the
        /// explorer's order.
        /// </summary>
        public static IEnumerable<OCgp_Pnt> VerticesPoints(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid = OCTopAbs_ShapeEnum.TopAbs_SHAPE)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_VERTEX, toAvoid);
            while (ex.More())
            {
                yield return OCTopoDS.Vertex(ex.Current()).ToPoint();
                ex.Next();
            }
        }


        public static IEnumerable<OCTopoDS_Vertex> Vertices(this OCTopoDS_Shape shape)
        {

            return Vertices(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE);

        }
        public static IEnumerable<OCTopoDS_Vertex> Vertices(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_VERTEX, toAvoid);
            while (ex.More())
            {
                yield return OCTopoDS.Vertex(ex.Current());
                ex.Next();
            }
        }

        public static IEnumerable<OCTopoDS_Wire> Wires(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_WIRE, toAvoid);
            while (ex.More())
            {
                yield return OCTopoDS.Wire(ex.Current());
                ex.Next();
            }
        }

        public static IEnumerable<OCTopoDS_Wire> Wires(this OCTopoDS_Shape shape)
        {

            return Wires(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE);

        }


        public static IEnumerable<OCTopoDS_Solid> Solids(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_SOLID, toAvoid);
            while (ex.More())
            {
                yield return OCTopoDS.Solid(ex.Current());
                ex.Next();
            }
        }


        public static IEnumerable<OCTopoDS_Solid> Solids(this OCTopoDS_Shape shape)
        {

            return Solids(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE);

        }

        public static IEnumerable<OCTopoDS_Shape> WireShapes(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum toAvoid = OCTopAbs_ShapeEnum.TopAbs_SHAPE)
        {
            var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_WIRE, toAvoid);
            while (ex.More())
            {
                yield return ex.Current();
                ex.Next();
            }
        }

        /// <summary>
        /// Initialize must be called before More; the iterator is created per enumeration, so the
        /// list is read from its first item each time.
        /// </summary>
        public static IEnumerable<OCTopoDS_Shape> Shapes(this OCTopTools_ListOfShape shapes)
        {
            var it = new OCTopTools_ListIteratorOfListOfShape();
            it.Initialize(shapes);
            while (it.More())
            {
                yield return it.Value();
                it.Next();
            }
        }

        public static IEnumerable<OCTopoDS_Edge> Edges(this OCTopTools_ListOfShape shapes)
        {
            var it = new OCTopTools_ListIteratorOfListOfShape();
            it.Initialize(shapes);
            while (it.More())
            {
                yield return it.Value().AsEdge();
                it.Next();
            }
        }

        /// <summary>
        /// Appends each shape in enumeration order; an empty input gives an empty sequence.
        /// </summary>
        public static OCTopTools_HSequenceOfShape GetHSequenceOfShape(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            var tmp = new OCTopTools_HSequenceOfShape();
            foreach (var shape in shapes)
            {
                tmp.Append(shape);
            }
            return tmp;
        }

        /// <summary>
        /// The sequence is 1-based: i runs from 1 through Length() inclusive, so three shapes yield
        /// Value(1), Value(2), Value(3); Length() is read again on each pass.
        /// </summary>
        public static IEnumerable<OCTopoDS_Shape> Shapes(this OCTopTools_HSequenceOfShape shapes)
        {
            for (int i = 1; i <= shapes.Length(); i++)
            {
                yield return shapes.Value(i);
            }
        }

        /// <summary>
        /// Dump writes into a new memory stream that MemToText rewinds and reads back; the curve
        /// and shape overloads take the same route.
        /// </summary>
        public static string Dump(this OCGeom_Surface surf)
        {
            var m = new System.IO.MemoryStream();
            OCGeomTools.Dump(surf, m);
            return MemToText(m);
        }

        public static string Dump(this OCGeom_Curve curve)
        {
            var m = new System.IO.MemoryStream();
            OCGeomTools.Dump(curve, m);
            return MemToText(m);
        }

        /// <summary>
        /// Position is reset to 0 because writing left the stream at its end.
        /// BinaryReader.ReadString reads one length-prefixed string, so the dump must have been
        /// written in that form, and closing the reader also closes the stream. Each "\n" is then
        /// replaced with Environment.NewLine.
        /// </summary>
        private static string MemToText(System.IO.MemoryStream m)
        {
            m.Position = 0;
            var reader = new System.IO.BinaryReader(m);
            string strRet = reader.ReadString();
            reader.Close();

            strRet = strRet.Replace("\n", System.Environment.NewLine);

            return strRet;
        }

        public static string Dump(this OCTopoDS_Shape shape)
        {
            var m = new System.IO.MemoryStream();
            OCBRepTools.Dump(shape, m);
            return MemToText(m);
        }

        /// <summary>
        /// General form of the typed iterators: any ToFind and ToAvoid pair, with items yielded
        /// unconverted.
        /// </summary>
        public static IEnumerable<OCTopoDS_Shape> Explorer(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum ToFind, OCTopAbs_ShapeEnum ToAvoid)
        {
            var ex = new OCTopExp_Explorer(shape, ToFind, ToAvoid);
            while (ex.More())
            {
                yield return ex.Current();
                ex.Next();
            }
        }

        /// <summary>
        /// Eager: the map is filled by OCTopExp.MapShapes before it is returned, and the Map*
        /// helpers below only fix shapeType.
        /// </summary>
        public static OCTopTools_IndexedMapOfShape MapShapes(this OCTopoDS_Shape shape, OCTopAbs_ShapeEnum shapeType)
        {
            var map = new OCTopTools_IndexedMapOfShape();
            OCTopExp.MapShapes(shape, shapeType, map);
            return map;
        }

        /// <summary>
        /// Reads keys 1 through Extent() and converts each with OCTopoDS.Edge, so it expects a map
        /// of edges such as the one MapEdges returns.
        /// </summary>
        public static IEnumerable<OCTopoDS_Edge> Edges(this OCTopTools_IndexedMapOfShape map)
        {
            for (int i = 1; i <= map.Extent(); i++)
            {
                yield return OCTopoDS.Edge(map.FindKey(i));
            }
        }

        public static IEnumerable<OCTopoDS_Shape> Shapes(this OCTopTools_IndexedMapOfShape map)
        {
            for (int i = 1; i <= map.Extent(); i++)
            {
                yield return map.FindKey(i);
            }
        }

        public static OCTopTools_IndexedMapOfShape MapEdges(this OCTopoDS_Shape shape)
        {
            return shape.MapShapes(OCTopAbs_ShapeEnum.TopAbs_EDGE);
        }

        public static OCTopTools_IndexedMapOfShape MapShells(this OCTopoDS_Shape shape)
        {
            return shape.MapShapes(OCTopAbs_ShapeEnum.TopAbs_SHELL);
        }

        public static OCTopTools_IndexedMapOfShape MapFaces(this OCTopoDS_Shape shape)
        {
            return shape.MapShapes(OCTopAbs_ShapeEnum.TopAbs_FACE);
        }

        public static OCTopTools_IndexedMapOfShape MapWires(this OCTopoDS_Shape shape)
        {
            return shape.MapShapes(OCTopAbs_ShapeEnum.TopAbs_WIRE);
        }

        public static OCTopTools_IndexedMapOfShape MapVertex(this OCTopoDS_Shape shape)
        {
            return shape.MapShapes(OCTopAbs_ShapeEnum.TopAbs_VERTEX);
        }

        /// <summary>
        /// Maps each key to its 1-based map index, so a map of edges e1, e2, e3 gives {e1: 1, e2:
        /// 2, e3: 3}; Dictionary.Add throws ArgumentException if two keys compare equal under the
        /// key's Equals and GetHashCode.
        /// </summary>
        public static Dictionary<OCTopoDS_Shape, int> ToDictionary(this OCTopTools_IndexedMapOfShape map)
        {
            var result = new Dictionary<OCTopoDS_Shape, int>();
            for (int i = 1; i <= map.Extent(); i++)
            {
                result.Add(map.FindKey(i), i);
            }
            return result;
        }

        /// <summary>
        /// Keys go through AsType&lt;T&gt;; unlike IterateMap there is no null check, so a null
        /// result would make Add throw ArgumentNullException.
        /// </summary>
        public static Dictionary<T, int> ToDictionary<T>(this OCTopTools_IndexedMapOfShape map) where T : OCTopoDS_Shape
        {
            var result = new Dictionary<T, int>();
            for (int i = 1; i <= map.Extent(); i++)
            {
                result.Add(map.FindKey(i).AsType<T>(), i);
            }
            return result;
        }

        /// <summary>
        /// Materializes IterateMap, which skips null AsType results, so a list position plus one
        /// matches the map index only when nothing was skipped.
        /// </summary>
        public static List<T> ToList<T>(this OCTopTools_IndexedMapOfShape map) where T : OCTopoDS_Shape
        {
            return map.IterateMap<T>().ToList();
        }

        public static IEnumerable<T> IterateMap<T>(this OCTopTools_IndexedMapOfShape map) where T : OCTopoDS_Shape
        {
            for (int i = 1; i <= map.Extent(); i++)
            {
                var value = map.FindKey(i).AsType<T>();
                if (value != null)
                {
                    yield return value;
                }
            }
        }

        public static IEnumerable<OCgp_Pnt> ToPoints(this IEnumerable<OCTopoDS_Vertex> verices)
        {
            foreach (var vertex in verices)
            {
                yield return vertex.ToPoint();
            }
        }
    }
}
