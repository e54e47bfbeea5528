/*
 * Walks the faces of a shape and fetches each face's surface, or walks its edges and fetches each
 * edge's curve, using an explorer and the OCUtils helpers.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class DebugDumpShapeTypes
    {
        /// <summary>
        /// Walk through the faces of a shape and get the surface of each face.
        /// </summary>
        /// <param name="shape"></param>
        public static void DumpSurfacesTypes(OCTopoDS_Shape shape)
        {
            OCTopExp_Explorer faceExplorer = new OCTopExp_Explorer(shape,
                OCTopAbs_ShapeEnum.TopAbs_FACE,
                OCTopAbs_ShapeEnum.TopAbs_SHAPE);

            // Next() has to follow each Current(); without it More() stays true and the loop never
            // ends.
            while (faceExplorer.More())
            {
                var s = OCUtils.ThreadSafeOCBRep_ToolSurface(OCTopoDS.Face(faceExplorer.Current()));
                faceExplorer.Next();
            }
        }

        public static void DumpCurveTypes(OCTopoDS_Shape shape)
        {
            OCTopExp_Explorer edgeExplorer = new OCTopExp_Explorer(shape,
               OCTopAbs_ShapeEnum.TopAbs_EDGE,
               OCTopAbs_ShapeEnum.TopAbs_SHAPE);

            while (edgeExplorer.More())
            {
                var c = OCUtils.GetCurveFromEdge(OCTopoDS.Edge(edgeExplorer.Current()));
                edgeExplorer.Next();
            }



        }
    }
}
