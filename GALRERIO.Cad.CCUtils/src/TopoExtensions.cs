using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CCUtils
{
    /// <summary>
    /// Extension helpers over the OCDotNet wrappers. Each typed Copy, Translated and Transformed
    /// overload casts the shape that OCUtils returns back to the input's own TopoDS type, so the
    /// input must really be of that type.
    /// </summary>
    public static class TopoExtensions
    {

        /// <summary>
        /// The 2D point is placed on the XY plane at Z = 0, e.g. (3, 4) becomes (3, 4, 0).
        /// </summary>
        public static OCgp_Pnt To3D(this OCgp_Pnt2d point2D)
        {
            return new OCgp_Pnt(point2D.X(), point2D.Y(), 0);
        }

        /// <summary>
        /// The 2D direction is lifted onto the XY plane with Z = 0; it already has unit length, so
        /// the 3D direction keeps its heading.
        /// </summary>
        public static OCgp_Dir To3D(this OCgp_Dir2d dir)
        {
            return new OCgp_Dir(dir.X(), dir.Y(), 0);
        }
        /// <summary>
        /// Z is dropped. A direction that is (nearly) along Z leaves a (near) zero XY part, which
        /// cannot form a 2D direction.
        /// </summary>
        public static OCgp_Dir2d To2D(this OCgp_Dir dir)
        {
            return new OCgp_Dir2d(dir.X(), dir.Y());
        }
        /// <summary>
        /// Z is dropped, so a vector of (1, 2, 5) becomes (1, 2) and its length changes.
        /// </summary>
        public static OCgp_Vec2d To2D(this OCgp_Vec dir)
        {
            return new OCgp_Vec2d(dir.X(), dir.Y());
        }

        /*
           Copy Extensions
       */

        public static OCTopoDS_Shape CopyShape(this OCTopoDS_Shape shape, bool copyGeometry)
            => OCUtils.CopyShape(shape, copyGeometry);

        /// <summary>
        /// The typed Copy overloads copy through OCUtils.CopyShape and downcast the result to the
        /// input's own type.
        /// </summary>
        public static OCTopoDS_CompSolid Copy(this OCTopoDS_CompSolid shape, bool copyGeometry)
            => OCTopoDS.CompSolid(OCUtils.CopyShape(shape, copyGeometry));


        public static OCTopoDS_Compound Copy(this OCTopoDS_Compound shape, bool copyGeometry)
          => OCTopoDS.Compound(OCUtils.CopyShape(shape, copyGeometry));

        public static OCTopoDS_Solid Copy(this OCTopoDS_Solid shape, bool copyGeometry)
          => OCTopoDS.Solid(OCUtils.CopyShape(shape, copyGeometry));

        public static OCTopoDS_Shell Copy(this OCTopoDS_Shell shape, bool copyGeometry)
    => OCTopoDS.Shell(OCUtils.CopyShape(shape, copyGeometry));

        public static OCTopoDS_Face Copy(this OCTopoDS_Face shape, bool copyGeometry)
         => OCTopoDS.Face(OCUtils.CopyShape(shape, copyGeometry));

        public static OCTopoDS_Edge Copy(this OCTopoDS_Edge shape, bool copyGeometry)
            => OCTopoDS.Edge(OCUtils.CopyShape(shape, copyGeometry));

        public static OCTopoDS_Vertex Copy(this OCTopoDS_Vertex shape, bool copyGeometry)
    => OCTopoDS.Vertex(OCUtils.CopyShape(shape, copyGeometry));
        /*
         *          Translated Extensions
         */
        public static OCTopoDS_Face Translated(this OCTopoDS_Face shape, OCgp_Vec vector, bool copyGeomtry = false)
           => OCTopoDS.Face(OCUtils.TranslateShape(shape, vector, copyGeomtry));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Face Transformed(this OCTopoDS_Face shape, OCgp_Trsf tr)
            => OCTopoDS.Face(OCUtils.TransformShape(shape, tr));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Face Transformed(this OCTopoDS_Face shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.Face(OCUtils.TransformShape(shape, tr, copy));

        /// <summary>
        /// Translated for edges, vertices, shells, solids and compounds always passes false for the
        /// geometry copy flag.
        /// </summary>
        public static OCTopoDS_Edge Translated(this OCTopoDS_Edge shape, OCgp_Vec vector)
           => OCTopoDS.Edge(OCUtils.TranslateShape(shape, vector, false));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Edge Transformed(this OCTopoDS_Edge shape, OCgp_Trsf tr)
            => OCTopoDS.Edge(OCUtils.TransformShape(shape, tr));
        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Edge Transformed(this OCTopoDS_Edge shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.Edge(OCUtils.TransformShape(shape, tr, copy));

        public static OCTopoDS_Vertex Translated(this OCTopoDS_Vertex shape, OCgp_Vec vector)
          => OCTopoDS.Vertex(OCUtils.TranslateShape(shape, vector, false));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Vertex Transformed(this OCTopoDS_Vertex shape, OCgp_Trsf tr)
            => OCTopoDS.Vertex(OCUtils.TransformShape(shape, tr));
        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Vertex Transformed(this OCTopoDS_Vertex shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.Vertex(OCUtils.TransformShape(shape, tr, copy));


        public static OCTopoDS_Shell Translated(this OCTopoDS_Shell shape, OCgp_Vec vector)
           => OCTopoDS.Shell(OCUtils.TranslateShape(shape, vector, false));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Shell Transformed(this OCTopoDS_Shell shape, OCgp_Trsf tr)
            => OCTopoDS.Shell(OCUtils.TransformShape(shape, tr));
        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Shell Transformed(this OCTopoDS_Shell shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.Shell(OCUtils.TransformShape(shape, tr, copy));


        public static OCTopoDS_Solid Translated(this OCTopoDS_Solid shape, OCgp_Vec vector)
           => OCTopoDS.Solid(OCUtils.TranslateShape(shape, vector, false));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Solid Transformed(this OCTopoDS_Solid shape, OCgp_Trsf tr)
            => OCTopoDS.Solid(OCUtils.TransformShape(shape, tr));
        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Solid Transformed(this OCTopoDS_Solid shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.Solid(OCUtils.TransformShape(shape, tr, copy));

        /// <summary>
        /// Returns a copy of this shape scaled by the specified <see cref="OCgp_Pnt"/> and scale factor.
        /// </summary>
        public static OCTopoDS_Shape Scaled(this OCTopoDS_Shape shape, OCgp_Pnt point, double scale)
        {
            // A scale about a fixed point keeps that point in place and multiplies distances from
            // it by scale, e.g. point (0,0,0) with scale 2 sends (1,1,1) to (2,2,2).
            var tr = new OCgp_Trsf();
            tr.SetScale(point, scale);
            return OCUtils.TransformShape(shape, tr);
        }

        public static OCTopoDS_Compound Translated(this OCTopoDS_Compound shape, OCgp_Vec vector)
            => OCTopoDS.Compound(OCUtils.TranslateShape(shape, vector, false));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Compound Transformed(this OCTopoDS_Compound shape, OCgp_Trsf tr)
            => OCTopoDS.Compound(OCUtils.TransformShape(shape, tr));
        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Compound Transformed(this OCTopoDS_Compound shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.Compound(OCUtils.TransformShape(shape, tr, copy));


        /// <summary>
        /// Despite its name, this overload translates by a vector; it does not take a transform.
        /// </summary>
        public static OCTopoDS_CompSolid Transformed(this OCTopoDS_CompSolid shape, OCgp_Vec vector)
            => OCTopoDS.CompSolid(OCUtils.TranslateShape(shape, vector, false));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_CompSolid Transformed(this OCTopoDS_CompSolid shape, OCgp_Trsf tr)
            => OCTopoDS.CompSolid(OCUtils.TransformShape(shape, tr));
        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_CompSolid Transformed(this OCTopoDS_CompSolid shape, OCgp_Trsf tr, bool copy)
            => OCTopoDS.CompSolid(OCUtils.TransformShape(shape, tr, copy));

        /// <summary>
        /// Returns a copy of this shape translated by the specified <see cref="OCgp_Vec"/>.
        /// </summary>
        public static OCTopoDS_Shape Transformed(this OCTopoDS_Shape shape, OCgp_Vec vector)
        => OCUtils.TranslateShape(shape, vector, false);

        /// <summary>
        /// Returns a copy of this wire transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Wire Transformed(this OCTopoDS_Wire wire, OCgp_Trsf tr)
            => TopoCast.AsWire(OCUtils.TransformShape(wire, tr));

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.
        /// </summary>
        public static OCTopoDS_Shape Transformed(this OCTopoDS_Shape shape, OCgp_Trsf tr)
        => OCUtils.TransformShape(shape, tr);

        /// <summary>
        /// Returns a copy of this shape transformed by the specified <see cref="OCgp_Trsf"/>.If copy is false, a new shape is returned with a <see cref="OCgp_Trsf"/> otherwise a copy is made.
        /// </summary>
        public static OCTopoDS_Shape Transformed(this OCTopoDS_Shape shape, OCgp_Trsf tr, bool copy)
            => OCUtils.TransformShape(shape, tr, copy);


        /// <summary>
        /// Same result as ToVec(dir, scalar): a direction of (0,0,1) times 3 gives the vector
        /// (0,0,3).
        /// </summary>
        public static OCgp_Vec Multiply(this OCgp_Dir dir, double scalar)
            => new OCgp_Vec(dir.XYZ().Multiplied(scalar));



        /// <summary>
        /// 返回顶点对应的点
        /// </summary>
        public static OCgp_Pnt ToPoint(this OCTopoDS_Vertex v) => OCUtils.VertextToPnt(v);

        /// <summary>
        /// 判断形体（如wire或Compoud中etc）是否包含对应的等效面face
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="face"></param>
        /// <returns></returns>
        public static bool ContainsPartnerFace(this OCTopoDS_Shape shape, OCTopoDS_Face face)
        {
            // Partner shapes share the same underlying TShape, so orientation and location may
            // differ and the test still passes. The first match ends the search.
            foreach (OCTopoDS_Face f in OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                if (f.IsPartner(face))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断形体（如wire或Compoud中etc）是否包含对应的等效边edge
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="edge"></param>
        /// <returns></returns>
        public static bool ContainsPartnerEdge(this OCTopoDS_Shape shape, OCTopoDS_Edge edge)
        {
            // Returns false when the shape has no edges.
            foreach (OCTopoDS_Edge e in OCIt.Edges(shape))
            {
                if (e.IsPartner(edge))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断wire的每个边其他wire中是否包含等效的边
        /// </summary>
        /// <returns></returns>
        public static bool SamePartnerWire(this OCTopoDS_Wire wire1, OCTopoDS_Wire wire2)
        {
            // Only one direction is checked: edges of wire2 that are missing from wire1 are not
            // noticed, and an empty wire1 returns true.
            foreach (OCTopoDS_Edge e in OCIt.Edges(wire1))
            {
                if (!wire2.ContainsPartnerEdge(e))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True as soon as one edge of wire1 has a partner in wire2.
        /// </summary>
        public static bool HasSharedEdges(this OCTopoDS_Wire wire1, OCTopoDS_Wire wire2)
        {
            foreach (OCTopoDS_Edge e in OCIt.Edges(wire1))
            {
                if (wire2.ContainsPartnerEdge(e))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An empty edge list returns false.
        /// </summary>
        public static bool ContainsSomePartnerEdges(this OCTopoDS_Shape shape,
            IEnumerable<OCTopoDS_Edge> edges)
        {
            foreach (OCTopoDS_Edge edge in edges)
            {
                if (shape.ContainsPartnerEdge(edge))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns null when the shape has no vertex. Which vertex comes first depends on the
        /// explorer's order.
        /// </summary>
        public static OCTopoDS_Vertex FirstVertexOfShape(
            this OCTopoDS_Shape shape)
        {
            foreach (OCTopoDS_Vertex v in OCIt.Vertices(shape))
            {
                return v;
            }

            return null;
        }


        /// <summary>
        /// OCCT arrays here are 1-based, so list index i goes into slot i + 1. An empty list asks
        /// for bounds 1..0.
        /// </summary>
        public static OCTColgp_Array1OfPnt ToArray1OfPnt(this IList<OCgp_Pnt> points)
        {
            var array = new OCTColgp_Array1OfPnt(1, points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                array.SetValue(i + 1, points[i]);
            }
            return array;
        }


        public static OCgp_Vec VecTo(this OCgp_Pnt p1, OCgp_Pnt p2) => new OCgp_Vec(p1, p2);

        public static OCgp_Vec2d VecTo(this OCgp_Pnt2d p1, OCgp_Pnt2d p2) => new OCgp_Vec2d(p1, p2);

        public static OCgp_Vec To3D(this OCgp_Vec2d vec2)
        {
            return new OCgp_Vec(vec2.X(), vec2.Y(), 0);
        }


        /// <summary>
        /// Equal points would give a zero vector, and that cannot be made into a direction, so such
        /// input is rejected first.
        /// </summary>
        public static OCgp_Lin LineTo(this OCgp_Pnt p1, OCgp_Pnt p2)
        {
            ThowIf(p1.EqualPoint(p2), $"Invalid points");

            var dir = p1.Direction(p2);

            return new OCgp_Lin(p1, dir);
        }

        private static void ThowIf(bool condition, string errorMessage)
        {
            if (condition)
            {
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// No zero-length check is made here: equal points give a zero vector as the direction
        /// input.
        /// </summary>
        public static OCgp_Dir Direction(this OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return new OCgp_Dir(p2.XYZ().Subtracted(p1.XYZ()));
        }

        /// <summary>
        /// The point's position vector from the origin is normalized, so the origin itself has no
        /// direction.
        /// </summary>
        public static OCgp_Dir ToDir(this OCgp_Pnt p)
        {
            return new OCgp_Dir(p.XYZ());
        }

        public static OCgp_Dir2d Direction(this OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return new OCgp_Dir2d(p2.XY().Subtracted(p1.XY()));
        }


        /// <summary>
        /// Each component is tested on its own with IsZero rather than by comparing the magnitude.
        /// </summary>
        public static bool IsNullVector(this OCgp_Vec v)
        {
            return v.X().IsZero() && v.Y().IsZero() && v.Z().IsZero();
        }

        public static OCgp_Dir ToDir(this OCgp_Vec v)
        {
            return new OCgp_Dir(v.XYZ());
        }

        public static OCgp_Vec ToVec(this OCgp_Dir d)
        {
            return new OCgp_Vec(d.XYZ());
        }

        /// <summary>
        /// Moves the axis system l units along d; a negative l moves it the opposite way.
        /// </summary>
        public static OCgp_Ax2 Translated(this OCgp_Ax2 ax, OCgp_Dir d, double l)
        {
            return ax.Translated(d.ToVec(l));
        }

        /// <summary>
        /// The unit direction is scaled by dist, so the result has length |dist|.
        /// </summary>
        public static OCgp_Vec ToVec(this OCgp_Dir d, double dist)
        {
            return new OCgp_Vec(d.XYZ().Multiplied(dist));
        }

        public static OCgp_Vec2d ToVec(this OCgp_Dir2d d, double dist)
        {
            return new OCgp_Vec2d(d.XY().Multiplied(dist));
        }

        public static OCgp_Pnt2d ToPoint(this OCgp_XY d)
        {
            return new OCgp_Pnt2d(d.X(), d.Y());
        }

        public static OCgp_Dir2d ToDir(this OCgp_Pnt2d d)
        {
            return new OCgp_Dir2d(d.X(), d.Y());
        }

        public static OCgp_Dir2d ToDir(this OCgp_XY d)
        {
            return new OCgp_Dir2d(d.X(), d.Y());
        }

        /// <summary>
        /// Coincident points give null instead of an edge, and callers must handle that.
        /// </summary>
        public static OCTopoDS_Edge MakeEdgeTo(this OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return p1.EqualPoint(p2) ? null : (new OCBRepBuilderAPI_MakeEdge(p1, p2)?.Edge());
        }

        /// <summary>
        /// A zero-length vector gives null, matching the point-to-point overload.
        /// </summary>
        public static OCTopoDS_Edge MakeEdgeTo(this OCgp_Pnt p, OCgp_Vec v)
        {
            if (v.Magnitude().IsZero())
            {
                return null;
            }

            return new OCBRepBuilderAPI_MakeEdge(p, p.Translated(v)).Edge();
        }

        public static OCTopoDS_Edge MakeEdgeTo(this OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return p1.To3D().MakeEdgeTo(p2.To3D());
        }

        /// <summary>
        /// The target is built as a 2D point and then lifted to 3D, so both ends of the edge lie at
        /// Z = 0.
        /// </summary>
        public static OCTopoDS_Edge MakeEdgeTo(this OCgp_Pnt2d p1, double x, double y)
        {
            return p1.To3D().MakeEdgeTo(OC.Pnt(x, y).To3D());
        }

        /// <summary>
        /// The array is walked from Lower to Upper inclusive, so custom bounds such as 1..n are
        /// followed.
        /// </summary>
        public static List<double> ToList(this OCTColStd_Array1OfReal d)
        {
            var t = new List<double>();
            for (int i = d.Lower(); i <= d.Upper(); i++)
            {
                t.Add(d.Value(i));
            }

            return t;
        }

        public static List<int> ToList(this OCTColStd_Array1OfInteger d)
        {
            var t = new List<int>();
            for (int i = d.Lower(); i <= d.Upper(); i++)
            {
                t.Add(d.Value(i));
            }

            return t;
        }

        /// <summary>
        /// 获取分割盒的中心位置
        /// </summary>
        /// <returns></returns>

        public static OCgp_Pnt Center(this OCBnd_Box box)
        {
            // The corners of a void (empty) box are not meaningful, so the center of an empty box
            // must not be used.
            var maxPnt = box.CornerMax();
            var minPnt = box.CornerMin();


            return OCUtils.MidPoint(maxPnt, minPnt);
        }
        /// <summary>
        /// 获取该几何的分割盒。
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="useTriangulation">如果为true，则使用三角剖分表面多边形作为边界。跳过已失效的多边形。这个值会更精确，但是需要更大的计算量。</param>
        /// <returns></returns>
        public static OCBnd_Box BoundingBox(this OCTopoDS_Shape shape, bool useTriangulation = true)
        {
            // When useTriangulation is false, the box is built from the geometry alone and may be
            // looser.
            var box = new OCBnd_Box();
            OCBRepBndLib.Add(shape, box, useTriangulation);
            return box;
        }
        /// <summary>
        /// 获取该几何的分割盒。
        /// </summary>
        /// <param name="shapes"></param>
        /// <param name="useTriangulation"></param>
        /// <returns></returns>
        public static OCBnd_Box BoundingBox(this IEnumerable<OCTopoDS_Shape> shapes, bool useTriangulation = true)
        {
            // All shapes are added into one box; an empty sequence leaves the box void.
            var box = new OCBnd_Box();

            foreach (var shape in shapes)
            {
                OCBRepBndLib.Add(shape, box, useTriangulation);
            }

            return box;
        }
        /// <summary>
        /// 构建2d wire
        /// </summary>
        /// <param name="box2D"></param>
        /// <returns></returns>
        public static OCTopoDS_Wire MakeWire2D(this OCBnd_Box box2D)
        {
            // Z is flattened to 0, and the corners are joined in the order min/min, min/max,
            // max/max, max/min.
            var min = box2D.CornerMin();
            var max = box2D.CornerMax();
            var p1 = new OCgp_Pnt(min.X(), min.Y(), 0);
            var p2 = new OCgp_Pnt(min.X(), max.Y(), 0);
            var p3 = new OCgp_Pnt(max.X(), max.Y(), 0);
            var p4 = new OCgp_Pnt(max.X(), min.Y(), 0);
            var mw = new OCBRepBuilderAPI_MakeWire();

            // A box with zero width or height makes MakeEdgeTo return null for the collapsed
            // sides.
            mw.Add(p1.MakeEdgeTo(p2));
            mw.Add(p2.MakeEdgeTo(p3));
            mw.Add(p3.MakeEdgeTo(p4));
            mw.Add(p4.MakeEdgeTo(p1));
            return mw.Wire();
        }
    }
}
