/*
 * Adds a set of geometry items to a collection in one undoable step, and removes the same set on
 * undo. During construction, each item still in the default group is given a group from the
 * manager's project.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class AddGeometryRangeCommand : ProjectCommand
    {
        GeometryDataCollection _collection;
        IEnumerable<GeometryData> _geometries;

        public AddGeometryRangeCommand(ProjectCommandManager manager, GeometryDataCollection collection, IEnumerable<GeometryData> geometries)
            :base(manager)
        {
            // The sequence is enumerated here and again on every Execute and Unexecute. If it is a
            // lazily built query that creates new objects on each pass, the items added later will
            // not carry the GroupId set here.
            foreach (var geometry in geometries)
            {
                if (CoreLib.Groups.ItemGroups.IsDefaultGroup(geometry.GroupId))
                    geometry.GroupId = manager.Project.ItemGroups.GetOrCreateGroupByShapeItem(geometry).Id;
            }
            _geometries = geometries;
            _collection = collection;
        }

        public override bool Execute()
        {
            _collection.AddRange(_geometries);
            return true;
        }

        public override void Unexecute()
        {
            _collection.RemoveRange(_geometries);
        }

        public override string Description
        {
            get { return TR.Translate("Geometry added"); }
        }
    }
}
