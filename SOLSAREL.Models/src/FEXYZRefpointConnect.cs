/*
 * Snaps tube frames onto each other where their center lines meet. Every pair of frames is tested
 * segment by segment: ends lying near another segment are moved onto it, and crossings inside a
 * segment become relative ref points. The constructor keeps a fixed order. End pairs are found and
 * applied, every FrameInfo is re-solved so its segments reflect the moved ends, and only then are
 * ref-point pairs searched on the updated geometry. All edits go to per-frame clones cached in
 * frameInfos, so the original frames are not edited. Frames marked modified are rebuilt and
 * exposed through NewFrames, with their originals in OldFrames.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class FEXYZRefpointConnect
    {
        /// <summary>
        /// A straight segment between two consecutive def points, with its length and an edge along
        /// it used for the curve-curve distance search.
        /// </summary>
        class PointPart
        {
            public PointPart(FEXYZPoint p1, FEXYZPoint p2)
            {
                P1 = p1;
                P2 = p2;
                Lenght = P1.GetPoint().Distance(P2.GetPoint());
                CenterLineEdge = TopoExtensions.MakeEdgeTo(P1.GetPoint(), P2.GetPoint());
            }

            public FEXYZPoint P1 { get; }
            public FEXYZPoint P2 { get; }
            public double Lenght { get; }
            public OCTopoDS_Edge CenterLineEdge { get; }
        }

        /// <summary>
        /// Per-frame working state: a clone of the frame's points that the snapping passes edit,
        /// the segments built from it, and a flag telling whether anything was changed.
        /// </summary>
        class FrameInfo
        {
            public FEFrame OrginalFrame { get; }
            public FEXYZPoints NewPoints { get; }
            public IEnumerable<PointPart> PointPairs { get; private set; }
            public bool Modified { get; set; }
            public FrameInfo(FEFrame orginalFrame)
            {
                this.Modified = false;

                OrginalFrame = orginalFrame;
                // Cloned so ChangeEndPoint and AddRefPoint never edit the original frame's points.
                NewPoints = OrginalFrame.XyzPoints.Clone();
                Update();
            }

            /// <summary>
            /// Must be called after end points move, because PointPairs is rebuilt only here;
            /// segments built before would still hold the old coordinates.
            /// </summary>
            internal void Update()
            {
                NewPoints.SolvePoints();
                PointPairs = FromXYZPoints(NewPoints);
            }

            /// <summary>
            /// Links each def point to the next: n def points give n - 1 segments, and fewer than
            /// two give none.
            /// </summary>
            private static List<PointPart> FromXYZPoints(FEXYZPoints points)
            {
                List<PointPart> result = new List<PointPart>();
                FEXYZPoint last = null;
                foreach (var p in points.GetDefPoints())
                {
                    if (null != last)
                    {
                        result.Add(new PointPart(last, p));
                    }
                    last = p;
                }

                return result;
            }

            internal FEFrame MakeNewFrame()
            {
                var profile = OrginalFrame.GetProfile();
                var tool = GetTool();
                NewPoints.SolvePoints();
                return FEFrameMaker.MakeFrame(NewPoints, profile, tool, false, OrginalFrame, null);
            }

            /// <summary>
            /// Uses the frame's own bend tool, or else gets or creates one for the frame's profile
            /// from the library's selected entry.
            /// </summary>
            private BendTool GetTool()
            {

                BendTool tool = OrginalFrame.GetBendTool();


                if (null == tool)
                {
                    var profile = OrginalFrame.GetProfile();
                    var lib = BendToolsLibrary.Instance.Selected;
                    tool = BendTool.GetOrCreateTool(profile, lib.CLR);
                }

                return tool;
            }
        }


        /// <summary>
        /// The two sides of a closest-approach result between segments of two frames, classified
        /// once in the constructor into a PartType.
        /// </summary>
        class PartInfoPair
        {
            public PartInfo Part1 { get; }
            public PartInfo Part2 { get; }

            private double IntersecTolerance { get; }

            /// <summary>
            /// True only when the two nearest points coincide as judged by IsZero.
            /// </summary>
            public bool IsExactIntersection => DistanceOfIntersection.IsZero();

            private PartType PartType { get; }

            public PartInfoPair(PartInfo part1, PartInfo part2, double intersecTolerance)
            {
                IntersecTolerance = intersecTolerance;
                Part1 = part1;
                Part2 = part2;
                DistanceOfIntersection = Part1.Intersection.Distance(Part2.Intersection);
                PartType = GetPartType();
            }

            public IEnumerable<PartInfo> GetEnds()
            {
                if (Part1.ConnectionType == ConnectionType.End)
                {
                    yield return Part1;
                }

                if (Part2.ConnectionType == ConnectionType.End)
                {
                    yield return Part2;
                }
            }

            public IEnumerable<PartInfo> GetRefs()
            {
                if (Part1.ConnectionType == ConnectionType.RefPoint)
                {
                    yield return Part1;
                }

                if (Part2.ConnectionType == ConnectionType.RefPoint)
                {
                    yield return Part2;
                }
            }

            public double DistanceOfIntersection { get; }

            private bool IntersectionTooFar()
            {
                return DistanceOfIntersection > IntersecTolerance;
            }

            /// <summary>
            /// Order matters. A gap above tolerance or an Outside side gives Invalid first. Two
            /// refs or two ends need an exact meeting, so two ends with a small nonzero gap fall
            /// through to EndAndRef, as does any mix of end and ref.
            /// </summary>
            private PartType GetPartType()
            {
                if (IntersectionTooFar())
                {
                    return PartType.Invalid;
                }

                if (Part1.ConnectionType == ConnectionType.Outside ||
                    Part2.ConnectionType == ConnectionType.Outside)
                {
                    return PartType.Invalid;
                }
                if (Part1.ConnectionType == ConnectionType.RefPoint &&
                    Part2.ConnectionType == ConnectionType.RefPoint &&
                    IsExactIntersection)
                {
                    return PartType.BothRefs;
                }

                if (Part1.ConnectionType == ConnectionType.End &&
                    Part2.ConnectionType == ConnectionType.End &&
                    IsExactIntersection)
                {
                    return PartType.BothEnds;
                }


                return PartType.EndAndRef;
            }

            public bool IsConnected()
            {
                return PartType != PartType.Invalid;
            }

            internal PartInfo GetOther(PartInfo info)
            {
                if (info == Part1)
                {
                    return Part2;
                }
                if (info == Part2)
                {
                    return Part1;
                }
                return null;
            }

            /// <summary>
            /// Used by GetPairs to pick pairs for the end pass or the ref pass.
            /// </summary>
            internal bool HasConnection(ConnectionType type)
            {
                if (Part1.ConnectionType == type)
                {
                    return true;
                }
                if (Part2.ConnectionType == type)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// One side of a pair: where its segment comes closest to the other segment and how that
        /// spot relates to the segment's ends.
        /// </summary>
        class PartInfo
        {
            public PointPart Part { get; }
            public OCgp_Pnt Intersection { get; }
            public ConnectionType ConnectionType { get; }
            public DirectionType DirectionType { get; }
            public double DistanceToP1 { get; }
            public double DistanceToP2 { get; }
            public FrameInfo FrameInfo { get; }

            public PartInfo(FrameInfo frameInfo, PointPart part, OCgp_Pnt intersection, double paramOfIntersection, double endTolerance)
            {
                FrameInfo = frameInfo;
                Part = part;
                Intersection = intersection;

                DistanceToP1 = intersection.Distance(part.P1.GetPoint());
                DistanceToP2 = intersection.Distance(part.P2.GetPoint());

                // Forward means the nearest point is closer to P1, so ChangeEndPoint moves P1;
                // otherwise it moves P2.
                DirectionType = DistanceToP1 < DistanceToP2 ? DirectionType.Forward : DirectionType.Reversed;

                // Ends are checked before the interior, so a point within tolerance of either end
                // counts as End even when it lies inside the segment. Example: length 100,
                // tolerance 30; a point 10 from P1 is End and Forward, and one 50 from P1 is
                // RefPoint.
                if (DistanceToP1 < endTolerance)
                {
                    ConnectionType = ConnectionType.End;
                    return;
                }

                if (DistanceToP2 < endTolerance)
                {
                    ConnectionType = ConnectionType.End;
                    return;
                }


                // The curve parameter is compared with the length, so it is treated as the
                // distance from P1; both bounds are exclusive.
                if (paramOfIntersection > 0 && paramOfIntersection < part.Lenght)
                {
                    ConnectionType = ConnectionType.RefPoint;
                    return;
                }

                ConnectionType = ConnectionType.Outside;
            }
        }
        /// <summary>
        /// Closest points and their curve parameters: P1 and U1 on the first segment's curve, P2
        /// and U2 on the second's.
        /// </summary>
        class Intersection
        {
            public OCgp_Pnt P1 { get; }
            public OCgp_Pnt P2 { get; }
            public double U1 { get; }
            public double U2 { get; }

            public Intersection(OCgp_Pnt p1, OCgp_Pnt p2, double u1, double u2)
            {
                P1 = p1;
                P2 = p2;
                U1 = u1;
                U2 = u2;
            }
        }
        /// <summary>
        /// Filled lazily by GetFrameInfo and shared by both passes, so ref points are added to the
        /// same clones whose ends were already moved.
        /// </summary>
        private Dictionary<FEFrame, FrameInfo> frameInfos;

        private List<FEFrame> newFrames;
        private List<FEFrame> oldFrames;

        public IEnumerable<FEFrame> NewFrames => newFrames;
        public IEnumerable<FEFrame> OldFrames => oldFrames;

        /// <summary>
        /// True once at least one frame was rebuilt; a single input frame, or no snapping, leaves
        /// it false.
        /// </summary>
        public bool IsDone
        {
            get
            {
                return newFrames.Count > 0;
            }
        }
        public FEXYZRefpointConnect(IEnumerable<FEFrame> frames)
        {
            frameInfos = new Dictionary<FEFrame, FrameInfo>();
            newFrames = new List<FEFrame>();
            oldFrames = new List<FEFrame>();

            foreach (var p in GetPairs(frames, ConnectionType.End))
            {
                ChangeEndPoints(p);
            }

            foreach (var f in frameInfos.Values)
            {
                f.Update();
            }

            foreach (var p in GetPairs(frames, ConnectionType.RefPoint))
            {
                AddRefPoints(p);
            }

            // Only frames whose clone was changed are rebuilt. Each rebuilt frame and its original
            // are added at matching positions of the two lists.
            foreach (var frame in frameInfos.Values)
            {
                if (frame.Modified)
                {

                    newFrames.Add(frame.MakeNewFrame());

                    oldFrames.Add(frame.OrginalFrame);
                }
            }
        }

        /// <summary>
        /// target is set to the other side of the first end and then kept. For two ends, Part1's
        /// end moves onto Part2's nearest point, and Part2's end is then moved to that same point,
        /// so both ends meet there. With a single end, that end moves onto the ref segment's
        /// nearest point.
        /// </summary>
        private void ChangeEndPoints(PartInfoPair info)
        {
            // iterate throuh all ends
            // find other
            // change endpoint of end
            PartInfo target = null;
            foreach (var end in info.GetEnds())
            {
                var other = info.GetOther(end);
                if (null == target)
                {
                    target = other;
                }
                ChangeEndPoint(end, target);
            }
        }

        private static void ChangeEndPoint(PartInfo endInfo, PartInfo other)
        {

            var frameInfo = endInfo.FrameInfo;
            var points = frameInfo.NewPoints;
            FEXYZPoint point = null;
            if (endInfo.DirectionType == DirectionType.Forward)
            {
                // change P1
                point = points.GetPointById(endInfo.Part.P1.ID);
            }
            else
            {
                // change P2
                point = points.GetPointById(endInfo.Part.P2.ID);
            }

            // Skips points already at the target, so a frame is not marked modified without a
            // change.
            if (!point.EqualPoint(other.Intersection))
            {
                var index = points.IndexOfPoint(point);
                points.ChangePoint(index, other.Intersection, true);
                frameInfo.Modified = true;
            }
        }

        private void AddRefPoints(PartInfoPair refPoint)
        {

            foreach (var point in refPoint.GetRefs())
            {
                AddRefPoint(point);
            }
        }

        /// <summary>
        /// Adds a ref point only when no point of the clone already sits at the intersection, so
        /// repeated pairs add no duplicates.
        /// </summary>
        private static void AddRefPoint(PartInfo refInfo)
        {
            var frameInfo = refInfo.FrameInfo;
            var points = frameInfo.NewPoints;
            if (points.FindIndex(refInfo.Intersection) == -1)
            {

                var point = points.GetPointById(refInfo.Part.P1.ID);
                var pindex = points.IndexOfPoint(point);
                var newPoint = points.AddRefPoint(pindex);
                newPoint.RefPointData.IsRelative = true;
                // Fraction of the segment measured from P1: 40 along a segment 160 long gives
                // 0.25.
                newPoint.RefPointData.RelativeValue = refInfo.DistanceToP1/refInfo.Part.Lenght;
                frameInfo.Modified = true;
            }
        }

        private FrameInfo GetFrameInfo(FEFrame frame)
        {
            if (!frameInfos.ContainsKey(frame))
            {
                frameInfos.Add(frame, new FrameInfo(frame));
            }
            return frameInfos[frame];
        }

        /// <summary>
        /// Visits each unordered pair of frames once, with j starting at i + 1. The result is
        /// filled into a list, so every pair is found before any point is edited.
        /// </summary>
        private List<PartInfoPair> GetPairs(IEnumerable<FEFrame> frames, ConnectionType type)
        {
            var pair = new List<PartInfoPair>();
            var list = frames.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                var frame1 = list[i];
                for (int j = i + 1; j < list.Count; j++)
                {
                    var frame2 = list[j];
                    pair.AddRange(GetPairs(frame1, frame2, type));
                }
            }

            return pair;
        }
        private IEnumerable<PartInfoPair> GetPairs(FEFrame frame1, FEFrame frame2, ConnectionType type)
        {
            var frameInfo1 = GetFrameInfo(frame1);
            var frameInfo2 = GetFrameInfo(frame2);

            var pairs1 = frameInfo1.PointPairs;
            var pairs2 = frameInfo2.PointPairs;

            // Both tolerances are 1.5 times the first frame's largest profile size, e.g. 30 for a
            // size of 20; the second frame's profile is not used.
            var endTolerance = frame1.GetProfile().MaxProfileSize * 1.5;
            var intersectTolerance = frame1.GetProfile().MaxProfileSize * 1.5;
            foreach (var part1 in pairs1)
            {
                foreach (var part2 in pairs2)
                {
                    var intersection = GetIntersection(part1, part2);
                    if (null != intersection)
                    {

                        var info1 = new PartInfo(frameInfo1, part1, intersection.P1, intersection.U1, endTolerance);
                        var info2 = new PartInfo(frameInfo2, part2, intersection.P2, intersection.U2, endTolerance);

                        var pair = new PartInfoPair(info1, info2, intersectTolerance);
                        if (pair.IsConnected() && pair.HasConnection(type))
                        {
                            yield return pair;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the nearest points of the two segment curves and their parameters at the lowest
        /// distance, or null when the extrema search finds no solution.
        /// </summary>
        private static Intersection GetIntersection(PointPart part1, PointPart part2)
        {
            var edge1 = part1.CenterLineEdge;
            var edge2 = part2.CenterLineEdge;

            var c1 = edge1.Curve();
            var c2 = edge2.Curve();
            var ecc = new OCGeomAPI_ExtremaCurveCurve(c1, c2);
            if (ecc.NbExtrema() > 0)
            {

                OCgp_Pnt p1 = new OCgp_Pnt();
                OCgp_Pnt p2 = new OCgp_Pnt();
                double d1 = 0; double d2 = 0;
                ecc.NearestPoints(p1, p2);
                ecc.LowerDistanceParameters(ref d1, ref d2);
                return new Intersection(
                    p1, p2, d1, d2);
            }
            return null;
        }

        enum ConnectionType
        {
            RefPoint,
            End,
            Outside
        }
        enum DirectionType
        {
            Forward,
            Reversed
        }
        enum PartType
        {
            BothEnds,
            BothRefs,
            EndAndRef,
            Invalid
        }
    }
}
