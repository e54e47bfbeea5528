/*
 * Removes a set of geometry items from a collection in one undoable step, and re-adds the same set
 * on undo without touching their groups.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class RemoveGeometryRangeCommand : ProjectCommand
    {
        GeometryDataCollection _collection;
        IEnumerable<GeometryData> _geometries;

        public RemoveGeometryRangeCommand(ProjectCommandManager manager, GeometryDataCollection collection, IEnumerable<GeometryData> geometries)
            :base(manager)
        {
            // Kept as given and enumerated on every execute and undo, so it must keep yielding the
            // same items. A query filtering this same collection would be empty after the removal.
            _geometries = geometries;
            _collection = collection;
        }

        public override bool Execute()
        {
            _collection.RemoveRange(_geometries);
            return true;
        }

        public override void Unexecute()
        {
            _collection.AddRange(_geometries);
        }

        public override string Description
        {
            get { return TR.Translate("Geometry removed"); }
        }
    }
}
