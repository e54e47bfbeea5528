/*
 * Splits the faces of one shape into those that lie on a shell and those that don't. The
 * constructor classifies them at once and stores both lists, and the static helpers wrap it for a
 * shape of faces or a single face. A face counts as on the shell when its surface matches a shell
 * face's surface: planes and cylinders are compared geometrically. Other surface types fall back
 * to checking that every vertex lies on some shell face.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class FacesOnShell
    {
        OCTopoDS_Shape _shell;
        OCTopoDS_Shape _faces;

        public static OCTopoDS_Face[] FindFacesOnShell(OCTopoDS_Shape shell, OCTopoDS_Shape faces)
        {
            var on = new FacesOnShell(shell, faces);
            return on.GetFacesOnShell();
        }

        public static bool FaceOnShell(OCTopoDS_Shape shell, OCTopoDS_Face face)
        {
            FacesOnShell on = new FacesOnShell(shell, face);
            // True only when the given face is classified as on the shell, so the result holds
            // exactly one face.
            return on.GetFacesOnShell().Length == 1;
        }

        List<OCTopoDS_Face> _onShell = new List<OCTopoDS_Face>();
        List<OCTopoDS_Face> _notOnShell = new List<OCTopoDS_Face>();

        public FacesOnShell(OCTopoDS_Shape shell, OCTopoDS_Shape faces)
        {
            this._shell = shell;
            this._faces = faces;
            FindFacesOnShell();
        }

        /// <summary>
        /// Both getters return new arrays built from lists filled once by the constructor.
        /// </summary>
        public OCTopoDS_Face[] GetFacesOnShell()
        {
            return _onShell.ToArray();
        }

        public OCTopoDS_Face[] GetFacesNotOnShell()
        {
            return _notOnShell.ToArray();
        }

        private void FindFacesOnShell()
        {            
            foreach (OCTopoDS_Face f in _faces.Faces())
            {
                if (FaceIsOnShell(f)) _onShell.Add(f);
                else _notOnShell.Add(f);
            }
        }

        private bool FaceIsOnShell(OCTopoDS_Face f)
        {
            foreach (OCTopoDS_Face sf in _shell.Faces())
            {
                if (FaceOnShellFace(sf, f)) return true;
            }

            return false;
        }

        private enum SameGeometricalSurfaceType
        {
            Same,
            Differ,
            NotSameType,
            UnknownCompareType,
        }

        /// <summary>
        /// Matching or differing geometry decides directly. If the types differ and both are plane
        /// or cylinder, e.g. a plane against a cylinder, the face can't lie on this shell face. The
        /// vertex test is used only when an unknown type is involved.
        /// </summary>
        private bool FaceOnShellFace(OCTopoDS_Face shellFace, OCTopoDS_Face face)
        {
            OCGeom_Surface s1 = GetSurface(shellFace);
            OCGeom_Surface s2 = GetSurface(face);

            SameGeometricalSurfaceType stype = SameGeometricalSurface(s1, s2);

            if (stype == SameGeometricalSurfaceType.Differ) return false;
            else if (stype == SameGeometricalSurfaceType.Same) return true;

            bool k1 = IsKnownType(s1);
            bool k2 = IsKnownType(s2);

            if (k1 && k2) return false;

            return FaceOnShellFaceByPointCompare(face);
        }

        /// <summary>
        /// Checks against the whole shell, not only the shell face being compared; a face without
        /// vertices passes.
        /// </summary>
        private bool FaceOnShellFaceByPointCompare(OCTopoDS_Face f)
        {
            foreach (OCTopoDS_Vertex v in f.Vertices())
            {
                OCgp_Pnt p = v.ToPoint();
                if (!IsPointOnShell(p)) return false;
            }

            return true;
        }

        private bool IsPointOnShell(OCgp_Pnt p)
        {
            foreach (OCTopoDS_Face f in _shell.Faces())
            {
                if (IsPointOnFace(p, f)) return true;
            }

            return false;
        }

        private OCGeom_Surface GetSurface(OCTopoDS_Face face)
        {
            return OCUtils.GetSurface(face);
        }

        /// <summary>
        /// A point counts as on the face when its projection onto the face's surface is closer than
        /// 0.05 and the face classifier, given the projection's UV, doesn't report it outside.
        /// Points on the boundary therefore also count.
        /// </summary>
        private bool IsPointOnFace(OCgp_Pnt p, OCTopoDS_Face face)
        {
            double a; double b; double c; double d;

            OCUtils.GetBoundsOfFace(face, out a, out b, out c, out d);

            OCGeom_Surface gf1 = GetSurface(face);

            OCGeomAPI_ProjectPointOnSurf p3ProjectOnSurface =
                        new OCGeomAPI_ProjectPointOnSurf(p, gf1);

            if (!p3ProjectOnSurface.IsDone()) return false;

            double eps = 0.05;

            OCgp_Pnt nearest = p3ProjectOnSurface.NearestPoint();

            if (nearest.Distance(p) < eps)
            {
                //// Get the parameters of the projected point
                double U = 0.0;
                double V = 0.0;
                p3ProjectOnSurface.LowerDistanceParameters(ref U, ref V);

                OCgp_Pnt2d pnt2d = new OCgp_Pnt2d(U, V);
                pnt2d = new OCShapeAnalysis_Surface(gf1).ValueOfUV(nearest, eps);

                OCBRepClass_FaceClassifier classifier = new OCBRepClass_FaceClassifier();

                classifier.Perform(face, pnt2d, eps);

                if (classifier.State() == OCTopAbs_State.TopAbs_OUT) return false;

                return true;
            }

            return false;
        }

        private bool IsKnownType(OCGeom_Surface s)
        {
            if (s is OCGeom_Plane) return true;
            if (s is OCGeom_CylindricalSurface) return true;
            return false;
        }

        /// <summary>
        /// Surfaces are first compared by their runtime type name. Only planes and cylinders have a
        /// geometric comparison; other equal types give UnknownCompareType.
        /// </summary>
        private SameGeometricalSurfaceType SameGeometricalSurface(OCGeom_Surface s1, OCGeom_Surface s2)
        {
            var name1 = s1.DynamicType().Name();    
            var name2 = s2.DynamicType().Name();

            if (name1 != name2) return SameGeometricalSurfaceType.NotSameType;

            if (s1 is OCGeom_Plane)
            {
                bool same = SamePlane(s1 as OCGeom_Plane, s2 as OCGeom_Plane);

                if (same) return SameGeometricalSurfaceType.Same;
                else return SameGeometricalSurfaceType.Differ;
            }
            else if (s1 is OCGeom_CylindricalSurface)
            {
                bool same = SameCylindricalSurface(s1 as OCGeom_CylindricalSurface, s2 as OCGeom_CylindricalSurface);

                if (same) return SameGeometricalSurfaceType.Same;
                else return SameGeometricalSurfaceType.Differ;
            }

            return SameGeometricalSurfaceType.UnknownCompareType;
        }

        /// <summary>
        /// Cylinders match when their radii agree within 0.001, their axes are parallel within
        /// 0.01, and the distance from c2's location to c1's axis line passes EqualValue(0.001).
        /// </summary>
        private bool SameCylindricalSurface(OCGeom_CylindricalSurface c1, OCGeom_CylindricalSurface c2)
        {
            if (!c1.Radius().EqualValue(c2.Radius(), 0.001))
            {
                return false;
            }

            if (!c1.Axis().IsParallel(c2.Axis(), 0.01)) return false;

            OCgp_Lin l = new OCgp_Lin(c1.Axis());
            if (!l.Distance(c2.Location()).EqualValue(0.001))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Planes match when their normals are parallel within 0.1 and p1's origin lies on p2's
        /// plane.
        /// </summary>
        private bool SamePlane(OCGeom_Plane p1, OCGeom_Plane p2)
        {
            if (!p1.Axis().IsParallel(p2.Axis(), 0.1)) return false;
            if (!OCUtils.IsOnPlane(p1.Location(), p2.Pln())) return false;
            return true;
        }
    }
}
