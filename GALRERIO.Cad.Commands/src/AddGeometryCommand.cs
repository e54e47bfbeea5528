/*
 * Adds one geometry item to a given collection as an undoable step, and removes that same item on
 * undo. Before storing the item, the constructor moves an item that is still in the default group
 * into a group that it finds or creates in the manager's project.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Groups;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class AddGeometryCommand : ProjectCommand
    {
        GeometryDataCollection _collection;
        GeometryData _geometry;

        public AddGeometryCommand(ProjectCommandManager manager, GeometryDataCollection collection, GeometryData geometry)
            :base(manager)
        {
            // This runs at construction, not in Execute, so the manager's Project must already be
            // set. Undo leaves the new GroupId in place.
            if (ItemGroups.IsDefaultGroup(geometry.GroupId))
                geometry.GroupId = manager.Project.ItemGroups.GetOrCreateGroupByShapeItem(geometry).Id;
            _geometry = geometry;
            _collection = collection;
        }

        public override bool Execute()
        {
            _collection.Add(_geometry);
            return true;
        }

        public override void Unexecute()
        {
            _collection.Remove(_geometry);
        }

        public override string Description
        {
            get { return TR.Translate("Geometry added"); }
        }
    }
}
