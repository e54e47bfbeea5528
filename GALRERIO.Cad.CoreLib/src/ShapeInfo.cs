/*
 * Keeps a list of FaceInfo records and answers geometric and topological questions about them. The
 * faces can come from a shape, from raw faces or from an existing list. Face extremes are fixed
 * once by the constructors, while the compound shape, areas, largest face and bounding box are
 * computed lazily on first read and then cached. Face connectivity is decided through shared
 * partner edges. Static helpers build shells or single planar faces from face sets and compare
 * cylinder axes.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.Logger;


namespace GALRERIO.Cad.CoreLib
{
    public class ShapeInfo
    {
        /// <summary>
        /// Set directly by the shape constructor; otherwise built on first read of Shape as a
        /// compound of Faces.
        /// </summary>
        private OCTopoDS_Shape _shape;
        public List<FaceInfo> Faces { get; private set; }
        /// <summary>
        /// Filled only by CalcMaxMin during construction. They stay null for an empty face list and
        /// are not updated by AddFace or RemoveFace.
        /// </summary>
        public FaceInfo FaceUMin, FaceUMax, FaceVMin,FaceVMax;
        private FaceInfo _largestFace;
        private OCBnd_Box _boundingBox;
        public OCTopoDS_Shape MakeFacesCompound()
        {
            return MakeFacesCompound(Faces);
        }
        /// <summary>
        /// Returns null for a null sequence and an empty compound for an empty one; each face is
        /// added as it is.
        /// </summary>
        public static  OCTopoDS_Shape MakeFacesCompound(IEnumerable<FaceInfo> faces)
        {
            if (faces == null) return null;
            var comp = OCCBuilder.MakeCompound();
            foreach( var f in faces)
            {
                OCCBuilder.Add(comp, f.Face);
            }
            return comp;
        }
        public OCTopoDS_Shape Shape
        {
            get
            {
                if (_shape == null)
                {
                    _shape = this.MakeFacesCompound();
                }
                return _shape;
            }
            private set
            {
                _shape = value;
            }
        }
        /// <summary>
        /// NaN marks a cached total that has not been computed yet. Once computed, it is not reset
        /// by later AddFace or RemoveFaces calls.
        /// </summary>
        private double _area = double.NaN;
        // note: planar faces only - so just the flat area, not the total !!
        private double _flatArea = double.NaN;
        
        public ShapeInfo(IEnumerable<OCTopoDS_Face> faces)
        {
            Faces = new List<FaceInfo>();
            foreach (var f in faces)
            {
                Faces.Add(new FaceInfo(f));
            }
            CalcMaxMin();
        }
        /// <summary>
        /// The given list is kept by reference, so AddFace and RemoveFace also change the caller's
        /// list.
        /// </summary>
        public ShapeInfo(List<FaceInfo> faces)
        {
            Faces = faces;
            CalcMaxMin();
        }
        /// <summary>
        /// The original shape is stored, so Shape returns it instead of a rebuilt compound of its
        /// faces.
        /// </summary>
        public ShapeInfo(OCTopoDS_Shape shape)
        {
            Faces = new List<FaceInfo>();
            this.Shape = shape;
            foreach (var f in shape.Faces())
            {
                Faces.Add(new FaceInfo(f));
            }
            CalcMaxMin();
        }

        /// <summary>
        /// Treats cylinders as equal when their axes are coaxial, whatever their radius. The
        /// constant hash puts every item in one bucket, so hash-based collections always fall back
        /// to the tolerant Equals.
        /// </summary>
        public class CylindricalAxisCompare : IEqualityComparer<OCGeom_CylindricalSurface>
        {
            public bool Equals(OCGeom_CylindricalSurface x, OCGeom_CylindricalSurface y)
            {
                return ShapeInfo.IsCoaxial(x, y);
            }

            public int GetHashCode(OCGeom_CylindricalSurface obj)
            {
                return 0;
            }
        }

        /// <summary>
        /// Like CylindricalAxisCompare, but the radii must also match through OCUtils.EqualValue.
        /// The hash is constant for the same reason.
        /// </summary>
        public class CylindricalSurfaceCompare : IEqualityComparer<OCGeom_CylindricalSurface>
        {
            public bool Equals(OCGeom_CylindricalSurface x, OCGeom_CylindricalSurface y)
            {
                return ShapeInfo.IsCoaxial(x, y) && OCUtils.EqualValue(x.Cylinder().Radius(), y.Cylinder().Radius());
            }

            public int GetHashCode(OCGeom_CylindricalSurface obj)
            {
                return 0;
            }
        }





        /// <summary>
        /// Searches faces in list order and returns the first match, or null.
        /// </summary>
        public FaceVertexInfo FindSameVertexInfo(OCTopoDS_Vertex vertex)
        {
            foreach (var f in Faces)
            {
                var fv = f.FindSameVertexInfo(vertex);
                if (fv != null) return fv;
            }
            return null;
        }

        /// <summary>
        /// Returns the first face whose partner edges include e, or null.
        /// </summary>
        public FaceInfo FindFaceForEdge(OCTopoDS_Edge e)
        {
            foreach (var fi in Faces)
            {
                if (fi.ContainsPartnerEdge(e))
                    return fi;
            }
            return null;
        }


        public FaceVertexInfo FindVertexInfo(OCgp_Pnt p)
        {
            foreach (var pi in Faces)
            {
                var fv = pi.FindVertexInfo(p);
                if (fv != null) return fv;
            }
            return null;
        }

        /// <summary>
        /// Recomputed on every call, unlike the cached TotalArea.
        /// </summary>
        public double TotalSignedArea()
        {
            var area = 0.0;
            foreach (var f in Faces)
            {
                area += f.SignedArea;
            }
            return area;
        }

        public double TotalArea
        {
            get
            {
                // Computed once; an empty face list gives 0.
                if (double.IsNaN(_area))
                {
                    _area = 0.0;
                    foreach (var f in Faces)
                    {
                        _area += f.Area;
                    }
                }
                return _area;
            }
        }

        public double FlatArea
        {
            get
            {
                // Only faces with IsPlane contribute to the sum.
                if (double.IsNaN(_flatArea))
                {
                    _flatArea = 0.0;
                    foreach(var f in Faces.Where(f=>f.IsPlane) )
                    {
                        _flatArea += f.Area;
                    }
                }
                return _flatArea;
            }
        }
        /// <summary>
        /// The first face seeds all four extremes. Strict comparisons keep the earlier face on
        /// ties: Umax values 2, 5, 5 make the second face FaceUMax.
        /// </summary>
        private void CalcMaxMin()
        {
            foreach( var f in Faces )
            {
                if (FaceUMin == null)
                {
                    FaceUMin = f;
                    FaceUMax = f;
                    FaceVMin = f;
                    FaceVMax = f;
                }
                else
                {
                    if (f.Umax > FaceUMax.Umax) FaceUMax = f;
                    if (f.Umin < FaceUMin.Umin) FaceUMin = f;
                    if (f.Vmax > FaceVMax.Vmax) FaceVMax = f;
                    if (f.Vmin < FaceVMin.Vmin) FaceVMin = f;
                }
            }
        }
        /// <summary>
        /// Cached after the first search, with ties keeping the earlier face. With no faces it
        /// stays null and is searched again on each read.
        /// </summary>
        public FaceInfo LargestFace
        {
            get
            {
                if( _largestFace == null )
                {
                    foreach( var f in Faces )
                    {
                        if (_largestFace == null || f.Area > _largestFace.Area)
                        {
                            _largestFace = f;
                        }
                    }
                }
                return _largestFace;
            }
        }

        /// <summary>
        /// Excludes f itself by reference and returns faces that share a partner edge with it.
        /// </summary>
        public static List<FaceInfo> FindConectedInList(List<FaceInfo> faces, FaceInfo f)
        {
            return faces.Where(f1 => f != f1 && f1.SharePartnerEdge(f)).ToList();
        }

        /// <summary>
        /// Starts the search from Faces[0], so at least one face is required. A copy of the list is
        /// passed in.
        /// </summary>
        public bool IsClosedShell()
        {
            var closed = false;
            var faces = new List<FaceInfo>(Faces);
            var connected = new List<FaceInfo>();
            var f = Faces[0];
            IsClosedShell(faces, connected, f, ref closed);
            return closed;
        }
        private static int ContainsCount(List<FaceInfo> list, List<FaceInfo> faces)
        {
            // Counts how many of faces are present in list.
            return faces.Count(list.Contains);
        }
        /// <summary>
        /// Depth-first walk over faces linked by partner edges. Each face is visited once through
        /// connected. A face is flagged closed when more than one of its neighbours has already
        /// been visited while unvisited faces remain. The ref flag then stops all further
        /// recursion.
        /// </summary>
        public static void IsClosedShell(List<FaceInfo> faces, List<FaceInfo> connected,
            FaceInfo face, ref bool closed)
        {
            if (connected.Contains(face) || closed) return;
            connected.Add(face);

            var conected = FindConectedInList(faces, face);
            if (conected.Count > 0)
            {
                if( ContainsCount(connected, conected) > 1 && faces.Count != connected.Count)
                {
                    closed = true;
                    return;
                }
                foreach (var f in conected)
                {
                    IsClosedShell(faces, connected, f, ref closed);
                }
            }
        }
        /// <summary>
        /// Wraps the raw faces in FaceInfo only to reuse the instance builder.
        /// </summary>
        public static OCTopoDS_Shell  BuildShellFromFaces(IEnumerable<OCTopoDS_Face> faces)
        {
            var shp = new ShapeInfo(faces);
            return shp.BuildShellFromFaces ();
        }
        /// <summary>
        /// Each face is first passed through ShapeFix. The fixed face replaces the original only
        /// when Perform succeeds. Faces are added to the shell in input order.
        /// </summary>
        public static OCTopoDS_Shell BuildShellFromFaces(IEnumerable<FaceInfo> faces)
        {
            var bb = new OCBRep_Builder();
            var shell = new OCTopoDS_Shell();
            bb.MakeShell(shell);
            var location = new OCTopLoc_Location();
            foreach (var f in faces)
            {
                var face = f.Face;
                // Any exception thrown while fixing leaves the original face in use.
                try
                {
                    var shfix = new OCShapeFix_Shape(face);
                    // The same 1e-2 is used for the maximum and minimum tolerance and for the
                    // precision.
                    var tol = 1e-2;
                    shfix.SetMaxTolerance(tol);
                    shfix.SetMinTolerance(tol);
                    shfix.SetPrecision(tol);

                    shfix.FixFreeFaceMode = 1;
                    shfix.FixFreeWireMode = 1;

                    shfix.FixVertexTolMode = 1;
                    shfix.FixSameParameterMode = 1;

                    // ShapeFix_Shape.Perform returns true only when it has changed the shape.
                    if (shfix.Perform())
                    {
                        face = shfix.Shape().AsFace();
                    }
                }
                catch
                {

                }

                bb.Add(shell, face);
            }
            return shell;
        }
               
        /// <summary>
        /// Returns every face, not just the first, that contains a partner of e.
        /// </summary>
        public List<FaceInfo> GetFaces(EdgeInfo e)
        {
            return Faces.Where(f => f.ContainsPartnerEdge(e)).ToList();
        }

        /// <summary>
        /// Sews the faces into a shell and collects its closed free boundary wires with tolerance
        /// 0.001. The shell is recorded for debug display, and one planar face is built from those
        /// wires.
        /// </summary>
        public static OCTopoDS_Face FusePlanerFacesToOneFace(List<FaceInfo> faces)
        {
            var shell = BuildShellFromFaces(faces);
            var wires = OCUtils.GetClosedFreeBoudedWires(shell, 0.001);
            new DebugShapes("Planer wires").AddShape("Closed wires", shell);
            return OCUtils.BuildPlanerFaceFromWires(wires);
        }
        public OCTopoDS_Shell BuildShellFromFaces()
        {
            return BuildShellFromFaces(Faces);
        }
        public static bool IsCoaxial(OCGeom_CylindricalSurface x, 
            OCGeom_CylindricalSurface y)
        {
            return IsCoaxial(x.Cylinder().Axis(), y.Cylinder().Axis());
        }
        /// <summary>
        /// gp_Ax1.IsParallel also accepts opposite directions, using angular tolerance 0.01. The
        /// axes then count as coaxial when y's origin lies on the line through x.
        /// </summary>
        public static bool IsCoaxial(OCgp_Ax1 x, OCgp_Ax1 y)
        {
            if (!x.IsParallel(y, 0.01)) return false;
            var l = new OCgp_Lin(x);
            return l.Distance(y.Location()).IsZero();
        }

        /// <summary>
        /// Outputs start as NaN. If reading the box throws, a fallback box from (-1,-1,-1) to
        /// (1,1,1) is returned.
        /// </summary>
        public static void GetBoundingPointsFromBB(OCBnd_Box box,
            out OCgp_Pnt min, out  OCgp_Pnt max)
        {
            double x1, y1, z1, x2, y2, z2;
            x1 = y1 = z1 = x2 = y2 = z2 = double.NaN;
            try
            {
                box.Get(ref x1, ref  y1, ref  z1, ref  x2, ref  y2, ref  z2);
                min = new OCgp_Pnt(x1, y1, z1);
                max = new OCgp_Pnt(x2, y2, z2);
            }
            catch
            {
                min = new OCgp_Pnt(-1.0, -1.0, -1.0);
                max = new OCgp_Pnt(1.0, 1.0, 1.0);
            }
        }
        public void GetBoundingPoints(out OCgp_Pnt min, out OCgp_Pnt max)
        {
            GetBoundingPointsFromBB(BoundingBox, out min, out max);
        }
        /// <summary>
        /// The union of all face boxes, built once and not refreshed after face changes.
        /// </summary>
        public OCBnd_Box BoundingBox
        {
            get
            {
                if (_boundingBox == null)
                {
                    _boundingBox = new OCBnd_Box();
                    foreach(var f in Faces)
                    {
                        _boundingBox.Add(f.BoundingBox);
                    }
                }
                return _boundingBox;
            }
        }

        public bool IsSingleFace
        {
            get
            {
                return Faces.Count == 1;
            }
        }
        /// <summary>
        /// These checks need exactly one face plus the named surface kind; IsSingleTrimmedCilinder
        /// also requires IsSingleTrimmed.
        /// </summary>
        public bool IsSingleCilinder
        {
            get
            {
                return IsSingleFace && Faces[0].IsCylindrical;
            }
        }
        public bool IsSingleTrimmed
        {
            get
            {
                return IsSingleFace && Faces[0].IsRectangularTrimmedSurface;
            }
        }
        public bool IsSingleTrimmedCilinder
        {
            get
            {
                return IsSingleTrimmed && Faces[0].IsTrimmedCilinder;
            }
        }

        public List<FaceInfo> GetPlanerFaces()
        {
            var ret = new List<FaceInfo>();
            foreach (var f in Faces)
                if (f.IsPlane) ret.Add(f);
            return ret;
        }

        /// <summary>
        /// Same result as FindConectedInList but accepts any sequence; f itself is skipped by
        /// reference.
        /// </summary>
        public static List<FaceInfo> GetConnectedFaces(FaceInfo f, IEnumerable<FaceInfo> lst)
        {
            var ret = new List<FaceInfo>();
            foreach (var f1 in lst)
            {
                if (f == f1) continue;
                if (f1.SharePartnerEdge(f)) ret.Add(f1);
            }
            return ret;
        }
        /// <summary>
        /// True as soon as any other face in lst shares a partner edge with f.
        /// </summary>
        public static bool IsConnected(FaceInfo f, IEnumerable<FaceInfo> lst)
        {
            foreach (var f1 in lst)
            {
                if (f == f1) continue;
                if (f.SharePartnerEdge(f1)) return true;
            }
            return false;
        }
        public static bool IsConnected(FaceInfo f1, FaceInfo f2)
        {
            return f1.SharePartnerEdge(f2);
        }
        /// <summary>
        /// True when any face of s2 shares a partner edge with any face here. A face object found
        /// in both lists is not compared with itself.
        /// </summary>
        public bool IsConnected(ShapeInfo s2)
        {
            foreach (var f1 in s2.Faces)
            {
                if (IsConnected(f1, Faces))
                    return true;
            }
            return false;
        }
        public bool IsConnected(FaceInfo f2)
        {
            return IsConnected(f2, Faces);
        }
        public List<FaceInfo> GetConnectedFaces(FaceInfo f)
        {
            return GetConnectedFaces(f, Faces);
        }
        /// <summary>
        /// With planerOnly set, non-planar faces are skipped. Returns null when no face qualifies,
        /// and ties keep the earlier face.
        /// </summary>
        public FaceInfo GetFaceWithMaxArea(bool planerOnly)
        {
            FaceInfo ret = null;
            foreach (var f in Faces)
            {
                if (!f.IsPlane && planerOnly) continue;
                if (ret == null || f.Area > ret.Area)
                    ret = f;
            }
            return ret;
        }
        public FaceInfo GetPlanerFaceWithMaxArea()
        {
            return GetFaceWithMaxArea(true);
        }
        
        /// <summary>
        /// Returns null when there are no cylindrical faces. OrderBy is stable, so equal radii keep
        /// list order.
        /// </summary>
        public FaceInfo GetCylindricalWithMinRadius()
        {
            return Faces.Where(f => f.IsCylindrical)
                .OrderBy(f => f.Cylindrical.Radius()).FirstOrDefault();
        }
        public FaceInfo GetCylindricalWithMaxRadius()
        {
            return Faces.Where(f => f.IsCylindrical)
                .OrderByDescending(f => f.Cylindrical.Radius()).FirstOrDefault();
        }
        /// <summary>
        /// Ranked by FaceInfo.GetAngle; the first in list order wins ties.
        /// </summary>
        public FaceInfo GetCylindricalWithMaxAngle()
        {
            return Faces.Where(f => f.IsCylindrical)
                .OrderByDescending(f => f.GetAngle()).FirstOrDefault();
        }
        public FaceInfo GetCylindricalWithMinAngle()
        {
            return Faces.Where(f => f.IsCylindrical)
                .OrderBy(f => f.GetAngle()).FirstOrDefault();
        }
        
        public void RemoveFaces(ShapeInfo s)
        {
            RemoveFaces(s.Faces);
        }
        /// <summary>
        /// Each item is removed through List.Remove, which drops only its first match. Cached area,
        /// box and largest face are not reset.
        /// </summary>
        public void RemoveFaces(IEnumerable<FaceInfo> shell)
        {
            foreach (var f in shell)
            {
                Faces.Remove(f);
            }
        }
        public void RemoveFace(FaceInfo i)
        {
            Faces.Remove(i);
        }

        /// <summary>
        /// Returns null when otherCylindrical is not cylindrical. Otherwise returns the first
        /// coaxial cylindrical face, without comparing radii.
        /// </summary>
        public FaceInfo FindCoaxialCylindrical(FaceInfo otherCylindrical)
        {
            if (!otherCylindrical.IsCylindrical) return null;
            foreach (var f in Faces)
            {
                if (f.IsCylindrical &&
                    IsCoaxial(otherCylindrical.Cylindrical, f.Cylindrical))
                    return f;
            }
            return null;
        }
        /// <summary>
        /// The FaceUMin/Max extremes and cached values are not updated by these additions.
        /// </summary>
        public void AddFaces(IEnumerable<FaceInfo> shell)
        {
            foreach (var f in shell)
            {
                Faces.Add(f);
            }
        }
        public void AddFace(FaceInfo f)
        {
            Faces.Add(f);
        }
        public void AddFaces(ShapeInfo s)
        {
            AddFaces(s.Faces);
        }      

        /// <summary>
        /// The new ShapeInfo builds its Shape from the transformed faces when first read.
        /// </summary>
        public ShapeInfo TransFormed(OCgp_Trsf tr)
        {
            // Returns null when Faces is null.
            return Faces == null ? null :
                new ShapeInfo(FaceInfo.TransFormed(Faces, tr));

        }

        /// <summary>
        /// Candidates must be planar, parallel to other and of equal area within areaTolerance. The
        /// nearest one, by distance between the AxisAtMid locations, wins; ties keep the earlier
        /// face.
        /// </summary>
        internal FaceInfo FindParallelPlanerFaceWithSameAreaAndMinDistance(FaceInfo other, double areaTolerance = 0.01)
        {
            FaceInfo ret = null;
            var dist = 0.0;
            foreach (var f in Faces)
            {
                if (other == f) continue;
                if (!f.IsPlane || !f.IsParalellPlanerFace(other)) continue;
                if(!OCUtils.EqualValue(other.Area , f.Area, areaTolerance)) continue;
                var d = other.AxisAtMid.Location().Distance(f.AxisAtMid.Location());
                if(ret == null || d < dist )
                {
                    ret = f;
                    dist = d;

                }
            }
            return ret;
        }

        /// <summary>
        /// True for an empty face list, because no face fails the type check.
        /// </summary>
        public bool AllOfType<T>()
        {
            foreach (var f in Faces)
                if (!(f.Surface is T)) return false;
            return true;
        }

        /// <summary>
        /// Evaluated lazily, so it reflects Faces at the time of enumeration.
        /// </summary>
        public IEnumerable<FaceInfo> FacesOfType<T>()
              where T : OCGeom_Surface
        {
            foreach (var f in this.Faces)
            {
                if (f.Surface is T) yield return f;
            }
        }

        public List<FaceInfo> GetFacesOfType<T>()
              where T : OCGeom_Surface
        {
            var ret = new List<FaceInfo>(this.FacesOfType<T>());
            return ret;
        }

        /// <summary>
        /// The new ShapeInfo gets its own list but shares the same FaceInfo objects.
        /// </summary>
        public ShapeInfo GetShapeFacesOfType<T>()
             where T : OCGeom_Surface
        {
            return new ShapeInfo(GetFacesOfType<T>());
        }

        /// <summary>
        /// OCCT IsEqual requires the same underlying shape, location and orientation.
        /// </summary>
        public bool ContainsFace(OCTopoDS_Face face)
        {
            return Faces.FirstOrDefault(f => f.Face.IsEqual(face)) != null;
        }

        /// <summary>
        /// True when any edge of w has a partner in one of the faces.
        /// </summary>
        public bool ContainsEdgeOfWire(OCTopoDS_Wire w)
        {
            return w.Edges().Where(e => ContainsPartnerEdge(e)).FirstOrDefault() != null;
        }

        /// <summary>
        /// Wraps e in a fresh EdgeInfo on each call before testing the faces.
        /// </summary>
        private bool ContainsPartnerEdge(OCTopoDS_Edge e)
        {
            var ei = new EdgeInfo(e);
            return Faces.Where(f => f.ContainsPartnerEdge(ei)).FirstOrDefault() != null;
        }
        public bool IsSinglePlanerFace()
        {
            return (Faces.Count == 1 && Faces[0].IsPlane);
        }
    }
}
