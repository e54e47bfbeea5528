/*
 * Base for commands that act on the current project, reached through the manager cast to
 * ProjectCommandManager. Its own Execute succeeds without doing anything, Unexecute does nothing,
 * and the description is empty.
 */
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Commands
{
        public class ProjectCommand : BaseCommand
    {
        public Project Project
        {
            get 
            {
                return ProjectCommandManager.Project;
            }
        }

        public ProjectCommand(ProjectCommandManager manager)
            : base(manager)
        {
  
        }

        public override bool Execute()
        {
            return true;
        }

        /// <summary>
        /// Null when Manager is a plain CommandManager; reading Project then throws
        /// NullReferenceException.
        /// </summary>
        public ProjectCommandManager ProjectCommandManager { get { return Manager as ProjectCommandManager; } }

        public override void Unexecute()
        {
            
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }
    }
}
