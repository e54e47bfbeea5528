/*
 * Groups tube faces by the surface they lie on so bends and straight runs can be told apart.
 * FaceSurfaceInfo pairs a face with a representative surface. BendingFaceSorter supplies the
 * toroidal or cylindrical surface of a face, rebuilding a circle-swept surface of revolution as a
 * torus, and the location tests. FaceSurfaceInfoComparer uses those tests so PartDictionary
 * collects all infos sharing one cylinder axis or torus frame under one key. TubePartFaces holds
 * outer and inner face lists and tests whether a shell touches them.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class FaceSurfaceInfoComparer : IEqualityComparer<FaceSurfaceInfo>
    {
        public bool Equals(FaceSurfaceInfo x, FaceSurfaceInfo y)
        {
            // Two infos match only when both are toroidal with the same torus position or both
            // cylindrical with the same axis; radii are not compared, and an info of any other
            // surface matches nothing, itself included.
            if (x.IsToroidal && y.IsToroidal)
                return BendingFaceSorter.SameTorusLocation(x.Toroidal, y.Toroidal);
            if (x.IsCylindrical && y.IsCylindrical)
                return BendingFaceSorter.SameCylinderLocation(x.Cylindrical, y.Cylindrical);
            return false;
        }

        public int GetHashCode(FaceSurfaceInfo obj)
        {
            // Every info hashes to 0, so a dictionary using this comparer checks keys with Equals
            // alone.
            return 0;
        }
    }
    public static class BendingFaceSorter
    {
        public static bool SameCylinderLocation(OCGeom_CylindricalSurface outerSurface, OCGeom_CylindricalSurface inner)
        {
            OCgp_Ax1 o1 = outerSurface.Axis();
            OCgp_Ax1 o2 = inner.Axis();
            // Both the axis origin point and the direction must agree, so coaxial cylinders whose
            // axes start at different points do not match.
            if (o1.Location().EqualPoint(o2.Location()) && o1.Direction().EqualDir(o2.Direction()))
                return true;
            return false;
        }

        public static bool SameTorusLocation(OCGeom_ToroidalSurface t1, OCGeom_ToroidalSurface t2)
        {
            // Position is the torus frame: its origin is the torus center and its main direction
            // the axis of revolution.
            OCgp_Ax3 x1 = t1.Torus().Position();
            OCgp_Ax3 x2 = t2.Torus().Position();
            if (x1.Location().EqualPoint(x2.Location()) && x1.Direction().EqualDir(x2.Direction()))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the cylindrical surface of the face, or null.
        /// </summary>
        public static OCGeom_CylindricalSurface GetCilindrical(FaceInfo face)
        {
            return face.GetSurfaceOfType<OCGeom_CylindricalSurface>();
        }

        public static OCGeom_ToroidalSurface GetToroidal(FaceInfo face)
        {
            OCGeom_ToroidalSurface toroidal = face.GetSurfaceOfType<OCGeom_ToroidalSurface>();
            // When the face is not a torus, a surface of revolution swept from a circle is rebuilt
            // as one: major radius is the distance from circle center to the axis origin, minor
            // radius the circle radius, X direction from axis origin to circle center. Example:
            // axis at (0,0,0) along Z and a circle centered at (50,0,0) with radius 10 give radii
            // 50 and 10. Any other surface returns null.
            if (toroidal == null)
            {
                OCGeom_SurfaceOfRevolution rev = face.GetSurfaceOfType<OCGeom_SurfaceOfRevolution>();
                if (rev != null)
                {
                    OCGeom_Curve basisCurve = rev.BasisCurve();
                    if (basisCurve is OCGeom_Circle)
                    {
                        OCGeom_Circle circle = basisCurve as OCGeom_Circle;
                        double cOffst = circle.Location().Distance(rev.Location());
                        double cRadius = circle.Radius();

                        OCgp_Ax1 axis = rev.Axis();
                        OCgp_Pnt pp = axis.Location();
                        OCgp_Pnt p = circle.Location();
                        OCgp_Dir XDir = TopoExtensions.Direction(pp, p);
                        OCgp_Ax2 torusAxis = new OCgp_Ax2(axis.Location(), axis.Direction(), XDir);
                        OCgp_Torus torus = new OCgp_Torus(OCGP.To3D(torusAxis), cOffst, cRadius);
                        return new OCGeom_ToroidalSurface(torus);
                    }
                }
            }
            return toroidal;
        }

    }

    public class FaceSurfaceInfo
    {
        public FaceInfo FaceInfo;
        public OCGeom_Surface FaceSurface;
        public OCGeom_Surface RepSurface;

        /// <summary>
        /// RepSurface alone decides whether the info counts as toroidal or cylindrical; FaceSurface
        /// is stored alongside it.
        /// </summary>
        public FaceSurfaceInfo(FaceInfo faceInfo, OCGeom_Surface faceSurface, OCGeom_Surface repSurfcae)
        {
            this.FaceInfo = faceInfo;
            this.FaceSurface = faceSurface;
            this.RepSurface = repSurfcae;
        }

        public bool IsToroidal
        {
            get
            {
                return this.Toroidal != null;
            }
        }
        public bool IsCylindrical
        {
            get
            {
                return this.Cylindrical != null;
            }
        }

        public OCGeom_ToroidalSurface Toroidal
        {
            get
            {
                return RepSurface as OCGeom_ToroidalSurface;
            }
        }
        public OCGeom_CylindricalSurface Cylindrical
        {
            get
            {
                return RepSurface as OCGeom_CylindricalSurface;
            }
        }

        /// <summary>
        /// Minor radius for a torus, radius for a cylinder, 0 for anything else; the torus test
        /// comes first.
        /// </summary>
        public double TubeRadius
        {
            get
            {
                if (IsToroidal)
                    return Toroidal.MinorRadius();
                if (IsCylindrical)
                {
                    return Cylindrical.Radius();
                }
                return 0;
            }
        }
    }
    public class TubePartFaces
    {
        public List<FaceSurfaceInfo> Outer;
        public List<FaceSurfaceInfo> Inner;
        /// <summary>
        /// Outer and Inner must be set before these are called; each call returns a new list of the
        /// underlying faces.
        /// </summary>
        public IEnumerable<OCTopoDS_Face> OuterFaces()
        {
            return Outer.ConvertAll<OCTopoDS_Face>(f => f.FaceInfo.Face);
        }
        public IEnumerable<OCTopoDS_Face> InnerFaces()
        {
            return Inner.ConvertAll<OCTopoDS_Face>(f => f.FaceInfo.Face);
        }

        /// <summary>
        /// True as soon as any outer face, and then any inner face, is connected to the shell.
        /// </summary>
        public bool IsConnected(ShapeInfo shell)
        {
            foreach (var o in this.Outer)
            {
                if (shell.IsConnected(o.FaceInfo))
                    return true;
            }

            foreach (var o in this.Inner)
            {
                if (shell.IsConnected(o.FaceInfo))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Keys are matched by location through FaceSurfaceInfoComparer, so each key's list gathers
    /// every added info on the same axis or torus frame.
    /// </summary>
    public class PartDictionary :Dictionary<FaceSurfaceInfo, List<FaceSurfaceInfo>>
    {

        public PartDictionary()
            : base(new FaceSurfaceInfoComparer())
        {

        }

        /// <summary>
        /// Valid needs at least one entry, at least one toroidal key and one common tube radius
        /// across all added infos.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.Count == 0)
                    return false;

                if (!ContainsBends)
                    return false;

                if(!AllSameRadius())
                    return false;

                return true;

            }
        }

        public double Radius
        {
            get
            {
                // NaN when empty or when radii differ; otherwise the first key's radius stands for
                // all of them.
                if (this.Count > 0 && AllSameRadius())
                {
                    return Keys.First().TubeRadius;
                }
                return double.NaN;
            }
        }

        public bool ContainsBends
        {
            get
            {
                return Keys.Where((p) => { return p.IsToroidal; }).FirstOrDefault() != null;
            }
        }

        public void Add(FaceSurfaceInfo info)
        {

            // The first info at a location becomes the key and also the first list entry; later
            // matching infos are only appended to that list.
            if (!this.ContainsKey(info))
            {
                this.Add(info, new List<FaceSurfaceInfo>());
            }
            var list = this[info];
            list.Add(info);
        }

        public bool AllSameRadius()
        {
            // Compares every listed info, keys included, against the first radius met, using
            // EqualValue's default tolerance; an empty dictionary counts as all same.
            double first = double.NaN;
            foreach (var v in this.Values)
            {
                foreach (var p in v)
                {
                    if (double.IsNaN(first))
                    {
                        first = p.TubeRadius;
                        continue;
                    }

                    if (!first.EqualValue( p.TubeRadius))
                        return false;

                }
            }
            return true;
        }

    }

}
