/*
 * Removes a tube from the project on Execute and adds it back on Unexecute. The static Batch
 * builds a command for many tubes through TubeCommand.Batch with this type.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Implements the <see cref="ICommand"/> to remove a <see cref="Tube"/>
    /// </summary>
    public class RemoveTubeCommand : TubeCommand
    {
        #region Public Constructors

        public RemoveTubeCommand(ProjectCommandManager manager, Tube tube) : base(manager, tube, "Tube removed")
        {
        }

        #endregion Public Constructors

        #region Public Methods

        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Tube> tubes)
        {
            return TubeCommand.Batch(manager, tubes, typeof(RemoveTubeCommand), "Tube removed");
        }

        public override bool Execute()
        {
            Project.RemoveTube(Tube);
            return true;
        }

        public override void Unexecute()
        {
            Project.AddTube(Tube);
        }

        #endregion Public Methods
    }
}
