/*
 * Wraps two delegates as an undoable command: Execute runs the first and Unexecute the second, so
 * any action and its inverse can join the undo history.
 */
using System;

namespace SOLSAREL.AppFrameWork
{
    public class ActionCommand : UndoCommand
    {
        readonly Action execute;
        readonly Action unexecute;

        public ActionCommand(Action execute, Action unexecute)
        {
            this.execute = execute;
            this.unexecute = unexecute;
        }

        public override void Execute()
        {
            this.execute();
        }

        public override void Unexecute()
        {
            this.unexecute();
        }
    }
}
