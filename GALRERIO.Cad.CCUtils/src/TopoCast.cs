/*
 * Extension helpers for OCCT-wrapped topology and points: typed casts and type tests on generic
 * shapes, point sequences turned into OCCT arrays, vertices, edges and wires, 2D/3D point
 * conversion, and polygon orientation from a signed area. The sequence converters are lazy
 * iterators, so each cast or build runs only while the result is enumerated, and any failure
 * surfaces then rather than at the call. The point-to-edge builders skip consecutive equal points,
 * so no zero-length edge is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class TopoCast
    {
        /// <summary>
        /// Each AsX wraps the matching OCTopoDS cast and expects the shape to be of that type
        /// already. AsType checks the runtime type first and returns null on a mismatch.
        /// </summary>
        public static OCTopoDS_Vertex AsVertex(this OCTopoDS_Shape shape) => OCTopoDS.Vertex(shape);
        public static OCTopoDS_Edge AsEdge(this OCTopoDS_Shape shape) => OCTopoDS.Edge(shape);
        public static OCTopoDS_Wire AsWire(this OCTopoDS_Shape shape) => OCTopoDS.Wire(shape);
        public static OCTopoDS_Face AsFace(this OCTopoDS_Shape shape) => OCTopoDS.Face(shape);
        public static OCTopoDS_Shell AsShell(this OCTopoDS_Shape shape) => OCTopoDS.Shell(shape);
        public static OCTopoDS_Solid AsSolid(this OCTopoDS_Shape shape) => OCTopoDS.Solid(shape);
        public static OCTopoDS_Compound AsCompound(this OCTopoDS_Shape shape) => OCTopoDS.Compound(shape);
        public static OCTopoDS_CompSolid AsCompSolid(this OCTopoDS_Shape shape) => OCTopoDS.CompSolid(shape);


        public static OCTopoDS_Vertex ToVertex(this OCgp_Pnt p)
        {
            var mkVertex = new OCBRepBuilderAPI_MakeVertex(p);
            return mkVertex.Vertex();
        }

        /// <summary>
        /// The input is materialised first so its count sizes the array and the sequence is
        /// enumerated only once. The array is 1-based: three points fill indices 1 to 3.
        /// </summary>
        public static OCTColgp_Array1OfPnt ToArray1OfPnt(this IEnumerable<OCgp_Pnt> points)
        {
            var ptList = points.ToList();
            var pts = new OCTColgp_Array1OfPnt(1, ptList.Count);
            int idx = 1;
            foreach (var pt in ptList)
            {
                pts.SetValue(idx++, pt);
            }
            return pts;
        }

        /// <summary>
        /// Same as the 3D version: 1-based, sized from the materialised list.
        /// </summary>
        public static OCTColgp_Array1OfPnt2d ToArray1OfPnt2d(this IEnumerable<OCgp_Pnt2d> points)
        {
            var ptList = points.ToList();
            var pts = new OCTColgp_Array1OfPnt2d(1, ptList.Count);
            int idx = 1;
            foreach (var pt in ptList)
            {
                pts.SetValue(idx++, pt);
            }
            return pts;
        }

        /// <summary>
        /// Lazy; each point drops its Z through the single-point To2D below.
        /// </summary>
        public static IEnumerable<OCgp_Pnt2d> To2D(this IEnumerable<OCgp_Pnt> points) 
        {
            foreach (var p in points)
            {
                yield return p.To2D();
            }
        }

        public static IEnumerable<OCgp_Pnt> To3D(this IEnumerable<OCgp_Pnt2d> points)
        {
            foreach (var p in points)
            {
                yield return p.To3D();
            }
        }

        /// <summary>
        /// Walks the edges in wire order and reads each edge's first and last vertex. The first
        /// edge contributes both points, later edges only their end, so n connected edges give n+1
        /// points. A null wire gives an empty list.
        /// </summary>
        public static List<OCgp_Pnt> PointsOfWire(this OCTopoDS_Wire wire)
        {
            if (wire == null)
            {
                return new List<OCgp_Pnt>();
            }
            var exp = new OCBRepTools_WireExplorer(wire);
            var points = new List<OCgp_Pnt>();
            while (exp.More())
            {
                var e = exp.Current();
                if (e != null)
                {
                    var p1 = e.FirstVertex(true).ToPoint();
                    var p2 = e.LastVertex(true).ToPoint();
                    if (points.Count == 0)
                    {
                        points.Add(p1);
                    }
                    points.Add(p2);
                }

                exp.Next();
            }

            // For a closed wire, the last point is overwritten with a copy of the first whenever
            // they differ at all, so first and last match exactly. A square of four edges yields
            // five points, the fifth equal to the first.
            if (wire.Closed())
            {
                if (points.Count > 1 && points[0].Distance(points[points.Count-1]) > 0)
                {
                    points[points.Count-1] = new OCgp_Pnt(points[0]);
                }
            }

            return points;
        }

        /// <summary>
        /// Linear scan that stops at the first point within the tolerance (0.001 by default); an
        /// empty sequence gives false.
        /// </summary>
        public static bool Contains(this IEnumerable<OCgp_Pnt> points, OCgp_Pnt p, double tolerance = 0.001)
        {
            foreach (var point in points)
            {
                if (p.EqualPoint(point, tolerance))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lifts the 2D points to 3D lazily and reuses the 3D wire builder, so the same
        /// duplicate-skipping rules apply.
        /// </summary>
        public static OCTopoDS_Wire WireFromPoints(this IEnumerable<OCgp_Pnt2d> points)
        {
            return WireFromPoints(points.To3D());
        }

        public static IEnumerable<OCTopoDS_Vertex> ToVertices(this IEnumerable<OCgp_Pnt> points)
        {
            foreach (var p in points)
            {
                yield return p.ToVertex();
            }
        }

        /// <summary>
        /// Mutates the list in place and appends the first point only when first and last differ
        /// under EqualPoint. An empty list throws ArgumentOutOfRangeException at points[0].
        /// </summary>
        public static void EnsureClosed(this List<OCgp_Pnt2d> points)
        {
            if (!points[0].EqualPoint(points[points.Count-1]))
            {
                points.Add(points[0]);
            }
        }

        public static void EnsureClosed(this List<OCgp_Pnt> points)
        {
            if (!points[0].EqualPoint(points[points.Count-1]))
            {
                points.Add(points[0]);
            }
        }

        /// <summary>
        /// Same end-point test as EnsureClosed, but without changing the list.
        /// </summary>
        public static bool IsClosed(this List<OCgp_Pnt2d> points)
        {
            return points[0].EqualPoint(points[points.Count - 1]);
        }

        /// <summary>
        /// Works on a copy, so the caller's points are never closed or changed. It sums (x2 - x1) *
        /// (y1 + y2) over consecutive pairs of the closed copy and halves the total.
        /// </summary>
        public static double SignedArea(this IEnumerable<OCgp_Pnt2d> pts2d)
        {
            var pts = new List<OCgp_Pnt2d>(pts2d);
            pts.EnsureClosed();
            // https://stackoverflow.com/a/1165943
            double area = 0;
            for (int i = 0; i < pts.Count - 1; i++)
            {
                double x1 = pts[i].X();
                double x2 = pts[i + 1].X();
                double y1 = pts[i].Y();
                double y2 = pts[i + 1].Y();
                // Example: (0,0),(1,0),(1,1),(0,1), closed back to (0,0). The terms are 0, 0, -2
                // and 0, so the sum is -2 and the area is -1. Counterclockwise order gives a
                // negative value with Y pointing up, and clockwise order gives a positive one.
                area += (x2 - x1) * (y1 + y2);
            }
            area *= 0.5;
            return area;
        }

        /// <summary>
        /// A zero area, from collinear or degenerate points, counts as not clockwise.
        /// </summary>
        public static bool IsClockWise(this IEnumerable<OCgp_Pnt2d> pts)
        {
            var area = SignedArea(pts);
            return area > 0;
        }

        /// <summary>
        /// lastPoint advances on every point, even a duplicate, so each test is against the
        /// immediately preceding point. For A, A, B this yields one edge from A to B.
        /// </summary>
        public static IEnumerable<OCTopoDS_Edge> EdgesFromPoints(this IEnumerable<OCgp_Pnt> points)
        {
            OCgp_Pnt lastPoint = null;
            foreach (var point in points)
            {
                if (lastPoint != null)
                {
                    if (!lastPoint.EqualPoint(point))
                    {
                        yield return lastPoint.MakeEdgeTo(point);
                    }
                }
                lastPoint = point;
            }
        }

        /// <summary>
        /// Unlike EdgesFromPoints, lastPoint advances only when an edge is added, so each test is
        /// against the last accepted point. This matters when points drift in steps smaller than
        /// the EqualPoint tolerance. Returns null whenever the builder reports not done.
        /// </summary>
        public static OCTopoDS_Wire WireFromPoints(this IEnumerable<OCgp_Pnt> points)
        {
            var mkWire = new OCBRepBuilderAPI_MakeWire();
            OCgp_Pnt lastPoint = null;
            foreach (var point in points)
            {
                if (lastPoint == null)
                {
                    lastPoint = point;
                }
                else if (!lastPoint.EqualPoint(point))
                {
                    var edge = lastPoint.MakeEdgeTo(point);
                    mkWire.Add(edge);
                    lastPoint = point;
                }
            }
            if (mkWire.IsDone())
            {
                return mkWire.Wire();
            }
            return null;
        }
        /// <summary>
        /// Drops Z and keeps X and Y.
        /// </summary>
        public static OCgp_Pnt2d To2D(this OCgp_Pnt p) => new OCgp_Pnt2d(p.X(), p.Y());
        /// <summary>
        /// Uses the point's coordinates as a vector from the origin.
        /// </summary>
        public static OCgp_Vec ToVec(this OCgp_Pnt p) => new OCgp_Vec(p.XYZ());


        #region Type Checks

        /// <summary>
        /// Each test compares ShapeType with one enum value; the type tests and the As casts pair
        /// up, so check with IsX before calling AsX.
        /// </summary>
        public static bool IsVertex(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_VERTEX;
        public static bool IsEdge(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_EDGE;
        public static bool IsWire(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_WIRE;
        public static bool IsFace(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_FACE;
        public static bool IsShell(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SHELL;
        public static bool IsSolid(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID;
        public static bool IsCompound(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_COMPOUND;
        public static bool IsCompSolid(this OCTopoDS_Shape shape) => shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_COMPSOLID;

        #endregion



        /// <summary>
        /// This and the ToX sequence methods below cast each shape lazily with the matching AsX.
        /// </summary>
        public static IEnumerable<OCTopoDS_Vertex> ToVertices(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsVertex();
            }
        }

        /// <summary>
        /// Appends the shapes in enumeration order.
        /// </summary>
        public static OCTopTools_ListOfShape ToListOfShapes(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            var list = new OCTopTools_ListOfShape();
            foreach (var shape in shapes)
            {
                list.Append(shape);
            }
            return list;
        }

        public static IEnumerable<OCTopoDS_Edge> ToEdges(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsEdge();
            }
        }

        public static IEnumerable<OCTopoDS_Wire> ToWires(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsWire();
            }
        }

        public static IEnumerable<OCTopoDS_Face> ToFaces(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsFace();
            }
        }

        public static IEnumerable<OCTopoDS_Shell> ToShells(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsShell();
            }
        }

        public static IEnumerable<OCTopoDS_Solid> ToSolids(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsSolid();
            }
        }

        public static IEnumerable<OCTopoDS_CompSolid> ToCompSolids(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsCompSolid();
            }
        }

        public static IEnumerable<OCTopoDS_Compound> ToCompounds(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return shape.AsCompound();
            }
        }

        /// <summary>
        /// Maps the type argument to its enum value by exact type comparison. Any other T,
        /// including OCTopoDS_Shape itself, falls through to TopAbs_SHAPE.
        /// </summary>
        public static OCTopAbs_ShapeEnum GetShapeType<T>() where T : OCTopoDS_Shape
        {
            if (typeof(T) == typeof(OCTopoDS_Vertex)) return OCTopAbs_ShapeEnum.TopAbs_VERTEX;
            if (typeof(T) == typeof(OCTopoDS_Edge)) return OCTopAbs_ShapeEnum.TopAbs_EDGE;
            if (typeof(T) == typeof(OCTopoDS_Wire)) return OCTopAbs_ShapeEnum.TopAbs_WIRE;
            if (typeof(T) == typeof(OCTopoDS_Face)) return OCTopAbs_ShapeEnum.TopAbs_FACE;
            if (typeof(T) == typeof(OCTopoDS_Shell)) return OCTopAbs_ShapeEnum.TopAbs_SHELL;
            if (typeof(T) == typeof(OCTopoDS_Solid)) return OCTopAbs_ShapeEnum.TopAbs_SOLID;
            if (typeof(T) == typeof(OCTopoDS_CompSolid)) return OCTopAbs_ShapeEnum.TopAbs_COMPSOLID;
            if (typeof(T) == typeof(OCTopoDS_Compound)) return OCTopAbs_ShapeEnum.TopAbs_COMPOUND;
            return OCTopAbs_ShapeEnum.TopAbs_SHAPE;
        }

        /// <summary>
        /// Dispatches on the runtime ShapeType, casts with the matching AsX, then applies a C# "as
        /// T". A mismatched T therefore returns null instead of throwing:
        /// AsType&lt;OCTopoDS_Face&gt; on an edge gives null. A null shape also gives null.
        /// </summary>
        public static T AsType<T>(this OCTopoDS_Shape shape) where T : OCTopoDS_Shape
        {
            if (shape == null)
            {
                return null;
            }
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_COMPOUND)    return shape.AsCompound()       as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_COMPSOLID)   return shape.AsCompSolid()      as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID)       return shape.AsSolid()          as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SHELL)       return shape.AsShell()          as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_FACE)        return shape.AsFace()           as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_WIRE)        return shape.AsWire()           as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_EDGE)        return shape.AsEdge()           as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_VERTEX)      return shape.AsVertex()         as T;
            if (shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SHAPE)       return shape                    as T;
            // Reached only for a ShapeType value outside the nine handled above.
            throw new Exception("Invald shapetype");
        }
    }
}
