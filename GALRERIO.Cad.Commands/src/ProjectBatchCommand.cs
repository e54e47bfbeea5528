/*
 * Wraps a BatchCommand so that a batch can be used where a ProjectCommand is required; execute and
 * undo forward to it. The description given here goes to the inner batch, and this wrapper's own
 * Description stays the empty string from ProjectCommand.
 */
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Commands
{
    public class ProjectBatchCommand : ProjectCommand
    {
        private BatchCommand _batchCommand;

        public ProjectBatchCommand(ProjectCommandManager manager, string description):
            base(manager)
        {
            _batchCommand = new BatchCommand(manager, description);
        }

        public void AddCommand(ICommand cmd)
        {
            _batchCommand.AddCommand(cmd);
        }

        public override bool Execute()
        {
            // Returns false for an empty batch, which keeps it off the undo stack.
            return _batchCommand.Execute();
        }

        public override void Unexecute()
        {
            _batchCommand.Unexecute();
        }
    }
}
