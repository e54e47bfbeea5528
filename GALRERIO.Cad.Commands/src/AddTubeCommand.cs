/*
 * Undoable command that adds one tube to the project on Execute and removes it on Unexecute. The
 * static Batch builds a multi-tube command through TubeCommand.Batch with this type.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Groups;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Implements the <see cref="ICommand"/> to add a <see cref="Tube"/>
    /// </summary>
    public class AddTubeCommand : TubeCommand
    {
        #region Public Constructors

        public AddTubeCommand(ProjectCommandManager manager, Tube tube) : base(manager, tube, "Tube added")
        {
            // A tube still in the default group is moved into a group found or created from its
            // shape. This happens at construction, so Unexecute does not change the group back.
            if (ItemGroups.IsDefaultGroup(tube.GroupId))
            {
                tube.GroupId = manager.Project.ItemGroups.GetOrCreateGroupByShapeItem(tube).Id;
            }
        }

        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Tube> tubes)
        {
            return TubeCommand.Batch(manager, tubes, typeof(AddTubeCommand), "Tube added");
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool Execute()
        {
            Project.AddTube(Tube);
            return true;
        }

        public override void Unexecute()
        {
            Project.RemoveTube(Tube);
        }

        #endregion Public Methods
    }
}
