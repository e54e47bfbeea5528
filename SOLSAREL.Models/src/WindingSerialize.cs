/*
 * Saves and loads the wires of a tube contour in an archive dictionary, and builds a deep copy
 * from that round trip. Every shape goes through `ShapeStorage` with a shared `ShapeSet`. When
 * loading, the original, outer and inner 3D wires and the contour flags are optional, so
 * dictionaries written without them still load.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class WindingSerialize
    {
        /// <summary>
        /// Copies by writing into a fresh dictionary and `ShapeSet` and reading straight back. The
        /// copy holds only the fields that `StoreWireInfo` saves.
        /// </summary>
        public static ContourWiresInfo DeepClone(this ContourWiresInfo windings)
        {
            DataDictionary data = new DataDictionary();
            ShapeSet shapeSet = new ShapeSet();
            // The key is local to this temporary dictionary, so any name would work.
            data.StoreWireInfo("COPY_WINDINGS", windings, shapeSet);

            return data.LoadWireInfo("COPY_WINDINGS", shapeSet);
        }

        public static void StoreWireInfo(this DataDictionary data, string name, ContourWiresInfo wires,ShapeSet shapeSet)
        {
            DataDictionary valueData = new DataDictionary();
            ShapeStorage.AddShape(valueData,"CombinedFace2D", wires.CombinedFace2D, shapeSet);
            ShapeStorage.AddPoints2D(valueData, "CombinedPoints2D", wires.CombinedPoints2D);
            ShapeStorage.AddShape(valueData, "InnerWire2D", wires.InnerWire2D,shapeSet);
            ShapeStorage.AddShape(valueData, "OuterWire2D", wires.OuterWire2D,shapeSet);
            // The combined 3D wire is stored as "TubeCombinedWire3D", and `LoadWireInfo` reads the
            // same key.
            ShapeStorage.AddShape(valueData, "TubeCombinedWire3D", wires.CombinedWire3D,shapeSet);            
            // Despite the 2D key name, this wire is loaded into `toOff3D` and passed as the third
            // constructor argument.
            ShapeStorage.AddShape(valueData, "WireToOffset2D", wires.WireToOffset2D,shapeSet);
            ShapeStorage.AddShape(valueData, "OriginalWire", wires.OriginalWire, shapeSet);
            ShapeStorage.AddShape(valueData, "OuterWire3D", wires.OuterWire3D, shapeSet);
            ShapeStorage.AddShape(valueData, "InnerWire3D", wires.InnerWire3D, shapeSet);
            valueData.AddValue("ContourType", wires.ContourType);
            valueData.AddValue("IsOpenWire", wires.IsOpenWire);
            valueData.AddValue("IsInternal", wires.IsInternal);
            data.AddValue(name, valueData);
        }

        public static ContourWiresInfo LoadWireInfo(this DataDictionary data, string name,ShapeSet shapeSet)
        {
            DataDictionary valueData = data.GetValue<DataDictionary>(name);
            // These six keys are read unconditionally, so they must be present.
            OCTopoDS_Shape shape = ShapeStorage.GetShape(valueData, "CombinedFace2D", shapeSet);
            System.Collections.Generic.List<OCgp_Pnt2d> points = ShapeStorage.GetPoints2D(valueData, "CombinedPoints2D");
            OCTopoDS_Wire inner2D = ShapeStorage.GetWire(valueData, "InnerWire2D",shapeSet);
            OCTopoDS_Wire outer2D = ShapeStorage.GetWire(valueData, "OuterWire2D", shapeSet);
            OCTopoDS_Wire combin3D = ShapeStorage.GetWire(valueData, "TubeCombinedWire3D", shapeSet);
            OCTopoDS_Wire toOff3D = ShapeStorage.GetWire(valueData, "WireToOffset2D", shapeSet);
            OCTopoDS_Wire orignal3D = null;
            OCTopoDS_Wire outer3D = null;
            OCTopoDS_Wire inner3D = null;
            // Each missing optional wire stays null rather than failing the load.
            if (valueData.Contains("OriginalWire"))
            {
                orignal3D = ShapeStorage.GetWire(valueData, "OriginalWire", shapeSet);
            }
            if (valueData.Contains("OuterWire3D"))
            {
                outer3D = ShapeStorage.GetWire(valueData, "OuterWire3D", shapeSet);
            }
            if (valueData.Contains("InnerWire3D"))
            {
                inner3D = ShapeStorage.GetWire(valueData, "InnerWire3D", shapeSet);
            }


            // When ContourType is missing, a true "IsEnd" maps to CT_END; anything else stays
            // CT_HOLE. A stored ContourType takes precedence over IsEnd.
            int type = WireOnTube.CT_HOLE;
            if (valueData.Contains("ContourType"))
            {
                type = valueData.GetInt32("ContourType");
            }
            else if (valueData.Contains("IsEnd") && valueData.GetBoolean("IsEnd"))
            {
                type = WireOnTube.CT_END;
            }

            // Missing flags default to false.
            bool isOpenWire = false;
            if (valueData.Contains("IsOpenWire"))
            {
                isOpenWire = valueData.GetBoolean("IsOpenWire");
            }

            bool isInternal = false;
            if (valueData.Contains("IsInternal"))
            {
                isInternal = valueData.GetBoolean("IsInternal");
            }

            // The argument order differs from the write order: the wire to offset comes before the
            // outer and inner 2D wires, and the combined 3D wire follows them.
            return new ContourWiresInfo(shape, points, toOff3D, outer2D, inner2D, combin3D, orignal3D, outer3D, inner3D, type,isOpenWire,isInternal);
        }

    }
}
