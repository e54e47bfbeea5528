/*
 * Holds a planar profile, such as a steel section, as a wire in the XY plane and derives the
 * geometry other code needs from it. The static factories describe a shape as a list of
 * ContourSegment2D points and turn it into edges through MakeWire. The Wire constructor and
 * LoadFomStream both reverse the wire when IsClockWise reports it is not clockwise. Face, Edges,
 * Vertices, CompCurve, the extremum solver and the Min/Max box are built on first use and cached;
 * Move and Rotate drop them through ClearCache. StoreToStream writes a type tag plus the wire,
 * LoadFomStream reads it back, and Clone round-trips through that format. BuldFaceFromWires2D
 * picks the outer wire among several and adds the rest to its face as holes.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// 角钢、槽钢等的截面数据，由wire组成
    /// </summary>
    public class Contour2D
    {
        /// <summary>
        /// Bounding-box corners, filled together by CalcMinMax on first access; null means not yet
        /// computed.
        /// </summary>
        private OCgp_Pnt2d _min;
        private OCgp_Pnt2d _max;

        /// <summary>
        /// 缺省构造函数。多数情况下用户不应该用到它。
        /// </summary>
        public Contour2D()
        {
        }

        /// <summary>
        /// The profile's wire. After the Wire constructor or LoadFomStream it has been reversed if
        /// needed, so that IsClockWise holds for it. The default constructor leaves it null.
        /// </summary>
        public OCTopoDS_Wire Wire { get; private set; }

        /// <summary>
        /// 创建圆形截面
        /// </summary>
        /// <param name="radius">半径，一般计量单位为毫米，需要大于0</param>
        /// <returns>返回一个截面，如果半径无效，返回Null</returns>
        public static Contour2D CreateCircularContour(double radius)
        {
            // Delegates with the origin as centre, so the overload below skips its Move step.
            return CreateCircularContour(radius, OCgp.Origin2d());
        }

        /// <summary>
        /// Returns null when OCUtils.IsValidCircularContour rejects the radius; otherwise builds a
        /// one-edge full-circle wire about the origin and translates it to center.
        /// </summary>
        public static Contour2D CreateCircularContour(double radius, OCgp_Pnt2d center)
        {
            if (!OCUtils.IsValidCircularContour(radius))
                return null;

            // Each segment's Point is the end of an edge that starts at the previous segment's
            // Point, so n arcs need n + 1 points.
            List<ContourSegment2D> segments = new List<ContourSegment2D>();

            //自动分段
            int n = 1;
            // With n = 1, stepAngle is 2π, so the loop makes (-radius, 0) at angle π and again at
            // angle -π. MakeWire sees equal start and end points and builds a full circle.
            double startAngle = Math.PI;               // 开始角度，单位是弧度
            double stepAngle = 360.0 / n / 180 * Math.PI;          // 分段角度

            //生成坐标点
            for (int i = 0; i < n + 1; i++)
            {
                // The angle decreases as i grows, so the points are generated in clockwise order.
                double realAngle = startAngle - i * stepAngle;
                double x = Math.Cos(realAngle) * radius;  // x轴的坐标
                double y = Math.Sin(realAngle) * radius;  // y轴的坐标
                ContourSegment2D s = new ContourSegment2D();
                s.Center = new OCgp_Pnt2d(0, 0);
                s.Point = new OCgp_Pnt2d(x, y);
                s.IsArc = true;
                s.ClockWise = true;
                segments.Add(s);
            }
            // The constructor may still reverse the wire after checking its winding.
            Contour2D c = new Contour2D(MakeWire(segments));
            // Skips the translation when the requested centre is the origin.
            if (!OCUtils.EqualPoint(center, OCgp.Origin2d()))
            {
                c.Move(new OCgp_Vec2d(center.XY()));
            }
            return c;
        }

        /// <summary>
        /// Builds a rectangle centred on the origin. Its corners are rounded with radius
        /// cornerRadius when that value is positive; otherwise they are sharp. No bounds check is
        /// made on cornerRadius against width or height.
        /// </summary>
        public static Contour2D CreateRectangularContour(double width, double height, double cornerRadius)
        {
            List<ContourSegment2D> segments = new List<ContourSegment2D>();

            // Example: width 100, height 60, cornerRadius 10 give halfWidth 50 and halfHeight 30.
            double halfWidth = width * 0.5;  // x轴的半宽度
            double halfHeight = height * 0.5;  // y轴的半宽度
            double r = cornerRadius;   // 角的半径。需要预处理一下。


            ContourSegment2D s;

            // In the rounded case the path starts on the left side, runs up, then clockwise along
            // the top, right side and bottom, with an arc at each corner.
            if (r > 0)
            {
                // dy and dx are the half-lengths of the straight parts of the sides. For the
                // example, dy = 0.5 × (60 − 20) = 20 and dx = 0.5 × (100 − 20) = 40.
                double dy = 0.5 * (height - 2 * r);
                double dx = 0.5 * (width - 2 * r);

                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, -dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, dy));
                segments.Add(s);
                // Upper-left corner arc from (-50, 20) to (-40, 30) about centre (-40, 20), radius
                // 10, marked clockwise. The remaining arcs follow the same pattern at the other
                // corners.
                s = new ContourSegment2D(new OCgp_Pnt2d(-dx, halfHeight), true, true, new OCgp_Pnt2d(-dx, dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(dx, halfHeight));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(halfWidth, dy), true, true, new OCgp_Pnt2d(dx, dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(halfWidth, -dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(dx, -halfHeight), true, true, new OCgp_Pnt2d(dx, -dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-dx, -halfHeight));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, -dy), true, true, new OCgp_Pnt2d(-dx, -dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, -dy));
                segments.Add(s);
            }
            else
            {
                // dy equals halfHeight, so -halfHeight + dy is 0. The sharp rectangle therefore
                // starts and ends at the midpoint of its left side.
                double dy = 0.5 * height;
                // The sharp rectangle is traversed up the left side, right along the top, down the
                // right side and back along the bottom, which is clockwise.
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, -halfHeight + dy));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, halfHeight));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(halfWidth, halfHeight));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(halfWidth, -halfHeight));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, -halfHeight));
                segments.Add(s);
                s = new ContourSegment2D(new OCgp_Pnt2d(-halfWidth, -halfHeight + dy));
                segments.Add(s);
            }
            return new Contour2D(MakeWire(segments));
        }

        /// <summary>
        /// Draws a U-shaped outline. The web lies along the x axis from y = 0 to webThickness.
        /// Strips of width flangeThickness at x = 0 and x = profileHeight rise to y = flangeWidth.
        /// The last point repeats the first, which closes the outline; no dimension is checked.
        /// </summary>
        public static Contour2D CreateChannelContour(double profileHeight, double webThickness, double flangeWidth, double flangeThickness)
        {
            return new Contour2D(MakeWire(new List<ContourSegment2D>()
            {
                new ContourSegment2D(new OCgp_Pnt2d(0, 0)),
                new ContourSegment2D(new OCgp_Pnt2d(0, flangeWidth)),
                new ContourSegment2D(new OCgp_Pnt2d(flangeThickness, flangeWidth)),
                new ContourSegment2D(new OCgp_Pnt2d(flangeThickness, webThickness)),
                new ContourSegment2D(new OCgp_Pnt2d(profileHeight - flangeThickness, webThickness)),
                new ContourSegment2D(new OCgp_Pnt2d(profileHeight - flangeThickness, flangeWidth)),
                new ContourSegment2D(new OCgp_Pnt2d(profileHeight, flangeWidth)),
                new ContourSegment2D(new OCgp_Pnt2d(profileHeight, 0)),
                new ContourSegment2D(new OCgp_Pnt2d(0, 0))
            }));
        }

        /// <summary>
        /// Returns the extremum nearest to the point, or null when the solver did not finish or
        /// found none. The argument is a 3D point despite its name.
        /// </summary>
        public OCExtrema_POnCurv GetMinExtreme(OCgp_Pnt ptnt2D)
        {
            // 找最近的点
            var extreme = GetExtreme(ptnt2D);
            // result stays -1 until the first extremum is seen. Extrema indices are 1-based, so -1
            // cannot clash with a real index.
            double min = Double.MaxValue;
            var result = -1;
            if (extreme.IsDone())
            {
                var count = extreme.NbExt();
                for (int i = 1; i <= count; i++)
                {
                    var dis = extreme.Point(i).Value().Distance(ptnt2D);
                    if ((result == -1) || (dis < min))
                    {
                        result = i;
                        min = dis;
                    }
                }
            }
            // Reached when IsDone is false or NbExt is 0.
            if (result == -1)
                return null;
            return extreme.Point(result);
        }

        /// <summary>
        /// Cached winding; null means not yet computed. The constructor and LoadFomStream reset it
        /// after they may have reversed the wire.
        /// </summary>
        private bool? isClockWise = null;

        /// <summary>
        /// Splits the wire into sampled points with WindingMaker, projects them to 2D and asks
        /// TopoCast for the orientation. The result is kept until isClockWise is reset.
        /// </summary>
        public bool IsClockWise()
        {
            if (!isClockWise.HasValue)
            {
                SegmentationParameters para = new SegmentationParameters(0.5, true, 0, 1);
                isClockWise = TopoCast.IsClockWise(TopoCast.To2D(WindingMaker.GetSegementatedWire(Wire, para)));
            }
            return isClockWise.Value;
        }

        /// <summary>
        /// 通过Wire初始化构造器
        /// </summary>
        /// <param name="w"></param>
        public Contour2D(OCTopoDS_Wire w)
        {
            // IsClockWise reads Wire, so the field must be set before the check.
            Wire = w;
            if (!IsClockWise())
            {
                Wire = TopoCast.AsWire(Wire.Reversed());
            }

            // The cached value described the wire before any reversal. Clearing it makes the next
            // call measure the stored wire.
            isClockWise = null;
        }

        /// <summary>
        /// Length of the wire, with NaN marking it as not yet computed; see Period.
        /// </summary>
        private double _period = Double.NaN;

        #region 文件操作
        /// <summary>
        /// 从文件中加载
        /// </summary>
        /// <param name="stream"></param>
        public void LoadFomStream(Stream stream)
        {
            // The stream starts with an Int32 tag. Tags 1 and 2 are followed by a BRep wire, and
            // any other value by a segment list. StoreToStream always writes 2.
            int type;
            // The reader is not disposed, because disposing a BinaryReader also closes the
            // underlying stream, which the following reads still use.
            BinaryReader r = new BinaryReader(stream);
            type = r.ReadInt32();

            if (type == 1)   //  直接加载Wire，可能存在Shape无效的情况
            {
                // Tag 1 data may hold an open circular wire, so FixCircularWire closes it.
                Wire = FixCircularWire(LoadWireFromStream(stream));
            }
            else if (type == 2)  // 同样加载Wire
            {
                Wire = LoadWireFromStream(stream);
            }
            else

            {
                // Segment data is rebuilt into edges by MakeWire and then passed through
                // FixCircularWire.
                Wire = FixCircularWire(MakeWire(LoadSegmentsFromStream(stream, r)));
            }

            // Applies the same winding rule as the Wire constructor.
            if (!IsClockWise())
            {
                Wire = TopoCast.AsWire(Wire.Reversed());
            }

            // Resets the cache after a possible reversal and fills it again for the stored wire.
            isClockWise = null;
            IsClockWise();
        }

        /// <summary>
        /// When the wire is open and its first edge lies on a circle, returns a new wire made of
        /// one full-circle edge on that circle. Any other wire comes back unchanged. An exception,
        /// such as indexing an empty edge list, also returns the input.
        /// </summary>
        private OCTopoDS_Wire FixCircularWire(OCTopoDS_Wire wire)
        {
            try
            {
                if (!wire.Closed())
                {
                    var edges = new List<OCTopoDS_Edge>(OCIt.EdgesOfWire(wire));

                    // Only the first edge's curve is tested. Other edges are dropped from the
                    // result when it is a circle.
                    if (OCUtils.CurveFromEdge(edges[0]) is OCGeom_Circle circle)
                    {
                        OCBRepBuilderAPI_MakeEdge aMakeEdge = new OCBRepBuilderAPI_MakeEdge(circle.Circ());
                        OCBRepBuilderAPI_MakeWire aMakeWire = new OCBRepBuilderAPI_MakeWire(aMakeEdge.Edge());
                        return aMakeWire.Wire();
                    }
                }
            }
            catch { }
            return wire;
        }

        /// <summary>
        /// 通过文件流从文件中读取 OCCTWire
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static OCTopoDS_Wire LoadWireFromStream(Stream stream)
        {
            // Reads a BRep-format wire from the current stream position into an empty wire, using
            // a fresh builder.
            OCBRep_Builder builder = new OCBRep_Builder();
            OCTopoDS_Wire wire = new OCTopoDS_Wire();
            OCBRepTools.Read(wire, stream, builder, null);
            return wire;
        }
      
        /// <summary>
        /// 从文件流中读取所有的段
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        private List<ContourSegment2D> LoadSegmentsFromStream(Stream stream, BinaryReader r)
        {
            // The list format is an Int32 count followed by that many segment records, each read
            // by ContourSegment2D.LoadFomStream.
            List<ContourSegment2D> segments = new List<ContourSegment2D>();

            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var tmp = new ContourSegment2D();
                tmp.LoadFomStream(stream);
                segments.Add(tmp);
            }
            return segments;
        }

        /// <summary>
        /// 存储到文件
        /// </summary>
        /// <param name="stream">文件流</param>
        public void StoreToStream(Stream stream)
        {
            // Always writes tag 2, so saved contours reload as a BRep wire rather than as
            // segments.
            int type = 2;
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(type);

            StoreWireToStream(stream);


        }

      

        /// <summary>
        /// Writes the wire's BRep data right after the tag; LoadWireFromStream reads it back.
        /// </summary>
        private void StoreWireToStream(Stream stream)
        {
            OCBRepTools.Write(Wire, stream, null);
        }
        #endregion

        /// <summary>
        /// 深度复制
        /// </summary>
        /// <returns></returns>
        public Contour2D Clone()
        {
            // Clone shares no geometry with this instance, because the copy is rebuilt from the
            // serialized bytes. The reload also applies LoadFomStream's winding check.
            Stream s = new MemoryStream();
            this.StoreToStream(s);
            Contour2D newContour = new Contour2D();
            s.Position = 0;
            // The position must be rewound to the start, or the read would begin at the end of the
            // written data.
            newContour.LoadFomStream(s);
            s.Close();
            return newContour;
        }

        /// <summary>
        /// Passes the pairs origin/p, Z axis/dir and Y axis/up to OCUtils.GetTransformation,
        /// applies the result to a transformed copy of the cached Face and casts it back to a face.
        /// </summary>
        public OCTopoDS_Face GetFaceAt(OCgp_Pnt p, OCgp_Dir dir, OCgp_Dir up)
        {
            OCgp_Trsf t = OCUtils.GetTransformation(OCgp.Origin(), p, OCgp.DZ(), dir, OCgp.DY(), up);
            return TopoCast.AsFace(OCUtils.TransformShape(this.Face, t));
        }

        /// <summary>
        /// 返回在空间定义的一个Wire
        /// </summary>
        /// <param name="ax2"></param>
        /// <returns></returns>
        public OCTopoDS_Wire GetWireAt(OCgp_Ax2 ax2)
        {
            // Pairs the frame's X direction with the contour's Y axis, because it fills the up
            // argument.
            return GetWireAt(ax2.Location(), ax2.Direction(), ax2.XDirection());
        }

        /// <summary>
        ///  返回在空间定义的一个Wire
        /// </summary>
        /// <param name="p"></param>
        /// <param name="dir"></param>
        /// <param name="up"></param>
        public OCTopoDS_Wire GetWireAt(OCgp_Pnt p, OCgp_Dir dir, OCgp_Dir up)
        {
            // Transforms the same way as GetFaceAt, but applies the result to Wire instead of
            // Face.
            OCgp_Trsf t = OCUtils.GetTransformation(OCgp.Origin(), p, OCgp.DZ(), dir, OCgp.DY(), up);
            return TopoCast.AsWire(OCUtils.TransformShape(Wire, t));
        }

        /// <summary>
        /// Composite curve over all edges of Wire, built lazily and dropped by ClearCache.
        /// </summary>
        private OCBRepAdaptor_CompCurve _compCurve;

        public OCBRepAdaptor_CompCurve CompCurve
        {
            get
            {
                if (_compCurve == null)
                {
                    _compCurve = new OCBRepAdaptor_CompCurve(Wire, true);
                }
                return _compCurve;
            }
        }

        private OCExtrema_ExtPC _extreme;

        /// <summary>
        /// Keeps one extremum solver per wire. The first call builds it for pnt2D; later calls
        /// rerun it for the new point. Every caller therefore gets the same object, whose results
        /// each call overwrites.
        /// </summary>
        public OCExtrema_ExtPC GetExtreme(OCgp_Pnt pnt2D)
        {
            if (_extreme == null)
            {
                _extreme = new OCExtrema_ExtPC(pnt2D, CompCurve);
            }
            else
            {
                _extreme.Perform(pnt2D);
            }
            return _extreme;
        }


        /// <summary>
        /// Edges in the order the topology explorer yields them, cached until ClearCache.
        /// </summary>
        private OCTopoDS_Edge[] _edges;

        /// <summary>
        /// 构成该段的边
        /// </summary>
        public OCTopoDS_Edge[] Edges
        {
            get
            {
                if (_edges == null)
                {
                    List<OCTopoDS_Edge> list = new List<OCTopoDS_Edge>();
                    // The explorer visits every edge of the wire; the last argument does not
                    // exclude any sub-shape type.
                    OCTopExp_Explorer ex = new OCTopExp_Explorer(Wire, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                    while (ex.More())
                    {
                        OCTopoDS_Edge edges = OCTopoDS.Edge(ex.Current());
                        list.Add(edges);
                        ex.Next();
                    }
                    _edges = list.ToArray();
                }
                return _edges;
            }
        }

        /// <summary>
        /// Planar face bounded by Wire, built lazily by Face and dropped by ClearCache.
        /// </summary>
        private OCTopoDS_Face _face;


        #region Vertices
        private static List<OCTopoDS_Vertex> GetVertices(OCTopoDS_Wire wire)
        {
            List<OCTopoDS_Vertex> vertices = new List<OCTopoDS_Vertex>();
            GetVertices(wire, vertices);
            return vertices;
        }

        /// <summary>
        /// The wire explorer walks edges in connection order and adds one vertex per edge it
        /// visits. The list length therefore equals the number of edges visited.
        /// </summary>
        private static void GetVertices(OCTopoDS_Wire wire, List<OCTopoDS_Vertex> vertices)
        {
            var e = new OCBRepTools_WireExplorer(wire);
            while (e.More())
            {
                vertices.Add(e.CurrentVertex());
                e.Next();
            }
        }


        /// <summary>
        /// Cached result of GetVertices for Wire.
        /// </summary>
        private OCTopoDS_Vertex[] _vertices;


        public OCTopoDS_Vertex[] Vertices
        {
            get
            {
                if (_vertices == null)
                {
                    _vertices = GetVertices(this.Wire).ToArray();
                }
                return _vertices;
            }
        }
        #endregion Vertices

        /// <summary>
        /// 由段生成Wire
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        private static OCTopoDS_Wire MakeWire(IEnumerable<ContourSegment2D> segments)
        {
            // Each segment after the first makes one edge from the previous segment's Point to its
            // own Point, so n segments give up to n − 1 edges. The first segment only supplies a
            // start point. Its IsArc, ClockWise and Center values are never read.
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            ContourSegment2D previous = null;
            foreach (var segment in segments)
            {
                if (previous != null)
                {
                    OCgp_Pnt start = new OCgp_Pnt(previous.Point.X(), previous.Point.Y(), 0);
                    OCgp_Pnt end = new OCgp_Pnt(segment.Point.X(), segment.Point.Y(), 0);
                    // For an arc the segment's own Center is used, and the radius is the distance
                    // from the start point to that centre.
                    if (segment.IsArc)
                    {
                        OCgp_Pnt center = new OCgp_Pnt(segment.Center.X(), segment.Center.Y(), 0);
                        double radius = start.Distance(center);
                        // Equal start and end points mean a full circle, as CreateCircularContour
                        // produces. The ClockWise flag sets the circle's axis to +Z when true and
                        // to −Z when false.
                        if (OCUtils.EqualPoint(start, end))
                        {
                            // 整圆
                            OCgp_Circ fullCircle;
                            if (segment.ClockWise)
                            {
                                fullCircle = new OCgp_Circ(new OCgp_Ax2(center, new OCgp_Dir(0, 0, 1)), radius);
                            }
                            else
                            {
                                fullCircle = new OCgp_Circ(new OCgp_Ax2(center, new OCgp_Dir(0, 0, -1)), radius);
                            }
                            OCBRepBuilderAPI_MakeEdge circleEdge = new OCBRepBuilderAPI_MakeEdge(fullCircle);
                            if (circleEdge.IsDone())
                            {
                                edges.Add(circleEdge.Edge());
                            }
                        }
                        else
                        {
                            // Partial arcs always use a +Z axis. Their direction comes from the
                            // order in which the end points are passed below.
                            OCgp_Circ circle = new OCgp_Circ(new OCgp_Ax2(center, new OCgp_Dir(0, 0, 1)), radius);
                            // A zero radius means the start point sits on the centre, so a
                            // straight edge is made instead.
                            if (OCUtils.IsZero(radius))
                            {
                                // 半径为0，按直线处理
                                OCBRepBuilderAPI_MakeEdge lineEdge = new OCBRepBuilderAPI_MakeEdge(start, end);
                                if (lineEdge.IsDone())
                                {
                                    edges.Add(lineEdge.Edge());
                                }
                            }
                            else if (segment.ClockWise)
                            {
                                // Clockwise arcs are built from end to start. For the rectangle
                                // corner above, the arc runs from (-40, 30) to (-50, 20) about
                                // (-40, 20). If the arc cannot be built, a straight edge from end
                                // to start is used instead.
                                OCBRepBuilderAPI_MakeEdge arcEdge = new OCBRepBuilderAPI_MakeEdge(circle, end, start);
                                if (arcEdge.IsDone())
                                {
                                    edges.Add(arcEdge.Edge());
                                }
                                else
                                {
                                    arcEdge = new OCBRepBuilderAPI_MakeEdge(end, start);
                                    edges.Add(arcEdge.Edge());
                                }
                            }
                            else
                            {
                                OCBRepBuilderAPI_MakeEdge arcEdge = new OCBRepBuilderAPI_MakeEdge(circle, start, end);
                                edges.Add(arcEdge.Edge());
                            }
                        }
                    }
                    else
                    {
                        // Straight edges the builder reports as not done are left out.
                        OCBRepBuilderAPI_MakeEdge lineEdge = new OCBRepBuilderAPI_MakeEdge(start, end);
                        if (lineEdge.IsDone())
                        {
                            edges.Add(lineEdge.Edge());
                        }
                    }
                }
                previous = segment;
            }
            // The edges are not assumed to be in order or oriented alike. OCUtils joins them into
            // wires at tolerance 0.001, and only the first wire is kept, after FixWireOrder.
            List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>();
            OCUtils.ConnectEdgesToWires(edges, wires, 0.001, false);
            return OCUtils.FixWireOrder(wires[0]);
        }

        public OCTopoDS_Face Face
        {
            get
            {
                if (_face == null)
                {
                    // Passing true asks for a planar face only.
                    OCBRepBuilderAPI_MakeFace face = new OCBRepBuilderAPI_MakeFace(Wire, true);
                    _face = face.Face();
                }
                return _face;
            }
        }

        public void Move(OCgp_Vec2d v)
        {
            // Translates by (v.X, v.Y, 0) and replaces the wire, so cached geometry must be
            // dropped afterwards.
            this.Wire = OCTopoDS.Wire(OCUtils.TranslateShape(Wire, new OCgp_Vec(v.X(), v.Y(), 0), false));
            ClearCache();
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        private void ClearCache()
        {
            // _period and isClockWise are not cleared here. Translation and rotation, the callers
            // shown, keep both the wire's length and its winding.
            _min = null;
            _max = null;
            _face = null;
            _edges = null;
            _vertices = null;
            _compCurve = null;
            _extreme = null;
        }

        /// <summary>
        /// Min and Max describe the box of the sampled points, not of the exact curves.
        /// </summary>
        public OCgp_Pnt2d Min
        {
            get
            {
                if (_min == null)
                    CalcMinMax();
                return _min;
            }
        }

        public OCgp_Pnt2d Max
        {
            get
            {
                if (_max == null)
                    CalcMinMax();
                return _max;
            }
        }

        /// <summary>
        /// Length of the wire, computed once by WindingCoordinates.LengthOfWire.
        /// </summary>
        public double Period
        {
            get
            {
                if (double.IsNaN(_period))
                {
                    _period = WindingCoordinates.LengthOfWire(Wire);
                }
                return _period;
            }
        }

        private void CalcMinMax()
        {
            CalcMinMax(Wire);
        }

        /// <summary>
        /// Samples the wire with the same parameters IsClockWise uses, takes the bounding box of
        /// those points and drops Z.
        /// </summary>
        private void CalcMinMax(OCTopoDS_Wire wire)
        {
            SegmentationParameters para = new SegmentationParameters(0.5, true, 0, 1);
            BoundsXYZ box = new BoundsXYZ(WindingMaker.GetSegementatedWire(wire, para).ToList());
            _min = TopoCast.To2D(box.Min());
            _max = TopoCast.To2D(box.Max());
        }

        /// <summary>
        /// 旋转后会重新生成Wire
        /// </summary>
        /// <param name="p"></param>
        public void Rotate(double p)
        {
            // p is in degrees and is turned into radians for a rotation about the Z axis through
            // the origin. For example, p = 90 gives π / 2.
            Wire = OCTopoDS.Wire(OCUtils.Rotated(this.Wire, new OCgp_Ax1(OCgp.Origin(), OCgp.DZ()), Math.PI * p / 180, false));
            ClearCache();
        }

        /// <summary>
        /// 表示段上的一个点，如果是直线段，坐标轴端的点，如果是圆形，对应圆上的一点
        /// </summary>
        private class ContourSegment2D
        {
            /// <summary>
            /// A segment is one point of the outline. For a line it is the end of the edge from the
            /// previous point. For an arc it also carries the centre and the turning sense.
            /// </summary>
            public ContourSegment2D(OCgp_Pnt2d p, bool isArc, bool clockWise, OCgp_Pnt2d center)
            {
                Point = p;
                IsArc = isArc;
                ClockWise = clockWise;
                Center = center;
            }

            /// <summary>
            /// Copies only references to the Point and Center objects.
            /// </summary>
            public ContourSegment2D Clone()
            {
                return new ContourSegment2D(this.Point, this.IsArc, this.ClockWise, this.Center);
            }

            /// <summary>
            /// Chains to the point-only constructor with a null point.
            /// </summary>
            public ContourSegment2D() : this(null)
            {
            }

            /// <summary>
            /// Distance from Center to Point; requires a non-null Center.
            /// </summary>
            public double Radius
            {
                get
                {
                    return this.Center.Distance(this.Point);
                }
            }

            /// <summary>
            /// Replaces Point and Center with transformed copies; requires both to be non-null.
            /// </summary>
            public void TransForm(OCgp_Trsf2d t)
            {
                this.Point = Point.Transformed(t);
                this.Center = Center.Transformed(t);
            }

            /// <summary>
            /// A straight-line point: IsArc and ClockWise are false and Center is null.
            /// </summary>
            public ContourSegment2D(OCgp_Pnt2d p) : this(p, false, false, null)
            {
            }

            /// <summary>
            /// An arc point that defaults to clockwise.
            /// </summary>
            public ContourSegment2D(OCgp_Pnt2d p, OCgp_Pnt2d center) : this(p, true, true, center)
            {
            }

            public ContourSegment2D(OCgp_Pnt2d p, OCgp_Pnt2d center, bool clockWise) : this(p, true, clockWise, center)
            {
            }

            /// <summary>
            /// Point ends the edge that starts at the previous segment's Point; see MakeWire.
            /// </summary>
            public OCgp_Pnt2d Point { get; set; }
            public OCgp_Pnt2d Center { get; set; }
            public bool IsArc { get; set; }
            public bool ClockWise { get; set; }

            /// <summary>
            /// A point is stored as two doubles, X then Y.
            /// </summary>
            private OCgp_Pnt2d LoadPointFromStream(BinaryReader r)
            {
                return new OCgp_Pnt2d(r.ReadDouble(), r.ReadDouble());
            }

            private void StorePointToStream(BinaryWriter w, OCgp_Pnt2d p)
            {
                w.Write(p.X());
                w.Write(p.Y());
            }

            /// <summary>
            /// Record layout: an Int32 tag (read and ignored), Point, IsArc, ClockWise and, only
            /// when IsArc is set, Center. For a line, Center keeps whatever value it had before.
            /// </summary>
            internal void LoadFomStream(Stream stream)
            {
                BinaryReader r = new BinaryReader(stream);
                r.ReadInt32();

                Point = LoadPointFromStream(r);
                IsArc = r.ReadBoolean();
                ClockWise = r.ReadBoolean();

                if (IsArc)
                {
                    Center = LoadPointFromStream(r);
                }
            }

            internal void StoreToStream(Stream stream)
            {
                // The tag is always written as 0; LoadFomStream does not check it.
                int type = 0;
                BinaryWriter w = new BinaryWriter(stream);
                w.Write(type);

                StorePointToStream(w, this.Point);
                w.Write(this.IsArc);
                w.Write(this.ClockWise);

                if (IsArc)
                {
                    StorePointToStream(w, this.Center);
                }
            }

            /// <summary>
            /// Moves the Point and Center objects in place, so any other segment sharing them moves
            /// too. Center is skipped when null, as it is for line segments.
            /// </summary>
            public void Move(OCgp_Vec2d v)
            {
                this.Point.Translate(v);
                if (Center != null)
                    Center.Translate(v);
            }
        }


        /// <summary>
        /// Lets the catch blocks in this method receive corrupted-state exceptions, such as access
        /// violations raised in native geometry code, which managed catch blocks do not otherwise
        /// see.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static OCTopoDS_Face BuldFaceFromWires2D(IEnumerable<OCTopoDS_Wire> wires)
        {
            // Any failure while choosing the outer wire makes the whole method return null.
            List<Contour2D> inners = new List<Contour2D>();
            Contour2D outer = null;
            try
            {
                outer = GetOuterContour(wires, inners);
            }
            catch
            {
                outer = null;
            }

            if (outer == null)
                return null;

            // The outer face must be built before the holes, because each inner wire is fixed
            // against this face.
            OCBRepBuilderAPI_MakeFace aMakeFace = new OCBRepBuilderAPI_MakeFace(outer.Wire, true);
            if (!aMakeFace.IsDone())
                return null;
            OCTopoDS_Face face = aMakeFace.Face();

            OCTopoDS_Face result = face;
            // Inner wires are added to a face fixer, not to the face itself, so they are only
            // applied when Perform succeeds.
            OCShapeFix_Face sff = new OCShapeFix_Face(face);
            foreach (var item in inners)
            {
                // Repairs each inner wire at tolerance 0.001, closing gaps up to 0.1. Wires that
                // still fail Closed are skipped.
                OCShapeFix_Wire wireFix = new OCShapeFix_Wire(item.Wire, face, 0.001);
                wireFix.FixClosed(0.1);
                wireFix.FixConnected(0.001);
                wireFix.FixReorder();
                wireFix.FixDegenerated();
                var newWire = wireFix.Wire();

                if (newWire.Closed())
                {
                    sff.Add(newWire);
                }
            }
            // If any fixing step throws, the outer face without holes is returned.
            try
            {
                sff.FixMissingSeam();
                sff.FixSmallAreaWire();
                sff.FixOrientation();
                sff.FixIntersectingWires();
                sff.Perform();
                result = sff.Face();
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns the chosen outer contour and fills inners with every other wire wrapped as a
        /// Contour2D. Returns null if no wire was closed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static Contour2D GetOuterContour(IEnumerable<OCTopoDS_Wire> wires, List<Contour2D> inners)
        {
            Contour2D outer = null;
            // Classifier for the current outer face at tolerance 0.01; it stays null until the
            // first closed wire is found.
            OCBRepTopAdaptor_FClass2d cls = null;
            foreach (var item in wires)
            {
                // Wrapping applies the winding rule, so tmp.Wire may be a reversed copy of item.
                Contour2D tmp = new Contour2D(item);
                var min = tmp.Min;
                var max = tmp.Max;

                // Wires seen before the first closed one stay in inners and are never tested
                // against the outer face.
                if (cls == null)
                {

                    try
                    {
                        // The first wire that is closed both as given and after wrapping becomes
                        // the outer contour.
                        if (item.Closed() && tmp.Wire.Closed())
                        {
                            cls = new OCBRepTopAdaptor_FClass2d(tmp.Face, 0.01);
                            outer = tmp;
                        }
                    }
                    catch
                    {
                        cls = null;
                        outer = null;
                    }
                }
                else
                {
                    // When either box corner of the new wire lies outside the current outer face,
                    // the new wire becomes the outer one. Example: a small square A followed by a
                    // larger square B around it. A becomes outer first; B's Min corner is outside
                    // A, so B replaces it, and inners ends as [A].
                    if ((cls.Perform(min, true) == OCTopAbs_State.TopAbs_OUT)
                        || (cls.Perform(max, true) == OCTopAbs_State.TopAbs_OUT))
                    {
                        cls = new OCBRepTopAdaptor_FClass2d(tmp.Face, 0.01);
                        outer = tmp;
                    }
                }
                // Every wire is added, including the current outer; the outer is removed once
                // after the loop.
                inners.Add(tmp);
            }
            // Contour2D does not override Equals, so Contains and Remove match the outer by
            // reference.
            if ((outer != null) && inners.Contains(outer))
            {
                inners.Remove(outer);

            }

            return outer;
        }

    }
}
