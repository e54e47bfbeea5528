namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Represents a command that can be undone.
    /// </summary>
    public class UndoCommand
    {
        /// <summary>
        /// Inheritors must override this method with default or values/state assignments needed for their tasks.
        /// </summary>
        public virtual void Execute()
        {
        }

        /// <summary>
        /// Inheritors must override this method with a method that properly undoes the task performed
        /// in the Execute() method.
        /// </summary>
        public virtual void Unexecute()
        {
        }
        /// <summary>
        /// Shown through UndoDescription and RedoDescription. It may be null.
        /// </summary>
        public string Description { get; set; }
    }

}
