/*
 * Adds a plate to the manager's project as an undoable step and removes it on undo. The Batch
 * helpers wrap one such command per plate in a single BatchCommand. The description passed to the
 * base is translated when it is read.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.CoreLib.Groups;

namespace GALRERIO.Cad.Commands
{
    public class AddPlateCommand : PlateCommand
    {
        public AddPlateCommand(ProjectCommandManager manager, Plate plate, ItemGroup group) : base(manager, plate, "Plate added") {
            // As with geometry, a plate still in the default group is moved into a group obtained
            // from the project, at construction time.
            if (ItemGroups.IsDefaultGroup(plate.GroupId))
                plate.GroupId = manager.Project.ItemGroups.GetOrCreateGroupByShapeItem(plate).Id;
        }

        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Plate> plates)
        {
            // Passes a null group; PlateCommand.Batch finds the per-plate constructor by
            // reflection.
            return Batch(manager, plates, null,  typeof(AddPlateCommand), "Plates added");
        }
        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Plate> plates, ItemGroup group)
        {
            return Batch(manager, plates, group,  typeof(AddPlateCommand), "Plates added");
        }

        public override bool Execute()
        {
            Project.AddPlate(Plate);
            return true;
        }
        public override void Unexecute()
        {
            Project.RemovePlate(Plate);
        }

   
    }
}
