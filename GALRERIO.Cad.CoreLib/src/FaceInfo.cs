/*
 * Wraps a face with cached geometry queries. The constructor builds one EdgeInfo per edge (through
 * Edges) and joins their sampled UV boxes into Umin..Vmax and the midpoints. Later parameter-based
 * queries (midpoint props, axes, adaptor, grid) therefore work inside that sampled box, not the
 * surface's own limits. Adjacency tests compare edges and vertices of two FaceInfo objects with
 * IsPartner. IsContinuous samples normals along the 2D curves of shared edges and flips them for
 * reversed faces. Derived values are cached on first read, and Clone and TransFormed build new
 * objects from scratch.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace GALRERIO.Cad.CoreLib
{
    public class FaceInfo
    {
        /// <summary>
        /// These are filled on first use by their properties and then kept.
        /// </summary>
        OCBnd_Box _boundingBox;
        List<FaceVertexInfo> _vertices;
        OCGeomAdaptor_Surface _Adaptor_Surface;
        List<EdgeInfo> _edges;
        OCGeom_Surface _surface;
        OCGeomLProp_SLProps _propsAtMid;
        OCgp_Ax1 _axis;
        OCGProp_GProps _faceProps;
        OCgp_Dir _dU;
        OCgp_Dir _dV;

        public double Umin { get; private set; }
        public double Umax { get; private set; }
        public double Vmin { get; private set; }
        public double Vmax { get; private set; }
        public double Umid { get; private set; }
        public double Vmid { get; private set; }
        public OCTopAbs_Orientation Orientation { get; private set; }


        /// <summary>
        /// Face must be set before CalculateBounds, because that goes through Edges, which reads
        /// Face. The midpoints rely on the bounds just computed.
        /// </summary>
        public FaceInfo(OCTopoDS_Face face)
        {
            Orientation = face.Orientation();
            Face = face;
            CalculateBounds();
            Umid = (Umax + Umin) * 0.5;
            Vmid = (Vmax + Vmin) * 0.5;
        }

        public void GetBoundingPoints(out OCgp_Pnt min, out OCgp_Pnt max)
        {
            // The NaN starting values are replaced by whatever BoundingBox.Get writes.
            double x0 = double.NaN, y0 = double.NaN, z0 = double.NaN, x1 = double.NaN, y1 = double.NaN, z1 = double.NaN;
            BoundingBox.Get(ref x0, ref y0, ref z0, ref x1, ref y1, ref z1);
            min = new OCgp_Pnt(x0, y0, z0);
            max = new OCgp_Pnt(x1, y1, z1);
        }

        /// <summary>
        /// On a cylinder U is the angle, so the U span is the angle covered in radians. For
        /// example, Umin 0 and Umax 3.1416 give half a turn. Non-cylindrical faces, trimmed
        /// cylinders among them, give 0.
        /// </summary>
        public double GetAngle()
        {
            if (!IsCylindrical) return 0;
            else return Math.Abs((Umax - Umin));
        }

        public bool IsConnected(FaceInfo f2)
        {
            return ShapeInfo.IsConnected(this, f2);
        }

        /// <summary>
        /// pointCount only detects whether there are any edges. With none, all four bounds stay 0.
        /// SetGap(0) is applied before the box is read.
        /// </summary>
        private void CalculateBounds()
        {
            OCBnd_Box2d box = new OCBnd_Box2d();
            int pointCount = 0;
            foreach (EdgeInfo ei in this.Edges)
            {
                box.Add(ei.UVBounds);
                pointCount += 2;
            }
            double umax = 0, umin = 0, vmax = 0, vmin = 0;
            if (pointCount > 0)
            {
                box.SetGap(0);
                box.Get(ref umin, ref vmin, ref umax, ref vmax);
            }
            // Min and max are taken again so each pair is ordered whatever order Get returned.
            this.Umin = Math.Min(umin, umax);
            this.Umax = Math.Max(umin, umax);
            this.Vmin = Math.Min(vmin, vmax);
            this.Vmax = Math.Max(vmin, vmax);
            return;
        }

        public OCBnd_Box BoundingBox
        {
            get
            {
                // Union of the edges' sampled 3D boxes, built once.
                if (_boundingBox == null)
                {
                    _boundingBox = new OCBnd_Box();
                    foreach (EdgeInfo edge in Edges)
                    {
                        _boundingBox.Add(edge.Bounds);
                    }
                }
                return _boundingBox;
            }
        }

        public List<FaceVertexInfo> Vertices
        {
            get
            {
                if (_vertices == null)
                {
                    _vertices = new List<FaceVertexInfo>();
                    // The explorer visits vertex occurrences, so a vertex shared by two edges can
                    // appear more than once in the list.
                    OCTopExp_Explorer exp = new OCTopExp_Explorer(Face, OCTopAbs_ShapeEnum.TopAbs_VERTEX, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                    while (exp.More())
                    {
                        var vertex = OCTopoDS.Vertex(exp.Current());
                        _vertices.Add(new FaceVertexInfo(vertex, this));
                        exp.Next();
                    }
                }
                return _vertices;
            }
        }

        public OCGeomAdaptor_Surface Adaptor_Surface
        {
            get
            {
                if (_Adaptor_Surface == null)
                {
                    // The adaptor is limited to the sampled UV box, with PConfusion as the
                    // tolerance in both directions.
                    _Adaptor_Surface = new OCGeomAdaptor_Surface(Surface, Umin, Umax, Vmin, Vmax, OCPrecision.PConfusion(), OCPrecision.PConfusion());
                }
                return _Adaptor_Surface;
            }
        }

        public FaceVertexInfo FindSameVertexInfo(OCTopoDS_Vertex vertex)
        {
            return Vertices.FirstOrDefault(v => v.Vertex.IsSame(vertex));
        }

        /// <summary>
        /// Matches by position within 0.1 and returns the first hit in explorer order.
        /// </summary>
        public FaceVertexInfo FindVertexInfo(OCgp_Pnt p)
        {
            return Vertices.FirstOrDefault(v => v.Point.EqualPoint(p, 0.1));
        }

        public static List<FaceInfo> Clone(IEnumerable<FaceInfo> faces)
        {
            return faces.Select(f => f.Clone()).ToList();
        }

        public static List<FaceInfo> TransFormed(IEnumerable<FaceInfo> faces, OCgp_Trsf t)
        {
            return faces.Select(f => f.TransFormed(t)).ToList();
        }

        /// <summary>
        /// Builds from the same Face, so every cached value is recomputed.
        /// </summary>
        public FaceInfo Clone()
        {
            return new FaceInfo(Face);
        }

        public FaceInfo TransFormed(OCgp_Trsf t)
        {
            return new FaceInfo(OCTopoDS.Face(Face.TransformShape(t)));
        }

        /// <summary>
        /// Each partner pair of the two vertex lists is added, so repeated vertex occurrences give
        /// repeated pairs.
        /// </summary>
        public List<VertexPair> GetSharedVertices(FaceInfo other)
        {
            List<VertexPair> list = new List<VertexPair>();
            foreach (var v1 in Vertices)
            {
                foreach (var v2 in other.Vertices)
                {
                    if (v1.Vertex.IsPartner(v2.Vertex))
                    {
                        list.Add(new VertexPair(v1, v2));
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// No shared edge gives false. Otherwise every partner pair must pass the normal check.
        /// </summary>
        public bool IsContinuous(FaceInfo other, double angularTolerance)
        {
            var shared = SharedEdges(other);
            if (shared.Count == 0) return false;
            foreach (var pair in shared)
            {
                if (!IsContinuous(pair.Item1, pair.Item2, angularTolerance))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes 10 samples along each 2D curve, from p1 across Range, step Range / 9, and pairs
        /// sample i of one with sample i of the other. At each pair the surface normals, flipped
        /// for reversed faces, must agree within angularTolerance. The first mismatch returns
        /// false.
        /// </summary>
        private bool IsContinuous(EdgeInfo e1, EdgeInfo e2, double angularTolerance)
        {
            var c = OCBRep_Tool.Continuity(e1.Edge, e1.FaceInfo.Face, e2.FaceInfo.Face);
            var cs1 = e1.CurveOnSurface;
            var cs2 = e2.CurveOnSurface;
            int nCheckPoints = 10;
            double step1 = cs1.Range / (nCheckPoints - 1);
            double step2 = cs2.Range / (nCheckPoints - 1);
            int N = 2;
            double Resolution = 0.01;
            var slsp1 = new OCGeomLProp_SLProps(cs1.Surface, N, Resolution);
            var slsp2 = new OCGeomLProp_SLProps(cs2.Surface, N, Resolution);
            bool reversed1 = e1.FaceInfo.Orientation == OCTopAbs_Orientation.TopAbs_REVERSED;
            bool reversed2 = e2.FaceInfo.Orientation == OCTopAbs_Orientation.TopAbs_REVERSED;
            for (int i = 0; i < nCheckPoints; i++)
            {
                double p1 = cs1.p1 + step1 * i;
                double p2 = cs2.p1 + step2 * i;
                var uv1 = cs1.Curve.Value(p1);
                var uv2 = cs2.Curve.Value(p2);
                slsp1.SetParameters(uv1.X(), uv1.Y());
                slsp2.SetParameters(uv2.X(), uv2.Y());
                var n1 = slsp1.Normal();
                var n2 = slsp2.Normal();
                if (reversed1) { n1.Reverse(); }
                if (reversed2) { n2.Reverse(); }
                if (!OCUtils.EqualDir(n1, n2, angularTolerance))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For two planes or two cylinders, this compares the D1U × D1V normals at the first shared
        /// vertex pair and gives false when no vertex is shared. Other pairs look up the first
        /// shared edge and count as continuous when its BRep continuity is above C0.
        /// </summary>
        public bool __IsContinuous(FaceInfo other)
        {
            #region plane

            if (IsPlane && other.IsPlane || IsCylindrical && other.IsCylindrical)
            {
                var shared = GetSharedVertices(other);
                if (shared.Count == 0) return false;
                var v1 = shared[0].V1;
                var v2 = shared[0].V2;
                var d1 = v1.Props.D1U().Crossed(v1.Props.D1V());
                var d2 = v2.Props.D1U().Crossed(v2.Props.D1V());
                d1.ToDir();
                d2.ToDir();
                return d1.IsParallel(d2);
            }

            #endregion plane

            var e = GetSharedEdge(other);
            if (e == null)
            {
                return false;
            }
            return OCBRep_Tool.Continuity(e, Face, other.Face) != OCGeomAbs_Shape.GeomAbs_C0;
        }

        /// <summary>
        /// Returns the first partner edge found, scanning this face's edges in order.
        /// </summary>
        private OCTopoDS_Edge GetSharedEdge(FaceInfo other)
        {
            foreach (var e1 in Edges)
            {
                foreach (var e2 in other.Edges)
                {
                    if (e1.Edge.IsPartner(e2.Edge))
                    {
                        return e1.Edge;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both faces must be plain cylinders of equal radius on coaxial axes.
        /// </summary>
        public bool IsSameCylindricalFace(FaceInfo other)
        {
            if (!IsCylindrical || !other.IsCylindrical)
            {
                return false;
            }
            var r1 = Cylindrical.Radius();
            var r2 = other.Cylindrical.Radius();
            if (!r1.EqualValue(r2))
            {
                return false;
            }
            return ShapeInfo.IsCoaxial(other.Cylindrical.Cylinder().Axis(), Cylindrical.Cylinder().Axis());
        }

        /// <summary>
        /// The normals at the midpoints must be parallel within 0.01. The other face's midpoint,
        /// projected onto this face's normal line, must then land on this face's midpoint, which
        /// means that point lies on the normal line. Example: two faces facing each other along the
        /// same z axis pass, and shifting one sideways fails the second check.
        /// </summary>
        public bool IsCoaxialPlanerFace(FaceInfo other)
        {
            if (!IsPlane || !other.IsPlane) return false;
            var v1 = AxisAtMid;
            var v2 = other.AxisAtMid;
            if (!v1.IsParallel(v2, 0.01)) return false;
            var v1Lin = new OCgp_Lin(v1);
            OCgp_Pnt point = OCUtils.ProjectPointOnLine(v2.Location(), v1Lin);
            return point.EqualPoint(v1.Location());
        }

        /// <summary>
        /// Compares only directions, with tolerance 0.1, so offset planes also pass.
        /// </summary>
        public bool IsParalellPlanerFace(FaceInfo other)
        {
            if (!IsPlane || !other.IsPlane) return false;
            var v1 = AxisAtMid;
            var v2 = other.AxisAtMid;
            double tol = 0.1;
            return v1.Direction().IsParallel(v2.Direction(), tol);
        }

        public bool ContainsPartnerEdge(OCTopoDS_Edge e)
        {
            return Edges.Any(e1 => e1.Edge.IsPartner(e));
        }

        public bool ContainsPartnerEdge(EdgeInfo e)
        {
            return Edges.Any(e1 => e1.Edge.IsPartner(e.Edge));
        }

        public bool SharePartnerEdge(FaceInfo other)
        {
            return other.Edges.Any(e2 => ContainsPartnerEdge(e2));
        }

        public bool SharePartnerVertex(FaceInfo other)
        {
            return other.Vertices.Any(e2 => ContainsPartnerVertex(e2));
        }

        private bool ContainsPartnerVertex(FaceVertexInfo v)
        {
            return IsSharedVertices(v);
        }

        public bool IsSharedVertices(FaceVertexInfo vOther)
        {
            return Vertices.Any(v => v.Vertex.IsPartner(vOther.Vertex));
        }

        /// <summary>
        /// Returns the other face's vertex records, not this face's.
        /// </summary>
        public List<FaceVertexInfo> SharedVertices(FaceInfo other)
        {
            return other.Vertices.Where(v => IsSharedVertices(v)).ToList();
        }

        /// <summary>
        /// The lists are joined without removing duplicates.
        /// </summary>
        public List<FaceVertexInfo> GetSharedVertices(List<FaceInfo> others)
        {
            List<FaceVertexInfo> vs = new List<FaceVertexInfo>();
            foreach (FaceInfo other in others)
            {
                vs.AddRange(SharedVertices(other));
            }
            return vs;
        }

        /// <summary>
        /// True for a trimmed surface based on a cylinder. IsCylindrical is false for these.
        /// </summary>
        internal bool IsTrimmedCilinder => RectangularTrimmedSurface != null && RectangularTrimmedSurface.BasisSurface() is OCGeom_CylindricalSurface;

        public List<Tuple<EdgeInfo, EdgeInfo>> SharedEdges(FaceInfo other)
        {
            List<Tuple<EdgeInfo, EdgeInfo>> results = new List<Tuple<EdgeInfo, EdgeInfo>>();
            foreach (EdgeInfo edge1 in Edges)
            {
                foreach (EdgeInfo edge2 in other.Edges)
                {
                    if (edge1.Edge.IsPartner(edge2.Edge))
                    {
                        results.Add(new Tuple<EdgeInfo, EdgeInfo>(edge1, edge2));
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Each EdgeInfo is bound to this face, which is what gives it CurveOnSurface and UVBounds.
        /// </summary>
        public List<EdgeInfo> Edges
        {
            get
            {
                if (_edges == null)
                {
                    _edges = new List<EdgeInfo>();
                    foreach (var e in Face.Edges())
                    {
                        var ei = new EdgeInfo(e, this);
                        _edges.Add(ei);
                    }
                }
                return _edges;
            }
        }

        public OCTopoDS_Face Face { get; private set; }

        public OCGeom_Surface Surface
        {
            get
            {
                if (_surface == null)
                {
                    // The surface is fetched once and then reused by Plane, Cylindrical and every
                    // property query.
                    _surface = OCUtils.ThreadSafeOCBRep_ToolSurface(Face);
                }
                return _surface;
            }
        }

        public OCGeom_Plane Plane
        {
            get
            {
                return Surface as OCGeom_Plane;
            }
        }

        public OCGeom_RectangularTrimmedSurface RectangularTrimmedSurface
        {
            get
            {
                return Surface as OCGeom_RectangularTrimmedSurface;
            }
        }

        public OCGeom_CylindricalSurface Cylindrical
        {
            get
            {
                return Surface as OCGeom_CylindricalSurface;
            }
        }

        /// <summary>
        /// The surface as T; a trimmed surface answers with the surface it trims. Null otherwise.
        /// </summary>
        public T GetSurfaceOfType<T>() where T : OCGeom_Surface
        {
            return (Surface as T) ?? (RectangularTrimmedSurface?.BasisSurface() as T);
        }

        public bool IsPlane => Plane != null;

        public bool IsRectangularTrimmedSurface => RectangularTrimmedSurface != null;

        /// <summary>
        /// Only an untrimmed cylindrical surface counts.
        /// </summary>
        public bool IsCylindrical => Cylindrical != null;

        /// <summary>
        /// Built at the UV midpoint of the sampled box. The normal is flipped for a reversed face,
        /// so it follows the face's orientation. On a non-convex or holed face that point can lie
        /// off the face.
        /// </summary>
        public OCgp_Ax1 AxisAtMid
        {
            get
            {
                if (_axis == null)
                {
                    var normal = PropsAtMid.Normal();
                    if (Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normal.Reverse();
                    }
                    _axis = new OCgp_Ax1(PropsAtMid.Value(), normal);
                }
                return _axis;
            }
        }

        public OCgp_Ax3 Axis3Mid
        {
            get
            {
                return GetAxis3At(Umid, Vmid);
            }
        }
        public OCgp_Ax3 Axis3Max
        {
            get
            {
                return GetAxis3At(Umax, Vmax);
            }
        }

        public OCgp_Ax3 Axis3Min
        {
            get
            {
                return GetAxis3At(Umin, Vmin);
            }
        }

        /// <summary>
        /// Returns null when either tangent is undefined at (u, v), for example at a degenerate
        /// point. Otherwise the X direction is the U tangent.
        /// </summary>
        public OCgp_Ax3 GetAxis3At(double u, double v)
        {
            var props = GetPropsAt(u, v);
            var normal = props.Normal();
            if (Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                normal.Reverse();
            }
            var dirU = new OCgp_Dir();
            var dirV = new OCgp_Dir();
            if (props.IsTangentUDefined() && props.IsTangentVDefined())
            {
                props.TangentU(dirU);
                props.TangentV(dirV);
                return new OCgp_Ax3(props.Value(), normal, dirU);
            }
            else
            {
                return null;
            }
        }

        public OCgp_Ax1 GetAxisAt(double u, double v)
        {
            var props = GetPropsAt(u, v);
            var normal = props.Normal();
            if (Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                normal.Reverse();
            }
            return new OCgp_Ax1(props.Value(), normal);
        }

        public OCBRepLProp_SLProps GetBRepPropsAt(double u, double v, int N)
        {
            // This evaluates through the face adaptor (restricted to the face, as the true
            // argument asks), with resolution 0.01, rather than through the bare surface.
            return new OCBRepLProp_SLProps(new OCBRepAdaptor_Surface(Face,true), u, v, N, 0.01);
        }

        public OCGeomLProp_SLProps GetPropsAt(double u, double v)
        {
            return GetPropsAt(u, v, 2, 0.01);
        }

        public OCGeomLProp_SLProps GetPropsAt(double u, double v, int N, double Resolution)
        {
            return new OCGeomLProp_SLProps(Surface, u, v, N, Resolution);
        }

        /// <summary>
        /// Cached once, and DUMid, DVMid and AxisAtMid all read this same object.
        /// </summary>
        public OCGeomLProp_SLProps PropsAtMid
        {
            get
            {
                if (_propsAtMid == null)
                {
                    _propsAtMid = GetPropsAt(Umid, Vmid);
                }
                return _propsAtMid;
            }
        }

        /// <summary>
        /// TangentU writes into the supplied direction, which is then cached.
        /// </summary>
        public OCgp_Dir DUMid
        {
            get
            {
                if (_dU == null)
                {
                    _dU = new OCgp_Dir();
                    PropsAtMid.TangentU(_dU);
                }
                return _dU;
            }
        }

        public OCgp_Dir DVMid
        {
            get
            {
                if (_dV == null)
                {
                    _dV = new OCgp_Dir();
                    PropsAtMid.TangentV(_dV);
                }
                return _dV;
            }
        }
        /// <summary>
        /// Surface properties of the face, so Mass() here is its area.
        /// </summary>
        public OCGProp_GProps FaceProps
        {
            get
            {
                if (_faceProps == null)
                {
                    _faceProps = new OCGProp_GProps();
                    OCBRepGProp.SurfaceProperties(Face, _faceProps);
                }
                return _faceProps;
            }
        }

        /// <summary>
        /// Builds a full FaceInfo, edges and UV bounds included, just to read the area.
        /// </summary>
        public static double GetArea(OCTopoDS_Face face)
        {
            return new FaceInfo(face).Area;
        }

        /// <summary>
        /// Area comes out negative for a reversed face.
        /// </summary>
        public double SignedArea
        {
            get
            {
                double a = Area;
                if (Orientation == OCTopAbs_Orientation.TopAbs_REVERSED)
                {
                    a = -a;
                }
                return a;
            }
        }

        public double Area => FaceProps.Mass();

        /// <summary>
        /// Returns this face's EdgeInfo for the first partner edge, or null.
        /// </summary>
        internal EdgeInfo LookupPartnerEdge(EdgeInfo ei)
        {
            foreach (var edge in Edges)
            {
                if (edge.Edge.IsPartner(ei.Edge))
                {
                    return edge;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a size × size grid over the UV box with both ends included. For size 3, u takes
        /// Umin, Umid and Umax. size must be at least 2, because 1 divides zero by zero and gives
        /// NaN parameters.
        /// </summary>
        internal List<OCGeomLProp_SLProps> GetPropsGridAt(int size, double mindist)
        {
            List<OCGeomLProp_SLProps> list = new List<OCGeomLProp_SLProps>();
            for (int iu = 0; iu < size; iu++)
            {
                for (int iv = 0; iv < size; iv++)
                {
                    OCGeomLProp_SLProps props = GetPropsAt(Umin + iu * (Umax - Umin) / (size - 1), Vmin + iv * (Vmax - Vmin) / (size - 1));
                    list.Add(props);
                }
            }
            return list;
        }

        internal OCGeomLProp_SLProps GetPropsAtMid()
        {
            return GetPropsAt(Umid, Vmid);
        }

        /// <summary>
        /// The face's wires are read once and then cached.
        /// </summary>
        public List<OCTopoDS_Wire> Wires
        {
            get
            {
                if (_wires == null)
                {
                    _wires = new List<OCTopoDS_Wire>(Face.Wires());
                }
                return _wires;
            }
        }

        List<OCTopoDS_Wire> _wires;
    }
}
