/*
 * Moves one end of a straight tube to a new point on the tube's own line. That point is either a
 * given point projected onto the line, or the place where the line meets another tube's line. The
 * constructor picks the end nearest the new point and saves that end's old position. Execute moves
 * the end out and Unexecute moves it back, both only when an extension was found.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Command to extend a <see cref="StraightTube"/>
    /// </summary>
    public class ExtendTubeCommand : TubeCommand
    {
        #region Private Fields

        private OCgp_Pnt _newPoint;
        private OCgp_Pnt _oldPoint;
        private int _end;
        private bool _canExtend;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendTubeCommand"/> class.
        /// </summary>
        /// <param name="manager">      The manager</param>
        /// <param name="tubeToExtend"> The <see cref="StraightTube"/> to extend</param>
        /// <param name="point">        The point to extended to</param>
        public ExtendTubeCommand(ProjectCommandManager manager, StraightTube tubeToExtend, OCgp_Pnt point)
            : base(manager, tubeToExtend, TR.Translate("Tube extended"))
        {
            _newPoint = OCUtils.ProjectPointOnLine(point, StraightTube.Line);
            _canExtend = true;
            var d0 = Tube.Point(0).Distance(_newPoint);
            var d1 = Tube.Point(1).Distance(_newPoint);
            // The nearer end is chosen, and a tie picks end 1. Example: ends at 0 and 10 along the
            // line and a new point at 12 give d0 = 12 and d1 = 2, so end 1 moves.
            _end = d0 < d1 ? 0 : 1;
            _oldPoint = Tube.Point(_end);
        }

        public ExtendTubeCommand(ProjectCommandManager manager, StraightTube tubeToExtend, StraightTube tubeToExtendTo) : base(manager, tubeToExtend, TR.Translate("Tube extended"))
        {
            double p;
            double tp;
            _canExtend = OCUtils.ProjectIntersectLineLine(tubeToExtend.Point(0), tubeToExtend.Point(1), tubeToExtendTo.Point(0), tubeToExtendTo.Point(1), out p, out tp);
            // The next line scales p by the tube length, so p acts as a fraction along the tube. A
            // value of exactly 0 or 1 would put the new point on an existing end, so such results
            // are rejected.
            _canExtend = _canExtend && p != 0.0 && p != 1;
            if (_canExtend)
            {
                _newPoint = tubeToExtend.GetPointOnTube(p * tubeToExtend.Length);
                var d0 = Tube.Point(0).Distance(_newPoint);
                var d1 = Tube.Point(1).Distance(_newPoint);
                _end = d0 < d1 ? 0 : 1;
                _oldPoint = Tube.Point(_end);

            }
        }


        #endregion Public Constructors

        #region Public Methods

        private void DoExtend(OCgp_Pnt p)
        {
            StraightTube.ChangePoint(p, _end);
        }
        /// <summary>
        /// The execute
        /// </summary>
        /// <returns>True on succeed, false otherwise</returns>
        public override bool Execute()
        {
            if (_canExtend)
            { 
                DoExtend(_newPoint);
                return true;

            }
            return false;
        }

        /// <summary>
        /// The unexecute
        /// </summary>
        public override void Unexecute()
        {
            if (_canExtend)
            {
                DoExtend(_oldPoint);
            }
        }

        #endregion Public Methods
    }
}
