/*
 * Routes debug shape collections to a display callback that is set from outside, and builds one
 * such collection that groups a shape's faces by the runtime type of their surface.
 * SortBySurfaceType adds the whole shape first, then one sub-collection per surface type, and its
 * result can be passed to ShowDebugShapes.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CCUtils
{
    public class DebugShapeView
    {
        /// <summary>
        /// Must be assigned before ShowDebugShapes does anything; while it is null, calls are
        /// ignored.
        /// </summary>
        public static ShowDebugShapesHandler ShowDebugShapesFunc;
        public static void ShowDebugShapes(DebugShapes shapes)
        {
            if (ShowDebugShapesFunc != null)
            {
                ShowDebugShapesFunc(shapes);
            }
        }
    }

    public static class DebugShapeHelpers
    {
        public static DebugShapes SortBySurfaceType(OCTopoDS_Shape shape)
        {
            DebugShapes debugShapes = new DebugShapes("SortBySurfaceType");
            debugShapes.AddShape("Full shape", shape);

            Dictionary<Type, List<OCTopoDS_Face>> sortedshapes = new Dictionary<Type, List<OCTopoDS_Face>>();
            foreach (OCTopoDS_Face face in OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                OCGeom_Surface surface = face.Surface();
                // Grouping uses the concrete surface class, so two planar faces share one list
                // while a cylindrical face starts another.
                if (!sortedshapes.ContainsKey(surface.GetType())) sortedshapes.Add(surface.GetType(), new List<OCTopoDS_Face>());

                sortedshapes[surface.GetType()].Add(face);
            }

            foreach (KeyValuePair<Type, List<OCTopoDS_Face>> kv in sortedshapes)
            {
                var subShapes = debugShapes.AddSubShape(kv.Key.ToString());
                int count = 0;
                foreach (OCTopoDS_Face face in kv.Value)
                {
                    // Labels restart at 0 in each group, so three faces of one type are named 0,
                    // 1, 2.
                    subShapes.AddShape((count++).ToString(), face);
                }
            }
            return debugShapes;
        }
    }
}
