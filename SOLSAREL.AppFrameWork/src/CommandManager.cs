using System.Collections.Generic;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Implements an undo/redo manager using an underlying UndoCommand instance.
    /// </summary>
    public class CommandManager
    {
        /// <summary>
        /// An event that is triggered when an UndoCommand is undone via the Undo method.
        /// </summary>
        public event CommandManagerChangedHandler OnUndo;

        /// <summary>
        /// An event that is triggered when an UndoCommand is redone via the Redo method.
        /// </summary>
        public event CommandManagerChangedHandler OnRedo;

        /// <summary>
        /// An event that is triggered after all undone or redo commands have been executed.
        /// </summary>
        public event CommandManagerChangedHandler AfterExecute;

        /// <summary>
        /// An event that is triggered before any undone or redo commands have been executed.
        /// </summary>
        public event CommandManagerChangedHandler BeforeExecute;

        /// <summary>
        /// An event that is triggered when both stacks have been cleared.
        /// </summary>
        public event CommandManagerChangedHandler Cleared;

        /// <summary>
        /// The top of _undoStack is the most recent executed command. Any command here has had
        /// Execute run and Unexecute not yet run. _redoStack holds the reverse.
        /// </summary>
        protected Stack<UndoCommand> _undoStack = new Stack<UndoCommand>();
        protected Stack<UndoCommand> _redoStack = new Stack<UndoCommand>();

        /// <summary>
        /// Executes a command and adds it to the Undo stack, clearing the redo stack when new commands
        /// are created.
        /// </summary>
        /// <param name="command">The command to be executed.</param>
        /// <param name="joinWithPrevious">Set this value to true to join this command to the previous command (if any) for an
        /// undo.  This is logical when more than 1 command is required to produce a conceptual unit of work</param>
        public virtual void ExecuteCommand(UndoCommand command,bool joinWithPrevious = false)
        {
            //If we have an event handler, call the BeforeExecute
            BeforeExecute?.Invoke();

            // The command runs before it is pushed. If Execute throws, nothing is pushed and the
            // redo stack is kept, but AfterExecute still fires.
            try
            {
                // Execute the supplied command
                command.Execute();

                // If we are to join the last command...
                if (joinWithPrevious && this._undoStack.Count > 0)
                {
                    // Pop the last command used from the Undo stack
                    UndoCommand prevCommand = _undoStack.Pop();

                    // Creat a new batch command and add it to the Undo stack.
                    BatchCommand batchCommand = new BatchCommand();
                    // The joined entry keeps the earlier command's description, so the undo label
                    // does not change. Repeated joins nest: joining c onto batch(a,b) gives
                    // batch(batch(a,b), c).
                    batchCommand.Description = prevCommand.Description;

                    // Both commands have already run, so the batch is not executed here. On Undo
                    // it unexecutes command first, then prevCommand.
                    batchCommand.AddCommand(prevCommand);
                    batchCommand.AddCommand(command);

                                       // With joinWithPrevious set but an empty undo stack, the
                                       // command is pushed on its own.
                                       _undoStack.Push(batchCommand);
                }
                else
                {
                    // Simply add this command to the Undo stack.
                    _undoStack.Push(command);
                }
        
                // Since we have added/executed a command, clear the redo stack.
                this.ClearStack(_redoStack);

            }
            finally
            {
                // Call the AfterExecute event if we have one.
                AfterExecute?.Invoke();
            }
        }

        /// <summary>
        /// Identifies if there are commands currently executed in the Undo stack that can be undone when
        /// the Undo() method is called.
        /// </summary>
        /// <returns></returns>
        public bool CanUndo()
        {
            // Used to enable the Undo UI. Undo() with an empty stack returns without raising any
            // event.
            return (this._undoStack.Count > 0);
        }

        /// <summary>
        /// Undoes the last command executed through the ExecuteCommand method.  This method pops it from the Undo stack
        /// and pushes it on the Redo stack.
        /// </summary>
        public virtual void Undo()
        {
            // As long as there are command(s) to Undo...
            if (_undoStack.Count > 0)
            {
                //If we have an event handler, call the BeforeExecute
                BeforeExecute?.Invoke();

                // Event order is BeforeExecute, then OnUndo, then AfterExecute, and the last two
                // fire even if Unexecute throws.
                try
                {

                    //Retrieve the last command and push it onto the Redo stack.  We do
                    //this before the undo is execute so event handlers can determine
                    // which command was undone.
                    UndoCommand command = _undoStack.Pop();
                    // The command is moved to the redo stack before Unexecute. If Unexecute
                    // throws, it stays on the redo stack anyway.
                    _redoStack.Push(command);

                    //Execute the undo process.
                    command.Unexecute();

                }
                finally
                {
                    // alert the world of the change
                    OnUndo?.Invoke();

                    // Call the AfterExecute event if we have one.
                    AfterExecute?.Invoke();
                }
            }
        }

        /// <summary>
        /// Identifies if there are commands on the redo stack to be executed when the Redo() method
        /// is called.
        /// </summary>
        /// <returns></returns>
        public bool CanRedo()
        {
            return (this._redoStack.Count > 0);
        }

        /// <summary>
        /// Redoes the last executed undo process.  This executes the command on the top of the Redo stack,
        /// and pushes it back onto the Undo stack.
        /// </summary>
        public virtual void Redo()
        {
            // As long as there are command(s) to redo
            if (this._redoStack.Count > 0)
            {
                //If we have an event handler, call the BeforeExecute
                BeforeExecute?.Invoke();

                // Same as Undo in reverse: the command returns to the undo stack before Execute
                // and stays there if Execute throws. OnRedo and AfterExecute always follow.
                try
                {

                    // Return the command on the redo stack to the undo stack, but do so
                    // before the actual re-do takes place _redoStack.Pop
                    UndoCommand command = this._redoStack.Pop();
                    _undoStack.Push(command);

                    //Execute the command.
                    command.Execute();
                }
                finally
                {
                    // alert the world of the change;
                    OnRedo?.Invoke();

                    // Call the AfterExecute event if we have one.
                    AfterExecute?.Invoke();
                }
            }

        }

        /// <summary>
        /// Returns a description of the current command that wiould be undone by a call to Undo()
        /// </summary>
        public string UndoDescription
        {
            get
            {
                // return the description of the last command on the undo stack
                // Use PEEK, because the commend will be popped when Undo is called.
                if (!this.CanUndo())
                {
                    // null means "nothing to undo"; a command with a null Description also yields
                    // null.
                    return null;
                }

                return this._undoStack.Peek().Description;
            }
        }


        /// <summary>
        /// Returns a description of the current command that would be redone by a call to Redo()
        /// </summary>
        public string RedoDescription
        {
            get
            {
                // return the description of the last command on the Redo stack
                // Use PEEK, because the command will be popped when Redo is called.
                if (!this.CanRedo())
                {
                    return null;
                }
                return this._redoStack.Peek().Description;
            }
        }


        /// <summary>
        /// Clears both the undo and redo stacks
        /// </summary>
        public void Clear()
        {
            // Only Cleared is raised here, not BeforeExecute or AfterExecute. Listeners that
            // refresh on AfterExecute must also handle Cleared.
            this.ClearStack(_undoStack);
            this.ClearStack(_redoStack);

            Cleared?.Invoke();
        }


        /// <summary>
        /// Clears the given stack.
        /// </summary>
        /// <param name="stack">The stack to clear.</param>
        private void ClearStack(Stack<UndoCommand> stack)
        {
            stack.Clear();
        }
    }

}
