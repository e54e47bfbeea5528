/*
 * Runs commands and keeps undo and redo history on two stacks. ExecuteCommand pushes a successful
 * command on the undo stack and empties the redo stack. Undo calls Unexecute on the top undo
 * command and moves it to redo; Redo calls Execute and moves it back. Changed is raised after
 * execute, undo and redo but not after Clear, and CommandExecuted only after ExecuteCommand.
 */
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    public class CommandManager
    {
        protected Stack<ICommand> _undoStack = new Stack<ICommand>();
        protected Stack<ICommand> _redoStack = new Stack<ICommand>();

        public event EventHandler CommandExecuted;
        public event EventHandler Changed;

        public bool ExecuteCommand(ICommand command)
        {
            return ExecuteCommand(command, true);
        }

        /// <summary>
        /// With undo false, the command still runs and both events fire, but the command is not
        /// recorded and the redo stack is kept.
        /// </summary>
        public virtual bool ExecuteCommand(ICommand command, bool undo)
        {
            // A command whose Execute returns false leaves both stacks untouched and raises no
            // events.
            if (command.Execute())
            {
                if (undo)
                {
                    _undoStack.Push(command);
                    // A new action drops redo history: after undoing A and then executing B, A can
                    // no longer be redone.
                    this.ClearStack(_redoStack);
                }

                if (this.CommandExecuted != null)
                    this.CommandExecuted(this, new EventArgs());

                if (this.Changed != null)
                    this.Changed(this, new EventArgs());

                return true;
            }
            return false;
        }

        public bool CanUndo()
        {
            return (_undoStack.Count > 0);
        }

        public virtual void Undo()
        {
            if (_undoStack.Count > 0)
            {
                ICommand command = _undoStack.Pop();
                command.Unexecute();
                _redoStack.Push(command);

                if (this.Changed != null)
                    this.Changed(this, new EventArgs());
            }
        }

        public bool CanRedo()
        {
            return (_redoStack.Count > 0);
        }

        public virtual void Redo()
        {
            if (_redoStack.Count > 0)
            {
                ICommand command = _redoStack.Pop();
                command.Execute();
                _undoStack.Push(command);

                if (this.Changed != null)
                    this.Changed(this, new EventArgs());
            }
        }

        public string UndoDescription
        {
            // Returns null, not an empty string, when the undo stack is empty.
            get { return (!CanUndo() ? null : _undoStack.Peek().Description); }
        }

        public string RedoDescription
        {
            get { return (!CanRedo() ? null : _redoStack.Peek().Description); }
        }

        /// <summary>
        /// Empties both histories without raising Changed.
        /// </summary>
        public void Clear()
        {
            this.ClearStack(_undoStack);
            this.ClearStack(_redoStack);
        }

        private void ClearStack(Stack<ICommand> stack)
        {
            stack.Clear();
        }
    }
}
