using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Stores a shape to cut (the form wire ) 
    /// and a shape to fuse (the the cutted shape).
    /// </summary>
    public class FECutWedgeFuse
    {
        public OCTopoDS_Shape CutPlane { get; private set; }
        public OCTopoDS_Shape FuseShape { get; private set; }
        public OCTopoDS_Shape AsBuildFuseShape { get; private set; }

        /// <summary>
        /// Creates a new instance of FECutWedgeFuse.
        /// </summary>
        /// <param name="fuseShape">The original shape.</param>
        /// <param name="asBuildFuseShape">The as build shape (contains wedging).</param>
        /// <param name="cutPlane">The cut shape.</param>
        public FECutWedgeFuse(OCTopoDS_Shape fuseShape, OCTopoDS_Shape asBuildFuseShape, OCTopoDS_Shape cutPlane)
        {
            CutPlane = cutPlane;
            FuseShape = fuseShape;
            AsBuildFuseShape = asBuildFuseShape;
        }

        /// <summary>
        /// Applies the fusion for a FEFrame.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public OCTopoDS_Shape ApplyFuse(OCTopoDS_Shape shape)
        {
            // The cut plane is cut away first, then the fuse shape is added. If the cut fails,
            // null is returned, as for a failed fuse.
            shape = DoCut(shape, CutPlane);
            if (shape == null)
                return null;
            return DoFuse(shape, FuseShape);
        }

        /// <summary>
        /// Applies the fusion for FETubePart.AsBuildShape,
        /// this method onyl wedges on angle.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public OCTopoDS_Shape ApplyFuseAsBuild(OCTopoDS_Shape shape)
        {
            // Same order as ApplyFuse, but the as-built shape is fused in. A failed cut returns
            // null.
            shape = DoCut(shape, CutPlane);
            if (shape == null)
                return null;
            return DoFuse(shape, AsBuildFuseShape);
        }

        /// <summary>
        /// Transform this object.
        /// </summary>
        /// <param name="tr"></param>
        public void Transform(OCgp_Trsf tr)
        {
            // All three shapes get the same transformation, so they stay in the same position
            // relative to each other.
            CutPlane = CutPlane.Transformed(tr);
            FuseShape = FuseShape.Transformed(tr);
            AsBuildFuseShape = AsBuildFuseShape.Transformed(tr);
        }

        /// <summary>
        /// Fuse a target with another shape. Returns the result shape.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="shapeToFuse"></param>
        /// <returns>The fused shape or the input <paramref name="shapeToFuse"/> if the target is null.</returns>
        public static OCTopoDS_Shape DoFuse(OCTopoDS_Shape target, OCTopoDS_Shape shapeToFuse)
        {
            // A null target also covers a cut that failed just before.
            if (target == null)
                return shapeToFuse;
            var fuse = new OCBRepAlgoAPI_Fuse(target, shapeToFuse);
            if (fuse.IsDone())
            {
                return fuse.Shape();
            }
            // Null means the fuse failed. Callers must check for it.
            return null;
        }

        /// <summary>
        /// Do a cut with a target. Returns the cutted shape.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="tool"></param>
        /// <returns>Cutted shape or NULL if cut failed.</returns>
        public static OCTopoDS_Shape DoCut(OCTopoDS_Shape target, OCTopoDS_Shape tool)
        {
            var cutter = new OCBRepAlgoAPI_Cut(target, tool);
            if (cutter.IsDone())
            {
                return cutter.Shape();
            }
            // Null means the cut failed. DoFuse then treats it as a missing target.
            return null;
        }
    }
}
