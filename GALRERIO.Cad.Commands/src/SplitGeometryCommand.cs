/*
 * Replaces one geometry item with one new item for each solid in its shape. The pieces are built
 * in the constructor and named after the source with a running number. Execute adds the pieces
 * before removing the source; undo removes the pieces and restores the source.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.Commands
{
    public class SplitGeometryCommand : ProjectCommand
    {
        GeometryDataCollection _collection;
        GeometryData _geometry;

       List<GeometryData> _items;

        public SplitGeometryCommand(ProjectCommandManager manager, GeometryDataCollection collection, GeometryData geometry)
            : base(manager)
        {
            // The shapes from OCIt.Solids are copied into a list once, so the pieces are fixed at
            // construction.
            List<OCTopoDS_Shape> solids = new List<OCTopoDS_Shape>(OCIt.Solids(geometry.Shape));
            _items = new List<GeometryData>();
            int k = 1;
            foreach(var sld in solids)
            {
                // Numbering starts at 1: a source named "Beam" with three solids gives "Beam-1",
                // "Beam-2" and "Beam-3".
                GeometryData data = new GeometryData() { Name = string.Format("{0}-{1}", geometry.Name, k), Shape = sld };
                _items.Add(data);
                k++;
            }

            // With no solids the list stays empty, and Execute only removes the source.
            _geometry = geometry;
            _collection = collection;
        }

        public override bool Execute()
        {

            _collection.AddRange(_items);
            _collection.Remove(_geometry);
            return true;
        }

        public override void Unexecute()
        {
            _collection.RemoveRange(_items);
            _collection.Add(_geometry);
        }

        public override string Description
        {
            get { return TR.Translate("Geometry joined"); }
        }
    }
}
