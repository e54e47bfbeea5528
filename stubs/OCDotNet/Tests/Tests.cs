// Part of the BELTETRA.OCDotNet stand-in: members the first commit's tests (028) call. gp math is
// real; sewing, booleans and offsets need the kernel and give a plain result (the input shape,
// done) and never throw.
using System.Linq;

namespace BELTETRA.OCDotNet
{
    public partial class OCgp_Trsf
    {
        /// <summary>Replaces the translation, keeping rotation and scale.</summary>
        public void SetTranslationPart(OCgp_Vec v) { m[0, 3] = v.c.x; m[1, 3] = v.c.y; m[2, 3] = v.c.z; }
    }

    public partial class OCBRepBuilderAPI_Sewing
    {
        public OCBRepBuilderAPI_Sewing(double tolerance, bool sewing, bool analysis, bool cutting, bool nonManifold) { }
        /// <summary>Starts again from this shape (the context shape, sewn with what is added).</summary>
        public void Load(OCTopoDS_Shape s) { shapes.Clear(); shapes.Add(s); }
        public void SetNonManifoldMode(bool nonManifold) { }
    }

    public partial class OCShapeUpgrade_ShellSewing
    {
        public OCTopoDS_Shape ApplySewing(OCTopoDS_Shape s) => s;
    }

    public partial class OCBRepAlgoAPI_Fuse
    {
        public OCBRepAlgoAPI_Fuse() { }
        /// <summary>The result is the first argument, as with the two-shape constructor.</summary>
        public void SetArguments(OCTopTools_ListOfShape list) { result = list.items.FirstOrDefault() ?? new OCTopoDS_Shape(); }
    }

    /// <summary>Needs the kernel: the offset shape is the shape given to Initialize.</summary>
    public partial class OCBRepOffset_MakeOffset
    {
        private OCTopoDS_Shape result = new OCTopoDS_Shape();
        public void Initialize(OCTopoDS_Shape s, double offset, double tol = 1e-7, OCBRepOffset_Mode mode = OCBRepOffset_Mode.BRepOffset_Skin,
            bool intersection = false, bool selfInter = false, OCGeomAbs_JoinType join = OCGeomAbs_JoinType.GeomAbs_Arc) { result = s; }
        public void MakeOffsetShape() { }
        public bool IsDone() => true;
        public OCTopoDS_Shape Shape() => result;
    }
}
