/*
 * Moves one end point of a straight tube. Execute and Unexecute both swap the tube's current end
 * point with the stored point, so they must alternate.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class ChangeTubePointCommand : TubeCommand
    {
        #region Private Fields

        private OCgp_Pnt _newPoint;
        /// <summary>
        /// End index passed unchanged to Point and ChangePoint.
        /// </summary>
        private int _end;
        #endregion Private Fields

        #region Public Constructors

        public ChangeTubePointCommand(ProjectCommandManager manager, StraightTube tube, OCgp_Pnt point, int end)
            : base(manager, tube, TR.Translate("Change tube point"))
        {
            _newPoint = point;
            _end = end;
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool Execute()
        {
            // The current end is read into a new OCgp_Pnt from its coordinates before the change.
            // That point then becomes the one the next call restores.
            var p = new OCgp_Pnt(Tube.Point(_end).XYZ());
            StraightTube.ChangePoint(_newPoint, _end);
            _newPoint = p;


            return true;
        }

        public override void Unexecute()
        {
            var p = new OCgp_Pnt(Tube.Point(_end).XYZ());
            StraightTube.ChangePoint(_newPoint, _end);
            _newPoint = p;
        }

        #endregion Public Methods
    }
}
