/*
 * Rebuilds each face of the shape on its own surface, bounded by the u1..u2, v1..v2 rectangle that
 * FaceExtensions.UVBounds gives for it. The new faces are collected in one shell, and that shell
 * is sewn before it is returned.
 */
using BELTETRA.OCDotNet;

using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class UVBoundedShape
    {
        public OCTopoDS_Shape Make(OCTopoDS_Shape shape)
        {
            OCTopoDS_Shape aShell = OCCBuilder.MakeShell();

            double TolDegen = 1E-3;

            foreach (OCTopoDS_Face aFace in OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                double u1 = 0;
                double u2 = 0;
                double v1 = 0;
                double v2 = 0;

                OCGeom_Surface aSurface = aFace.Surface();

                FaceExtensions.UVBounds(aFace, ref u1, ref u2, ref v1, ref v2);


                // TolDegen is the tolerance passed for degenerate edges of the bounded face.
                OCBRepBuilderAPI_MakeFace aMaker = new OCBRepBuilderAPI_MakeFace(aSurface, u1, u2, v1, v2, TolDegen);

                OCTopoDS_Face resultFace = aMaker.Face();
                GALRERIO.Cad.CCUtils.OCCBuilder.Add(aShell, resultFace);
            }



            OCShapeUpgrade_ShellSewing aShellSewer = new OCShapeUpgrade_ShellSewing();
            // The sewn shape is returned, not the raw shell of separately built faces.
            OCTopoDS_Shape aSewingShape = aShellSewer.ApplySewing(aShell, 0);


            return aSewingShape;
        }
    }
}
