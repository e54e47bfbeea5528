/*
 * Stores a `WireOffset` in a nested archive dictionary and reads it back. The 2D and 3D wires go
 * through `ShapeStorage` with a shared `ShapeSet`, and the offset distance is stored as a double.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class WindingOffsetSerialize
    {
        public static void StoreOffsets(this DataDictionary data, string name, WireOffset offset, ShapeSet shapeSet)
        {
            DataDictionary valueData = new DataDictionary();
            ShapeStorage.AddShape(valueData, "OffsetWire2D", offset.OffsetWire2D, shapeSet);
            ShapeStorage.AddShape(valueData, "OffsetWire3D", offset.OffsetWire3D, shapeSet);
            valueData.AddValue("Offset", offset.Offset);

            data.AddValue(name, valueData);
        }

        public static WireOffset LoadOffsets(this DataDictionary data, string name,ShapeSet shapeSet)
        {
            DataDictionary valueData = data.GetValue<DataDictionary>(name);
            // Wires are resolved through the same `ShapeSet` used in `StoreOffsets`, so both calls
            // need that set.
            OCTopoDS_Wire wire2D = ShapeStorage.GetWire(valueData, "OffsetWire2D",shapeSet);
            OCTopoDS_Wire wire3D = ShapeStorage.GetWire(valueData, "OffsetWire3D",shapeSet);            
            double offset = valueData.GetDouble("Offset");

            return new WireOffset(wire2D, wire3D, offset);
        }
    }
}
