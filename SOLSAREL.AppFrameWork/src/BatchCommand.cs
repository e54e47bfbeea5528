using System.Collections.Generic;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Represents a command that combines multiple other commands into one entity.
    /// </summary>
    public class BatchCommand : UndoCommand
    {
        /// <summary>
        /// The collection of commands used to build this instance.
        /// </summary>
        protected List<UndoCommand> _commands = new List<UndoCommand>();

        /// <summary>
        /// Create a new instance of a command group with an optional description.
        /// </summary>
        /// <param name="description">An optional description of grouping of commands.</param>
        public BatchCommand(string description)
        {
            // The description may be null. The parameterless constructor passes null, and
            // ExecuteCommand later sets the description when it joins commands.
            this.Description = description;
        }

        public BatchCommand():this(null)
        {
        }

        /// <summary>
        /// Gets the count of commands in the group.
        /// </summary>
        public int Count { get { return _commands.Count; } }


        /// <summary>
        /// Add a range of commands to the group.
        /// </summary>
        /// <param name="commands">An array or enumerable list of commands to add.</param>
        public void AddCommandRange(IEnumerable<UndoCommand> commands)
        {
            // Adding only collects commands; nothing is executed until Execute is called, usually
            // through CommandManager.ExecuteCommand.
            foreach (UndoCommand command in commands)
                this.AddCommand(command);
        }

        /// <summary>
        /// Add a command to the end of the group.
        /// </summary>
        /// <param name="command">The command to add.</param>
        public void AddCommand(UndoCommand command)
        {
            _commands.Add(command);
        }

        /// <summary>
        /// Execute all commands in the group.
        /// </summary>
        /// <remarks>
        /// Commands are executed sequentially.  See remark on Undo() below for more
        /// about this restriction.
        /// </remarks>
        public override void Execute()
        {
            // An empty batch does nothing. If a command throws, the ones before it stay executed
            // and the rest are skipped.
            for (int i = 0; i < _commands.Count; i++)
                _commands[i].Execute();
        }

        /// <summary>
        /// Properly undo all commands in the group.
        /// </summary>
        /// <remarks>
        /// Commands MUST be undone in the exact OPPOSITE order they are executed, thus the reverse-for loop.  This
        /// insures that any processes dependent on prior actions will be properly undone.  Commands such as
        /// deleting an item must be undone in the proper order.
        /// </remarks>
        public override void Unexecute()
        {
            // Example: a batch of [add A, move A] undoes the move first, then removes A.
            for (int i = _commands.Count - 1; i >= 0; i--)
                _commands[i].Unexecute();
        }
    }

}
