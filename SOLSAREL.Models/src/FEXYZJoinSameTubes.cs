using System;
using System.Collections.Generic;
using System.Linq;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Joins single-tube frames end to end into chains. Each pending frame is tried only against
    /// the most recently built frame.
    /// </summary>
    public class FEXYZJoinSameTubes
    {
        #region Props

        /// <summary>
        /// De nieuwe frames, frame is gemaakt met xyz opvulling
        /// alleen de tubes/profiles met dezelfde eigenschappen kunnen
        /// samengevoegd worden
        /// </summary>
        public IEnumerable<FEFrame> NewFrames => newFrames;

        #endregion

        #region Fields & CTor

        /// <summary>
        /// De nieuwe frames voor de ingegeven FETubeBases
        /// </summary>
        private List<FEFrame> newFrames = new List<FEFrame>();

        /// <summary>
        /// De frames die samengevoegd moeten worden met de nieuwe frames
        /// </summary>
        private List<FEFrame> framesToJoin = new List<FEFrame>();

        public FEXYZJoinSameTubes(List<FETubeBase> theTubes)
        {
            foreach (var tube in theTubes)
            {
                // Each tube first becomes its own frame, so all joining works on frames.
                var frame = FEFrameMaker.MakeFrameBaseTube(tube);
                framesToJoin.Add(frame);
            }

            // Each JoinTube call removes exactly one frame from framesToJoin, so this loop ends.
            while (framesToJoin.Count > 0)
            {
                JoinTube();
            }
        }

        #endregion

        #region Privates

        /// <summary>
        /// probeer alle frames die nog te verwerken zijn bij de tot nu toe
        /// samengevoegde tubes te voegen. Dit kan alleen als het snijpunt van
        /// twee aangrenzende punten van een tube dicht genoeg bij de frame ligt
        /// het punt mag dan ook niet te ver van de aansluiting van de twee
        /// tubes verwijderd liggen.
        /// 
        /// De maximale afwijking is 0.8 x de maximale profielmaat
        /// </summary>
        private void JoinTube()
        {
            // maak eerst een kopie van de lijst frames
            // die we gaan joinen te gaan joinen
            var frames = framesToJoin.ToList();

            /// probeer eerst alle frameToJoin te verbinden aan de
            /// laatst toegevoegde nieuwe frame
            foreach (var frameToJoin in frames)
            {
                // The loop runs over a copy because a successful join removes from framesToJoin.
                // The first frame that joins wins, and only one join happens per call.
                if (Join(frameToJoin))
                {
                    framesToJoin.Remove(frameToJoin);
                    return;
                }
            }

            // kunnen we niet joinen gewoon de eerste buizen pakken
            var frame = framesToJoin.First();
            // No pending frame fits the last new frame, so the first pending frame starts a new
            // chain.
            framesToJoin.Remove(frame);
            AddNew(frame);
        }

        private void AddNew(FEFrame frame) => newFrames.Add(frame);

        private bool Join(FEFrame frameToJoin)
        {
            // The very first frame always joins by becoming the first new frame.
            if (newFrames.Count == 0)
            {
                AddNew(frameToJoin);
                return true;
            }

            // Only the last new frame is ever extended; earlier frames are no longer touched.
            var lastFrame = newFrames.Last();

            // The pairings are tried as start-start, end-start, end-end, then start-end. The first
            // that fits wins, so start-start takes priority when several ends are near.
            return Join(frameToJoin, lastFrame);
        }

        private class Connection
        {
            public OCgp_Pnt PointJoin;
            public OCgp_Pnt PointFrame;
            public FETubeStraightPart PartToJoin;
            public FETubeStraightPart PartOfFrame;
        }

        /// <summary>
        /// soort aanhechting t.o.v. de tube
        /// </summary>
        private enum ConnectionType
        {
            Start,
            End
        }

        /// <summary>
        /// Start means the first straight part and its P1; End means the last straight part and its
        /// P2.
        /// </summary>
        private Connection GetConnection(FEFrame frameToJoin,
                                         FEFrame frame,
                                         ConnectionType joinType,
                                         ConnectionType frameType)
        {
            Connection info = new Connection();
            if (joinType == ConnectionType.Start)
            {
                info.PartToJoin = frameToJoin.AllStraightParts().First();
                info.PointJoin = info.PartToJoin.P1;
            }
            else
            {
                info.PartToJoin = frameToJoin.AllStraightParts().Last();
                info.PointJoin = info.PartToJoin.P2;
            }

            if (frameType == ConnectionType.Start)
            {
                info.PartOfFrame = frame.AllStraightParts().First();
                info.PointFrame = info.PartOfFrame.P1;
            }
            else
            {
                info.PartOfFrame = frame.AllStraightParts().Last();
                info.PointFrame = info.PartOfFrame.P2;
            }

            return info;
        }

        /// <summary>
        /// probeer een nieuwe frame te maken van de aantal gegeven frames
        /// </summary>
        private bool Join(FEFrame frameToJoin, FEFrame frame)
        {
            /// eerst de twee start (start-start)
            if (CanJoin(frameToJoin, frame, ConnectionType.Start, ConnectionType.Start))
                return true;

            /// laatste van de frame bij elkaar (start-end)
            if (CanJoin(frameToJoin, frame, ConnectionType.End, ConnectionType.Start))
                return true;

            /// nu de eind
            if (CanJoin(frameToJoin, frame, ConnectionType.End, ConnectionType.End))
                return true;

            if (CanJoin(frameToJoin, frame, ConnectionType.Start, ConnectionType.End))
                return true;

            return false;
        }

        /// <summary>
        /// kijk of de twee gegeven frame samengevoegd kunnen worden.
        /// De type geeft aan waar de snijpunten gevonden moeten worden.
        /// </summary>
        private bool CanJoin(FEFrame frameToJoin, FEFrame frame, ConnectionType jointType, ConnectionType frameType)
        {
            /// maximum afwijking dat een snijpunt mag hebben
            var maxProAfwijking = frameToJoin.GetProfile().MaxProfileSize * 0.8;

            /// de connections info
            var connInfo = GetConnection(frameToJoin, frame, jointType, frameType);

            // The tolerance comes from the joining frame's profile only. For example,
            // MaxProfileSize 50 allows 40. The centre-line crossing must lie within it of both
            // meeting ends.
            var intersection = GetIntersection(connInfo.PartToJoin, connInfo.PartOfFrame);
            
            if (IsNear(intersection, connInfo.PointFrame, connInfo.PointJoin, maxProAfwijking))
            {
                AppendFrame(frameToJoin, frame, intersection, jointType, frameType);
                return true;
            }

            return false;
        }

        private void AppendFrame(FEFrame frameToJoin,
                                 FEFrame frame,
                                 OCgp_Pnt intersection,
                                 ConnectionType joinType,
                                 ConnectionType frameType)
        {
            // Clones keep the source frames unchanged. Absolute points stay valid after reordering
            // and moving.
            FEXYZPoints xyzs = frame.XyzPoints.Clone();
            xyzs.MakeAbsoluteAll();

            /// als eerste punt van de frame niet op het snijpunt ligt
            /// draaien we de XYZpunten om
            if (frameType == ConnectionType.Start)
            {
                // After reversing, the meeting end of frame is its last point, which is then moved
                // onto the intersection without rounding.
                xyzs.Reverse();
            }
            // punten draaien dus moet het laatste ook nog draaien
            xyzs.ChangePoint(xyzs.Count - 1, intersection, solve: false);
            
            /// nu de te joinen frame
            FEXYZPoints joinXyzs = frameToJoin.XyzPoints.Clone();
            joinXyzs.MakeAbsoluteAll();

            var pointsToJoin = joinXyzs.Points.ToList();
            if (joinType == ConnectionType.End)
            {
                // Reversing puts the meeting end of frameToJoin first. That point is then dropped
                // because the intersection already stands for it.
                pointsToJoin.Reverse();
            }
            pointsToJoin.Remove(pointsToJoin.First());

            // en de punten joinen
            foreach (var xyzToJoin in pointsToJoin)
            {
                xyzs.AddPoint(xyzToJoin.Clone());
            }

            // The merged frame takes the profile of the frame being extended.
            Profile2D profile = frame.GetProfile();

            /// misschien is er geen buigtool
            BendTool bgToolEmpty = frame.GetBendTool();
            // The bend tool falls back from frame, to frameToJoin, then to a tool for this profile
            // using the CLR of the selected library tool.
            if (bgToolEmpty == null)
            {
                bgToolEmpty = frameToJoin.GetBendTool();
            }

            if (bgToolEmpty == null)
            {
                BendTool defBendTool = BendToolsLibrary.Instance.Selected;
                bgToolEmpty = BendTool.GetOrCreateTool(profile, defBendTool.CLR);
            }

            /// de frame is met xyz opvulling beschikbaar
            FEFrame newFrame = FEFrameMaker.MakeFrame(xyzs, profile,
                                                      bgToolEmpty,
                                                      fuse: false,
                                                      orginalFrame: frame,
                                                      upvectorHint: null);

            /// en deze vervangt de oude frame in de lijst
            int i = newFrames.IndexOf(frame);
            // frame is always the last new frame, so the merged frame takes its place and stays
            // last for the next join.
            newFrames[i] = newFrame;
        }
        /// <summary>
        /// gegeven snijpunt ligt het dicht genoeg bij de start punten van de twee tubes
        /// zodat het snijpunt van die twee tubes als een nieuw punt gebruikt kunnen worden
        /// </summary>
        private bool IsNear(OCgp_Pnt intersection, OCgp_Pnt p1, OCgp_Pnt p2, double tolerance)
        {
            // A missing intersection never counts as near.
            if (intersection == null) return false;
            if (p1.EqualPoint(intersection, tolerance) == false) return false;
            if (p2.EqualPoint(intersection, tolerance) == false) return false;
            return true;
        }

        /// <summary>
        /// de intersectie van de twee tube centerlines, null als ze elkaar niet snijden
        /// </summary>
        private OCgp_Pnt GetIntersection(FETubeStraightPart part1, FETubeStraightPart part2)
        {
            OCTopoDS_Edge ed1 = part1.GetCenterLineEdge();
            OCTopoDS_Edge ed2 = part2.GetCenterLineEdge();

            double param1 = 0, param2 = 0;
            // The nearest points are taken on the edge curves, so the crossing can lie beyond the
            // ends of the straight parts; IsNear bounds how far.
            OCGeom_Curve curve1 = ed1.Curve(out param1, out param1);

            OCGeom_Curve curve2 = ed2.Curve(out param1, out param2);

            var eee = new OCGeomAPI_ExtremaCurveCurve(curve1, curve2);
            if (eee.NbExtrema() > 0)
            {
                OCgp_Pnt p1 = new OCgp_Pnt();
                OCgp_Pnt p2 = new OCgp_Pnt();
                eee.NearestPoints(p1, p2);
                // Only a real crossing counts; skew or separate centre lines give null.
                if (p1.EqualPoint(p2))
                    return p1;
            }
            return null;
        }

        #endregion
    }
}
