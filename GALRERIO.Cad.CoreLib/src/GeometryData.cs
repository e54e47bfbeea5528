/*
 * Stores imported shapes that are neither tubes nor plates, and writes them to and reads them from
 * DataDictionary form. Each geometry adds its shape to a ShapeSet shared by the whole collection
 * and stores only the index it gets back. The collection writes a count, one sub-dictionary per
 * geometry, and then the shape set as bytes. Reading clears the collection, rebuilds the shape set
 * first, and then reads the geometries in index order.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// An imported shape that is neither a tube nor a plate.
    /// </summary>
    public class GeometryData : ShapeItem
    {
        /// <summary>
        /// Names of the imported sub shapes, as read from the import file (not stored).
        /// </summary>
        public Dictionary<OCTopoDS_Shape, string> shapeNames;

        public GeometryData()
        {
        }

        public GeometryData(OCTopoDS_Shape shape, string name)
        {
            _shape = shape;
            Name = name;
        }

        internal void ToDataDictionary(DataDictionary dd, ShapeSet shapeSet)
        {
            StorePartners(dd, shapeSet);
            // The value returned by Add is stored as ShapeIndex, and FromDataDictionary looks it
            // up in the same set.
            dd.AddValue("ShapeIndex", shapeSet.Add(Shape));
            dd.AddValue("Id", Id);
            dd.AddValue("GroupId", GroupId);
            dd.AddValue("Name", Name);
            dd.AddValue("ProductionName", ProductionName);
            dd.AddValue("ImportFileName", ImportFileName);
            dd.AddValue("FullPathImportFileName", FullPathImportFileName);
            dd.AddValue("ImportArguments", ImportArguments);
            dd.AddValue("Visible", Visible);
        }

        internal void FromDataDictionary(DataDictionary dd, ShapeSet shapeSet)
        {
            LoadPartners(dd, shapeSet);
            int index = dd.GetInt32("ShapeIndex");
            // A negative index loads as a null shape.
            _shape = index < 0 ? null : shapeSet[index];
            Id = dd.GetString("Id");
            GroupId = dd.GetString("GroupId");
            Name = dd.GetString("Name");
            ProductionName = dd.GetString("ProductionName");
            ImportFileName = dd.GetString("ImportFileName");
            FullPathImportFileName = dd.GetString("FullPathImportFileName");
            ImportArguments = dd.GetValue<Dictionary<string, string>>("ImportArguments");
            Visible = dd.GetBoolean("Visible");
        }
    }

    public class GeometryDataCollection : TypedModelItemCollection<GeometryData>
    {
        public GeometryDataCollection(ModelItem owner) : base(owner)
        {
            Name = TR.Translate("Geometries");
        }

        /// <summary>
        /// All geometries in one dictionary, their shapes in one shape set.
        /// </summary>
        public DataDictionary ToDataDictionary()
        {
            DataDictionary dd = new DataDictionary();
            ShapeSet shapeSet = new ShapeSet();
            dd.AddValue("Count", Count);
            int i = 0;
            foreach (GeometryData g in this)
            {
                DataDictionary gd = new DataDictionary();
                g.ToDataDictionary(gd, shapeSet);
                // The post-increment gives the keys Geometry.0, Geometry.1 and so on, so three
                // items end at Geometry.2, which matches the loop in FromDataDictionary.
                dd.AddValue("Geometry." + i++, gd);
            }
            // The set is written only after the loop, so it holds every shape the geometries
            // added.
            dd.AddValue("ShapeSet", shapeSet.ToByteArray());
            return dd;
        }

        public void FromDataDictionary(DataDictionary dd)
        {
            // Loading replaces any existing items instead of merging with them.
            Clear();
            // The set is rebuilt before any geometry is read, because each geometry resolves its
            // shape by index in it.
            ShapeSet shapeSet = ShapeSet.FromByteArray(dd.GetValue<byte[]>("ShapeSet"));
            int count = dd.GetInt32("Count");
            for (int i = 0; i < count; i++)
            {
                GeometryData g = new GeometryData();
                g.FromDataDictionary(dd.GetValue<DataDictionary>("Geometry." + i), shapeSet);
                Add(g);
            }
        }
    }
}
