/*
 * Removes one geometry item from a collection as an undoable step, and adds it back on undo.
 * Unlike the add commands, it does not touch the item's group, so the restored item keeps its
 * GroupId.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class RemoveGeometryCommand : ProjectCommand
    {
        GeometryDataCollection _collection;
        GeometryData _geometry;

        public RemoveGeometryCommand(ProjectCommandManager manager, GeometryDataCollection collection, GeometryData geometry)
            :base(manager)
        {
            _geometry = geometry;
            _collection = collection;
        }

        public override bool Execute()
        {
            _collection.Remove(_geometry);
            return true;
        }

        public override void Unexecute()
        {
            // Re-added through Add; the former position is not recorded.
            _collection.Add(_geometry);

        }

        public override string Description
        {
            get { return TR.Translate("Geometry removed"); }
        }
    }
}
