/*
 * Command manager bound to one project. Every execute, undo and redo is wrapped in the project's
 * bulk-update calls, and switching to a different project clears all history.
 */
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Commands
{
    public class ProjectCommandManager : CommandManager
    {

       private Project _project;
       public Project Project {
           get { return _project; }
           set {   
                    if (_project != value )
                    {
                        // History is cleared before switching, because stored commands hold items
                        // of the old project. Assigning the same project keeps the history.
                        Clear();
                        _project = value;
                    } 
               }
       }

        public override bool ExecuteCommand(ICommand command, bool undo)
        {
            // Project must be set before any command runs; with a null project this line throws.
            this.Project.BeginBulkUpdate();
            var result = base.ExecuteCommand(command, undo);
            this.Project.EndBulkUpdate();
            return result;
        }

        public override void Redo()
        {
            this.Project.BeginBulkUpdate();
            base.Redo();
            this.Project.EndBulkUpdate();
        }

        public override void Undo()
        {
            this.Project.BeginBulkUpdate();
            base.Undo();
            this.Project.EndBulkUpdate();
        }
    }
}
