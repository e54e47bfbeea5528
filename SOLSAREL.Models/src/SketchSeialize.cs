/*
 * Extension methods that save and load a `SketchesOfWire` in an archive `DataDictionary`. The
 * sketch's 2D wire goes through `ShapeStorage` with a shared `ShapeSet`, and each edge sketch
 * becomes its own nested dictionary. The same `ShapeSet` must be passed when loading, so that
 * shapes resolve to what was stored.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System;
using System.Linq;
using System.Collections.Generic;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class SketchSeialize
    {
        public static void StoreSketch(this DataDictionary data,string name, SketchesOfWire sketch, ShapeSet shapeSet)
        {
            DataDictionary valueData = new DataDictionary();
            ShapeStorage.AddShape(valueData, "OrginalWire2D", sketch.OrginalWire2D, shapeSet);
            valueData.AddSketchesOfEdge("SketchesOfEdges", sketch.SketchesOfEdges, shapeSet);

            data.AddValue(name, valueData);
        }

        /// <summary>
        /// Expects the layout written by `StoreSketch` under this name.
        /// </summary>
        public static SketchesOfWire LoadSketch(this DataDictionary data, string name, ShapeSet shapeSet)
        {
            DataDictionary valueData = data.GetValue<DataDictionary>(name);
            SketchesOfWire sketch = new SketchesOfWire();
            sketch.OrginalWire2D = ShapeStorage.GetWire(valueData, "OrginalWire2D", shapeSet);
            sketch.SketchesOfEdges = valueData.GetSketchesOfEdge("SketchesOfEdges", shapeSet);            

            return sketch;
        }

        static List<SketchOfEdge> GetSketchesOfEdge(this DataDictionary dd, string name, ShapeSet shapeSet)
        {
            List<SketchOfEdge> list = new List<SketchOfEdge>();
            DataDictionary data = dd.GetValue<DataDictionary>(name);
            // "Count" gives the number of entries, keyed "Sketch0" to "Sketch{Count-1}". For
            // example, a count of 3 reads "Sketch0", "Sketch1" and "Sketch2", in that order.
            int count = data.GetInt32("Count");
            for(int i = 0; i < count; i++)
            {
                SketchOfEdge sketch = data.GetSketchOfEdge("Sketch" + i, shapeSet);
                list.Add(sketch);
            }
            return list;
        }

        static void AddSketchesOfEdge(this DataDictionary dd, string name, IEnumerable<SketchOfEdge> sketches, ShapeSet shapeSet)
        {
            DataDictionary data = new DataDictionary();
            // The sequence is enumerated twice, once to count it and once to write it, so it must
            // yield the same items both times.
            data.AddValue("Count", sketches.Count());
            int i = 0;
            foreach(SketchOfEdge sketch in sketches)
            {
                data.AddSketchOfEdge("Sketch" + i, sketch, shapeSet);
                i += 1;
            }
            
            dd.AddValue(name, data);
        }

        static void AddSketchOfEdge(this DataDictionary dd,string name, SketchOfEdge sketch, ShapeSet shapeSet)
        {
            DataDictionary valueData = new DataDictionary();
            ShapeStorage.AddShape(valueData, "OrginalEdge2D", sketch.OrginalEdge2D, shapeSet);
            ShapeStorage.AddPoints(valueData, "PointsOfEdge2D", sketch.PointsOfEdge2D);
            // The 3D points are stored under "PointsOnTube3D", and `GetSketchOfEdge` reads that
            // key back.
            ShapeStorage.AddPoints(valueData, "PointsOnTube3D", sketch.PointsOfEdge3D);

            dd.AddValue(name, valueData);
        }

        static SketchOfEdge GetSketchOfEdge(this DataDictionary dd, string name, ShapeSet shapeSet)
        {
            DataDictionary valueData = dd.GetValue<DataDictionary>(name);
            OCTopoDS_Edge edge2D = ShapeStorage.GetEdge(valueData, "OrginalEdge2D", shapeSet);
            List<OCgp_Pnt> pnts2D =  ShapeStorage.GetPoints(valueData, "PointsOfEdge2D");
            List<OCgp_Pnt> pnts3D = ShapeStorage.GetPoints(valueData, "PointsOnTube3D");

            return new SketchOfEdge(edge2D, pnts2D, pnts3D);
        }
    }
}
