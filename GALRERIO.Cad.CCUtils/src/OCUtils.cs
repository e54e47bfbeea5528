/*
 * Static helpers over the OC geometry wrapper that build simple faces, wires, edges and vertices,
 * compare numbers, points and directions within tolerances, project points onto planes, curves,
 * surfaces and faces, intersect curves, and apply transforms and boolean operations. Most methods
 * construct one kernel algorithm object, check IsDone, NbPoints or NbExtrema, and return null,
 * false, NaN or an empty collection when that check fails or an exception is caught. Some results
 * are chained: GetNormalOnShell calls GetSurfaceProps, which picks a face with GetClosesFace and
 * then gets its UV with GetParamOnFace. BuildPlanerFaceFromWires relies on SortWiresByMass and
 * GetWireSurfaceList to pick the outer wire. Shared static state is a Random for colours, a lock
 * for surface retrieval and a counter of cuts.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CCUtils
{
    public static class OCUtils
    {
        /// <summary>
        /// One Random instance for the whole process, seeded once, so repeated GetRandomColor calls
        /// continue the same sequence instead of reseeding.
        /// </summary>
        private static Random r = new Random();
        /// <summary>
        /// Distance tolerance used by CreateOffsetShape, FixWireOrder, WireClosed, bounded surface
        /// projection, Parameters_Geomlib, the two-argument CompareValues and the short
        /// GetSurfaceProps overload.
        /// </summary>
        public const double LIN_TOLERANCE = 0.001;
        public const double PARAM_TOLERANCE = 0.01;
        /// <summary>
        /// Angular tolerance for parallel and normal tests on directions; also passed as the
        /// resolution when surface properties are evaluated.
        /// </summary>
        public const double ANG_TOLERANCE = 0.01;
        /// <summary>The tolerance EqualValue, EqualPoint, EqualXYZ and IsZero use when none is given.</summary>
        public const double Precision = LIN_TOLERANCE;

        /// <summary>
        /// Lock object taken by ThreadSafeOCBRep_ToolSurface, so every surface lookup made through
        /// GetSurface or GetFaceAxis runs one at a time.
        /// </summary>
        private static object ThreadSafeOCBRep_ToolSurfaceObject = new object();



        /// <summary>
        /// Multiplies by 180/PI, e.g. PI/2 gives 90.
        /// </summary>
        public static double RadiansToDegrees(double radians)
        {
            return radians * (180.0 / Math.PI);
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * (Math.PI / 180.0);
        }

        /// <summary>
        /// Next(0, 516) yields an integer from 0 to 515, which is cast straight to the colour enum.
        /// </summary>
        public static OCQuantity_NameOfColor GetRandomColor()
        {
            return (OCQuantity_NameOfColor)r.Next(0, 516);
        }

        /// <summary>
        /// Builds the circle in the XY plane, centred at the origin with +Z as its axis, through
        /// the axis-based overload.
        /// </summary>
        public static OCTopoDS_Shape CreateCircularFace(double radius)
        {
            return CreateCircularFace(new OCgp_Ax2(OCgp.Origin(), OCgp.DZ()), radius);
        }

        public static bool IsZeroXYZ(OCgp_XYZ xyz)
        {
            return xyz.IsZeroXYZ();
        }

        /// <summary>
        /// A full circle becomes one edge, then a one-edge wire, then a face bounded by that closed
        /// wire; Face() is read without first checking IsDone.
        /// </summary>
        public static OCTopoDS_Shape CreateCircularFace(OCgp_Ax2 axis, double radius)
        {
            var m_MakeEdge = new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(axis, radius));
            var wireMaker = new OCBRepBuilderAPI_MakeWire();
            wireMaker.Add(m_MakeEdge.Edge());

            return new OCBRepBuilderAPI_MakeFace(wireMaker.Wire(), true).Face();
        }

        /// <summary>
        /// Edges run p1 to p2, p2 to p3 and p3 back to p1, so the wire closes on its first point;
        /// the result is null when the face builder does not report done.
        /// </summary>
        public static OCTopoDS_Face CreatePolygonFace(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3)
        {
            var mwire = new OCBRepBuilderAPI_MakeWire();
            var edge1 = new OCBRepBuilderAPI_MakeEdge(p1,p2).Edge();
            mwire.Add(edge1);
            var edge2 = new OCBRepBuilderAPI_MakeEdge(p2,p3).Edge();
            mwire.Add(edge2);
            var edge3 = new OCBRepBuilderAPI_MakeEdge(p3,p1).Edge();
            mwire.Add(edge3);

            var mface = new OCBRepBuilderAPI_MakeFace(mwire.Wire(),true);
            OCTopoDS_Face result = null;
            if (mface.IsDone())
            {
                result = mface.Face();
            }
            return result;
        }

        /// <summary>
        /// A width or height of exactly zero is replaced by 10; negative values are kept. The
        /// rectangle is centred on the origin in the XY plane, e.g. width 20 and height 10 give
        /// corners at x = ±10 and y = ±5.
        /// </summary>
        public static OCTopoDS_Shape CreateRoundedRectangularFace(double width, double height, double radius)
        {
            if (width == 0) width = 10;
            if (height == 0) height = 10;
            double rad = radius;
            var makeWire = new OCBRepBuilderAPI_MakeWire();
            // Corners run lower-left, upper-left, upper-right, lower-right; the same vertex
            // objects are reused for the edges so that consecutive edges share them.
            var v1 = MakeVertex(-width / 2, -height / 2, 0);
            var v2 = MakeVertex(-width / 2, height / 2, 0);
            var v3 = MakeVertex(width / 2, height / 2, 0);
            var v4 = MakeVertex(width / 2, -height / 2, 0);

            OCTopoDS_Edge e1 = new OCBRepBuilderAPI_MakeEdge(v1, v2).Edge();
            makeWire.Add(e1);
            OCTopoDS_Edge e2 = new OCBRepBuilderAPI_MakeEdge(v2, v3).Edge();
            makeWire.Add(e2);
            OCTopoDS_Edge e3 = new OCBRepBuilderAPI_MakeEdge(v3, v4).Edge();
            makeWire.Add(e3);
            OCTopoDS_Edge e4 = new OCBRepBuilderAPI_MakeEdge(v4, v1).Edge();
            makeWire.Add(e4);

            // The sharp rectangle is the result unless rounding below succeeds.
            var mface = new OCBRepBuilderAPI_MakeFace(makeWire.Wire(), true);
            var face = mface.Face();
            OCTopoDS_Shape result = face;
            // Rounding runs only for a positive radius. A zero or negative radius, or a fillet
            // build that does not finish, returns the sharp face. This method does not check that
            // the radius is below half of each side; IsValidRectangularContour is the separate
            // test for that.
            if (rad > 0)
            {
                var mak2d = new OCBRepFilletAPI_MakeFillet2d(face);
                // Fillets are requested at the vertex objects the edges were built from, one per
                // corner, so the fillet builder can find them on the face.
                mak2d.AddFillet(v1, rad);
                mak2d.AddFillet(v2, rad);
                mak2d.AddFillet(v3, rad);
                mak2d.AddFillet(v4, rad);

                mak2d.Build();
                if (mak2d.IsDone())
                {
                    result = mak2d.Shape();
                }
            }
            return result;
        }


        public static bool EqualDir(OCgp_Dir n1, OCgp_Dir n2, double tolerance)
        {
            return n1.EqualDir(n2, tolerance);
        }

        /// <summary>
        /// Adds the directions as unit vectors and normalises the sum, e.g. (1,0,0) and (0,1,0)
        /// give (0.707,0.707,0). Opposite directions such as (1,0,0) and (-1,0,0) sum to zero, and
        /// null is returned instead of a direction. At least one argument is needed, because v is
        /// set only inside the loop.
        /// </summary>
        public static OCgp_Dir DirCombine(params OCgp_Dir[] args)
        {
            OCgp_Vec v = null;
            foreach (var dir in args)
            {
                if (v == null)
                {
                    v = dir.ToVec();
                }
                else
                {
                    v = v.Added(dir.ToVec());
                }
            }
            // The zero check comes before ToDir because a direction cannot be built from a
            // zero-length vector.
            if (v.Magnitude().IsZero())
            {
                return null;
            }
            return v.ToDir();
        }

        /// <summary>
        /// Sums the vectors without normalising them. With no arguments the result is null; with
        /// one argument that same instance is returned.
        /// </summary>
        public static OCgp_Vec VecCombine(params OCgp_Vec[] args)
        {
            OCgp_Vec v = null;
            foreach (var dir in args)
            {
                if (v == null)
                {
                    v = dir;
                }
                else
                {
                    v = v.Added(dir);
                }
            }
            return v;
        }

        /// <summary>
        /// Both sides must be positive and the radius strictly below half of each side, e.g. width
        /// 20, height 10, radius 5 fails (5 is not below 5) while radius 4.9 passes. A negative
        /// radius is not rejected.
        /// </summary>
        public static bool IsValidRectangularContour(double width, double height, double cornerRadius)
        {
            return width > 0 && height > 0 && cornerRadius < (height / 2) && cornerRadius < (width / 2);
        }

        /// <summary>
        /// Both outputs stay null when the edge yields no curve. The points are evaluated on the
        /// edge's curve at its parameter range, so they follow the curve's parameter direction and
        /// not the edge's orientation.
        /// </summary>
        public static void GetPointsOfEdge(OCTopoDS_Edge edge, out OCgp_Pnt firstPoint, out OCgp_Pnt lastPoint)
        {
            firstPoint = null;
            lastPoint = null;
            double firstParam, lastParam;
            Range(edge, out firstParam, out lastParam);

            var curveEdge = CurveFromEdge(edge);
            if (curveEdge != null)
            {
                firstPoint = curveEdge.Value(firstParam);
                lastPoint = curveEdge.Value(lastParam);
            }
        }

        /// <summary>
        /// Used with GetLastVertex by FixWireOrder to pass each edge's end points to the wire-order
        /// analysis.
        /// </summary>
        public static OCTopoDS_Vertex GetFirstVertex(OCTopoDS_Edge edge)
        {
            return OCTopExp.FirstVertex(edge, true);
        }

        public static OCTopoDS_Vertex GetLastVertex(OCTopoDS_Edge edge)
        {
            return OCTopExp.LastVertex(edge, true);
        }

        public static OCgp_Pnt VertextToPnt(OCTopoDS_Vertex vertex)
        {
            return OCBRep_Tool.Pnt(vertex);
        }

        /// <summary>
        /// Gathers the shape's edges through OCIt.Edges and hands them to the four-argument
        /// overload, with shared set to false.
        /// </summary>
        public static void ConnectEdgesToWires(OCTopoDS_Shape shape, List<OCTopoDS_Wire> wiresOut, double tolerance)
        {
            ConnectEdgesToWires(OCIt.Edges(shape), wiresOut, tolerance, false);
        }
        /// <summary>
        /// Returns a new list filled by the overload below.
        /// </summary>
        public static List<OCTopoDS_Wire> ConnectWiresToWires(IEnumerable<OCTopoDS_Wire> wiresIn, double tolerance)
        {
            var wiresOut = new List<OCTopoDS_Wire>();
            ConnectWiresToWires(wiresIn, wiresOut, tolerance);
            return wiresOut;
        }

        /// <summary>
        /// Results are appended to wiresOut, which is not cleared first. The input wires go into a
        /// 1-based handle sequence for the free-bounds analysis, and both sequences are disposed
        /// once the results have been copied out.
        /// </summary>
        public static void ConnectWiresToWires(IEnumerable<OCTopoDS_Wire> wiresIn, List<OCTopoDS_Wire> wiresOut, double tolerance)
        {
            OCTopTools_HSequenceOfShape edges = new OCTopTools_HSequenceOfShape();
            foreach (var wire in wiresIn)
            {
                edges.Append(wire);
            }
            OCTopTools_HSequenceOfShape resultWires = new OCTopTools_HSequenceOfShape();
            // The false argument is the same shared flag that the edge overloads expose; here it
            // is fixed.
            OCShapeAnalysis_FreeBounds.ConnectWiresToWires(edges, tolerance, false, resultWires);
            int k = resultWires.Length();
            // Handle sequences are indexed from 1 to Length inclusive.
            for (int i = 1; i <= resultWires.Length(); i++)
            {
                wiresOut.Add(OCTopoDS.Wire(resultWires.Value(i)));
            }
            resultWires.Dispose();
            edges.Dispose();
        }

        /// <summary>
        /// Convenience form that collects the result of the list-filling overload into a new list.
        /// </summary>
        public static List<OCTopoDS_Wire> ConnectEdgesToWires(this IEnumerable<OCTopoDS_Edge> edges, double tolerance = 0.001, bool shared = false)
        {
            var wiresOut = new List<OCTopoDS_Wire>();
            edges.ConnectEdgesToWires(wiresOut, tolerance, shared);
            return wiresOut;
        }

        /// <summary>
        /// Appends to wiresOut without clearing it.
        /// </summary>
        public static void ConnectEdgesToWires(this IEnumerable<OCTopoDS_Edge> edges, List<OCTopoDS_Wire> wiresOut, double tolerance = 0.001, bool shared = false)
        {
            OCTopTools_HSequenceOfShape listwires = new OCTopTools_HSequenceOfShape();
            foreach (var edge in edges)
            {
                listwires.Append(edge);
            }
            // A single edge is made into a wire directly and skips the connection analysis; zero
            // edges, or two and more, go through the free-bounds analysis below.
            if (listwires.Length() == 1)
            {
                OCBRepBuilderAPI_MakeWire mw = new OCBRepBuilderAPI_MakeWire();
                mw.Add(OCTopoDS.Edge(listwires.Value(1)));
                mw.Build();
                wiresOut.Add(mw.Wire());
            }
            else
            {
                OCTopTools_HSequenceOfShape resultWires = new OCTopTools_HSequenceOfShape();
                OCShapeAnalysis_FreeBounds.ConnectEdgesToWires(listwires, tolerance, shared, resultWires);
                for (int i = 1; i <= resultWires.Length(); i++)
                {
                    wiresOut.Add(OCTopoDS.Wire(resultWires.Value(i)));
                }
            }
        }

        /// <summary>
        /// Same as the enumerable overload, but it reads the edges from a kernel list through its
        /// iterator and disposes both sequences afterwards.
        /// </summary>
        public static void ConnectEdgesToWires(OCTopTools_ListOfShape edges, List<OCTopoDS_Wire> wiresOut, double tolerance, bool shared)
        {
            OCTopTools_HSequenceOfShape listwires = new OCTopTools_HSequenceOfShape();
            OCTopTools_ListIteratorOfListOfShape it = new OCTopTools_ListIteratorOfListOfShape();
            it.Initialize(edges);
            while (it.More())
            {
                listwires.Append(it.Value());
                it.Next();
            }
            OCTopTools_HSequenceOfShape resultWires = new OCTopTools_HSequenceOfShape();
            OCShapeAnalysis_FreeBounds.ConnectEdgesToWires(listwires, tolerance, shared, resultWires);
            int k = resultWires.Length();
            for (int i = 1; i <= resultWires.Length(); i++)
            {
                wiresOut.Add(OCTopoDS.Wire(resultWires.Value(i)));
            }
            resultWires.Dispose();
            listwires.Dispose();
        }

        /// <summary>
        /// Returns only the closed free boundaries; open ones are counted by the analysis but not
        /// returned. Shared edges are allowed and closed bounds are split, according to the two
        /// flags passed to the analyser.
        /// </summary>
        public static List<OCTopoDS_Wire> GetClosedFreeBoudedWires(OCTopoDS_Shape shape, double tolerance)
        {
            List<OCTopoDS_Wire> result = new List<OCTopoDS_Wire>();

            bool AllowSharedEdges = true;
            bool splitclosed = true;

            OCShapeAnalysis_FreeBoundsProperties sfbp = new OCShapeAnalysis_FreeBoundsProperties(shape, tolerance, AllowSharedEdges, splitclosed);

            sfbp.Perform();
            int nbClosedFbBounds = sfbp.NbClosedFreeBounds();
            int nbOpenFbBounds = sfbp.NbOpenFreeBounds();
            int nbFb = sfbp.NbFreeBounds();

            // Bound indices run from 1 to the closed-bound count inclusive.
            for (int boundID = 1; boundID <= nbClosedFbBounds; boundID++)
            {
                OCTopoDS_Wire aWire = sfbp.ClosedFreeBound(boundID).FreeBound();

                result.Add(aWire);
            }

            return result;
        }

        /// <summary>
        /// Tests the end points pairwise in the order e1 start against e2 start and end, then e1
        /// end against e2 start and end, and returns the first point of e1 that matches within
        /// tolerance. For example, e1 from (0,0,0) to (1,0,0) and e2 from (1,0,0) to (1,1,0) match
        /// at i=1, j=0, giving (1,0,0). Null means the edges share no end point.
        /// </summary>
        public static OCgp_Pnt GetConnectionPoint(OCTopoDS_Edge e1, OCTopoDS_Edge e2, double tolerance)
        {
            double[] param1 = new double[2];
            var curve1 = GetCurveFromEdge(e1, out param1[0], out param1[1]);
            var points1 = new OCgp_Pnt[2] { curve1.Value(param1[0]), curve1.Value(param1[1]) };
            double[] param2 = new double[2];
            var curve2 = GetCurveFromEdge(e2, out param2[0], out param2[1]);
            var points2 = new OCgp_Pnt[2] { curve2.Value(param2[0]), curve2.Value(param2[1]) };
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (points1[i].IsEqual(points2[j], tolerance))
                    {
                        return points1[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Appends the edges of every wire, wire by wire in input order, to the caller's list.
        /// </summary>
        public static void GetEdgesOfWires(this IEnumerable<OCTopoDS_Wire> wires, List<OCTopoDS_Edge> edges)
        {
            foreach (var w in wires)
            {
                edges.AddRange(w.EdgesOfWire());
            }
        }

        public static List<OCTopoDS_Edge> GetEdgesOfWires(this IEnumerable<OCTopoDS_Wire> wires)
        {
            var edges = new List<OCTopoDS_Edge>();
            wires.GetEdgesOfWires(edges);
            return edges;
        }

        /// <summary>
        /// The indexed map keeps each distinct edge once, so an edge shared by two faces is listed
        /// a single time, in the order the map first met it.
        /// </summary>
        public static List<OCTopoDS_Edge> MapEdges(OCTopoDS_Shape shape)
        {
            var edges = new List<OCTopoDS_Edge>();
            var mape = new OCTopTools_IndexedMapOfShape(10);

            OCTopExp.MapShapes(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE, mape);

            // Map keys are numbered from 1 to Extent inclusive.
            for (int i = 1; i <= mape.Extent(); i++)
            {
                var edge = OCTopoDS.Edge(mape.FindKey(i));
                edges.Add(edge);
            }

            return edges;
        }

        /// <summary>
        /// The first shape seeds the result and the rest are fused into it one by one. When a fuse
        /// is not done, the next remaining shape is tried and counter goes up; a success removes
        /// the shape and restarts from the front, so failed ones are retried against the larger
        /// result. Example: A, B, C where A with B fails but A with C works gives result A∪C, then
        /// B is retried. After 100 failures in total the loop ends and the shapes not yet fused are
        /// left out. Empty input returns null; exceptions from the fuse are not caught here.
        /// </summary>
        public static OCTopoDS_Shape FuseShapes(IEnumerable<OCTopoDS_Shape> s)
        {
            OCTopoDS_Shape result = null;
            int counter = 0;
            int i = 0;
            List<OCTopoDS_Shape> l = new List<OCTopoDS_Shape>(s);
            while (l.Count > 0 && counter < 100)
            {
                var t = l[i];
                if (result == null)
                {
                    result = t;
                    l.Remove(t);
                    i = 0;
                }
                else
                {
                    var fuse = new OCBRepAlgoAPI_Fuse(result, t);
                    if (fuse.IsDone())
                    {
                        result = fuse.Shape();
                        l.Remove(t);
                        i = 0;
                    }
                    else
                    {
                        i++;
                        counter++;
                    }
                }
                // Wraps the index back to the first remaining shape after a failure at the end of
                // the list, or when the list has shrunk below i.
                if (i >= l.Count)
                {
                    i = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the curve parameter lying the given arc length away from param. The adaptor wraps
        /// the whole curve, so nothing here limits the result to the edge's own parameter range.
        /// </summary>
        public static double GetParameterOnEdge(OCTopoDS_Edge edge, double length, double param)
        {
            double firstParameter, lastParameter;
            var curve = GetCurveFromEdge(edge, out firstParameter, out lastParameter);
            var abscissa = new OCGCPnts_AbscissaPoint(new OCGeomAdaptor_Curve(curve), length, param);
            var result = abscissa.Parameter();
            return result;
        }

        /// <summary>
        /// Measures the edge's curve between the edge's first and last parameters; GetCurveLenght
        /// puts them in increasing order.
        /// </summary>
        public static double GetEdgeLength(OCTopoDS_Edge edge)
        {
            double firstParameter, lastParameter;
            return GetCurveLenght(GetCurveFromEdge(edge, out firstParameter, out lastParameter), firstParameter, lastParameter);
        }

        public static OCGeom_Curve GetCurveFromEdge(OCTopoDS_Edge edge)
        {
            double firstParameter, lastParameter;
            return GetCurveFromEdge(edge, out firstParameter, out lastParameter);
        }

        /// <summary>
        /// Returns the edge's 3D curve and copies the parameter range that the kernel writes
        /// through the ref arguments into the out parameters.
        /// </summary>
        public static OCGeom_Curve GetCurveFromEdge(OCTopoDS_Edge edge, out double startParam, out double endParam)
        {
            double first = 0.0, last = 0.0;
            OCGeom_Curve curveNurbs = OCBRep_Tool.Curve(edge, ref first, ref last);
            startParam = first;
            endParam = last;
            return curveNurbs;
        }

        /// <summary>
        /// Compares angles modulo a full turn, checking both 0 and 2π because the remainder of a
        /// near-full-turn difference lands just under 2π. Example: 0.005 and 2π - 0.003 differ by
        /// 2π - 0.008, which is within 0.01 of 2π, so they are equal.
        /// </summary>
        public static bool EqualValueRadians(double rad1, double rad2, double tolerance = ANG_TOLERANCE)
        {
            double diff = Math.Abs(rad2 - rad1);
            double delta = diff % (2 * Math.PI);
            return delta.EqualValue(0, tolerance) || delta.EqualValue(2 * Math.PI, tolerance);
        }

        /// <summary>
        /// Strictly less and outside tolerance: a value within tolerance of maxValue counts as not
        /// less.
        /// </summary>
        public static bool LessValue(double value, double maxValue)
        {
            if (value.EqualValue(maxValue)) return false;
            return value < maxValue;
        }

        public static OCgp_Dir Crossed(OCgp_Dir d1, OCgp_Dir d2)
        {
            return d1.Crossed(d2);
        }

        public static OCTopoDS_Shape MakeOffsetShapeArcMethod(OCTopoDS_Shape shape, double offset)
        {
            return CreateOffsetShape(shape, offset, OCGeomAbs_JoinType.GeomAbs_Arc);
        }

        public static OCTopoDS_Shape MakeOffsetShapeIntersectionMethod(OCTopoDS_Shape shape, double offset)
        {
            return CreateOffsetShape(shape, offset, OCGeomAbs_JoinType.GeomAbs_Intersection);
        }

        /// <summary>
        /// A zero offset returns the input instance itself. Otherwise a skin-mode offset is built
        /// with LIN_TOLERANCE and the chosen join type, and any exception from the kernel gives
        /// null.
        /// </summary>
        public static OCTopoDS_Shape CreateOffsetShape(OCTopoDS_Shape shape, double offset, OCGeomAbs_JoinType jointType)
        {
            if (offset.IsZero())
            {
                return shape;
            }
            try
            {
                var o = new OCBRepOffsetAPI_MakeOffsetShape(shape, offset, LIN_TOLERANCE, OCBRepOffset_Mode.BRepOffset_Skin, false, false, jointType);
                return o.Shape();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Averages the two coordinate pairs, e.g. (0,0) and (4,2) give (2,1).
        /// </summary>
        public static OCgp_Pnt2d MidPoint(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return new OCgp_Pnt2d(p1.XY().Added(p2.XY()).Multiplied(0.5));
        }

        /// <summary>
        /// Scales the unit direction by l, so a negative l points the opposite way.
        /// </summary>
        public static OCgp_Vec GetVec(OCgp_Dir d, double l)
        {
            return new OCgp_Vec(d.XYZ().Multiplied(l));
        }

        /// <summary>
        /// A zero move returns a new point with the same coordinates and not p itself; other
        /// lengths translate along d by l.
        /// </summary>
        public static OCgp_Pnt MovePoint(OCgp_Pnt p, OCgp_Dir d, double l)
        {
            if (EqualValue(l, 0)) return new OCgp_Pnt(p.XYZ());
            return p.Translated(GetVec(d, l));
        }

        /// <summary>
        /// Walks every shell and keeps the one with the greatest volume mass. The signed mass is
        /// compared directly, while GetLargestSolid compares absolute values. The result == null
        /// test makes the first measured shell the initial pick whatever its mass. A shell whose
        /// volume computation throws is skipped; null is returned for null input or when no shell
        /// was measured.
        /// </summary>
        public static OCTopoDS_Shell GetLargestShell(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return null;
            }
            var expl = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_SHELL, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            OCTopoDS_Shell result = null;
            double mass = 0;
            while (expl.More())
            {
                var shell = OCTopoDS.Shell(expl.Current());
                OCGProp_GProps props = new OCGProp_GProps();
                try
                {
                    OCBRepGProp.VolumeProperties(shell, props, false);
                    var currmass = props.Mass();
                    if (result == null || currmass > mass)
                    {
                        result = shell;
                        mass = currmass;
                    }
                }
                catch
                {
                }
                expl.Next();
            }
            expl.Dispose();
            return result;
        }

        /// <summary>
        /// Same search over solids, but the absolute volume is compared, so a negative mass ranks
        /// by its size. Solids that throw during measurement are skipped.
        /// </summary>
        public static OCTopoDS_Solid GetLargestSolid(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return null;
            }
            var expl = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_SOLID, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            OCTopoDS_Solid result = null;
            double mass = 0;
            while (expl.More())
            {
                var solid = OCTopoDS.Solid(expl.Current());
                OCGProp_GProps props = new OCGProp_GProps();
                try
                {
                    OCBRepGProp.VolumeProperties(solid, props, false);
                    var currmass = Math.Abs(props.Mass());
                    if (result == null || currmass > mass)
                    {
                        result = solid;
                        mass = currmass;
                    }
                }
                catch
                {
                }
                expl.Next();
            }
            expl.Dispose();
            return result;
        }


        /// <summary>
        /// Rebuilding from location, main direction and X direction always gives a right-handed
        /// system, so YReverse is applied when the source was not direct, giving back its
        /// left-handedness.
        /// </summary>
        public static OCgp_Ax3 CopyAx3(OCgp_Ax3 org)
        {
            OCgp_Ax3 ret = new OCgp_Ax3(org.Location(), org.Direction(), org.XDirection());
            if (!org.Direct()) ret.YReverse();

            return ret;
        }

        public static OCgp_Pnt MidPoint(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return new OCgp_Pnt(p1.XYZ().Added(p2.XYZ()).Multiplied(0.5));
        }

        /// <summary>
        /// True when both points lie at the same distance from the plane within the default
        /// tolerance, i.e. the segment between them runs parallel to the plane.
        /// </summary>
        public static bool IsParallel(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pln plane)
        {
            return EqualValue(plane.Distance(p1), plane.Distance(p2));
        }

        public static bool IsOnPlane(OCgp_Pnt p, OCgp_Pln plane)
        {
            return EqualValue(plane.Distance(p), 0);
        }

        /// <summary>
        /// Gives the parameters of the closest pair of points between the two curves; both stay NaN
        /// and false is returned when the extrema search finds nothing.
        /// </summary>
        public static bool LowerDistanceParameters(OCGeom_Curve l1, OCGeom_Curve l2, out double u1, out double u2)
        {
            u1 = double.NaN;
            u2 = double.NaN;
            OCGeomAPI_ExtremaCurveCurve extrema = new OCGeomAPI_ExtremaCurveCurve(l1, l2);
            if (extrema.NbExtrema() > 0)
            {
                double p1 = 0, p2 = 0;
                extrema.LowerDistanceParameters(ref p1, ref p2);
                u1 = p1;
                u2 = p2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps the gp line in a geometric line so the curve projection below can take it; either
        /// argument null gives null.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnLine(OCgp_Pnt p, OCgp_Lin line)
        {
            if (p == null || line == null) return null;
            OCGeom_Line geomline = new OCGeom_Line(line);
            return ProjectPointOnLine(p, geomline);
        }

        /// <summary>
        /// NearestPoint is read without checking how many projection points were found.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnLine(OCgp_Pnt p, OCGeom_Line line)
        {
            if (p == null || line == null) return null;
            var iff = new OCGeomAPI_ProjectPointOnCurve(p, line);
            return iff.NearestPoint();
        }
        /// <summary>
        /// Returns null instead of reading NearestPoint when the projection found no points.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnCurve(OCgp_Pnt p, OCGeom_Curve curve)
        {
            var gproc = new OCGeomAPI_ProjectPointOnCurve(p, curve);
            if (gproc.NbPoints() > 0)
            {
                return gproc.NearestPoint();
            }
            return null;
        }

        /// <summary>
        /// A null curve has length 0. The parameters are ordered before measuring, e.g. (5, 2) is
        /// measured from 2 to 5, so the length is positive whichever order they come in.
        /// </summary>
        public static double GetCurveLenght(OCGeom_Curve curve, double firstParam, double lastParam)
        {
            if (curve == null) return 0;
            var adap = new OCGeomAdaptor_Curve(curve);
            var fp = firstParam;
            if (firstParam < lastParam)
            {
                fp = lastParam;
            }
            var lp = firstParam < lastParam ? firstParam : lastParam;

            return OCGCPnts_AbscissaPoint.Length(adap, lp, fp);
        }

        /// <summary>
        /// The magnitude is the distance to the foot point on the plane and the sign comes from
        /// OnPositiveSide. A point on the plane reports -0.0, because OnPositiveSide is false
        /// there.
        /// </summary>
        public static double SignedDistance(OCgp_Pnt point, OCgp_Pln plane)
        {
            OCgp_Pnt p = ProjectPointOnPlane(point, plane);

            var diff = Math.Abs(point.Distance(p));
            if (!OnPositiveSide(point, plane))
            {
                diff = -diff;
            }
            return diff;

        }

        /// <summary>
        /// The point counts as positive when the direction from its projection to the point matches
        /// the plane normal within ANG_TOLERANCE. Example for plane z = 0 with normal +Z: (0,0,3)
        /// gives true and (0,0,-3) gives false.
        /// </summary>
        public static bool OnPositiveSide(OCgp_Pnt point, OCgp_Pln plane)
        {
            OCgp_Pnt p = ProjectPointOnPlane(point, plane);
            // A point within default tolerance of the plane returns false before the direction is
            // built, so no direction is built from a near-zero vector.
            if (EqualPoint(p, point)) return false;
            OCgp_Dir dir = new OCgp_Dir(point.XYZ().Subtracted(p.XYZ()));
            if (dir.IsEqual(plane.Axis().Direction(), ANG_TOLERANCE))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Projects onto the face's full underlying surface, so the result can fall outside the
        /// face's boundary; ProjectPointOnFaceBounded limits the search to the face's UV bounds.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnFace(OCgp_Pnt p, OCTopoDS_Face face)
        {
            return ProjectPointOnSurface(p, GetSurface(face));
        }

        /// <summary>
        /// An edge counts as straight when its curve is a line, or a B-spline of degree 1 with
        /// exactly two knots, which is a single linear span. Other curve types are skipped. The
        /// longest straight edge wins, the first found on a tie, and null is returned when there is
        /// none.
        /// </summary>
        public static OCTopoDS_Edge FindLongestStraightEdge(OCTopoDS_Shape shape)
        {
            OCTopoDS_Edge bestMatch = null;
            double bestLength = double.NaN;

            foreach (var edge in shape.Edges())
            {
                var curve = edge.Curve();

                var spl = curve as OCGeom_BSplineCurve;
                var line = curve as OCGeom_Line;

                double length = double.NaN;

                if (spl != null)
                {
                    int nodes = spl.NbKnots();
                    int deg = spl.Degree();

                    if (nodes == 2 && deg == 1)
                    {
                        length = GetEdgeLength(edge);
                    }
                }
                else
                {
                    if (line != null)
                    {
                        length = GetEdgeLength(edge);
                    }
                }

                if (!double.IsNaN(length))
                {
                    if (double.IsNaN(bestLength) || length > bestLength)
                    {
                        bestLength = length;
                        bestMatch = edge;
                    }
                }
            }

            return bestMatch;
        }

        /// <summary>
        /// Projects p onto the face's surface; failure or an exception there returns false. Without
        /// allowProject the projected point must lie within tolerance of p, meaning p already lies
        /// on the surface. The UV of the projection is then classified against the face boundary
        /// and accepted when IN or ON. With allowProject both checks are skipped, so points beyond
        /// the boundary still get UV values.
        /// </summary>
        public static bool GetParamOnFace(OCgp_Pnt p, OCTopoDS_Face face, out OCgp_Pnt2d param2d, bool allowProject, double tolerance)
        {
            param2d = null;
            var surface = GetSurface(face);
            var proj = GetProjectPointOnSurf(p, surface);
            proj.IsDone();

            OCgp_Pnt pp = null;
            if (proj.IsDone())
            {
                try
                {
                    pp = proj.NearestPoint();
                }
                catch
                {
                    pp = null;
                }
            }

            if (pp == null)
            {
                return false;
            }
            if (allowProject || EqualPoint(pp, p, tolerance))
            {
                double u = 0, v = 0;
                proj.LowerDistanceParameters(ref u, ref v);
                var point2d = new OCgp_Pnt2d(u, v);
                var classifier = new OCBRepClass_FaceClassifier();
                classifier.Perform(new OCBRepClass_FaceExplorer(face), point2d, tolerance);
                var res = classifier.State();
                classifier.Rejected();

                // allowProject accepts any classifier state; otherwise only points inside the face
                // or on its boundary are returned.
                if (allowProject || res == OCTopAbs_State.TopAbs_IN || res == OCTopAbs_State.TopAbs_ON)
                {
                    param2d = point2d;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Bounds the surface projection by the face's UV box and takes the nearest result.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnFaceBounded(OCgp_Pnt p, OCTopoDS_Face face)
        {
            double Umax, Umin, Vmax, Vmin;
            UVBounds(face, out Umin, out Umax, out Vmin, out Vmax);
            return ProjectPointOnSurfaceBounded(p, GetSurface(face), true, Umin, Umax, Vmin, Vmax);
        }

        /// <summary>
        /// The bounds may come in either order and both ends are inclusive within default
        /// tolerance, e.g. IsInRange(5, 1, 5.0005) is true.
        /// </summary>
        public static bool IsInRange(double minValue, double maxValue, double value)
        {
            var min = Math.Min(minValue, maxValue);
            var max = Math.Max(minValue, maxValue);

            if (EqualValue(value, min) || EqualValue(value, max)) return true;
            return value >= min && value <= max;
        }

        /// <summary>
        /// The projector itself is limited to the given UV rectangle. With near set, its nearest
        /// point is returned. Otherwise every projection point is scanned and the closest one whose
        /// U and V pass IsInRange is kept. Null results from no solution or any exception.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnSurfaceBounded(OCgp_Pnt p, OCGeom_Surface surface, bool near, double Umin, double Umax, double Vmin, double Vmax)
        {
            try
            {
                var uproj = 0.0;
                var vproj = 0.0;
                var res = (OCgp_Pnt)null;
                var iff = new OCGeomAPI_ProjectPointOnSurf(p, surface, Umin, Umax, Vmin, Vmax, OCUtils.LIN_TOLERANCE, OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
                if (iff.IsDone())
                {
                    if (near)
                    {
                        iff.LowerDistanceParameters(ref uproj, ref vproj);
                        bool ok = IsInRange(Umin, Umax, uproj) && IsInRange(Vmin, Vmax, vproj);

                        res = iff.NearestPoint();
                    }
                    else
                    {
                        double diff = 0;
                        int np = iff.NbPoints();
                        for (int j = 1; j <= np; j++)
                        {
                            var proj = iff.Point(j);

                            double U = 0, V = 0;
                            iff.Parameters(j, ref U, ref V);
                            if (IsInRange(Umin, Umax, U)
                                && IsInRange(Vmin, Vmax, V))
                            {
                                double currDiff = proj.Distance(p);
                                if (res == null || currDiff < diff)
                                {
                                    res = proj;
                                    diff = currDiff;
                                }
                            }
                        }
                    }
                }
                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps the ref overload; returns the UV of the nearest projection, or null on failure.
        /// </summary>
        public static OCgp_Pnt2d ProjectPointOnSurfaceUV(OCgp_Pnt p, OCGeom_Surface surface)
        {
            double u = 0, v = 0;
            if (ProjectPointOnSurfaceUV(p, surface, ref u, ref v))
            {
                return new OCgp_Pnt2d(u, v);
            }
            return null;
        }

        /// <summary>
        /// On failure or an exception, u and v keep the values the caller passed in.
        /// </summary>
        public static bool ProjectPointOnSurfaceUV(OCgp_Pnt p, OCGeom_Surface surface, ref double u, ref double v)
        {
            try
            {
                var iff = new OCGeomAPI_ProjectPointOnSurf(p, surface, OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
                if (iff.IsDone())
                {
                    iff.LowerDistanceParameters(ref u, ref v);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Uses the unbounded surface and returns the nearest point, or null when not done or when
        /// the projection throws.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnSurface(OCgp_Pnt p, OCGeom_Surface surface)
        {
            try
            {
                var res = (OCgp_Pnt)null;
                var iff = new OCGeomAPI_ProjectPointOnSurf(p, surface, OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
                if (iff.IsDone())
                {
                    res = iff.NearestPoint();
                }
                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the face's UV bounds, which the kernel writes through ref arguments, into out
        /// parameters.
        /// </summary>
        public static void GetBoundsOfFace(OCTopoDS_Face face, out double uMin, out double uMax, out double vMin, out double vMax)
        {
            double umin = 0, umax = 0, vmin = 0, vmax = 0;

            OCBRepTools.UVBounds(face, ref umin, ref umax, ref vmin, ref vmax);

            uMin = umin;
            uMax = umax;
            vMin = vmin;
            vMax = vmax;
        }

        /// <summary>
        /// Copies the edge's parameter range into out parameters.
        /// </summary>
        public static void Range(OCTopoDS_Edge e, out double firstParam, out double lastParam)
        {
            double f = 0, l = 0;
            OCBRep_Tool.Range(e, ref f, ref l);
            firstParam = f;
            lastParam = l;
        }

        /// <summary>
        /// Feeds each edge's oriented start and end vertex positions to the wire-order analysis in
        /// 3D mode at LIN_TOLERANCE, then rebuilds the wire in the analysed order. Ordered(i)
        /// returns a 1-based edge number, negative when that edge must be reversed, e.g. -2 means
        /// edges[1] reversed. The input wire is returned unchanged when the analysis or the new
        /// wire does not finish.
        /// </summary>
        public static OCTopoDS_Wire FixWireOrder(OCTopoDS_Wire wire)
        {
            OCShapeAnalysis_WireOrder wor = new OCShapeAnalysis_WireOrder(true, LIN_TOLERANCE);
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>(wire.EdgesOfWire());
            foreach (var edge in wire.EdgesOfWire())
            {
                OCgp_Pnt p1, p2;
                GetPointsOfEdge(edge, out p1, out p2);
                p1 = VertextToPnt(GetFirstVertex(edge));
                p2 = VertextToPnt(GetLastVertex(edge));
                wor.Add(p1.XYZ(), p2.XYZ());
            }
            wor.Perform(true);
            if (wor.IsDone())
            {
                var mwire = new OCBRepBuilderAPI_MakeWire();
                for (int i = 1; i <= wor.NbEdges(); i++)
                {
                    var id = wor.Ordered(i);
                    var edge = edges[Math.Abs(id) - 1];
                    if (id < 0)
                    {
                        edge = OCTopoDS.Edge(edge.Reversed());
                    }
                    mwire.Add(edge);
                }
                if (mwire.IsDone())
                {
                    return mwire.Wire();
                }
            }

            return wire;
        }

        /// <summary>
        /// Picks the shell face closest to p with projection allowed, and returns its normal there
        /// along with the first derivatives along U and V. The normal is flipped for any face
        /// orientation other than FORWARD; du and dv are not flipped. Null, with null derivatives,
        /// is returned when no face or parameter was found.
        /// </summary>
        public static OCgp_Dir GetNormalOnShell(OCTopoDS_Shape shell, OCgp_Pnt p, out OCgp_Vec du, out OCgp_Vec dv)
        {
            du = null;
            dv = null;
            OCTopoDS_Face face;
            var prop = GetSurfaceProps(shell, p, out face, true);
            if (prop == null) return null;
            var surface = GetSurface(face);
            var type = surface.DynamicType().Name();
            var normal = (OCgp_Dir)prop.Normal();

            var dup = new OCgp_Vec();
            var dvp = new OCgp_Vec();
            du = prop.D1U();
            dv = prop.D1V();
            if (face.Orientation() != OCTopAbs_Orientation.TopAbs_FORWARD)
            {
                normal.Reverse();
            }

            return normal;
        }

        /// <summary>
        /// Gradient-based projection onto the whole surface, without UV bounds.
        /// </summary>
        public static  OCGeomAPI_ProjectPointOnSurf GetProjectPointOnSurf(OCgp_Pnt p, OCGeom_Surface surface)
        {
            return new OCGeomAPI_ProjectPointOnSurf(p, surface, OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
        }

        /// <summary>
        /// Measures p against each face's untrimmed underlying surface and keeps the face with the
        /// smallest distance; faces whose projection is not done are skipped. Null is returned for
        /// a shape with no faces.
        /// </summary>
        private static OCTopoDS_Face GetClosesFace(OCTopoDS_Shape shell, OCgp_Pnt p)
        {
            var expf = new OCTopExp_Explorer(shell, OCTopAbs_ShapeEnum.TopAbs_FACE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            OCTopoDS_Face face = null;
            double diff = double.NaN;
            while (expf.More())
            {
                var currface = OCTopoDS.Face(expf.Current());
                var surface = GetSurface(currface);
                var proj = GetProjectPointOnSurf(p, surface);
                if (proj.IsDone())
                {
                    var currdiff = proj.LowerDistance();
                    if (face == null || currdiff < diff)
                    {
                        face = currface;
                        diff = currdiff;
                    }
                }
                expf.Next();
            }
            return face;
        }

        /// <summary>
        /// Uses LIN_TOLERANCE for the on-surface and classification checks.
        /// </summary>
        public static OCBRepLProp_SLProps GetSurfaceProps(OCTopoDS_Shape shell, OCgp_Pnt p, out OCTopoDS_Face face, bool allowproject)
        {
            return GetSurfaceProps(shell,p,out face,allowproject,LIN_TOLERANCE);
        }
        /// <summary>
        /// The face out parameter is set only on success. The UV found by GetParamOnFace is used to
        /// evaluate first-order surface properties on that face at ANG_TOLERANCE resolution.
        /// </summary>
        public static OCBRepLProp_SLProps GetSurfaceProps(OCTopoDS_Shape shell, OCgp_Pnt p, out OCTopoDS_Face face, bool allowproject, double tolerance)
        {
            face = null;
            var bestface = GetClosesFace(shell, p);
            if (bestface == null) return null;
            var faceori = bestface.Orientation();
            OCgp_Pnt2d param2d;
            if (GetParamOnFace(p, bestface, out param2d, allowproject, tolerance))
            {
                var u = param2d.X();
                var v = param2d.Y();
                var props = bestface.GetBRepLProp(param2d, true, 1, ANG_TOLERANCE);
                face = bestface;
                return props;
            }
            return null;
        }

        /// <summary>
        /// Transforms each shape without copying geometry, keeping the input order.
        /// </summary>
        public static OCTopoDS_Shape[] TransformShapes(OCTopoDS_Shape[] shapes, OCgp_Trsf t)
        {
            List<OCTopoDS_Shape> result = new List<OCTopoDS_Shape>();
            foreach (var s in shapes)
            {
                result.Add(OCUtils.TransformShape(s, t));
            }

            return result.ToArray();
        }

        /// <summary>
        /// For each edge, looks for extrema between the edge's curve over its own range and the
        /// line over [uMin, uMax]. The first extremum whose two points lie within tolerance returns
        /// the point on the edge, so a near miss within the default 0.1 counts as an intersection.
        /// Null comes back for a null wire or when nothing matches.
        /// </summary>
        public static OCgp_Pnt IntersectionPointsWireLine(OCTopoDS_Wire w, OCGeom_Line l, double uMin, double uMax, double tolerane = 0.1)
        {
            if (w == null) return null;
            var edges = new List<OCTopoDS_Edge>(w.EdgesOfWire());
            foreach (var edge in edges)
            {
                double pf = double.NaN;
                double pl = double.NaN;
                var crv = GetCurveFromEdge(edge, out pf, out pl);
                var uMaxPl = Math.Max(pf, pl);
                var uMinPl = Math.Min(pf, pl);
                var interSect = new OCGeomAPI_ExtremaCurveCurve(crv, l, pf, pl, uMin, uMax);
                if (interSect.NbExtrema() > 0)
                {
                    for (int i = 1; i <= interSect.NbExtrema(); i++)
                    {
                        double u1 = 0, u2 = 0;
                        interSect.Parameters(i, ref u1, ref u2);
                        var p1 = l.Value(u2); // p1 on extremal curve
                        var p2 = crv.Value(u1); // p2 on profile
                        if (EqualPoint(p1, p2, tolerane))
                        {
                            return p2;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Disposes the builder once the edge has been taken from it.
        /// </summary>
        public static OCTopoDS_Edge MakeEdge(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            double l = p1.Distance(p2);
            var mae = new OCBRepBuilderAPI_MakeEdge(p1, p2);
            var e = mae.Edge();
            mae.Dispose();
            return e;
        }

        public static OCTopoDS_Edge MakeEdge(OCTopoDS_Vertex v1, OCTopoDS_Vertex v2)
        {
            var mae = new OCBRepBuilderAPI_MakeEdge(v1, v2);
            return mae.Edge();
        }

        #region circular
        /// <summary>
        /// Returns null when the face builder does not report done.
        /// </summary>
        public static OCTopoDS_Face MakeRectangleFace(double width, double height)
        {
            // wire
            OCBRepBuilderAPI_MakeFace mf = new OCBRepBuilderAPI_MakeFace(MakeRectangleWire(width, height));
            if (!mf.IsDone()) return null;
            return mf.Face();
        }

        /// <summary>
        /// Axis-aligned rectangle centred on the origin in the XY plane, with corners in the same
        /// order as CreateRoundedRectangularFace; width and height are used as given, with no zero
        /// replacement.
        /// </summary>
        public static OCTopoDS_Wire MakeRectangleWire(double width, double height)
        {
            var makeWire = new OCBRepBuilderAPI_MakeWire();
            var w2 = 0.5 * width;
            var h2 = 0.5 * height;
            var v1 = MakeVertex(-w2, -h2, 0);
            var v2 = MakeVertex(-w2, h2, 0);
            var v3 = MakeVertex(w2, h2, 0);
            var v4 = MakeVertex(w2, -h2, 0);

            OCTopoDS_Edge e1 = new OCBRepBuilderAPI_MakeEdge(v1, v2).Edge();
            makeWire.Add(e1);
            OCTopoDS_Edge e2 = new OCBRepBuilderAPI_MakeEdge(v2, v3).Edge();
            makeWire.Add(e2);
            OCTopoDS_Edge e3 = new OCBRepBuilderAPI_MakeEdge(v3, v4).Edge();
            makeWire.Add(e3);
            OCTopoDS_Edge e4 = new OCBRepBuilderAPI_MakeEdge(v4, v1).Edge();
            makeWire.Add(e4);

            return makeWire.Wire();
        }

        #endregion

        #region Transformation functions
        /// <summary>
        /// copyGeomtry is passed on as the copy flag of the transform builder.
        /// </summary>
        public static OCTopoDS_Shape TranslateShape(OCTopoDS_Shape shape, OCgp_Vec v, bool copyGeomtry = false)
        {
            var t = new OCgp_Trsf();
            t.SetTranslation(v);
            return OCUtils.TransformShape(shape, t, copyGeomtry);
        }

        public static OCTopoDS_Shape[] TranslateShapes(OCTopoDS_Shape[] shapes, OCgp_Vec v)
        {
            var t = new OCgp_Trsf();
            t.SetTranslation(v);
            return OCUtils.TransformShapes(shapes, t);
        }
        #endregion

        #region Surface computation functions
        public static bool GetParametersForPointOnSurface(OCGeom_Surface s, OCgp_Pnt p, out double U, out double V)
        {
            return Parameters_projectionMethod(s, p, out U, out V);
        }

        /// <summary>
        /// Succeeds only when the nearest projection coincides with p within default tolerance,
        /// i.e. p lies on the surface; U and V stay NaN otherwise.
        /// </summary>
        private static bool Parameters_projectionMethod(OCGeom_Surface s, OCgp_Pnt p, out double U, out double V)
        {
            U = double.NaN;
            V = double.NaN;
            double v = double.NaN;
            double u = double.NaN;
            var ok = false;
            var ppos = new OCGeomAPI_ProjectPointOnSurf(p, s, OCExtrema_ExtAlgo.Extrema_ExtAlgo_Grad);
            if (ppos.IsDone() && EqualPoint(ppos.NearestPoint(), p))
            {
                ppos.LowerDistanceParameters(ref u, ref v);
                U = u;
                V = v;
                ok = true;
            }
            return ok;
        }


        /// <summary>
        /// Asks the kernel's parameter tool for the UV of p at LIN_TOLERANCE; U and V stay NaN when
        /// it reports failure.
        /// </summary>
        public static bool Parameters_Geomlib(OCGeom_Surface s, OCgp_Pnt p, out double U, out double V)
        {
            U = double.NaN;
            V = double.NaN;
            double v = double.NaN;
            double u = double.NaN;
            var tol = LIN_TOLERANCE;
            var ok = OCGeomLib_Tool.Parameters(s, p, tol, ref u, ref v);
            if (ok)
            {
                U = u;
                V = v;
            }
            return ok;

        }

        #endregion

        public static OCTopoDS_Vertex MakeVertex(double x, double y, double z)
        {
            return MakeVertex(new OCgp_Pnt(x, y, z));
        }

        public static OCTopoDS_Vertex MakeVertex(OCgp_Pnt p)
        {
            var mv = new OCBRepBuilderAPI_MakeVertex(p);
            return mv.Vertex();
        }

        /// <summary>
        /// Linear scan that uses EqualPoint with its default tolerance.
        /// </summary>
        public static bool ContainsPoint(OCgp_Pnt point, IEnumerable<OCgp_Pnt> list)
        {
            foreach (OCgp_Pnt p in list)
            {
                if (EqualPoint(point, p))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The range is read first, but the curve call overwrites first and last with the range it
        /// returns.
        /// </summary>
        public static OCGeom_Curve CurveFromEdge(OCTopoDS_Edge e)
        {
            double first, last;
            Range(e, out first, out last);
            return OCBRep_Tool.Curve(e,ref first,ref last);
        }

        /// <summary>
        /// These type tests check the curve's runtime kernel type against the given type name.
        /// </summary>
        public static bool IsBSplineCurve(OCGeom_Curve curve)
        {
            return curve.DynamicType().SubType("Geom_BSplineCurve");
        }

        public static bool IsEllipse(OCGeom_Curve curve)
        {
            return curve.DynamicType().SubType("Geom_Ellipse");
        }

        public static bool IsCircle(OCGeom_Curve curve)
        {
            return curve.DynamicType().SubType("Geom_Circle");
        }

        public static bool IsLine(OCGeom_Curve curve)
        {
            return curve.DynamicType().SubType("Geom_Line");
        }

        public static string GetCuveType(OCGeom_Curve curve)
        {
            return curve.DynamicType().Name();
        }

        #region Segmentation
        /// <summary>
        /// Clamps ceil(length / SegmentLength) into the [MinNrOfSegments, MaxNrOfSegments] range of
        /// the parameter set chosen by curve type. An infinite or NaN length is treated as 100.
        /// Example: length 25 with SegmentLength 10 gives ceil(2.5) = 3, kept if the limits allow.
        /// SegmentateCurve uses the result as its point count.
        /// </summary>
        private static int GetNumberOfPointsForCurve(OCTopoDS_Edge edge, OCGeom_Curve curve, double firstParam, double lastParam, SegmentationParams p)
        {
            var len = GetCurveLenght(curve, firstParam, lastParam);
            if (double.IsInfinity(len) || double.IsNaN(len))
            {
                len = 100;
            }

            CurveSegmentationParams cparam = null;
            if (IsLine(curve))
            {
                cparam = p.ParamsForStraightCurves;
            }
            else
            {
                cparam = p.ParamsForCurvedCurves;
            }

            var res = Convert.ToInt32(Math.Ceiling(len / cparam.SegmentLength));
            if (res < cparam.MinNrOfSegments)
            {
                res = cparam.MinNrOfSegments;
            }
            if (res > cparam.MaxNrOfSegments)
            {
                res = cparam.MaxNrOfSegments;
            }
            return res;
        }

        /// <summary>
        /// Samples the wire's composite curve at equal parameter steps. The count is ceil(span /
        /// maxSegmentLength), with a floor of 4, and the step is span / (count - 1), but only count
        /// - 1 points are produced, so the last parameter is left out. Example: span 10 and max 3
        /// give count 4, step 3.33 and points at 0, 3.33 and 6.67.
        /// </summary>
        public static List<OCgp_Pnt> SegmentWire_EqualSpaced(OCTopoDS_Wire wire, double maxSegmentLength)
        {
            var result = new List<OCgp_Pnt>();

            var curve = new OCBRepAdaptor_CompCurve(wire, true);

            var len = curve.LastParameter() - curve.FirstParameter();
            var nr = (int)Math.Ceiling(len / maxSegmentLength);
            if (nr < 4)
            {
                nr = 4;
            }
            var l = len / (nr - 1);
            for (int i = 0; i < nr - 1; i++)
            {
                var p0 = curve.FirstParameter() + l * i;
                var p = curve.Value(p0);
                result.Add(p);
            }
            return result;
        }

        /// <summary>
        /// Uses the control option set to true.
        /// </summary>
        public static List<OCgp_Pnt> UniformDeflectionOfWire(OCTopoDS_Wire wire, double deflection)
        {
            return UniformDeflectionOfWire(wire, deflection, true);
        }

        /// <summary>
        /// Points come from the uniform-deflection sampler over the wire's composite curve, which
        /// numbers them from 1. When the wire reports itself closed and the last point differs from
        /// the first, the first point is appended so the list ends where it began.
        /// </summary>
        public static List<OCgp_Pnt> UniformDeflectionOfWire(OCTopoDS_Wire wire, double deflection, bool withControl)
        {
            var res = new List<OCgp_Pnt>();
            var gpnts = new OCGCPnts_UniformDeflection(new OCBRepAdaptor_CompCurve(wire, true), deflection, withControl);
            for (int i = 1; i <= gpnts.NbPoints(); i++)
            {
                res.Add(gpnts.Value(i));
            }

            if (wire.Closed())
            {
                var first = res.First();
                var second = res.Last();
                if (!first.EqualPoint(second))
                {
                    res.Add(first);
                }
            }

            return res;
        }

        /// <summary>
        /// Places nrOfPoints points at equal parameter steps, with both ends included. When
        /// endParam is below startParam the step is negative, so the points run from start to end
        /// in that reversed direction.
        /// </summary>
        public static List<OCgp_Pnt> SegmentateCurve(OCTopoDS_Edge edge, OCGeom_Curve curve,
            double firstParam, double lastParam, SegmentationParams segParam)
        {
            var result = new List<OCgp_Pnt>();
            double startParam = firstParam;
            double endParam = lastParam;

            var nrOfPoints = GetNumberOfPointsForCurve(edge, curve, startParam, endParam, segParam);

            double seg = (endParam - startParam) / (nrOfPoints - 1);
            for (int i = 0; i < nrOfPoints; i++)
            {
                double p = startParam + seg * i;
                var point = curve.Value(p);
                result.Add(point);
            }
            return result;
        }


        /// <summary>
        /// Evaluates the surface at the centre of the face's UV bounding box and returns that point
        /// with the normal there, flipped for a REVERSED face. For a holed or non-convex face, the
        /// UV centre can lie outside the face itself.
        /// </summary>
        public static OCgp_Ax1 GetFaceAxis(this OCTopoDS_Face face)
        {
            double uMin = 0, uMax = 0, vMin = 0, vMax = 0;
            OCBRepTools.UVBounds(face, ref uMin, ref uMax, ref vMin, ref vMax);
            var surface = ThreadSafeOCBRep_ToolSurface(face);
            var centerU = 0.5 * (uMax + uMin);
            var centerV = 0.5 * (vMax + vMin);
            OCGeomLProp_SLProps trueProps = new OCGeomLProp_SLProps(surface, centerU, centerV, 1, ANG_TOLERANCE);
            var normal = trueProps.Normal();
            if (face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                normal.Reverse();
            }
            return new OCgp_Ax1(trueProps.Value(), normal);
        }

        public static OCgp_Dir GetFaceNormal(OCTopoDS_Face face)
        {
            var a = face.GetFaceAxis();
            return a.Direction();
        }

        /// <summary>
        /// True when the end points match in the same order or crossed, e.g. A-B against B-A; both
        /// edges must yield curves for the comparison to have points.
        /// </summary>
        public static bool SameEndPoints(OCTopoDS_Edge edge1, OCTopoDS_Edge edge2)
        {
            OCgp_Pnt p11, p12, p21, p22;
            GetPointsOfEdge(edge1, out p11, out p12);
            GetPointsOfEdge(edge2, out p21, out p22);
            return (EqualPoint(p11, p21) && EqualPoint(p12, p22)) || (EqualPoint(p12, p21) && EqualPoint(p11, p22));
        }

        public static bool EqualPoint(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return p1.EqualPoint(p2);
        }

        public static bool EqualPoint(OCgp_Pnt2d p1, OCgp_Pnt2d p2, double tolerance)
        {
            return p1.EqualPoint(p2, tolerance);
        }

        public static bool EqualPoint(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return p1.EqualPoint(p2);
        }

        public static bool EqualPoint(OCgp_Pnt p1, OCgp_Pnt p2, double tolerance)
        {
            return p1.EqualPoint(p2, tolerance);
        }

        public static bool EqualPoint(OCTopoDS_Vertex p1, OCTopoDS_Vertex p2)
        {
            return p1.EqualPoint(p2);
        }

        #region Primitives
        public static List<OCgp_Pnt> SegmentWire(OCTopoDS_Wire wire, SegmentationParams param, double tolerance)
        {
            var edges = new List<OCTopoDS_Edge>(wire.EdgesOfWire());
            return SegmentEdges(edges, param, tolerance);
        }


        /// <summary>
        /// OrientedEdge.GetOrientedEdges supplies each edge's curve and its start and end
        /// parameters in travel order. The points of each edge are appended in turn, so where
        /// consecutive edges meet the shared point appears twice.
        /// </summary>
        public static List<OCgp_Pnt> SegmentEdges(IList<OCTopoDS_Edge> edgeList, SegmentationParams param, double tolerance)
        {
            var orientededges = OrientedEdge.GetOrientedEdges(edgeList, tolerance);

            var result = new List<OCgp_Pnt>();
            foreach (var oe in orientededges)
            {
                foreach (var p in SegmentateCurve(oe.Edge, oe.Curve, oe.StartParameter, oe.EndParameter, param))
                {
                    result.Add(p);
                }
            }

            return result;
        }
        #endregion primitives
        #endregion


        #region Surface Methods
        /// <summary>
        /// Finds the plane's UV for p, evaluates the plane there to get the foot point, and returns
        /// the unsigned distance to it.
        /// </summary>
        public static double DistanceToPlane(OCgp_Pnt p, OCgp_Pln plane)
        {
            var res = OCProjLib.Project(plane, p);
            var q = OCElSLib.Value(res.X(), res.Y(), plane);
            return q.Distance(p);
        }

        /// <summary>
        /// Same foot-point computation as DistanceToPlane, but it returns the point.
        /// </summary>
        public static OCgp_Pnt ProjectPointOnPlane(OCgp_Pnt p, OCgp_Pln plane)
        {
            var res = OCProjLib.Project(plane, p);
            var q = OCElSLib.Value(res.X(), res.Y(), plane);
            return q;
        }
        #endregion

        #region Loci
        public static OCgp_Ax3 CreateAx3(OCgp_Pnt location, OCgp_Dir dir, OCgp_Dir vx)
        {
            return new OCgp_Ax3(location, dir, vx);
        }

        /// <summary>
        /// The Ax3 built from dir and vx is right-handed; when vy does not match its Y direction, Y
        /// is reversed to give the left-handed frame that vy asks for.
        /// </summary>
        public static OCgp_Ax3 CreateAx3(OCgp_Pnt location, OCgp_Dir dir, OCgp_Dir vx, OCgp_Dir vy)
        {
            var a = new OCgp_Ax3(location, dir, vx);
            if (!EqualDir(vy, a.YDirection()))
            {
                a.YReverse();
            }
            return a;
        }
        #endregion

        #region Query Methods
        /// <summary>
        /// The line must be parallel to the plane and its point at parameter 0 must lie on the
        /// plane, within default tolerance.
        /// </summary>
        public static bool IsOnPlane(OCGeom_Line l, OCgp_Pln plane)
        {
            if (!IsParallelToPlane(l, plane))
            {
                return false;
            }
            return IsZero(plane.Distance(l.Value(0)));
        }

        public static bool IsZero(double v) => v.IsZero();

        /// <summary>
        /// Parallel to the plane means the line direction is normal to the plane's axis within
        /// ANG_TOLERANCE.
        /// </summary>
        public static bool IsParallelToPlane(OCGeom_Line l, OCgp_Pln plane)
        {
            return plane.Axis().Direction().IsNormal(l.Lin().Direction(), ANG_TOLERANCE);
        }
        #endregion

        #region Curve Intersections
        /// <summary>
        /// Parallel lines return false. A plane is built through l1's origin with normal l1 × l2;
        /// if either line is not on it the lines are skew and false is returned. Otherwise both are
        /// intersected in 2D on that plane. Example: l1 as the X axis and l2 through (2,1,0) along
        /// +Y meet at (2,0,0), giving u = 2 and v = -1. Both stay +∞ on failure.
        /// </summary>
        public static bool IntersectLineLine(OCGeom_Line l1, OCGeom_Line l2, out double u, out double v)
        {
            u = double.PositiveInfinity;
            v = double.PositiveInfinity;
            if (l1.Lin().Direction().IsParallel(l2.Lin().Direction(), ANG_TOLERANCE))
            {
                return false;
            }

            var p = new OCgp_Pln(l1.Value(0), l1.Lin().Direction().Crossed(l2.Lin().Direction()));
            if (!IsOnPlane(l1, p) || !IsOnPlane(l2, p)) return false;
            var cu = OCGeomAPI.To2d(l1, p);
            var cv = OCGeomAPI.To2d(l2, p);
            var adaptor1 = new OCGeom2dAdaptor_Curve(cu);
            var adaptor2 = new OCGeom2dAdaptor_Curve(cv);
            var inters = new OCGeom2dInt_GInter(adaptor1, adaptor2, ANG_TOLERANCE, ANG_TOLERANCE);
            // Only a single intersection point is accepted.
            if (inters.IsDone() && inters.NbPoints() == 1)
            {
                var it = inters.Point(1);
                u = it.ParamOnFirst();
                v = it.ParamOnSecond();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a new point only when exactly one intersection is found; none or several give
        /// null.
        /// </summary>
        public static OCgp_Pnt InterSectionPointPlane(OCGeom_Curve c, OCGeom_Plane s)
        {
            var inter = new OCGeomAPI_IntCS(c, s);
            if (inter.IsDone() && inter.NbPoints() == 1)
            {
                return new OCgp_Pnt(inter.Point(1).XYZ());
            }
            return null;
        }

        /// <summary>
        /// Takes the closest pair among the extrema; the points are null and the result false when
        /// there are none.
        /// </summary>
        public static bool ExtremaCurveCurve(OCGeom_Curve c1, OCGeom_Curve c2, out OCgp_Pnt p1, out OCgp_Pnt p2)
        {
            bool success = false;
            p1 = null;
            p2 = null;
            var inter = new OCGeomAPI_ExtremaCurveCurve(c1, c2);
            if (inter.NbExtrema() > 0)
            {
                p1 = new OCgp_Pnt();
                p2 = new OCgp_Pnt();
                inter.NearestPoints(p1, p2);
                success = true;
            }
            return success;
        }


        /// <summary>
        /// Returns every intersection point, or an empty array when the intersection does not
        /// finish.
        /// </summary>
        public static OCgp_Pnt[] InterSectionPoints(OCGeom_Curve c, OCGeom_Surface s)
        {
            var inter = new OCGeomAPI_IntCS(c, s);
            if (inter.IsDone())
            {
                int nrpt = inter.NbPoints();
                var pnts = new OCgp_Pnt[nrpt];
                for (int i = 1; i <= nrpt; i++)
                {
                    pnts[i - 1] = inter.Point(i);
                }
                return pnts;
            }
            return new OCgp_Pnt[] { };
        }

        public static OCGeom_Surface GetSurface(OCTopoDS_Face face)
        {
            return ThreadSafeOCBRep_ToolSurface(face);
        }

        /// <summary>
        /// Serialises the kernel's surface lookup through the shared lock.
        /// </summary>
        public static OCGeom_Surface ThreadSafeOCBRep_ToolSurface(OCTopoDS_Face face)
        {
            lock (ThreadSafeOCBRep_ToolSurfaceObject)
            {
                var res = OCBRep_Tool.Surface(face);
                return res;
            }
        }

        /// <summary>
        /// Compares squared distances, so no square roots are taken. The first of equally near
        /// points wins because the test is strict, and null is returned for an empty sequence.
        /// </summary>
        public static OCgp_Pnt GetNearestPoint(IEnumerable<OCgp_Pnt> points, OCgp_Pnt point)
        {
            OCgp_Pnt nearest = null;
            double minDist = Double.MaxValue;
            foreach (OCgp_Pnt p in points)
            {
                double dist = p.SquareDistance(point);
                if (dist < minDist)
                {
                    nearest = p;
                    minDist = dist;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Any exception during the search gives an empty array instead of a partial one.
        /// </summary>
        public static OCgp_Pnt[] IntersectionPointsCurveShell(OCGeom_Curve curve, OCTopoDS_Shape shell)
        {
            try
            {

                return IntersectionPointsCurveShell_Priv(curve, shell);
            }
            catch
            {
                var pntList = new List<OCgp_Pnt>();
                return pntList.ToArray();
            }
        }

        /// <summary>
        /// Intersects the curve with each face's full surface and keeps the hits whose surface (U,
        /// V) falls inside the face's UV box widened by 0.1 on each side. Faces that throw are
        /// skipped. A hit on an edge shared by two faces can be listed twice.
        /// </summary>
        private static OCgp_Pnt[] IntersectionPointsCurveShell_Priv(OCGeom_Curve curve, OCTopoDS_Shape shell)
        {
            var pntList = new List<OCgp_Pnt>();
            var expf = new OCTopExp_Explorer(shell, OCTopAbs_ShapeEnum.TopAbs_FACE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            double uMin, uMax, vMin, vMax;

            double checkTol = 0.1;
            while (expf.More())
            {
                try
                {
                    var face = OCTopoDS.Face(expf.Current());
                    UVBounds(face, out uMin, out uMax, out vMin, out vMax);
                    OCGeom_Surface surface = GetSurface(face);
                    var inter = new OCGeomAPI_IntCS(curve, surface);
                    if (inter.IsDone())
                    {
                        Double Un = 0, Vn = 0, Wn = 0;
                        for (int i = 1; i <= inter.NbPoints(); i++)
                        {
                            // Un and Vn are the surface parameters of the hit and Wn its parameter
                            // on the curve.
                            inter.Parameters(i, ref Un, ref Vn, ref Wn);
                            if (Un >= uMin - checkTol && Un <= uMax + checkTol &&
                                Vn >= vMin - checkTol && Vn <= vMax + checkTol)
                            {
                                pntList.Add(inter.Point(i));
                            }
                        }
                    }
                }
                catch
                {

                }
                expf.Next();
            }
            return pntList.ToArray();
        }

        /// <summary>
        /// Copies the face's UV bounds from the kernel's ref arguments into out parameters.
        /// </summary>
        public static void UVBounds(OCTopoDS_Face f, out double Umin, out double Umax, out double Vmin, out double Vmax)
        {
            double um = 0, uM = 0, vm = 0, vM = 0;
            OCBRepTools.UVBounds(f, ref um, ref uM, ref vm, ref vM);
            Umin = um;
            Umax = uM;
            Vmin = vm;
            Vmax = vM;
        }

        /// <summary>
        /// Treats u1-u2 and v1-v2 as infinite lines. Parallel ones return false. Coinciding start
        /// points return true with u = v = 0 at once. Otherwise the closest parameters are scaled
        /// so 0 is the start point and 1 the end point, and success means the two closest points
        /// coincide. Example: u from (0,0,0) to (2,0,0) and v from (1,-1,0) to (1,1,0) give u = 0.5
        /// and v = 0.5. The results are not limited to [0, 1].
        /// </summary>
        public static bool IntersectLineLine(OCgp_Pnt u1, OCgp_Pnt u2, OCgp_Pnt v1, OCgp_Pnt v2, ref double u, ref double v)
        {
            u = double.PositiveInfinity;
            v = double.PositiveInfinity;

            var dirU = GetDir(u1, u2);
            var dirV = GetDir(v1, v2);
            if (IsParallel(dirU, dirV))
            {
                return false;
            }
            if (EqualPoint(v1, u1))
            {
                u = 0;
                v = 0;
                return true;
            }

            u = double.PositiveInfinity;
            v = double.PositiveInfinity;
            var success = ProjectIntersectLineLine(u1, u2, v1, v2, out u, out v);
            if (success)
            {
                var vu = GetVec(u1, u2);
                var vv = GetVec(v1, v2);
                var pu = new OCgp_Pnt(u1.XYZ().Added(vu.XYZ().Multiplied(u)));
                var pv = new OCgp_Pnt(v1.XYZ().Added(vv.XYZ().Multiplied(v)));
                return EqualPoint(pu, pv);
            }
            return false;
        }

        public static bool IsParalell(OCGeom_Line l1, OCGeom_Line l2)
        {
            var d1 = l1.Position().Direction();
            var d2 = l2.Position().Direction();
            return d1.IsParallel(d2, ANG_TOLERANCE);
        }

        public static bool ProjectIntersectLineLine(OCGeom_Line lu, OCGeom_Line lv, out double u, out double v)
        {
            return LowerDistanceParameters(lu, lv, out u, out v);
        }

        /// <summary>
        /// Degenerate segments whose two points coincide return false. The closest-point parameters
        /// measure distance along unit-direction lines, so dividing by the segment length turns
        /// them into fractions of the segment.
        /// </summary>
        public static bool ProjectIntersectLineLine(OCgp_Pnt u1, OCgp_Pnt u2, OCgp_Pnt v1, OCgp_Pnt v2, out double u, out double v)
        {
            u = double.PositiveInfinity;
            v = double.PositiveInfinity;

            if (EqualPoint(u1, u2) || EqualPoint(v1, v2)) return false;

            var lu = new OCgp_Lin(u1, GetDir(u1, u2));
            var lv = new OCgp_Lin(v1, GetDir(v1, v2));

            var cu = new OCGeom_Line(lu);
            var cv = new OCGeom_Line(lv);


            var success = LowerDistanceParameters(cu, cv, out u, out v);
            u = u / u1.Distance(u2);
            v = v / v1.Distance(v2);

            return success;
        }

        public static bool IsNormal(OCgp_Dir v1, OCgp_Dir v2)
        {
            return v1.IsNormal(v2, ANG_TOLERANCE);
        }

        public static bool IsParallel(OCgp_Dir v1, OCgp_Dir v2)
        {
            return v1.IsParallel(v2, ANG_TOLERANCE);
        }
        public static bool IsParallel(OCgp_Vec v1, OCgp_Vec v2)
        {
            return v1.IsParallel(v2, ANG_TOLERANCE);
        }

        /// <summary>
        /// Vector from p1 to p2.
        /// </summary>
        public static OCgp_Vec GetVec(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return new OCgp_Vec(p2.XYZ().Subtracted(p1.XYZ()));
        }
        public static OCgp_Vec2d GetVec(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return new OCgp_Vec2d(p2.XY().Subtracted(p1.XY()));
        }
        /// <summary>
        /// Unit direction from p1 to p2.
        /// </summary>
        public static OCgp_Dir GetDir(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return new OCgp_Dir(p2.XYZ().Subtracted(p1.XYZ()));
        }

        public static OCgp_Dir GetDir(OCgp_XYZ p1, OCgp_XYZ p2)
        {
            return new OCgp_Dir(p2.Subtracted(p1));
        }

        public static bool EqualXYZ(OCgp_XYZ p1, OCgp_XYZ p2)
        {
            return p1.EqualXYZ(p2);
        }

        public static OCgp_Dir2d GetDir(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            return new OCgp_Dir2d(p2.XY().Subtracted(p1.XY()));
        }

        public static OCgp_Dir GetNormal(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            
            return GetNormal(GetDir(p1, p2));
        }

        /// <summary>
        /// Returns the X direction that the Ax2 constructor derives for vec as its main direction,
        /// which is always perpendicular to vec and the same for the same input.
        /// </summary>
        public static OCgp_Dir GetNormal(OCgp_Dir vec)
        {
            OCgp_Ax2 ax2 = new OCgp_Ax2(OCgp.Origin(), vec);
            return ax2.XDirection();
        }
        #endregion

        public static bool IsValidCircularContour(double radius)
        {
            return radius > 0;
        }

        public static OCGeom_Circle MakeCircle(OCgp_Ax2 axis, double radius)
        {
            return new OCGeom_Circle(new OCgp_Circ(axis, radius));
        }

        /// <summary>
        /// Full sphere face centred on center, with its axis along +X.
        /// </summary>
        public static OCTopoDS_Face MakeSphere(OCgp_Pnt center, double radius)
        {
            return new OCBRepBuilderAPI_MakeFace(new OCgp_Sphere(new OCgp_Ax3(center, new OCgp_Dir(1, 0, 0)), radius)).Face();

        }
        /// <summary>
        /// A zero length returns the input instance itself; otherwise the shape is translated by
        /// dir scaled by length.
        /// </summary>
        public static OCTopoDS_Shape TranslateShape(OCTopoDS_Shape shape, OCgp_Dir dir, double length, bool copyGemetry)
        {
            OCTopoDS_Shape result = shape;
            if (!length.IsZero())
            {
                var vec = new OCgp_Vec(dir.XYZ().Multiplied(length));
                var transform = new OCgp_Trsf();
                transform.SetTranslation(vec);
                result = OCUtils.TransformShape(shape, transform, copyGemetry);
            }
            return result;
        }

        public static OCTopoDS_Shape TranslateShape(OCTopoDS_Shape shape, OCgp_Dir dir, double length)
        {
            return TranslateShape(shape, dir, length, false);
        }

        /// <summary>
        /// The displacement maps the from-frame onto the to-frame, position and orientation
        /// together.
        /// </summary>
        public static OCgp_Trsf GetTransformation(OCgp_Ax2 fromAx, OCgp_Ax2 toAX)
        {
            var f = new OCgp_Ax3(fromAx);
            var to = new OCgp_Ax3(toAX);
            var t = new OCgp_Trsf();
            t.SetDisplacement(f, to);
            return t;
        }

        /// <summary>
        /// The up directions are passed as the X directions of the two frames, so each must be
        /// perpendicular to its dir.
        /// </summary>
        public static OCgp_Trsf GetTransformation(
            OCgp_Pnt posFrom, OCgp_Pnt posTo,
            OCgp_Dir dirFrom, OCgp_Dir dirTo,
            OCgp_Dir upFrom, OCgp_Dir upTo)
        {
            var f = new OCgp_Ax3(posFrom, dirFrom, upFrom);
            var t = new OCgp_Ax3(posTo, dirTo, upTo);
            var tr = new OCgp_Trsf();
            tr.SetDisplacement(f, t);
            return tr;
        }

        public static bool EqualDir(OCgp_Dir d1, OCgp_Dir d2)
        {
            return d1.EqualDir(d2);
        }

        public static OCTopoDS_Shape CopyShape(OCTopoDS_Shape shape)
        {
            return CopyShape(shape, true); // default copy geom = true;
        }

        /// <summary>
        /// Lazy: copies are made as the sequence is enumerated, and each new enumeration makes new
        /// copies.
        /// </summary>
        public static IEnumerable<OCTopoDS_Shape> CopyShapes(IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes)
            {
                yield return CopyShape(shape);
            }
        }

        public static OCTopoDS_Shape CopyShape(OCTopoDS_Shape shape, bool copyGeom)
        {
            return new OCBRepBuilderAPI_Copy(shape, copyGeom).Shape();
        }

        public static OCTopoDS_Shape TransformShape(this OCTopoDS_Shape shape, OCgp_Trsf tr, bool copy = false)
        {
            return new OCBRepBuilderAPI_Transform(shape, tr, copy).Shape();
        }

        public static OCTopoDS_Shape Rotated(this OCTopoDS_Shape shape, OCgp_Pnt pnt, OCgp_Dir dir, double angleRad, bool copy=false)
        {
            return shape.Rotated(new OCgp_Ax1(pnt, dir), angleRad, copy);
        }

        /// <summary>
        /// angleRad is in radians, applied about the given axis.
        /// </summary>
        public static OCTopoDS_Shape Rotated(this OCTopoDS_Shape shape, OCgp_Ax1 ax, double angleRad, bool copy=false)
        {
            var rot = new OCgp_Trsf();
            rot.SetRotation(ax, angleRad);
            return shape.Transformed(rot,copy);
        }

        public static OCTopoDS_Shape Translate(this OCTopoDS_Shape shape, OCgp_Vec vec, bool copy)
        {
            var tr = new OCgp_Trsf();
            tr.SetTranslation(vec);
            return shape.TransformShape(tr,copy);
        }

        /// <summary>
        /// Lazy: each wire is translated when enumeration reaches it.
        /// </summary>
        public static IEnumerable<OCTopoDS_Wire> Translate(this IEnumerable<OCTopoDS_Wire> wires, OCgp_Vec vec, bool copy)
        {
            foreach (var wire in wires)
            {
                yield return wire.Translate(vec, copy);
            }
        }

        /// <summary>
        /// The transform result is cast back to a wire with AsWire.
        /// </summary>
        public static OCTopoDS_Wire Translate(this OCTopoDS_Wire shape, OCgp_Vec vec, bool copy)
        {
            var tr = new OCgp_Trsf();
            tr.SetTranslation(vec);
            return (TransformShape(shape, tr, copy)).AsWire();
        }

        public static OCTopoDS_Shape TransformShape(OCTopoDS_Shape shape, OCgp_Trsf tr)
        {
            return TransformShape(shape, tr, false);
        }

        public static OCTopoDS_Shape TransformShape(OCTopoDS_Shape s, OCgp_Pnt posFrom, OCgp_Pnt posTo, OCgp_Dir dirFrom, OCgp_Dir dirTo, OCgp_Dir upFrom, OCgp_Dir upTo, bool copy)
        {
            var tr = OCUtils.GetTransformation(posFrom, posTo, dirFrom, dirTo, upFrom, upTo);
            return OCUtils.TransformShape(s, tr, copy);
        }

        public static OCTopoDS_Shape TransformShape(OCTopoDS_Shape s, OCgp_Pnt posFrom, OCgp_Pnt posTo, OCgp_Dir dirFrom, OCgp_Dir dirTo, OCgp_Dir upFrom, OCgp_Dir upTo)
        {
            var tr = OCUtils.GetTransformation(posFrom, posTo, dirFrom, dirTo, upFrom, upTo);
            return OCUtils.TransformShape(s, tr);
        }

        /// <summary>
        /// Mirrors through the plane defined by the Ax2 frame.
        /// </summary>
        public static OCTopoDS_Shape MirroredShape(OCTopoDS_Shape shape, OCgp_Ax2 axis)
        {
            OCgp_Trsf transfo = new OCgp_Trsf();
            transfo.SetMirror(axis);
            return TransformShape(shape, transfo);
        }

        /// <summary>
        /// The shape is first moved l1 along dir, then swept by l2 - l1. Example: l1 = 2, l2 = 5
        /// shifts it by 2 and extrudes 3, so the prism spans 2 to 5 along dir. A smaller l2 sweeps
        /// backwards.
        /// </summary>
        public static OCTopoDS_Shape MakePrism(OCTopoDS_Shape shape, OCgp_Dir dir, double l1, double l2, bool Copy, bool Canonize)
        {
            var del = l2 - l1;
            if (l1 != 0)
            {
                shape = OCUtils.TranslateShape(shape, dir, l1);
            }

            OCgp_Vec v = new OCgp_Vec(dir.XYZ().Multiplied(del));
            return new OCBRepPrimAPI_MakePrism(shape, v, Copy, Canonize).Shape();
        }

        public static OCTopoDS_Shape MakePrism(OCTopoDS_Shape shape, OCgp_Dir dir, double l1, double l2)
        {
            return MakePrism(shape, dir, l1, l2, true, true);
        }

        /// <summary>
        /// Null input, a fuse that is not done, or any exception gives null.
        /// </summary>
        public static OCTopoDS_Shape FuseShape(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            if (shape1 == null || shape2 == null)
            {
                return null;
            }

            OCTopoDS_Shape result = null;
            try
            {

            var cutter = new OCBRepAlgoAPI_Fuse(shape1, shape2);
            if (cutter.IsDone())
            {
                result = cutter.Shape();
            }
            }
            catch(Exception e)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Null input or a common that is not done gives null; exceptions from the kernel are not
        /// caught here.
        /// </summary>
        public static OCTopoDS_Shape CommonShape(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            if (shape1 == null || shape2 == null)
            {
                return null;
            }

            OCTopoDS_Shape result = null;
            var common = new OCBRepAlgoAPI_Common(shape1, shape2);
            if (common.IsDone())
            {
                result = common.Shape();
            }
            return result;
        }
        /// <summary>
        /// Process-wide count of CutShape calls that got past the null check; every 100th call is
        /// logged.
        /// </summary>
        static int cutCounter = 0;
        /// <summary>
        /// Both inputs go through EnsureGoodShape first, so the cut may run on repaired shapes.
        /// Null input, a cut that is not done, or any exception gives null.
        /// </summary>
        public static OCTopoDS_Shape CutShape(OCTopoDS_Shape baseShape, OCTopoDS_Shape cutShape)
        {
            baseShape = EnsureGoodShape(baseShape);
            cutShape = EnsureGoodShape(cutShape);

            if (baseShape == null || cutShape == null)
            {
                return null;
            }
            cutCounter++;
            if (cutCounter % 100 == 0)
            {
                Logger.Logger.LogMessage($"{cutCounter} cuts");
            }

            OCTopoDS_Shape result = null;
            try
            {

                var cutter = new OCBRepAlgoAPI_Cut(baseShape, cutShape);
                if (cutter.IsDone())
                {
                    result = cutter.Shape();
                }
            }
            catch(Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// All cutting shapes are joined into one compound, so a single cut removes them together.
        /// </summary>
        public static OCTopoDS_Shape CutShapesMakeCompund(OCTopoDS_Shape baseShape, IEnumerable<OCTopoDS_Shape> cuttingShapes)
        {
            var cshape = OCCBuilder.CreateCompoundShape(cuttingShapes);
            return OCUtils.CutShape(baseShape, cshape);
        }


        /// <summary>
        /// Number formatting follows the current culture.
        /// </summary>
        public static string XYZToStr(OCgp_XYZ p)
        {
            return string.Format("(X:{0} Y:{1} Z:{2})", p.X(), p.Y(), p.Z());
        }

        public static string XYToStr(OCgp_XY p)
        {
            return string.Format("(X:{0} Y:{1})", p.X(), p.Y());
        }

        public static string PointToStr(OCgp_Pnt p)
        {
            return XYZToStr(p.XYZ());
        }
        public static string PointToStr(OCgp_Pnt2d p)
        {
            return XYToStr(p.XY());
        }

        public static string DirToStr(OCgp_Dir p)
        {
            return XYZToStr(p.XYZ());
        }

        public static string VecToStr(OCgp_Vec v)
        {
            return XYZToStr(v.XYZ());
        }

        public static int CompareValues(double value1, double value2)
        {
            return CompareValues(value1, value2, LIN_TOLERANCE);
        }

        /// <summary>
        /// Zero when the values are within tolerance, otherwise the sign of the difference, e.g.
        /// 1.0005 against 1.0 gives 0 and 1.01 against 1.0 gives 1.
        /// </summary>
        public static int CompareValues(double value1, double value2, double tolerance)
        {
            if (OCUtils.EqualValue(value1, value2, tolerance))
            {
                return 0;
            }
            return Math.Sign(value1 - value2);
        }

        /// <summary>
        /// Lexicographic compare on X, then Y, then Z, skipping components that are equal within
        /// LIN_TOLERANCE. Example: (1,5,0) against (1.0004,2,0) has equal X, then 2 &lt; 5, so the
        /// result is false. Equal points are not less.
        /// </summary>
        public static bool LessPoint(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            int res = CompareValues(p2.X(), p1.X());
            if (res != 0) return res == 1;
            res = CompareValues(p2.Y(), p1.Y());
            if (res != 0) return res == 1;
            res = CompareValues(p2.Z(), p1.Z());
            if (res != 0) return res == 1;
            return false;
        }

        /// <summary>
        /// Inclusive at both ends within default tolerance; unlike IsInRange, min and max are not
        /// swapped, so a min above max only matches values near either bound.
        /// </summary>
        public static bool BetweenOrEqual(double val, double min, double max)
        {
            if (OCUtils.EqualValue(val, min)) return true;
            if (OCUtils.EqualValue(val, max)) return true;
            if (val > min && val < max) return true;
            return false;
        }

        public static bool EqualValue(double v1, double v2)
        {
            return v1.EqualValue(v2);
        }

        public static bool EqualValue(double v1, double v2, double tolerance)
        {
            return v1.EqualValue(v2, tolerance);
        }

        /// <summary>
        /// Translation by first - second, which moves second onto first.
        /// </summary>
        public static OCgp_Trsf CreateTransformation(OCgp_Pnt first, OCgp_Pnt second)
        {
            return CreateTransformation(CreateVector(first, second));
        }

        public static OCgp_Trsf CreateTransformation(OCgp_Vec offset)
        {
            var transformation = new OCgp_Trsf();
            transformation.SetTranslation(offset);
            return transformation;
        }

        /// <summary>
        /// Vector from second to first, i.e. first minus second.
        /// </summary>
        public static OCgp_Vec CreateVector(OCgp_Pnt first, OCgp_Pnt second)
        {
            return new OCgp_Vec(first.XYZ().Subtracted(second.XYZ()));
        }

        /// <summary>
        /// Any exception while building, including from an empty wire list, gives null.
        /// </summary>
        public static OCTopoDS_Face BuildPlanerFaceFromWires(IEnumerable<OCTopoDS_Wire> wireList)
        {
            try
            {
                return _BuildPlanerFaceFromWires(wireList);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The wire with the largest measure becomes the outer boundary and the others are added to
        /// the same face. An empty list throws at wireList[0] and is caught by the public wrapper.
        /// A shape-fix pass runs afterwards, and its result is kept only if it is still a face.
        /// </summary>
        private static OCTopoDS_Face _BuildPlanerFaceFromWires(IEnumerable<OCTopoDS_Wire> wires)
        {
            var wireList = OCUtils.SortWiresByMass(wires.ToList());

            OCTopoDS_Face face = null;
            var mf = new OCBRepBuilderAPI_MakeFace(wireList[0], true);
            face = mf.Face();
            foreach (var wire in wireList.GetRange(1, wireList.Count - 1))
            {
                mf.Add(wire);
            }
            if (mf.IsDone())
            {
                face = mf.Face();
            }

            try
            {
                OCShapeFix_Shape fix = new OCShapeFix_Shape(face);
                if (fix.Perform() && fix.Shape().ShapeType() == OCTopAbs_ShapeEnum.TopAbs_FACE)
                {
                    face = TopoCast.AsFace(fix.Shape());
                }
            }
            catch
            {
            }
            return face;
        }

        /// <summary>
        /// Sorts in descending order of the measure from GetWireSurfaceList; List.Sort is not
        /// stable, so wires with equal measures may change order.
        /// </summary>
        public static List<OCTopoDS_Wire> SortWiresByMass(List<OCTopoDS_Wire> wireList)
        {
            var wireSurfaceList = OCUtils.GetWireSurfaceList((List<OCTopoDS_Wire>)wireList);

            wireSurfaceList.Sort((first, next) => -first.Item2.CompareTo(next.Item2));

            var sortedWireList = wireSurfaceList.Select(wireSurface => wireSurface.Item1);

            return sortedWireList.ToList();
        }

        /// <summary>
        /// Closed wires are measured by the area of a face built on them, others by their length,
        /// so both kinds are ranked on one scale.
        /// </summary>
        private static List<(OCTopoDS_Wire, double)> GetWireSurfaceList(List<OCTopoDS_Wire> wireList)
        {
            var wireSurfaceList = new List<(OCTopoDS_Wire, double)>();

            foreach (var wire in wireList)
            {
                // Get surface from closed wires as the "Mass" from non closed wire is 0
                var wireMass = wire.LengthOfWire();
                if (OCUtils.WireClosed(wire))
                {
                    var face = new OCBRepBuilderAPI_MakeFace(wire, true).Face();
                    var props = new OCGProp_GProps();
                    OCBRepGProp.SurfaceProperties(face, props);
                    wireMass = props.Mass();
                }
                wireSurfaceList.Add((wire, wireMass));
            }
            return wireSurfaceList;
        }

        /// <summary>
        /// Besides the wire's own closed flag, the wire counts as closed when the first and last
        /// entries of its vertex list coincide within LIN_TOLERANCE.
        /// </summary>
        public static bool WireClosed(OCTopoDS_Wire wire)
        {
            if (wire.Closed()) return true;
            var vs = wire.Vertices().First();
            var ve = wire.Vertices().Last();
            var p1 = OCBRep_Tool.Pnt(vs);
            var p2 = OCBRep_Tool.Pnt(ve);
            if (p1.IsEqual(p2, LIN_TOLERANCE))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inclusive within default tolerance, e.g. 0.9995 against 1.0 counts as equal.
        /// </summary>
        public static bool EqualOrBiggerValue(double value, double minValue)
        {
            if (EqualValue(value, minValue)) return true;
            return value > minValue;
        }

        /// <summary>
        /// Null input gives default(T); otherwise the checked or repaired shape is cast back to T.
        /// </summary>
        public static T EnsureGoodShapeOfType<T>(T shape) where T : OCTopoDS_Shape
        {
            if (shape == null)
            {
                return default(T);
            }
            return EnsureGoodShape(shape).AsType<T>();
        }

        /// <summary>
        /// A shape that passes the checker is returned as the same instance. Otherwise a shape fix
        /// runs, and the repaired shape is returned whether or not it passes the second check. If
        /// an exception is thrown, whichever shape was current at that moment, the original or the
        /// repaired one, is returned.
        /// </summary>
        public static OCTopoDS_Shape EnsureGoodShape(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return null;
            }
            try
            {
                var brepc = new OCBRepCheck_Analyzer(shape, true);
                if (brepc.IsValid())
                {
                    return shape;
                }

                var fix = new OCShapeFix_Shape(shape);
                fix.Perform();
                shape = fix.Shape();

                if(new OCBRepCheck_Analyzer(shape, true).IsValid())
                {
                    return shape;
                }
            }
            catch(Exception e)
            {
            }
            return shape;
        }

        /// <summary>
        /// Same as the ConnectEdgesToWires extension, but any exception yields an empty list
        /// instead of a partly filled one.
        /// </summary>
        public static List<OCTopoDS_Wire> GetConnectEdgesToWires(IEnumerable<OCTopoDS_Edge> edges, double tolerance = 0.001, bool shared = false)
        {
            try
            {

                var wiresOut = new List<OCTopoDS_Wire>();
                edges.ConnectEdgesToWires(wiresOut, tolerance, shared);
                return wiresOut;
            }
            catch
            {
                return new List<OCTopoDS_Wire>();
            }
        }
    }
}
