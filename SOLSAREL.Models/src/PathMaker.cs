/*
 * Turns a chain of 3D wire points into a CamPath of PathPoints that lie on a surface.
 * MakeCutPathFromPoints can reverse the points and resamples them along a curve built from them.
 * It then snaps each point onto the surface with a To2D/To3D round trip through the calculator.
 * Open wires get start and end shifts plus leads; closed wires get a chosen start point, lead-in,
 * overcut and lead-out. The curve built while resampling is kept in constructedWire and read later
 * for curvature and path flags, so it has to exist before points are made. MakeFromSketch builds a
 * path from sketch 2D points and adds no leads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    public class PathMaker
    {
        /// <summary>
        /// Points made from a 3D or 2D position go through To3D, which can return null off the
        /// surface; such points are dropped, or the previous point is kept.
        /// </summary>
        private ISurfaceCoordCalculator calculator;

        /// <summary>
        /// Null when the maker comes from MakeFromSketch, because only the cut-path route reads it.
        /// </summary>
        private PathMakerInput input;

        /// <summary>
        /// Set by UniformPoints and left null when fewer than two points are given or for sketch
        /// paths. MakePath and the curvature lookup in MakePathPoint read it, so resampling has to
        /// run before points are made.
        /// </summary>
        private ConstructWireFromPoints constructedWire;
        /// <summary>
        /// Supplies the wire whose vertices are forced into the resampled parameters, so its
        /// corners survive.
        /// </summary>
        private ContourWiresInfo wireInfo;
        /// <summary>
        /// A closed-wire start hint closer than this to an existing path point reuses that point
        /// instead of inserting a new one.
        /// </summary>
        private static double STARTPOINT_MIN_DISTANCE = 0.5;

        private PathMaker(ISurfaceCoordCalculator calculator, PathMakerInput input, ContourWiresInfo wireInfo)
        {
            this.calculator = calculator;
            this.input = input;
            this.wireInfo = wireInfo;
        }

        public CamPath MakeCutPathFromPoints(IEnumerable<OCgp_Pnt> wirePoints)
        {
            var pathPoints = new List<PathPoint>();
            var points = wirePoints.ToList();
            // Reversing happens before resampling, so both the whole cut direction and which end
            // counts as the start flip.
            if (input.Reversed)
                points.Reverse();

            if (points.Count >= 2)
            {
                var deflection = input.Deflection;
                // A zero deflection would make sampling degenerate, so 0.01 is used instead.
                if (deflection.IsZero())
                    deflection = 0.01;
                points = UniformPoints(points, deflection);
            }
            foreach (var p in points)
            {
                var pp = MakePathPoint(p);
                if (pp != null)
                {
                    // Duplicates are removed wherever they occur, not only next to each other.
                    // This drops the closing copy that MakeUniform appends for a closed wire, and
                    // the closed-wire step appends it again.
                    if (!Contains(pathPoints, pp))
                        pathPoints.Add(pp);
                }
            }
            if (input.IsOpenWire)
                MakeStartPointAndLeadsForOpenWire(pathPoints);
            else
                MakeStartPointAndLeadsForClosedWire(pathPoints);

            var retVal = MakePath(pathPoints);
            // Runs after MakePath because it reads the 3D points of the finished path.
            UpdateCamPathCenterPoint(retVal);

            return retVal;
        }

        /// <summary>
        /// Takes the midpoint of the bounding box of the path's 3D points, maps it to 2D and back
        /// onto the surface, and stores it as a Drill point. The center is left unset if either
        /// mapping returns null.
        /// </summary>
        private void UpdateCamPathCenterPoint(CamPath newpath)
        {
            var bounds = new BoundsXYZ(newpath.GetPoints3D());
            var center = bounds.MidPoint();
            if (center != null)
            {
                var center2d = calculator.To2D(center);
                if (center2d != null)
                    newpath.CenterPoint = MakePathPoint(center2d, MotionType.Drill);
            }
        }



        /// <summary>
        /// Flags and length come from the resampling curve when there is one; otherwise the CamPath
        /// keeps its defaults.
        /// </summary>
        private CamPath MakePath(List<PathPoint> pathPoints)
        {
            var retVal = new CamPath(pathPoints);
            if (constructedWire != null)
            {
                retVal.IsCircle = constructedWire.SingleCircle != null;
                retVal.Length = constructedWire.TotalLength;
                retVal.IsPlaner = constructedWire.IsPlanar;
            }

            return retVal;
        }

        /// <summary>
        /// Falls back to the input points when no wire could be built or resampling fails, so a bad
        /// curve never empties the path.
        /// </summary>
        private List<OCgp_Pnt> UniformPoints(List<OCgp_Pnt> points, double maxDelfection)
        {
            MakeConstructionWire(points, maxDelfection);

            if (constructedWire.Wire != null)
            {
                var uniformPoints = MakeUniform(maxDelfection);
                if (uniformPoints != null)
                    return uniformPoints;
            }

            return points;
        }

        private void MakeConstructionWire(List<OCgp_Pnt> points, double maxDelfection)
        {
            constructedWire = new ConstructWireFromPoints(points, 2 * maxDelfection, maxDelfection);
        }

        /// <summary>
        /// Collects curve parameters from three sources: deflection-driven samples, projections of
        /// the outer wire's vertices, and evenly spaced stations on straight edges. It then merges
        /// near-equal parameters, sorts them and evaluates the curve at each one. Returns null on
        /// failure so the caller uses the raw points.
        /// </summary>
        private List<OCgp_Pnt> MakeUniform(double maxDelfection)
        {
            try
            {
                var uniformParams = new List<double>();
                var curve = constructedWire.CompCurve;
                var u0 = curve.FirstParameter();
                var u1 = curve.LastParameter();
                // Very large end parameters make resampling give up; null sends UniformPoints back
                // to the input points.
                if (u1 > 100000000000)
                    return null;


                // Samples the curve so the chord deviation stays within maxDelfection; the samples
                // are numbered from 1, hence the loop bounds.
                var maker = new OCGCPnts_QuasiUniformDeflection(curve, maxDelfection, u0, u1);
                int count = maker.NbPoints();
                for (int j = 1; j <= count; j++)
                {
                    double u = maker.Parameter(j);
                    uniformParams.Add(u);
                }

                // Each vertex of the original wire, or of the outer wire if there is no original,
                // is projected onto the curve and its parameter added, so sharp corners are not
                // cut off by sampling.
                var outerWire = wireInfo.OriginalWire ?? wireInfo.OuterWire3D;
                if (outerWire != null)
                    foreach (var p in TopoCast.PointsOfWire(outerWire))
                    {
                        var minimalExtreme = ProjectPointOnWire.GetMinimalExtreme(curve, p);
                        if (minimalExtreme != null)
                            uniformParams.Add(minimalExtreme.Parameter());
                    }

                // Splits long straight edges into equal pieces. The running edge length is added
                // directly as a curve parameter.
                if (input.MaxSegmentLengthStraightEdges > 0)
                {
                    double length = 0;
                    foreach (var edge in constructedWire.Wire.EdgesOfWire())
                    {
                        var curv = edge.Curve();
                        var eLength = edge.Length();
                        if (curv is OCGeom_Line)
                        {
                            // Example: eLength 10 and a maximum of 3 give count_ 3 and spacing
                            // 3.33, so the parameters length+3.33 and length+6.67 are added; an
                            // edge shorter than twice the maximum gets nothing.
                            int count_ = (int)(eLength / input.MaxSegmentLengthStraightEdges);

                            if (count_ > 1)
                            {
                                var spacing = (eLength / count_);
                                for (int j = count_ - 1, i = 0; i < j; i++)
                                {
                                    var these = length + ((i + 1) * spacing);
                                    uniformParams.Add(these);
                                }
                            }
                        }

                        length += eLength;
                    }
                }
                // Parameters that DoubleComparer(0.1) treats as equal are merged. The sort then
                // treats values that EqualValue considers equal as equal.
                uniformParams = uniformParams.Distinct(new DoubleComparer(0.1)).ToList();
                uniformParams.Sort((a, b) => a.EqualValue(b) ? 0 : a > b ? 1 : -1);

                // When the curve runs with a falling parameter range, the order is flipped to
                // match it.
                if (u0 > u1)
                    uniformParams.Reverse();
                var uniformPoints = new List<OCgp_Pnt>();
                foreach (var u in uniformParams)
                    uniformPoints.Add(curve.Value(u));

                // A closed wire repeats its first point at the end so the sampled loop returns to
                // its start.
                if (constructedWire.Wire.Closed())
                    uniformPoints.Add(uniformPoints.First());

                return uniformPoints;
            }
            catch (Exception e)
            {
                Log(e);
                return null;
            }
        }

        /// <summary>
        /// The 2D/3D round trip moves the point onto the surface and gives it the surface normal;
        /// returns null if the point cannot be mapped back.
        /// </summary>
        private PathPoint MakePathPoint(OCgp_Pnt p, MotionType motionType = MotionType.Feed)
        {
            var p2d = calculator.To2D(p);
            var suCo = calculator.To3D(p2d);
            if (suCo != null)
                return MakePathPoint(suCo, motionType);
            return null;
        }

        /// <summary>
        /// Moves both ends of an open path inward along their end segments, then adds optional lead
        /// points pointing outward from each end. Paths with fewer than two points are left as they
        /// are.
        /// </summary>
        private void MakeStartPointAndLeadsForOpenWire(List<PathPoint> pathPoints)
        {
            if (pathPoints.Count < 2)
                return;
            var overlap = 0.2;
            var item = pathPoints[0];
            var next = pathPoints[1];


            // Example: with StartOffset 1 the start moves 0.2 and then 1 toward the second point,
            // 1.2 in all, with each step snapped to the surface.
            var dir = item.Point.Direction(next.Point);
            var startOffset = input.StartOffset;
            // The 2D/3D round-trip can return null here, and the point is then kept where it
            // was.
            item = MakePathPoint(item.Point.Translated(dir.ToVec(overlap))) ?? item;
            pathPoints[0] = MakePathPoint(item.Point.Translated(dir.ToVec(startOffset))) ?? item;

            // The lead runs from the second point back through the start, so it extends the first
            // segment outward by LeadInLength.
            if (!input.LeadInLength.IsZero())
            {
                item = pathPoints[0];
                next = pathPoints[1];
                dir = next.Point.Direction(item.Point);
                // The clone inserted at index 0 marks the start position as a lead-in entry. The
                // point returned by Located, moved outward and optionally rotated, is then
                // inserted ahead of it, giving two lead-in entries.
                var leadIn = item.Clone(MotionType.LeadIn);
                pathPoints.Insert(0, leadIn);
                leadIn = leadIn.Located(item.Point.Translated(dir.ToVec(input.LeadInLength)));
                // After the insert, pathPoints[1] is the shifted start point, so the lead swings
                // about that point's normal by RotationStart.
                if (!input.RotationStart.IsZero())
                {
                    next = pathPoints[1];
                    var ax = new OCgp_Ax1(next.Point, next.Normal);
                    var trf = new OCgp_Trsf();
                    trf.SetRotation(ax, input.RotationStart);
                    leadIn = leadIn.Located(leadIn.Point.Transformed(trf));
                }

                pathPoints.Insert(0, leadIn);


            }

            // The end is handled like the start: it moves back 0.2 plus EndOffset toward the
            // second-to-last point.
            item = pathPoints[pathPoints.Count - 1];
            next = pathPoints[pathPoints.Count - 2];
            dir = item.Point.Direction(next.Point);
            var endOffset = input.EndOffset;
            item = MakePathPoint(item.Point.Translated(dir.ToVec(overlap))) ?? item;
            pathPoints[pathPoints.Count - 1] = item;

            pathPoints[pathPoints.Count - 1] = MakePathPoint(item.Point.Translated(dir.ToVec(endOffset))) ?? item;

            // After the first append, Count-2 is the shifted end point, so the lead-out extends
            // the last segment and rotates about that point's normal.
            if (!input.LeadOutLength.IsZero())
            {
                item = pathPoints[pathPoints.Count - 1];
                next = pathPoints[pathPoints.Count - 2];
                dir = next.Point.Direction(item.Point);
                var leadOut = item.Clone(MotionType.LeadOut);
                pathPoints.Insert(pathPoints.Count, leadOut);
                leadOut = leadOut.Located(item.Point.Translated(dir.ToVec(input.LeadOutLength)));
                if (!input.RotationEnd.IsZero())
                {
                    next = pathPoints[pathPoints.Count - 2];
                    var ax = new OCgp_Ax1(next.Point, next.Normal);
                    var trf = new OCgp_Trsf();
                    trf.SetRotation(ax, input.RotationEnd);
                    leadOut = leadOut.Located(leadOut.Point.Transformed(trf));
                }

                pathPoints.Insert(pathPoints.Count, leadOut);
            }
        }

        /// <summary>
        /// Chooses a start point, rotates the loop to begin there, computes lead-in, overcut and
        /// lead-out on that order, then closes the loop and attaches them. Paths with fewer than
        /// two points are left as they are.
        /// </summary>
        private void MakeStartPointAndLeadsForClosedWire(List<PathPoint> pathPoints)
        {
            if (pathPoints.Count < 2)
                return;

            var useStartPointHint = input.StartPointInfo != null && input.StartPointInfo.StartPointHint != null;


            OCgp_Pnt longMidPoint = null;
            if (input.IsOpenWire == false)
            {
                if (useStartPointHint)
                {
                    longMidPoint = input.StartPointInfo.StartPointHint;
                }
                else
                {
                    // Without a hint, the midpoint of the longest segment becomes the start.
                    longMidPoint = FindStartPointAtLongMid(pathPoints);
                }
            }

            if (longMidPoint != null)
            {
                HandleStartPoint(pathPoints, longMidPoint);
            }


            // Leads and overcut are computed before the closing point is appended, so the overcut
            // is measured along the open chain from the new start.
            LeadOutAndOvercut leadOutAndOvercut =
                    MakeLeadsAndOvercut(
                        pathPoints,
                        input.LeadInLength,
                        input.LeadOutLength,
                        input.OverCutLength);

            var last = pathPoints.Last();
            var first = pathPoints.First();
            // Closes the loop by repeating the first point when the last one does not already
            // equal it.
            if (!last.Point.EqualPoint(first.Point))
                pathPoints.Add(first.Clone());

            if (leadOutAndOvercut.HasleadIn)
            {

                // With LeadInAtCenter the lead-in is replaced by the bounding-box midpoint snapped
                // to the surface; the computed lead is kept if snapping fails.
                if (input.LeadInAtCenter)
                {
                    var bb = new BoundsXYZ(pathPoints.ConvertAll(pp => pp.Point));
                    var p = bb.MidPoint();
                    var pathPoint2D = calculator.To2D(p);
                    leadOutAndOvercut.LeadIn = MakePathPoint(pathPoint2D) ?? leadOutAndOvercut.LeadIn;
                }

                leadOutAndOvercut.LeadIn.MotionType = MotionType.LeadIn;
                // Rotation is skipped for a center lead-in, because that point is not beside the
                // start.
                if (!input.RotationStart.IsZero() && input.LeadInAtCenter == false)
                {
                    var startPointPT = pathPoints[0];
                    var ax = new OCgp_Ax1(startPointPT.Point, startPointPT.Normal);
                    var trf = new OCgp_Trsf();
                    trf.SetRotation(ax, input.RotationStart);
                    leadOutAndOvercut.LeadIn = leadOutAndOvercut.LeadIn.Located(
                                                  leadOutAndOvercut.LeadIn.Point.Transformed(trf));
                }
                // The result begins with the lead point, then a LeadIn copy of the start point,
                // then the loop itself.
                pathPoints.Insert(0, pathPoints[0].Clone(MotionType.LeadIn));
                pathPoints.Insert(0, leadOutAndOvercut.LeadIn);
            }


            // Overcut points come after the closing point, so the tool passes over the start again
            // for the overcut length.
            if (leadOutAndOvercut.HasOvercut)
                pathPoints.AddRange(leadOutAndOvercut.OverCutPoints);

            // The lead-out rotates about the last point, which is the overcut end if there is one
            // and the closing point otherwise.
            if (leadOutAndOvercut.HasLeadOut)
            {
                leadOutAndOvercut.LeadOut.MotionType = MotionType.LeadOut;
                if (!input.RotationEnd.IsZero())
                {
                    var last_ = pathPoints[pathPoints.Count - 1];
                    var ax = new OCgp_Ax1(last_.Point, last_.Normal);
                    var trf = new OCgp_Trsf();
                    trf.SetRotation(ax, input.RotationEnd);
                    leadOutAndOvercut.LeadOut = leadOutAndOvercut.LeadOut.Located(
                                                  leadOutAndOvercut.LeadOut.Point.Transformed(trf));
                }
                pathPoints.Add(pathPoints[pathPoints.Count - 1].Clone(MotionType.LeadOut));
                pathPoints.Add(leadOutAndOvercut.LeadOut);
            }
        }

        /// <summary>
        /// Returns the midpoint of the longest segment between consecutive points; the segment from
        /// the last point back to the first is not measured. Ties keep the earlier segment: lengths
        /// 2, 5, 5 pick the first 5. Returns null with fewer than two points.
        /// </summary>
        private OCgp_Pnt FindStartPointAtLongMid(List<PathPoint> pathPoints)
        {
            PathPoint prev = null;

            double? maxLength = null;
            OCgp_Pnt longMidPoint = null;
            foreach (PathPoint pp in pathPoints)
            {
                if (prev != null)
                {
                    var length = prev.Point.Distance(pp.Point);
                    if (!maxLength.HasValue || length > maxLength.Value)
                    {
                        maxLength = length;
                        longMidPoint = longMidPoint = OCUtils.MidPoint(prev.Point, pp.Point);
                    }
                }
                prev = pp;
            }
            return longMidPoint;
        }

        ///<summary>
        ///Sets the starting point (for cut) at the closest point of the selected wire.
        ///</summary>
        private void HandleStartPoint(List<PathPoint> points, OCgp_Pnt startPointHint)
        {
            if (startPointHint == null)
                return;

            // Finds the path point nearest to the hint.
            var startIndex = LookupStartIndex(points, startPointHint);
            if (points[startIndex].Point.Distance(startPointHint) < STARTPOINT_MIN_DISTANCE)
            {
                //startpoint exists. set start at this point
                if (startIndex != 0)
                    SetStartIndex(points, startIndex);
                return;
            }
            //insert new startpoint
            var preparedWire = points
                .ConvertAll(pnt => pnt.Point).ToList()
                .WireFromPoints();
            var poOW = ProjectPointOnWire.Project(preparedWire, startPointHint);
            if (poOW == null)
                return;

            var newStartPoint = MakePathPoint(poOW.ProjectedPoint);
            // A result of -1 (no segment matched) or 0 leaves the order unchanged.
            startIndex = InsertAtLength(points, newStartPoint, poOW.LengthOnWire);
            if (startIndex > 0)
                SetStartIndex(points, startIndex);
        }

        /// <summary>
        /// Walks the segments in order, including the closing one from the last point back to the
        /// first, and inserts after the first segment whose length range contains lengthOnWire.
        /// Example: segment lengths 2 and 3 with lengthOnWire 2.5 fail [0,2], match [2,5], and
        /// insert at index 2, which is returned. Returns -1 if no range matches.
        /// </summary>
        private int InsertAtLength(
            List<PathPoint> points,
            PathPoint newStartPoint,
            double lengthOnWire)
        {
            double curLength = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                var inext = i + 1;
                if (inext > points.Count - 1)
                    inext = 0;
                var n = points[inext];
                var sLen = p.Point.Distance(n.Point);
                var from = curLength;
                var to = from + sLen;
                if (lengthOnWire >= from && lengthOnWire <= to)
                {
                    points.Insert(i + 1, newStartPoint);
                    return i + 1;
                }

                curLength = to;
            }
            return -1;
        }

        /// <summary>
        /// Rotates the list in place so index becomes the first entry: [A,B,C,D] with index 2
        /// becomes [C,D,A,B].
        /// </summary>
        private static void SetStartIndex(List<PathPoint> points, int index)
        {
            if (index != 0)
            {
                var count = points.Count;
                var hold = new List<PathPoint>(points);
                points.Clear();
                points.AddRange(hold.Skip(index));
                points.AddRange(hold.Take(index));
            }
        }

        /// <summary>
        /// Compares squared distances, which gives the same nearest point as distances. Ties keep
        /// the earlier point, and an empty list gives -1.
        /// </summary>
        private static int LookupStartIndex(List<PathPoint> points, OCgp_Pnt startPointHint)
        {
            PathPoint nearest = null;
            double minValue = double.MaxValue;
            foreach (PathPoint pathPoint in points)
            {
                var sd = pathPoint.Point.SquareDistance(startPointHint);
                if (nearest == null || sd < minValue)
                {
                    nearest = pathPoint;
                    minValue = sd;
                }
            }

            return points.IndexOf(nearest);
        }

        /// <summary>
        /// Each call gets a new maker, so constructedWire is not shared between calls.
        /// </summary>
        public static CamPath MakeCutPathFromWireOffset(
                WireOffset wireOffset,
                ContourWiresInfo wireInfo,
                ISurfaceCoordCalculator calculator,
                PathMakerInput input)
        {
            var maker = new PathMaker(calculator, input, wireInfo);
            return maker.MakeCutPathFromPoints(wireOffset.OffsetPoints3D);
        }

        /// <summary>
        /// Uses EqualPoint's tolerance rather than exact equality, and scans the whole list each
        /// time.
        /// </summary>
        private static bool Contains(List<PathPoint> points, PathPoint pp)
        {
            foreach (var p in points)
                if (p.Point.EqualPoint(pp.Point))
                    return true;
            return false;
        }

        /// <summary>
        /// Finds the neighbours of the point at index, skipping points equal to it and wrapping
        /// around the list, then builds a sideways lead there. Returns null for a zero length.
        /// </summary>
        private PathPoint MakeLead(List<PathPoint> points, double leadLength, int index)
        {
            if (leadLength.IsZero())
                return null;

            var item = points[index];
            var next = FindNext(index + 1, item, points);
            var prev = FindPrev(index - 1, item, points);
            return MakeLead(leadLength, item, next, prev);
        }

        /// <summary>
        /// Places a point leadLength away from mid, across the path. The path direction at mid
        /// comes from the incoming and outgoing directions, and crossing the surface normal with it
        /// gives a sideways direction. Returns null when a neighbour is missing or the point cannot
        /// be snapped.
        /// </summary>
        private PathPoint MakeLead(
            double leadLength,
            PathPoint mid,
            PathPoint next,
            PathPoint prev)
        {
            if (next == null || prev == null)
                return null;
            var distance = prev.Point.Distance(next.Point);
            var dir1 = OCUtils.GetDir(prev.Point, mid.Point);
            var dir2 = OCUtils.GetDir(mid.Point, next.Point);
            OCgp_Dir dirCombined = null;
            // Parallel directions mean mid lies on a straight run, so the incoming direction is
            // used as it is.
            if (dir1.Parallel(dir2))
            {
                dirCombined = dir1;
            }
            else
            {
                dirCombined = OCUtils.DirCombine(dir1, dir2);
            }

            var dirNormal = mid.Normal.Crossed(dirCombined);
            var p = mid.Point.Translated(dirNormal.ToVec(leadLength));
            var p2d = calculator.To2D(p);
            var sc = calculator.To3D(p2d);
            PathPoint retPoint = null;
            if (sc != null)
                retPoint = MakePathPoint(sc);
            return retPoint;
        }

        /// <summary>
        /// Makes lead and overcut points.
        /// </summary>
        /// <returns>LeadOutAndOvercut instance</returns>
        private LeadOutAndOvercut MakeLeadsAndOvercut(
            List<PathPoint> points,
            double leadInLength,
            double leadOutLength,
            double overCutLength)
        {
            return MakeLeadInsAndOverCut(points, leadInLength, leadOutLength, overCutLength);
        }

        /// <summary>
        /// The lead-in is always built at index 0, the chosen start. When there is an overcut, the
        /// lead-out leaves from the overcut's end; otherwise it leaves from index 0 as well, where
        /// the closed path ends.
        /// </summary>
        private LeadOutAndOvercut MakeLeadInsAndOverCut(
            List<PathPoint> points,
             double leadInLength,
             double leadOutLength,
             double overCutLength)
        {
            var retVal = new LeadOutAndOvercut();
            //add lead in
            int leadInIndex = 0;
            retVal.LeadIn = MakeLead(points, leadInLength, leadInIndex);
            //add overcut
            if (!overCutLength.IsZero())
            {
                // Example: segment lengths 2, 3, 4 and an overcut of 3.5 give Index 1 and Length
                // 2, so points 0 and 1 are copied and a point 1.5 along segment 1→2 is added.
                var lookup = LookupOverCut(points, overCutLength);
                if (lookup != null)
                {
                    retVal.OverCutPoints = new List<PathPoint>();
                    for (int i = 0; i <= lookup.Index; i++)
                    {
                        retVal.OverCutPoints.Add(points[i].Clone(MotionType.Overcut));
                    }
                    var restLength = overCutLength - lookup.Length;
                    var oCutPoint = MakeOverCutPoint(points, lookup.Index, restLength);
                    if (oCutPoint != null)
                    {
                        oCutPoint.MotionType = MotionType.Overcut;
                        retVal.OverCutPoints.Add(oCutPoint);
                    }
                }
            }
            if (!leadOutLength.IsZero())
            {
                if (retVal.HasOvercut)
                    retVal.LeadOut = MakeLeadOut(leadOutLength, retVal.OverCutPoints);
                else
                    retVal.LeadOut = MakeLead(points, leadOutLength, 0);
            }
            return retVal;
        }

        /// <summary>
        /// Leaves sideways from the last point, using the direction of the last step and the
        /// surface normal there. Returns null if the last two points coincide.
        /// </summary>
        private PathPoint MakeLeadOut(double leadOutLength, List<PathPoint> points)
        {
            if (leadOutLength.IsZero())
                return null;

            var prev = points[points.Count - 2];
            var mid = points[points.Count - 1];
            if (prev.Point.EqualPoint(mid.Point))
                return null;
            var dirback = prev.Point.Direction(mid.Point);
            var dirleadoutNormal = mid.Normal.Crossed(dirback);
            var vec = dirleadoutNormal.ToVec(leadOutLength);
            var pLeadOut = mid.Point.Translated(vec);
            var p2d = calculator.To2D(pLeadOut);
            var sc = calculator.To3D(p2d);
            return sc != null ? MakePathPoint(sc) : null;
        }


        /// <summary>
        /// A zero rest means the overcut ends exactly on point index, which is already in the list,
        /// so no extra point is made.
        /// </summary>
        private PathPoint MakeOverCutPoint(
            List<PathPoint> points,
            int index,
            double restLength)
        {
            if (restLength.IsZero())
                return null;

            var mid = points[index];
            var last = points[index + 1];
            return Interpolate(mid, last, restLength);
        }

        /// <summary>
        /// Moves paramValue along the straight line from p1 toward p2, then snaps the result to the
        /// surface.
        /// </summary>
        private PathPoint Interpolate(PathPoint p1, PathPoint p2, double paramValue)
        {
            var p1p = p1.Point;
            var p2p = p2.Point;
            var vec = OCUtils.GetDir(p1p, p2p).ToVec(paramValue);

            var inter = new OCgp_Pnt(p1p.Translated(vec).XYZ());
            var p2dInter = calculator.To2D(inter);
            var sc = calculator.To3D(p2dInter);
            return MakePathPoint(sc);
        }

        /// <summary>
        /// Returns the segment that contains the overcut length: Index is the segment's first point
        /// and Length is the length before it. Returns null when the overcut reaches or passes the
        /// total length of the chain.
        /// </summary>
        private static OverCutLookup LookupOverCut(
            List<PathPoint> points,
            double overcutLength)
        {

            if (overcutLength.IsZero())
                return null;

            double length = 0;
            for (int i = 0; i < points.Count - 1; i++)
            {
                var a = points[i];
                var b = points[(i + 1)];
                var curLength = a.Point.Distance(b.Point);
                if (overcutLength >= length
                    && overcutLength < length + curLength)
                {
                    return new OverCutLookup()
                    {
                        Index = i,
                        Length = length
                    };
                }

                length += curLength;
            }
            return null;
        }

        /// <summary>
        /// Searches forward from index, wrapping to 0, for a point not equal to item; gives up
        /// after one full pass and returns null.
        /// </summary>
        private static PathPoint FindNext(int index, PathPoint item, List<PathPoint> points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                if (index >= points.Count)
                    index = 0;

                if (!OCUtils.EqualPoint(item.Point, points[index].Point))
                    return points[index];
                index++;
            }
            return null;
        }

        /// <summary>
        /// Searches backward from index, wrapping to the end, for a point not equal to item; gives
        /// up after one full pass and returns null.
        /// </summary>
        private static PathPoint FindPrev(int index, PathPoint item, List<PathPoint> points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                if (index < 0)
                    index = points.Count - 1;

                if (!OCUtils.EqualPoint(item.Point, points[index].Point))
                    return points[index];
                index--;
            }
            return null;
        }

        private PathPoint MakePathPoint(SurfaceCoordinatePair surfaceCoord,
                     MotionType motionType = MotionType.Feed)
        {
            return MakePathPoint(surfaceCoord.Point, surfaceCoord.Normal3D, surfaceCoord.Point2D, motionType);
        }

        /// <summary>
        /// Curvature is 1/radius where the resampling curve at this point is a circle, and 0
        /// otherwise or when there is no curve.
        /// </summary>
        private PathPoint MakePathPoint(OCgp_Pnt point, OCgp_Dir normal, OCgp_Pnt2d point2D,
                     MotionType motionType = MotionType.Feed)
        {
            double curvature = 0;
            if (constructedWire != null)
            {
                var curve = constructedWire.GetCurve(point);
                if (curve is OCGeom_Circle circle)
                    curvature = 1 / circle.Radius();
            }
            return new PathPoint(point, normal, point2D, motionType, curvature);
        }

        /// <summary>
        /// Passes null for the input and the wire info, which only the cut-path route reads.
        /// </summary>
        public static CamPath MakeFromSketch(SketchesOfWire sketchOfWire,
                ISurfaceCoordCalculator calculator)
        {
            var maker = new PathMaker(calculator, null, null);
            return maker.MakePathFromSketch(sketchOfWire);
        }

        public CamPath MakePathFromSketch(SketchesOfWire sketchOfWire)
        {
            var pathPoints = new List<PathPoint>();
            foreach (var item in sketchOfWire.SketchesOfEdges)
            {
                // Reads PointsOfEdge2D with the same index as PointsOfEdge3D, so both lists must
                // have at least as many entries.
                for (int i = 0; i < item.PointsOfEdge3D.Count; i++)
                {
                    var pt2D = item.PointsOfEdge2D[i].To2D();

                    // Points the surface cannot map are skipped; no duplicate removal, start point
                    // or leads are applied on this route.
                    var checkPoint = calculator.To3D(pt2D);
                    if (checkPoint == null)
                    {
                        continue;
                    }
                    var pp = MakePathPoint(pt2D);
                    if (pp != null)
                        pathPoints.Add(pp);
                }
            }
            return MakePath(pathPoints);
        }

        private PathPoint MakePathPoint(OCgp_Pnt2d p2d,
            MotionType motionType = MotionType.Feed)
        {
            var suCo = calculator.To3D(p2d);
            if (suCo != null)
                return MakePathPoint(suCo, motionType);
            return null;
        }


        /// <summary>
        /// Carries the results of MakeLeadInsAndOverCut; each part is absent when its Has flag is
        /// false.
        /// </summary>
        private class LeadOutAndOvercut
        {
            public List<PathPoint> OverCutPoints;
            public PathPoint LeadOut;
            public PathPoint LeadIn;
            public bool HasOvercut => OverCutPoints != null && OverCutPoints.Count > 0;
            public bool HasLeadOut => LeadOut != null;
            public bool HasleadIn => LeadIn != null;

            public LeadOutAndOvercut() { }
        }

        /// <summary>
        /// Index is the first point of the segment where the overcut ends, and Length is the path
        /// length before that segment.
        /// </summary>
        private class OverCutLookup
        {
            public int Index;
            public double Length;

            public OverCutLookup()
            {
            }
        }

        private void Log(Exception e)
        {
        }
    }
}
