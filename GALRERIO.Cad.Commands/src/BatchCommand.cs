/*
 * Groups several commands so that the manager records them as one undo step. Execute runs them in
 * insertion order, and undo runs them from back to front.
 */
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    public class BatchCommand : BaseCommand
    {
        private List<ICommand> _commands = new List<ICommand>();
        private string _description;
    
        public BatchCommand(CommandManager manager, string description)
            : base(manager)
        {
            _description = description;
        }

        public int Count
        {
            get { return _commands.Count; }
        }

        public void AddCommand(ICommand command)
        {
            _commands.Add(command);
        }

        public override bool Execute()
        {
            for(int i=0; i<_commands.Count; i++)
                _commands[i].Execute();
            // The results of the inner Execute calls are ignored. An empty batch returns false, so
            // CommandManager.ExecuteCommand neither pushes it on the undo stack nor raises its
            // events.
            return _commands.Count > 0;
        }

        public override void Unexecute()
        {
            // Undoing from last to first lets a later command rely on state that an earlier one
            // created.
            for (int i = _commands.Count-1; i >= 0; i--)
                _commands[i].Unexecute();
        }

        public override string Description
        {
            get { return _description; }
        }

     
    }
}
