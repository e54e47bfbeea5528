/*
 * Applies a ReplacedTubes change to a project as an undoable step. Execute and Unexecute both call
 * Toggle, which applies the current replacement inside a bulk update and then calls Reverse on it.
 */
using System;
using System.Linq;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class ReplaceTubesCommand : BaseCommand
    {
        private ReplacedTubes _replace;
        Project _project;
        public ReplaceTubesCommand(CommandManager manager, ReplacedTubes replace, Project project)
            : base(manager)
        {
            _project = project;
            _replace = replace;
        }

        public override bool Execute()
        {
            Toggle();
            return true;
        }

        public override void Unexecute()
        {
            Toggle();
        }

        private void Toggle()
        {

            _project.BeginBulkUpdate();
            _replace.ReplaceTubesInProject(_project);
            _project.EndBulkUpdate();
            // Because both directions share Toggle, undo relies on Reverse making the next
            // ReplaceTubesInProject call undo the previous one.
            _replace.Reverse();
        }

        public override string Description
        {
            get { return TR.Translate("Add pos helpers"); }
        }
    }
}
