// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members the frame editor (021) calls.
// Real: surface periodicity, a shell or face from a whole surface or a plane rectangle, the
// projection of a line onto a plane. Needs the kernel: gluing gives the compound of both shapes,
// other curves are projected as they are. Rendering: the 2D overlay layer of the polygon
// selection only holds its settings and draws nothing.
using System;

namespace BELTETRA.OCDotNet
{
    public enum OCAspect_TypeOfLayer { Aspect_TOL_OVERLAY, Aspect_TOL_UNDERLAY }
    public enum OCAspect_TypeOfConstraint { Aspect_TOC_BOTTOM_LEFT, Aspect_TOC_BOTTOM_RIGHT, Aspect_TOC_TOP_LEFT, Aspect_TOC_TOP_RIGHT }
    public enum OCAspect_TypeOfDisplayText { Aspect_TODT_NORMAL, Aspect_TODT_SUBTITLE, Aspect_TODT_DEKALE, Aspect_TODT_BLEND }

    public class OCVisual3d_Layer : IDisposable
    {
        public OCVisual3d_Layer(OCV3d_Viewer viewer, OCAspect_TypeOfLayer type, bool sizeDependent) { }
        public void SetViewport(int width, int height) { }
        public void SetOrtho(double left, double right, double bottom, double top, OCAspect_TypeOfConstraint constraint) { }
        public void Clear() { }
        public void Begin() { }
        public void End() { }
        public void SetColor(OCQuantity_Color color) { }
        public void SetLineAttributes(OCAspect_TypeOfLine type, double width) { }
        public void SetTextAttributes(string font, OCAspect_TypeOfDisplayText type, OCQuantity_Color color) { }
        public void BeginPolyline() { }
        public void AddVertex(double x, double y, bool draw) { }
        public void ClosePrimitive() { }
        public void DrawRectangle(double x, double y, double width, double height) { }
        public void Dispose() { }
    }

    public abstract partial class OCGeom_Surface
    {
        /// <summary>Periodic directions span one full turn (cylinder, cone, sphere and torus around).</summary>
        public bool IsUPeriodic() { ParamBounds(out var u1, out var u2, out _, out _); return Math.Abs(u2 - u1 - 2 * Math.PI) < 1e-9; }
        public bool IsVPeriodic() { ParamBounds(out _, out _, out var v1, out var v2); return Math.Abs(v2 - v1 - 2 * Math.PI) < 1e-9; }
    }

    public partial class OCBRepBuilderAPI_MakeShell
    {
        /// <summary>A shell of one face over the whole surface.</summary>
        public OCBRepBuilderAPI_MakeShell(OCGeom_Surface s, bool segment = false) : this()
        {
            s.ParamBounds(out var u1, out var u2, out var v1, out var v2);
            new OCBRep_Builder().Add(result, new OCBRepBuilderAPI_MakeFace(s, u1, u2, v1, v2, 1e-7).Face());
        }
    }

    public class OCBRepLib_MakeFace
    {
        private readonly OCTopoDS_Face face;
        public OCBRepLib_MakeFace(OCgp_Pln p, double umin, double umax, double vmin, double vmax) { face = new OCBRepBuilderAPI_MakeFace(p, umin, umax, vmin, vmax).Face(); }
        public OCTopoDS_Face Face() => face;
    }

    /// <summary>Needs the kernel: the glued shape is the compound of both shapes.</summary>
    public class OCBRepFeat_Gluer
    {
        private readonly OCTopoDS_Compound glued = new OCTopoDS_Compound();
        public OCBRepFeat_Gluer(OCTopoDS_Shape snew, OCTopoDS_Shape sbase)
        {
            var b = new OCBRep_Builder();
            b.MakeCompound(glued);
            b.Add(glued, snew);
            b.Add(glued, sbase);
        }
        public bool IsDone() => true;
        public OCTopoDS_Shape GluedShape() => glued;
    }

    public static class OCGeomProjLib
    {
        /// <summary>A line is projected along dir onto the plane (null when it runs along dir or dir
        /// lies in the plane); other curves need the kernel and come back as they are.</summary>
        public static OCGeom_Curve ProjectOnPlane(OCGeom_Curve curve, OCGeom_Plane plane, OCgp_Dir dir, bool keepParametrization)
        {
            var line = curve as OCGeom_Line;
            if (line == null)
                return curve;
            var pln = plane.Pln();
            double t = pln.Axis().Direction().Dot(dir);
            if (Math.Abs(t) < 1e-12)
                return null;
            OCgp_Pnt Project(OCgp_Pnt p)
            {
                double d = new OCgp_Vec(pln.Location(), p).Dot(new OCgp_Vec(pln.Axis().Direction()));
                return p.Translated(new OCgp_Vec(dir).Multiplied(-d / t));
            }
            var a = line.Position();
            var p1 = Project(a.Location());
            var p2 = Project(a.Location().Translated(new OCgp_Vec(a.Direction())));
            if (p1.Distance(p2) < 1e-9)
                return null;
            return new OCGeom_Line(p1, new OCgp_Dir(new OCgp_Vec(p1, p2)));
        }
    }
}
