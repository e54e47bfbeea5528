/*
 * Turns a string into OpenCascade outlines, either as planar faces (Make) or as wires (MakeWires),
 * by laying out the glyphs one character at a time. Each non-space character is drawn into a GDI+
 * GraphicsPath at the current pen position and flattened into straight segments. PathShape then
 * splits the path into closed SubShape polylines. Outlines that lie inside no other outline become
 * outer boundaries, and the ones inside them become holes. All wires are scaled about the origin
 * by one transform, and Y is negated as points enter OpenCascade because GDI+ coordinates grow
 * downward.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BELTETRA.OCDotNet;
using System.Linq;
using System.Collections.Generic;

namespace GALRERIO.Cad.CCUtils
{
    public class ShapeFromText
    {
        /// <summary>
        /// Each member's name, as written, is passed to System.Drawing.Font as the font family
        /// name.
        /// </summary>
        public enum FontTypes
        {
            Calibri,
            Aharoni,
            Aldhabi,
            Andalus,
            AngsanaUPC,
            Aparajita,
            Arial,
            Batang,
            BatangChe,
            Browallia,
            BrowalliaUPC,
            Tahoma,
            Cambria,
            Candara,
            Comic,
            Consolas,
            Constantia,
            Corbel,
            Stencil,
            Segoeui
        }

        /// <summary>
        /// Builds one planar face per outer glyph outline, and adds inner outlines as holes when
        /// useInner is true. fontSize is the em size in path units before scaling, so fontSize 100
        /// with scale 0.01 maps an em of 100 path units to 1 model unit.
        /// </summary>
        public static List<OCTopoDS_Face> Make(string text, FontTypes fontType, bool useInner, float fontSize = 100,
            double scale = 1.0)
        {
            var font = new Font(fontType.ToString(), fontSize);
            var sft = new ShapeFromText();
            return sft.MakeText(text, font, scale, useInner);
        }

        /// <summary>
        /// Turns the enum into a Font and hands the work to the Font overload.
        /// </summary>
        public static List<OCTopoDS_Wire> MakeWires(string text, FontTypes fontType, bool useInner, bool singleLine,
            float fontSize = 100, double scale = 1.0)
        {
            var font = new Font(fontType.ToString(), fontSize);
            return MakeWires(text, font, useInner, singleLine, fontSize, scale);
        }

        /// <summary>
        /// Returns each outer outline as a wire. When useInner is true, each outer wire is followed
        /// in the list by the wires of the outlines it contains. Null or empty text gives an empty
        /// list.
        /// </summary>
        public static List<OCTopoDS_Wire> MakeWires(string text, Font font, bool useInner, bool singleLine,
            float fontSize = 100,
            double scale = 1.0)
        {
            var sft = new ShapeFromText();
            return sft.MakeTextWires(text, font, scale, useInner, singleLine);
        }

        private List<OCTopoDS_Wire> MakeTextWires(string text, Font f, double scale, bool useInner, bool singleLine)
        {
            var result = new List<OCTopoDS_Wire>();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }

            // Pen position in unscaled path units. Only X ever moves, so every character is placed
            // on the same row.
            var space = new Point(0, 0);
            // A single uniform scale about the origin, applied to each wire after layout. Spacing
            // and glyph shapes therefore scale together: scale 2 doubles both the glyph size and
            // the gaps.
            var trsf = new OCgp_Trsf();
            trsf.SetScale(OCgp.Origin(), scale);
            foreach (var c in text)
            {
                // Spaces produce no geometry and only move the pen by SpaceSize, which is 50 units
                // for a 100-unit font.
                if (c.Equals(' '))
                {
                    space.X += SpaceSize(f);
                }
                else
                {
                    // The path is built at the pen position, so the glyph's coordinates already
                    // include its offset along the line.
                    var cShape = new PathShape(CreatePath(c, f, space), singleLine);
                    foreach (var p in cShape.NonContainedShapes)
                    {
                        var w = p.CreateWire();
                        w = OCTopoDS.Wire(OCUtils.TransformShape(w, trsf));
                        result.Add(w);
                        // Without useInner only outer contours are returned, so an 'o' yields one
                        // wire instead of two.
                        if (!useInner)
                        {
                            continue;
                        }

                        // Inner wires are added right after their outer wire, so each character's
                        // outer outline and its holes stay together in the list.
                        foreach (var s in cShape.GetShapesContainedBy(p))
                        {
                            var isw = s.CreateWire();
                            isw = OCTopoDS.Wire(OCUtils.TransformShape(isw, trsf));
                            result.Add(isw);
                        }
                    }

                    // The next glyph starts at this glyph's rightmost outline point, truncated to
                    // int, rather than at its advance width. A glyph reaching 57.8 puts the next
                    // one at 57. Bounds X is not negated, so it is in the same units as the pen.
                    space.X = (int)cShape.Bounds.Right;
                }
            }

            return result;
        }

        private List<OCTopoDS_Face> MakeText(string text, Font f, double scale, bool useInner)
        {
            var result = new List<OCTopoDS_Face>();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }

            var space = new Point(0, 0);
            var trsf = new OCgp_Trsf();
            trsf.SetScale(OCgp.Origin(), scale);
            foreach (var c in text)
            {
                if (c.Equals(' '))
                {
                    space.X += SpaceSize(f);
                }
                else
                {
                    var cShape = new PathShape(CreatePath(c, f, space), false);
                    foreach (var p in cShape.NonContainedShapes)
                    {
                        var baseWire = p.CreateWire();
                        baseWire = OCTopoDS.Wire(OCUtils.TransformShape(baseWire, trsf));
                        // OnlyPlane is true, so the face is built on the plane of the flat
                        // outline. Holes must be added to this maker before Face() is called.
                        var faceMaker = new OCBRepBuilderAPI_MakeFace(baseWire, true);

                        // Each outline contained by this outer outline becomes a hole, so a 'B'
                        // gets both of its counters cut out of a single face.
                        if (useInner)
                        {
                            foreach (var s in cShape.GetShapesContainedBy(p))
                            {
                                var innerWire = s.CreateWire();
                                innerWire = OCTopoDS.Wire(OCUtils.TransformShape(innerWire, trsf));
                                faceMaker.Add(innerWire);
                            }
                        }

                        var face = faceMaker.Face();
                        result.Add(face);
                    }

                    space.X = (int)cShape.Bounds.Right;
                }
            }

            return result;
        }

        /// <summary>
        /// Groups one character's flattened path into closed polylines and answers containment
        /// questions between them. ContainedShapes and NonContainedShapes are recomputed on every
        /// access, using pairwise point-in-polygon tests.
        /// </summary>
        private class PathShape
        {
            private List<SubShape> _subShapes = new();

            public PathShape(GraphicsPath path, bool singleLine)
            {
                SubShape shape = null;
                // A PathTypes value of 0 marks the start of a new figure, so the shape in progress
                // is closed and stored before a new one begins. For example, 'o' has two figures,
                // giving two SubShapes with one inside the other.
                for (var i = 0; i < path.PointCount; i++)
                {
                    if (path.PathTypes[i] == 0 && shape != null)
                    {
                        shape.CloseShape();
                        AddShape(shape);
                        shape = null;
                    }

                    shape = shape ?? new SubShape();
                    shape.AddPoint(path.PathPoints[i]);
                }

                // The last figure has no following start point to trigger its closing, so it is
                // closed here.
                if (shape != null)
                {
                    shape.CloseShape();
                    AddShape(shape);
                }
            }

            public void AddShape(SubShape shape)
            {
                if (_subShapes == null) _subShapes = new List<SubShape>();

                _subShapes.Add(shape);
            }

            public List<SubShape> SubShapes => _subShapes;

            /// <summary>
            /// Only shapes already inside some outline are candidates, and of those only the ones
            /// lying wholly inside container are returned.
            /// </summary>
            public List<SubShape> GetShapesContainedBy(SubShape container)
            {
                var result = new List<SubShape>();
                foreach (var shape in ContainedShapes)
                {
                    if (shape == container)
                    {
                        continue;
                    }

                    if (container.Contains(shape))
                    {
                        result.Add(shape);
                    }
                }

                return result;
            }

            /// <summary>
            /// Shapes lying inside at least one other shape of the same character, which are the
            /// holes of a glyph.
            /// </summary>
            public List<SubShape> ContainedShapes
            {
                get
                {
                    var result = new List<SubShape>();
                    foreach (var shape in SubShapes)
                    {
                        if (IsContained(shape))
                        {
                            result.Add(shape);
                        }
                    }

                    return result;
                }
            }

            /// <summary>
            /// Shapes inside no other shape: the outer contours that become faces or outer wires.
            /// </summary>
            public List<SubShape> NonContainedShapes
            {
                get
                {
                    var result = new List<SubShape>();
                    foreach (var shape in SubShapes)
                    {
                        if (IsContained(shape) == false)
                        {
                            result.Add(shape);
                        }
                    }

                    return result;
                }
            }

            /// <summary>
            /// True when any two subshapes have intersecting bounding rectangles. Only rectangles
            /// are compared, so an outline and its own hole count as overlapping.
            /// </summary>
            public bool HasOverlappingShape()
            {
                foreach (var shape in SubShapes)
                {
                    if (HasOverlappingShape(shape))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Fuses the faces of all outer contours into one shape, then cuts each contained
            /// outline's face out of it. If there are no outer contours, the first contained face
            /// becomes the starting shape.
            /// </summary>
            public OCTopoDS_Shape CombinedShape()
            {
                OCTopoDS_Shape result = null;
                foreach (var shape in NonContainedShapes)
                {
                    if (result != null)
                    {
                        result = new OCBRepAlgoAPI_Fuse(result, shape.CreateFace()).Shape();
                    }
                    else
                    {
                        result = shape.CreateFace();
                    }
                }

                foreach (var shape in ContainedShapes)
                {
                    if (result != null)
                    {
                        result = new OCBRepAlgoAPI_Cut(result, shape.CreateFace()).Shape();
                    }
                    else
                    {
                        result = shape.CreateFace();
                    }
                }

                return result;
            }

            /// <summary>
            /// Union of all subshape bounding rectangles in OpenCascade coordinates, so Y is
            /// negated while X matches the path units the layout reads through Right. Returns an
            /// empty rectangle when there are no subshapes.
            /// </summary>
            public RectangleF Bounds
            {
                get
                {
                    if (HasSubShapes())
                    {
                        var result = RectangleF.Empty;
                        foreach (var shape in _subShapes)
                        {
                            // The first rectangle seeds the union, because a union with
                            // RectangleF.Empty would stretch the result to include the point 0,0.
                            if (result == RectangleF.Empty)
                            {
                                result = shape.Bounds;
                            }
                            else
                            {
                                result = RectangleF.Union(result, shape.Bounds);
                            }
                        }

                        return result;
                    }

                    return RectangleF.Empty;
                }
            }

            public bool HasSubShapes()
            {
                return _subShapes is { Count: > 0 };
            }

            private bool HasOverlappingShape(SubShape shape)
            {
                foreach (var other in SubShapes)
                {
                    if (other == shape)
                    {
                        continue;
                    }

                    if (other.Overlaps(shape))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// A shape counts as contained if any other shape of the same character holds all of
            /// its points.
            /// </summary>
            private bool IsContained(SubShape shape)
            {
                foreach (var other in SubShapes)
                {
                    if (other == shape)
                    {
                        continue;
                    }

                    if (other.Contains(shape))
                    {
                        return true;
                    }
                }

                return false;
            }

            private OCTopoDS_Shape CutShapes()
            {
                return CutShapes(_subShapes);
            }

            private static OCTopoDS_Shape CutShapes(IEnumerable<SubShape> subShapes)
            {
                OCTopoDS_Shape result = null;
                foreach (var shape in subShapes)
                {
                    if (result == null)
                    {
                        result = shape.CreateFace();
                    }
                    else
                    {
                        result = new OCBRepAlgoAPI_Cut(result, shape.CreateFace()).Shape();
                    }
                }

                return result;
            }

            private OCTopoDS_Shape FusedShapes(IEnumerable<SubShape> subShapes)
            {
                OCTopoDS_Shape result = null;
                foreach (var shape in subShapes)
                {
                    if (result == null)
                    {
                        result = shape.CreateFace();
                    }
                    else
                    {
                        result = new OCBRepAlgoAPI_Fuse(result, shape.CreateFace()).Shape();
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// One closed outline, kept in two forms. The raw GDI+ points are used for containment
        /// tests, and a chain of OpenCascade edges with Y negated is used to build wires and faces.
        /// A bounding box over the edge points is also maintained.
        /// </summary>
        private class SubShape
        {
            /// <summary>
            /// _first and _prev are the first and the most recent accepted points; each new point
            /// gets an edge from _prev.
            /// </summary>
            private OCgp_Pnt _first;
            private OCgp_Pnt _prev;
            /// <summary>
            /// Stays null until the first point arrives, so a null value means bounds and _first
            /// are not yet seeded.
            /// </summary>
            private List<OCTopoDS_Edge> _edges;
            /// <summary>
            /// Bounding box in OpenCascade coordinates. _top holds the smallest Y and _bottom the
            /// largest, so Height is never negative.
            /// </summary>
            private double _left;
            private double _top;
            private double _bottom;
            private double _right;

            /// <summary>
            /// Every point passed in, including points the 0.1 tolerance drops from the edge chain.
            /// </summary>
            private readonly List<PointF> _points = new();

            /// <summary>
            /// Winding-angle test: sums the signed angle each polygon edge subtends as seen from p,
            /// and reports inside when the magnitude equals 2π within OCUtils.EqualValue's
            /// tolerance. For a square's centre, each of the four edges subtends π/2, giving 2π; a
            /// point outside sums to about 0. A point equal to a vertex is reported as outside.
            /// </summary>
            public static bool Inside(IEnumerable<PointF> poly, PointF p)
            {
                double sum = 0;
                PointF p1 = PointF.Empty, first = PointF.Empty;
                foreach (var p2 in poly)
                {
                    if (p.Equals(p2))
                    {
                        return false;
                    }

                    // PointF.Empty serves as the "not set yet" marker for both first and p1.
                    if (first == PointF.Empty)
                    {
                        first = p2;
                    }

                    if (p1 != PointF.Empty)
                    {
                        sum += GetAngle(p, p1, p2);
                    }

                    p1 = p2;
                }

                // Adds the closing edge from the last vertex back to the first, unless the polygon
                // already ends on its first point.
                if (p1.Equals(first) == false)
                {
                    sum += GetAngle(p, p1, first);
                }

                return OCUtils.EqualValue(Math.PI * 2, Math.Abs(sum));
            }

            /// <summary>
            /// Signed angle between the directions from p toward p1 and toward p2, measured from
            /// dir2 to dir1. Only the magnitude of the total is used, so the sign convention does
            /// not matter.
            /// </summary>
            private static double GetAngle(PointF p, PointF p1, PointF p2)
            {
                var dir1 = new OCgp_Dir2d(p1.X - p.X, p1.Y - p.Y);
                var dir2 = new OCgp_Dir2d(p2.X - p.X, p2.Y - p.Y);
                return dir2.Angle(dir1);
            }

            /// <summary>
            /// Keeps the raw point, then passes it on with Y negated so that GDI+'s downward Y
            /// becomes an upward axis.
            /// </summary>
            public void AddPoint(PointF point)
            {
                _points.Add(point);
                AddPoint(new OCgp_Pnt(point.X, -point.Y, 0));
            }

            public void AddPoint(OCgp_Pnt point)
            {
                // A point within 0.1 of the previous one is dropped, so the chain never gets a
                // zero-length or near-zero edge.
                if (_prev is not null && _prev.IsEqual(point, 0.1))
                {
                    return;
                }

                // The first point only seeds the bounds and _first; edges start with the second
                // accepted point.
                if (_edges == null)
                {
                    _left = _right = point.X();
                    _top = _bottom = point.Y();
                    _edges = new List<OCTopoDS_Edge>();
                    _first = point;
                }
                else
                {
                    UpdateBounds(point);
                    AddEdge(_prev, point);
                }

                _prev = point;
            }

            /// <summary>
            /// Closes the loop with an edge back to the first point, unless the last point already
            /// lies within 0.1 of it. At least one point must have been added, since _first is read
            /// here. Setting _prev to _first means a later point within tolerance of the start is
            /// skipped.
            /// </summary>
            public void CloseShape()
            {
                if (_first.IsEqual(_prev, 0.1) == false)
                {
                    AddEdge(_prev, _first);
                }

                _prev = _first;
            }

            public List<OCTopoDS_Edge> Edges => _edges;

            /// <summary>
            /// A bounding-box test only, not a true intersection of the outlines.
            /// </summary>
            public bool Overlaps(SubShape other)
            {
                return Bounds.IntersectsWith(other.Bounds);
            }

            /// <summary>
            /// True only when every raw point of other passes the winding test against this
            /// outline's raw points. Because a shared vertex counts as outside, outlines that touch
            /// at a point are not contained.
            /// </summary>
            public bool Contains(SubShape other)
            {
                foreach (var p in other._points)
                {
                    if (Inside(_points, p) == false)
                    {
                        return false;
                    }
                }

                return true;
            }

            public double Width => _right - _left;
            public double Height => _bottom - _top;

            public RectangleF Bounds => new RectangleF((float)_left, (float)_top, (float)Width, (float)Height);

            /// <summary>
            /// Builds a wire from all edges, then a face on it with OnlyPlane false.
            /// </summary>
            public OCTopoDS_Face CreateFace()
            {
                return new OCBRepBuilderAPI_MakeFace(CreateWire(_edges),false).Face();
            }

            private void UpdateBounds(OCgp_Pnt point)
            {
                if (point.X() > _right) _right = point.X();
                if (point.X() < _left) _left = point.X();
                if (point.Y() > _bottom) _bottom = point.Y();
                if (point.Y() < _top) _top = point.Y();
            }

            /// <summary>
            /// Keeps Y as given, unlike AddPoint, which negates it.
            /// </summary>
            public static OCgp_Pnt Point3D(PointF p)
            {
                return new OCgp_Pnt(p.X, p.Y, 0);
            }

            private void AddEdge(OCgp_Pnt p1, OCgp_Pnt p2)
            {
                _edges.Add(new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge());
            }

            public bool HasEdges => _edges is { Count: > 0 };

            /// <summary>
            /// Returns null when no edges were built, for example when every point of a figure fell
            /// within 0.1 of the first.
            /// </summary>
            public OCTopoDS_Wire CreateWire()
            {
                return !HasEdges ? null : CreateWire(_edges);
            }

            /// <summary>
            /// Edges are added in the order they were built, which forms one connected chain ending
            /// with the closing edge.
            /// </summary>
            private static OCTopoDS_Wire CreateWire(IEnumerable<OCTopoDS_Edge> edges)
            {
                var wireMaker = new OCBRepBuilderAPI_MakeWire();
                foreach (var edge in edges)
                {
                    wireMaker.Add(edge);
                }

                return wireMaker.Wire();
            }

            private static List<OCTopoDS_Edge> RemoveDuplicates(IEnumerable<OCTopoDS_Edge> edges)
            {
                var result = new List<OCTopoDS_Edge>();
                foreach (var edge in edges)
                {
                    if (ContainsEdge(result, edge) == false)
                    {
                        result.Add(edge);
                    }
                }

                return result;
            }

            private static bool ContainsEdge(List<OCTopoDS_Edge> edgeList, OCTopoDS_Edge edge)
            {
                foreach (var e in edgeList)
                {
                    if (EqualEdge(e, edge))
                    {
                        return true;
                    }
                }

                return false;
            }

            private static bool EqualEdge(OCTopoDS_Edge a, OCTopoDS_Edge b)
            {
                var ap1 = a.FirstVertex().ToPoint();
                var ap2 = a.LastVertex().ToPoint();
                var bp1 = b.FirstVertex().ToPoint();
                var bp2 = b.LastVertex().ToPoint();
                if (ap1.EqualPoint(bp1) && ap2.EqualPoint(bp2))
                {
                    return true;
                }

                if (ap2.EqualPoint(bp1) && ap1.EqualPoint(bp2))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Draws one character into a new path at point, using font.Size as the em size so path
        /// units follow the font size directly. Flatten replaces curves with straight segments, so
        /// every path point becomes a polyline vertex for SubShape.
        /// </summary>
        private static GraphicsPath CreatePath(char text, Font font, Point point)
        {
            var sf = new StringFormat();
            sf.Trimming = StringTrimming.Character;

            var path = new GraphicsPath();
            path.AddString(text.ToString(), font.FontFamily, (int)font.Style, font.Size, point, sf);
            path.Flatten();
            return path;
        }

        /// <summary>
        /// Width of a space in path units: half the font size, truncated, so 100 gives 50 and 15
        /// gives 7.
        /// </summary>
        private int SpaceSize(Font font)
        {
            return (int)(font.Size / 2.0f);
        }
    }
}
