using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using System;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Delegate use in attribute changing
    /// </summary>
    public delegate void PropertyChangedHandler(string propertyName);

    /// <summary>
    /// Command generic interface
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Execute command
        /// </summary>
        /// <returns>True if succeed</returns>
        bool Execute();

        /// <summary>
        /// Descript undo to open potential Undo Window. If command Gui command. Name "Tube move" maybe better than TubeMoveCommand
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Undo it
        /// </summary>
        void Unexecute();

        /// <summary>
        /// The manager that owns this command and its undo history.
        /// </summary>
        CommandManager Manager { get; set; }
    }
}
