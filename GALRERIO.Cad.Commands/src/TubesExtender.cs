/*
 * Builds one batch of extension commands that closes gaps between straight tubes. The constructor
 * keeps only the straight tubes of the input. GetCommand checks both ends of every tube, asks
 * GetNearTube for a partner tube, and adds an ExtendTubeCommand to the point it returns.
 * GetNearTube first tries partners whose intersection point passes the tube's IsOnTubeLine check,
 * then falls back to a search over all intersecting lines. Both searches keep the candidate whose
 * intersection lies closest to the end being checked, within a limit scaled from the partner's
 * maximum profile size.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    public class TubesExtender
    {
        #region Private Fields

        private List<StraightTube> _tubes;
        private ProjectCommandManager _manager;

        #endregion Private Fields

        #region Public Constructors

        public TubesExtender(IEnumerable<Tube> tubes, ProjectCommandManager manager)
        {
            _tubes = new List<StraightTube>();
            foreach (var t in tubes)
            {
                if (t is StraightTube)
                {

                    _tubes.Add(t as StraightTube);
                }
            }
            _manager = manager;
        }

        #endregion Public Constructors

        #region Private Methods

        private StraightTube GetNearTubeNear(StraightTube tubeToExtend, double maxAllowDistanceFactor, int end, out OCgp_Pnt extensionPoint)
        {
            StraightTube res = null;
            var dOld = double.NaN;
            extensionPoint = null;

            foreach (var st in _tubes)
            {
                if (st == tubeToExtend)
                {
                    continue;
                }
                var line = tubeToExtend.Line;
                var stLine = st.Line;

                if (OCUtils.ProjectIntersectLineLine(line, stLine,out var tp1, out var tp2))
                {

                    // The allowed gap grows with the candidate's profile. For example, with factor
                    // 2 and a maximum profile size of 50, only intersections closer than 100 to
                    // the end count.
                    var tubeDistance = st.MaterialDescription.MaxProfileSize * maxAllowDistanceFactor;
                    var projPoint = line.Value(tp1);
                    var p2 = stLine.Value(tp2);
                    var p1 = tubeToExtend.Point(end);



                    var dist1 = projPoint.Distance(p2);
                    // dist2 is the distance from the intersection point on the candidate's line to
                    // the end being checked; only this distance picks the winner.
                    var dist2 = p2.Distance(p1);

                    if (dist2 < tubeDistance)
                    {
                        // The null check is needed because dOld starts as NaN, and any comparison
                        // with NaN is false. The strict less-than keeps the earlier candidate on a
                        // tie.
                        if (res == null || dist2 < dOld)
                        {
                            dOld = dist2;
                            res = st;
                            // The extension point lies on the extended tube's own line, so moving
                            // the end there keeps the tube straight along its axis.
                            extensionPoint = projPoint;
                        }
                    }
                }
            }
            return res;
        }

        private StraightTube GetNearTubeOnTubeLine(StraightTube tubeToExtend, double maxAllowDistanceFactor, int end, out OCgp_Pnt extensionPoint)
        {
            StraightTube res = null;
            var dOld = double.NaN;
            extensionPoint = null;

            foreach (var st in _tubes)
            {
                if (st == tubeToExtend)
                {
                    continue;
                }
                var line = tubeToExtend.Line;
                var stLine = st.Line;



                if (OCUtils.ProjectIntersectLineLine(line, stLine,out var tp1, out var tp2))
                {

                    var tubeDistance = st.MaterialDescription.MaxProfileSize * maxAllowDistanceFactor;
                    var projPoint = line.Value(tp1);
                    var p2 = stLine.Value(tp2);

                    // This check is the only difference from GetNearTubeNear: the intersection
                    // point on the candidate's line must pass IsOnTubeLine for the tube being
                    // extended.
                    if (tubeToExtend.IsOnTubeLine(p2))
                    {
                        var p1 = tubeToExtend.Point(end);

                        var dist1 = projPoint.Distance(p2);
                        var dist2 = p2.Distance(p1);

                        if (dist2 < tubeDistance)
                        {
                            if (res == null || dist2 < dOld)
                            {
                                dOld = dist2;
                                res = st;
                                extensionPoint = projPoint;
                            }
                        }
                    }
                }
            }
            return res;
        }
        #endregion Private Methods

        #region Public Methods

        public ICommand GetCommand()
        {
            var batch = new BatchCommand(_manager, "GetCommand tubes");
            // The same factor applies to both ends of every tube and to both searches.
            var maxAllowDistanceFactor = 2.0;
            foreach (var st in _tubes)
            {
                // i is the end index, 0 or 1. Both ends can yield a command, so one tube may be
                // extended at both sides in the same batch. ExtendTubeCommand chooses its end
                // again by distance to the point.
                for (int i = 0; i < 2; i++)
                {
                    OCgp_Pnt pnt;
                    var stTo = GetNearTube(st, maxAllowDistanceFactor, i, out pnt);
                    if (stTo != null)
                    {
                        var cmd = new ExtendTubeCommand(_manager, st, pnt);
                        batch.AddCommand(cmd);
                    }
                }
            }
            return batch;
        }

        private StraightTube GetNearTube(StraightTube tubeToExtend, double maxAllowDistanceFactor, int end, out OCgp_Pnt extensionPoint)
        {
            // Zuerst nach Tube ohne Durchdringung
            var res = GetNearTubeOnTubeLine(tubeToExtend, maxAllowDistanceFactor, end, out extensionPoint);
            // The looser search runs only when the first finds nothing, and it overwrites the out
            // point.
            if (res == null)
            {
                res = GetNearTubeNear(tubeToExtend, maxAllowDistanceFactor, end, out extensionPoint);

            }
            return res;
        }

        #endregion Public Methods
    }
}
