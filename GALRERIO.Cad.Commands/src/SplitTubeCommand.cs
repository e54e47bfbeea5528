/*
 * Splits a straight tube at a given length into two fixed straight tubes with its up vector,
 * profile and material. Both halves are built once in the constructor. Execute replaces the
 * original with the halves and selects them. Unexecute removes the halves, restores the original
 * and selects it.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Command to split <see cref="StraightTube"/>
    /// </summary>
    /// <seealso cref="TubeCommand"/>
    ///
    public class SplitTubeCommand : TubeCommand
    {
        #region Private Fields

        private Tube newTube1Id;
        private Tube newTube2Id;

        #endregion Private Fields

        #region Public Constructors

        public SplitTubeCommand(ProjectCommandManager manager, StraightTube t, double length)
            : base(manager, t, TR.Translate("Tube splitted"))
        {
            // The split point is the end of the first half and the start of the second, so the
            // halves meet exactly there and together span Point(0) to Point(1).
            var p1 = Tube.GetPointOnTube(length);
            var profile = new MaterialProfile2D(StraightTube.Profile, StraightTube.MaterialDescription);
            var newTube1 = new FixedStraightTube(StraightTube.UpVector, profile, StraightTube.Point(0), p1);
            var newTube2 = new FixedStraightTube(StraightTube.UpVector, profile, p1, StraightTube.Point(1));
            newTube1Id = newTube1;
            newTube2Id = newTube2;
        }


        private StraightTube NewTube1 => newTube1Id as StraightTube;
        private StraightTube NewTube2 => newTube2Id as StraightTube;

        #endregion Public Constructors

        #region Public Methods

        public override bool Execute()
        {
            Project.RemoveTube(Tube);

            Project.AddTube(NewTube1);
            Project.AddTube(NewTube2);
            NewTube1.Selected = true;
            NewTube2.Selected = true;

            return true;
        }

        public override void Unexecute()
        {
            Project.RemoveTube(NewTube1);
            Project.RemoveTube(NewTube2);

            Project.AddTube(Tube);
            Tube.Selected = true;
        }

        #endregion Public Methods
    }
}
