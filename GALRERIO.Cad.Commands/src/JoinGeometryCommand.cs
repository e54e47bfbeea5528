/*
 * Replaces several geometry items with one item whose shape is a compound holding all of their
 * shapes. The compound is built once in the constructor. Execute swaps the originals out for it,
 * and undo swaps them back.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.Commands
{
    public class JoinGeometryCommand : ProjectCommand
    {
        GeometryDataCollection _collection;
        GeometryData _geometry;

        IEnumerable<GeometryData> _items;

        public JoinGeometryCommand(ProjectCommandManager manager, GeometryDataCollection collection, IEnumerable<GeometryData> items)
            :base(manager)
        {
            _items = items;

            // MakeCompound initializes the empty compound, and each Add puts one source shape into
            // it; an empty input leaves the compound empty.
            OCBRep_Builder B1 = new OCBRep_Builder();

            var comp = new OCTopoDS_Compound();
            B1.MakeCompound(comp);
            
            foreach (var geom in items)
            {
                B1.Add(comp, geom.Shape);
            }

            // Only Name and Shape are set on the new item, and the name is fixed.
            _geometry = new GeometryData() { Name = "Joined geometry", Shape = comp };

            _collection = collection;
        }

        public override bool Execute()
        {
            // The originals leave before the joined item arrives; undo restores the originals
            // first and then removes the joined item.
            _collection.RemoveRange(_items);
            _collection.Add(_geometry);
            return true;
        }

        public override void Unexecute()
        {
            _collection.AddRange(_items);
            _collection.Remove(_geometry);
        }

        public override string Description
        {
            get { return TR.Translate("Geometry joined"); }
        }
    }
}
