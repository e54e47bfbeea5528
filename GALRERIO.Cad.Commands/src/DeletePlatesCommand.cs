/*
 * Removes a set of plates from a plate collection as one undoable step, and adds the same set back
 * on undo. It derives from BaseCommand, so it works with any CommandManager and does not go
 * through the project.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class DeletePlatesCommand : BaseCommand 
    {
        private PlateCollection _platesCollection;
        private IEnumerable<Plate> _platesTobeRemoved;

        public DeletePlatesCommand(CommandManager manager, PlateCollection platesCollection, IEnumerable<Plate> platesTobeRemoved)
            :base(manager)
        {
            _platesCollection = platesCollection;
            // The sequence is enumerated again on every Execute and Unexecute, so it must yield
            // the same plates each time.
            _platesTobeRemoved = platesTobeRemoved;
        }

        public override bool Execute()
        {
            _platesCollection.RemoveRange(_platesTobeRemoved);
            return true;
        }

        public override void Unexecute()
        {
            _platesCollection.AddRange(_platesTobeRemoved);
        }

        public override string Description
        {
            get { return TR.Translate("Delete plates"); }
        }
    }
}
