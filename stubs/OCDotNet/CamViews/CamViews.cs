// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members the CAM views (029, 013, 030)
// call: a text label in the 3D view (rendering: it only holds its settings and draws nothing) and
// the kernel calls of 013's experimental spiral tube (a partial cylinder, the 3D curve of an edge
// on a surface, a curve normal and a swept pipe), which return a plain result.
namespace BELTETRA.OCDotNet
{
    public partial class OCAIS_TextLabel : OCAIS_InteractiveObject
    {
        internal OCTCollection_ExtendedString text;
        internal OCgp_Pnt position;
        internal double height;
        public void SetText(OCTCollection_ExtendedString text) { this.text = text; }
        public void SetPosition(OCgp_Pnt position) { this.position = position; }
        public void SetHeight(double height) { this.height = height; }
    }

    public enum OCGeomFill_Trihedron { GeomFill_IsCorrectedFrenet, GeomFill_IsFixed, GeomFill_IsFrenet, GeomFill_IsConstantNormal, GeomFill_IsDarboux }

    public partial class OCBRepPrimAPI_MakeCylinder
    {
        /// <summary>Needs the kernel: an empty solid.</summary>
        public OCBRepPrimAPI_MakeCylinder(OCgp_Ax2 a, double r, double h, double angle) { result = EmptySolid(); }
    }

    public partial class OCBRepOffsetAPI_MakePipe
    {
        /// <summary>Needs the kernel: an empty solid.</summary>
        public OCBRepOffsetAPI_MakePipe(OCTopoDS_Wire spine, OCTopoDS_Shape profile, OCGeomFill_Trihedron mode) { result = EmptySolid(); }
    }

    public static partial class OCBRepLib
    {
        /// <summary>Needs the kernel: the edge is left as it is.</summary>
        public static bool BuildCurve3d(OCTopoDS_Edge e) => true;
    }

    public partial class OCGeomLProp_CLProps
    {
        /// <summary>Needs the second derivative the stand-in does not keep: the direction is left as it is.</summary>
        public void Normal(OCgp_Dir d) { }
    }
}
