/*
 * Filters shapes by topological type and returns them downcast. ShapeTypeOf maps a TopoDS class to
 * its TopAbs value, OfType keeps the shapes of that type, and Cast converts each one to the
 * specific class matching its runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.View
{
    /// <summary>Picks the shapes of one topological type out of a list, as that type.</summary>
    internal static class ShapeCasts
    {
        internal static List<T> OfType<T>(IEnumerable<OCTopoDS_Shape> shapes) where T : OCTopoDS_Shape
        {
            var type = ShapeTypeOf(typeof(T));
            // For T = OCTopoDS_Edge, only shapes whose ShapeType is TopAbs_EDGE pass, and Cast
            // turns each into an edge that "as T" accepts. For a type that maps to TopAbs_SHAPE,
            // every non-null shape passes, and the final null check drops any that the cast cannot
            // convert to T.
            return shapes.Where(s => s != null && (type == OCTopAbs_ShapeEnum.TopAbs_SHAPE || s.ShapeType() == type)).Select(s => Cast(s) as T).Where(s => s != null).ToList();
        }

        internal static OCTopAbs_ShapeEnum ShapeTypeOf(Type type)
        {
            if (type == typeof(OCTopoDS_Vertex)) return OCTopAbs_ShapeEnum.TopAbs_VERTEX;
            if (type == typeof(OCTopoDS_Edge)) return OCTopAbs_ShapeEnum.TopAbs_EDGE;
            if (type == typeof(OCTopoDS_Wire)) return OCTopAbs_ShapeEnum.TopAbs_WIRE;
            if (type == typeof(OCTopoDS_Face)) return OCTopAbs_ShapeEnum.TopAbs_FACE;
            if (type == typeof(OCTopoDS_Shell)) return OCTopAbs_ShapeEnum.TopAbs_SHELL;
            if (type == typeof(OCTopoDS_Solid)) return OCTopAbs_ShapeEnum.TopAbs_SOLID;
            if (type == typeof(OCTopoDS_CompSolid)) return OCTopAbs_ShapeEnum.TopAbs_COMPSOLID;
            if (type == typeof(OCTopoDS_Compound)) return OCTopAbs_ShapeEnum.TopAbs_COMPOUND;
            // Any other type, OCTopoDS_Shape included, maps to TopAbs_SHAPE, which OfType reads as
            // no filter on type.
            return OCTopAbs_ShapeEnum.TopAbs_SHAPE;
        }

        internal static OCTopoDS_Shape Cast(OCTopoDS_Shape s)
        {
            // The switch goes by the runtime topological type rather than the declared class, so a
            // shape held as a plain OCTopoDS_Shape comes back as its specific class. TopAbs_SHAPE
            // returns the shape unchanged.
            switch (s.ShapeType())
            {
                case OCTopAbs_ShapeEnum.TopAbs_VERTEX: return OCTopoDS.Vertex(s);
                case OCTopAbs_ShapeEnum.TopAbs_EDGE: return OCTopoDS.Edge(s);
                case OCTopAbs_ShapeEnum.TopAbs_WIRE: return OCTopoDS.Wire(s);
                case OCTopAbs_ShapeEnum.TopAbs_FACE: return OCTopoDS.Face(s);
                case OCTopAbs_ShapeEnum.TopAbs_SHELL: return OCTopoDS.Shell(s);
                case OCTopAbs_ShapeEnum.TopAbs_SOLID: return OCTopoDS.Solid(s);
                case OCTopAbs_ShapeEnum.TopAbs_COMPSOLID: return OCTopoDS.CompSolid(s);
                case OCTopAbs_ShapeEnum.TopAbs_COMPOUND: return OCTopoDS.Compound(s);
                default: return s;
            }
        }

    }
}
