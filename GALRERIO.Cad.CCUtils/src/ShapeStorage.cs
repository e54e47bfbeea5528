/*
 * Extension methods that store shapes in a DataDictionary through a ShapeSet: the dictionary keeps
 * only the value ShapeSet.Add returns, and reading takes it back as an Int32 index into the set.
 * Reading therefore needs the same ShapeSet, or one filled in the same order. Shape lists use the
 * keys name.0, name.1 and so on, plus name.Count; points are handed to OCSerialize.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using WindMill.Archive;

namespace GALRERIO.Cad.CCUtils
{
    public static class ShapeStorage
    {
        public static void AddShape(this DataDictionary dd, string name, OCTopoDS_Shape shape, ShapeSet shapesSet)
        {
            dd.AddValue(name, shapesSet.Add(shape));
        }

        public static OCTopoDS_Shape GetShape(this DataDictionary dd, string name, ShapeSet shapesSet)
        {
            return shapesSet[dd.GetInt32(name)];
        }

        /// <summary>
        /// Example: three shapes stored under "edges" write edges.0, edges.1 and edges.2, then
        /// edges.Count = 3. An empty sequence writes only edges.Count = 0.
        /// </summary>
        public static void AddShapes(this DataDictionary dd, string name, IEnumerable<OCTopoDS_Shape> shapes, ShapeSet shapesSet)
        {
            int i = 0;
            foreach (var shape in shapes)
            {
                dd.AddShape(name + "." + i, shape, shapesSet);
                i++;
            }
            dd.AddValue(name + ".Count", i);
        }

        public static List<OCTopoDS_Shape> GetShapes(this DataDictionary dd, string name, ShapeSet shapesSet)
        {
            var shapes = new List<OCTopoDS_Shape>();
            // The stored count drives the loop, so keys past Count are ignored and a count of zero
            // gives an empty list.
            int count = dd.GetInt32(name + ".Count");
            for (int i = 0; i < count; i++)
            {
                var shape = dd.GetShape(name + "." + i, shapesSet);
                shapes.Add(shape);
            }
            return shapes;
        }

        public static OCTopoDS_Wire GetWire(this DataDictionary dd, string name, ShapeSet shapesSet)
        {
            return ToWire(dd.GetShape(name, shapesSet));
        }

        public static OCTopoDS_Edge GetEdge(this DataDictionary dd, string name, ShapeSet shapesSet)
        {
            return ToEdge(dd.GetShape(name, shapesSet));
        }

        public static void AddPoints(this DataDictionary dd, string name, IEnumerable<OCgp_Pnt> points)
        {
            OCSerialize.AddPointsToDataDicTionary(dd, name, points);
        }

        public static List<OCgp_Pnt> GetPoints(this DataDictionary dd, string name)
        {
            return OCSerialize.GetPointsFromDataDicTionary(dd, name);
        }

        public static void AddPoints2D(this DataDictionary dd, string name, IEnumerable<OCgp_Pnt2d> points)
        {
            OCSerialize.AddPoints2DToDataDicTionary(dd, name, points);
        }

        public static List<OCgp_Pnt2d> GetPoints2D(this DataDictionary dd, string name)
        {
            return OCSerialize.GetPoints2DFromDataDicTionary(dd, name);
        }

        /// <summary>
        /// A null shape passes through as null instead of being cast.
        /// </summary>
        private static OCTopoDS_Wire ToWire(OCTopoDS_Shape s)
        {
            if (s != null)
            {
                return s.AsWire();
            }
            return null;
        }

        private static OCTopoDS_Edge ToEdge(OCTopoDS_Shape s)
        {
            if (s != null)
            {
                return s.AsEdge();
            }
            return null;
        }
    }
}
