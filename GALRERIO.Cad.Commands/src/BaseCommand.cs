/*
 * Abstract root of every command here. It keeps the CommandManager that runs it, leaves Execute
 * and Unexecute to subclasses, and gives a generic description by default.
 */
namespace GALRERIO.Cad.Commands
{
    public abstract class BaseCommand : ICommand
    {
        public BaseCommand(CommandManager manager)
        {
            _manager = manager;
        }

        public CommandManager Manager
        {
            get { return _manager; }
            set { _manager = value; }
        }

        public abstract bool Execute();

        public abstract void Unexecute();

        public virtual string Description
        {
            get { return "Command"; }
        }

        /// <summary>
        /// Protected, so subclasses and the Manager property share one reference; ProjectCommand
        /// reads it back as a ProjectCommandManager.
        /// </summary>
        protected CommandManager _manager;
    }
}
