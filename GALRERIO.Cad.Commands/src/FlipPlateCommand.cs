/*
 * Flips a plate as an undoable step. Undo calls Flip again and relies on a second flip to return
 * the plate to its first state.
 */
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class FlipPlateCommand : PlateCommand
    {
        public FlipPlateCommand(ProjectCommandManager manager, Plate plate) 
            : base(manager, plate, TR.Translate("Flip plate"))
        {
        }

        public override bool Execute()
        {
            Plate.Flip();
            return true;
        }
        public override void Unexecute()
        {
            Plate.Flip();
        }
   
    }
}
