/*
 * Removes a plate from the project through Project.RemovePlate as an undoable step, and re-adds it
 * with Project.AddPlate on undo. It mirrors AddPlateCommand without the group assignment.
 */
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;


namespace GALRERIO.Cad.Commands
{
    public class RemovePlateCommand : PlateCommand
    {
        public RemovePlateCommand(ProjectCommandManager manager, Plate plate)
            : base(manager, plate, "Plate removed")
        {
        }

        public override bool Execute()
        {
            Project.RemovePlate(Plate);
            return true;
        }
        public override void Unexecute()
        {
            Project.AddPlate(Plate);
        }

     }
}
