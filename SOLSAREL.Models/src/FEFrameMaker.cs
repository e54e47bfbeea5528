/*
 * Builds frames from point lists and converts existing tubes into frames. MakeFrame checks the
 * points, picks a bend tool (the one given, the original frame's tool, or the library's selected
 * tool), and asks MakeFrameParts for child tubes. MakeFrameParts uses PartMaker, which first
 * splits the definition points into runs with PointCollector. A run of two points becomes a
 * straight part and a longer run becomes a bent tube with one bend tool per point after the first.
 * Neighbouring runs whose shared point is a mitre connection are mitred, a closed loop can mitre
 * its first and last items, and the up vector is rotated from each tube into the next. The other
 * static methods rebuild frames, change their profile or tool, or wrap a single tube in a frame.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.DxfLib;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SOLSAREL.Models
{
    public class FEFrameMaker
    {
        /// <summary>
        /// Set by MakeFrameParts on each call; MakeFrame uses a new maker instance each time.
        /// </summary>
        Profile2D profile;

        BendTool tool;

        /// <summary>
        /// Rebuilds each frame on its own and keeps the order; when a rebuild fails, null is added
        /// in its place.
        /// </summary>
        public static List<FEFrame> RebuildFrames(IEnumerable<FEFrame> orginalFrames)
        {
            var ret = new List<FEFrame>();
            foreach (var item in orginalFrames)
            {
                ret.Add(RebuildFrame(item));
            }
            return ret;

        }
        /// <summary>
        /// The first straight part's up direction is passed as a hint so the rebuilt tubes keep
        /// their orientation. Profile, tool and points come from the original frame, and passing
        /// the frame lets MakeFrame keep its other properties.
        /// </summary>
        public static FEFrame RebuildFrame(FEFrame orginalFrame)
        {
            OCgp_Dir upvectorHint = null;
            FETubeStraightPart part = orginalFrame.AllStraightParts().FirstOrDefault();
            if (part != null)
            {
                upvectorHint = part.UpDir;
            }
            return
                MakeFrame(
                orginalFrame.XyzPoints.DeepClone(),
                orginalFrame.GetProfile(),
                orginalFrame.GetBendTool(),
                false,
                orginalFrame,
                upvectorHint);
        }

        /// <summary>
        /// Each converted tube keeps its source ID, and tubes that cannot be converted are left
        /// out, so the result can be shorter than the input.
        /// </summary>
        public static List<FETubeBase> ChangeProfile(
            IEnumerable<FETubeBase> tubes, 
            BendTool tool,
            bool fuse = false)
        {
            List<FETubeBase> partList = new List<FETubeBase>();

            foreach(var item in tubes)
            {
                FETubeBase tube = ChangeProfile(item, tool, fuse);
                if(tube != null)
                {
                    tube.ID = item.ID;
                    partList.Add(tube);
                }
            }

            return partList;
        }

        /// <summary>
        /// The profile always comes from the tool. Frames are rebuilt from a clone of their own
        /// points and keep their properties. Bent tubes use a clone of their points after
        /// MakeBendAll, and straight parts use a clone of their points as they are. Any other type
        /// gives null.
        /// </summary>
        public static FETubeBase ChangeProfile(FETubeBase tube, BendTool tool, bool fuse = false)
        {
            Profile2D profile = tool.GetProfile();
            
            FEFrame frame = null;
            FEFrame frame2 = tube as FEFrame;
            if(frame2 != null)
            {
                frame = MakeFrame(frame2.XyzPoints.Clone() as FEXYZPoints, profile, tool, fuse, frame2);
            }
            else
            {
                FEBendedTube bend = tube as FEBendedTube;
                if (bend != null)
                {
                    FEXYZPoints pnts = bend.XyzPoints.Clone() as FEXYZPoints;
                    pnts.MakeBendAll();
                    frame = MakeFrame(pnts, profile, tool, fuse);

                }
                else if (tube is FETubeStraightPart)
                {
                    frame = MakeFrame(tube.XyzPoints.Clone() as FEXYZPoints, profile, tool, fuse);
                }
            }

            if(frame != null)
            {
                frame.ID = tube.ID;
            }

            return frame;
        }

        /// <summary>
        /// Picks the tool in this order: the tube's own tool, then the first bend's tool, then a
        /// library tool for the profile and the first bend's radius. Null is returned when none is
        /// found. The frame takes over bendTube.Shape, so its shape is not rebuilt.
        /// </summary>
        public static FEFrame MakeFrameFromBendTube(FEBendedTube bendTube, bool fuse = false)
        {
            Profile2D profile = bendTube.GetProfile();
            
            BendTool tool1 = bendTube.BendTool;
            if(tool1 == null && bendTube.FirstBend != null)
            {
                tool1 = bendTube.FirstBend.BendTool;
            }
            if(tool1 == null)
            {
                tool1 = BendTool.GetOrCreateTool(profile, bendTube.FirstBend.Radius);
            }
            if (tool1 == null)
            {
                return null;
            }

            FEXYZPoints points = new FEXYZPoints(bendTube.GetPolyPoints());
            points.MakeBendAll();
            var newBend = (bendTube.Clone() as FEBendedTube);
            return new FEFrame(new List<FETubeBase> { newBend }, points, tool1, fuse, bendTube.Shape);
        }
        /// <summary>
        /// Bent tubes and straight parts are wrapped in a new frame, frames are deep-cloned, and
        /// any other type returns null.
        /// </summary>
        public static FEFrame MakeFrameBaseTube(FETubeBase tube)
        {
            if(tube is FEBendedTube bend)
            {
                return MakeFrameFromBendTube(bend);
            }
            else if(tube is FETubeStraightPart straightPart)
            {
                return MakeFrameFromPart(straightPart);
            }
            else if(tube is FEFrame frame)
            {
                return frame.DeepClone();
            }
            return null;
        }
        public static FEFrame MakeFromTube(Tube tube)
        {
            return MakeFrameFromPart(FEConvert.ToStraightTube(tube));
        }

        /// <summary>
        /// The tool is looked up or created for the part's profile with a radius of twice the
        /// profile's largest size. The constructor builds a compound from the clone, which is then
        /// replaced by the source part's shape.
        /// </summary>
        public static FEFrame MakeFrameFromPart(FETubeStraightPart part)
        {
            Profile2D profile = part.GetProfile();
            BendTool tool1 = BendToolsLibrary.Instance.GetOrCreateToolByProfile(profile, profile.MaxProfileSize * 2);
            FEXYZPoints points = new FEXYZPoints(part.GetPolyPoints());

            var newPart = (part.Clone() as FETubeStraightPart);
            FEFrame retFrame = new FEFrame(new List<FETubeBase> { newPart}, points, tool1, false, null);
            retFrame.Shape = part.Shape;
            return retFrame;
        }

        public static FEFrame MakeFrame(
            FEXYZPoints newPoints,
            Profile2D profile = null,
            BendTool tool = null,
            bool fuse = false,
            FEFrame orginalFrame = null,
            OCgp_Dir upvectorHint = null)
        {
            // At least two points are needed to make even one straight part.
            if (newPoints == null || newPoints.Count < 2)
            {
                return null;
            }
            // Tool precedence: the argument, then the original frame's tool, then the library's
            // selected tool.
            if (tool == null)
            {
                if (orginalFrame != null)
                {
                    tool = orginalFrame.GetBendTool();
                }
                if (tool == null)
                {
                    tool = BendToolsLibrary.Instance.Selected;
                }
            }
            // Without an explicit hint, the original frame's first straight part supplies the up
            // direction.
            if (orginalFrame != null && upvectorHint == null)
            {
                upvectorHint = orginalFrame.AllStraightParts().First().UpDir;
            }
            FEFrameMaker maker = new FEFrameMaker();
            List<FETubeBase> partList = maker.MakeFrameParts(newPoints, tool, upvectorHint, profile);
            // A null list, which means an exception during building, or an empty list makes the
            // whole call return null.
            if (partList != null && partList.Count > 0)
            {
                FEFrame retFrame = null;
                // The deep clone keeps the original frame's other properties. ChangeParts swaps in
                // the new parts and points, and ApplyCutParts then runs on the new parts.
                if (orginalFrame != null)
                {
                    retFrame = orginalFrame.DeepClone();
                    retFrame.ChangeParts(partList, newPoints, tool, fuse);
                    retFrame.ApplyCutParts();

                }
                else
                {
                    retFrame = new FEFrame(partList, newPoints, tool, fuse, null);
                }
                return retFrame;
            }
            return null;
        }

        /// <summary>
        /// Any exception during building is caught and reported as null, which MakeFrame treats as
        /// failure.
        /// </summary>
        public List<FETubeBase> MakeFrameParts( 
            FEXYZPoints xyzPoints, 
            BendTool theTool, 
            OCgp_Dir upvectorHint, 
            Profile2D theProfile = null)
        {
            try
            {
                this.profile = theProfile;
                this.tool = theTool;
                // When no profile is given, the tool's profile is used.
                if (profile == null)
                {
                    profile = tool.GetProfile();
                }


                PartMaker maker = new PartMaker(tool, profile, xyzPoints, upvectorHint);

                List<FETubeBase> partList = new List<FETubeBase>();
                foreach (var item in maker.Parts)
                {
                    partList.Add(item.Tube);
                }

                return partList;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Does all of its work in the constructor; afterwards Parts holds one item per built tube,
        /// in point order.
        /// </summary>
        class PartMaker
        {
            BendTool tool;
            Profile2D profile;
            OCgp_Dir upvectorHint;

            public IEnumerable<PartItem> Parts => parts;
            List<PartItem> parts = new List<PartItem>();
            /// <summary>
            /// Pairs a run of definition points with the tube built from it, so mitre checks can
            /// read the connection types at the run's ends.
            /// </summary>
            public class PartItem
            {
                public List<FEXYZPoint> Points { get; }
                public FETubeBase Tube { get; }

                public PartItem(List<FEXYZPoint> points, FETubeBase tube)
                {
                    Points = points;
                    Tube = tube;
                }

                /// <summary>
                /// For a straight tube this is the tube itself; for a bent tube it is its last
                /// straight part; any other tube type throws.
                /// </summary>
                internal FETubeStraightPart LastPart()
                {
                    FETubeStraightPart tube = Tube as FETubeStraightPart;
                    if(tube != null)
                    {
                        return tube;
                    }
                    FEBendedTube bend = Tube as FEBendedTube;
                    if(bend != null)
                    {
                        return bend.StraightParts.Last();
                    }                    
                    throw new InvalidProgramException();
                }
                internal FETubeStraightPart FirstPart()
                {
                    FETubeStraightPart tube = Tube as FETubeStraightPart;
                    if (tube != null)
                    {
                        return tube;
                    }
                    FEBendedTube bend = Tube as FEBendedTube;
                    if (bend != null)
                    {
                        return bend.StraightParts.First();
                    }
                    throw new InvalidProgramException();

                }

                /// <summary>
                /// Only bent tubes are rebuilt; a straight part keeps whatever shape the mitre step
                /// gave it.
                /// </summary>
                internal void RecalculateShape()
                {
                    FEBendedTube bend = Tube as FEBendedTube;
                    if (bend != null)
                    {
                        bend.UpdateShape(false);
                    }
                }
            }
            /// <summary>
            /// Steps: split the points into runs, build and chain-mitre each run in order, then
            /// handle a closed loop. A loop is when there are more than two items, the first and
            /// last points are equal, and both are mitre connections; in that case the first and
            /// last items are mitred together.
            /// </summary>
            public PartMaker(BendTool tool, Profile2D profile, FEXYZPoints xyzPoints, OCgp_Dir upvectorHint)
            {
                this.tool = tool;
                this.profile = profile;
                this.upvectorHint = upvectorHint;
                PointCollector collector = new PointCollector();
                foreach (var item in xyzPoints.GetDefPoints())
                {
                    collector.AddPoint(item);
                }
                foreach(var item in collector.PointsLists)
                {
                    MakeTubeFromPoints(item);
                }

                var myParts = parts;
                if (myParts.Count > 2)
                {
                    FEXYZPoint first = xyzPoints.FirstPoint();
                    FEXYZPoint last = xyzPoints.LastPoint();
                    if (first.EqualPoint(last))
                    {
                        var firstItem = myParts.First();
                        var lastItem = myParts.Last();

                        if (first.ConnectionType == ConnectionType.Mitter && last.ConnectionType == ConnectionType.Mitter)
                        {
                            MiterTubes(firstItem, lastItem);
                        }
                        
                    }
                }
            }


            /// <summary>
            /// Runs shorter than two points are skipped. The up vector is updated from the previous
            /// tube before building, a tube that fails to build is not added, and a new item is
            /// mitred with the item before it when both connecting points are mitre connections.
            /// </summary>
            internal void MakeTubeFromPoints(List<FEXYZPoint> points)
            {
                if (points.Count < 2)
                {
                    return;
                }

                UpdateUpvector(points);

                FETubeBase currentTube = FEFrameMaker.MakeTube(points, tool, upvectorHint, profile);
                if(currentTube == null)
                {
                    return;
                }
                var oldItem = parts.LastOrDefault();
                parts.Add(new PartItem(points, currentTube));
                var currentItem = parts.LastOrDefault();
                if(oldItem != null && currentItem != null)
                {
                    if (MustMiterTubes(oldItem, currentItem))
                    {
                        MiterTubes(oldItem, currentItem);
                    }
                }
            }

            /// <summary>
            /// With no previous item, the current hint stays. After a bent tube the hint comes from
            /// its last part; after a straight part it is updated only when a hint already exists.
            /// </summary>
            private void UpdateUpvector(List<FEXYZPoint> points)
            {
                var item = parts.LastOrDefault();
                if (item != null)
                {
                    FEBendedTube bend = item.Tube as FEBendedTube;
                    FETubePart last;
                    if (bend != null)
                    {
                        last = bend.AllParts.Children.LastOrDefault();
                        UpdateUpvector(points, last);
                    }
                    else
                    {
                        FETubeStraightPart part = item.Tube as FETubeStraightPart;
                        if(part != null && upvectorHint != null)
                        {
                            UpdateUpvector(points, part);
                        }
                    }
                }
            }

            /// <summary>
            /// Takes the previous part's up direction and rotates it about an axis through the new
            /// run's start point, perpendicular to the previous axis and the new direction, by the
            /// angle between them. For example, previous axis +X and new direction +Y give a +Z
            /// rotation axis and 90°, so an up of +Y becomes -X and an up of +Z stays +Z. When the
            /// directions are parallel, the previous up is used unchanged.
            /// </summary>
            void UpdateUpvector(List<FEXYZPoint> points, FETubePart lastPart)
            {
                upvectorHint = lastPart.UpDir;
                OCgp_Pnt prevPoint = points[0].GetPoint();
                OCgp_Pnt nextPoint = points[1].GetPoint();
                OCgp_Dir prevAxis = lastPart.GetAxis(1).Direction();
                OCgp_Dir nextAxis = prevPoint.Direction(nextPoint);

                if (!GALRERIO.Cad.CCUtils.CompareExtensions.Parallel(prevAxis, nextAxis))
                {
                    double angle = prevAxis.Angle(nextAxis);
                    OCgp_Dir rotVec = prevAxis.Crossed(nextAxis);
                    var tr = new OCgp_Trsf();
                    tr.SetRotation(new OCgp_Ax1(prevPoint, rotVec), angle);
                    upvectorHint = upvectorHint.Transformed(tr);
                }
                
            }

            /// <summary>
            /// True only when the previous run ends and the current run starts with a mitre
            /// connection.
            /// </summary>
            internal static bool MustMiterTubes(PartItem lastItem, PartItem currentItem)
            {
                return currentItem.Points.First().ConnectionType == ConnectionType.Mitter
                    && lastItem.Points.Last().ConnectionType == ConnectionType.Mitter;
            }

            /// <summary>
            /// The mitre shapes are written to the two straight parts only when the algorithm
            /// succeeds, but both items' shapes are recalculated either way.
            /// </summary>
            internal static void MiterTubes(PartItem lastItem, PartItem currentItem)
            {
                FETubeStraightPart lastPart = lastItem.LastPart();
                FETubeStraightPart firstPart = currentItem.FirstPart();
                if (lastPart == null || firstPart == null)
                {
                    return;
                }
                List<FETubeStraightPart> miterParts = new List<FETubeStraightPart> { lastPart, firstPart };
                MitterAlgo algo = new MitterAlgo();
                MitterAlgoResult result = algo.Calculate(miterParts);
                if (result.Succes)
                {
                    result.Result[0].Tube.Shape = result.Result[0].ResultShape;
                    result.Result[1].Tube.Shape = result.Result[1].ResultShape;
                }
                lastItem.RecalculateShape();
                currentItem.RecalculateShape();
            }
        }

        /// <summary>
        /// Splits the point sequence into runs. Points equal to the previous point are dropped, and
        /// the second point of a run is always added. After that, a new run starts when the
        /// previous point's connection is None or Mitter, or when the new point is collinear with
        /// the last two. A new run begins with the previous point, so runs share their end points.
        /// For example, A,B,C with B a bend and not collinear give [A,B,C]; if C is collinear with
        /// A and B, they give [A,B],[B,C].
        /// </summary>
        class PointCollector
        {
            public IEnumerable<List<FEXYZPoint>> PointsLists => pointsList;
            List<List<FEXYZPoint>> pointsList = new List<List<FEXYZPoint>>();

            public PointCollector()
            {
                pointsList.Add(new List<FEXYZPoint>());
            }

            public void AddPoint(FEXYZPoint point)
            {
                // The constructor adds an empty list, so Last always finds one.
                List<FEXYZPoint> current = pointsList.Last();
                if (current.Count == 0)
                {
                    current.Add(point);
                    return;
                }
                FEXYZPoint lastPoint = current.Last();
                if (lastPoint.EqualPoint(point))
                {
                    return;
                }
                if (current.Count == 1)
                {
                    current.Add(point);
                    return;
                }
                bool startNewList = lastPoint.ConnectionType == ConnectionType.None
                    || lastPoint.ConnectionType == ConnectionType.Mitter
                    || IsLinear(point);
                if (!startNewList)
                {
                    current.Add(point);
                    return;
                }
                pointsList.Add(new List<FEXYZPoint>());
                // Re-adding the shared point to the fresh empty list, then the new point, uses the
                // branches above: the first call fills the empty list and the second adds the
                // second point.
                AddPoint(lastPoint);
                AddPoint(point);
            }

            /// <summary>
            /// Only reached when the current run holds at least two points, so both indexes are
            /// valid.
            /// </summary>
            bool IsLinear(FEXYZPoint point)
            {
                List<FEXYZPoint> current = pointsList.Last();
                FEXYZPoint p1 = current[current.Count - 2];
                FEXYZPoint p2 = current[current.Count - 1];
                return IsLinear(p1, p2, point);
            }

            /// <summary>
            /// Uses OpenCascade's point-equation fit with a 0.001 tolerance and throws when the
            /// three points are treated as a single point.
            /// </summary>
            bool IsLinear(FEXYZPoint p1, FEXYZPoint p2, FEXYZPoint p3)
            {
                OCTColgp_Array1OfPnt pointArray = new List<OCgp_Pnt> { p1.GetPoint(), p2.GetPoint(), p3.GetPoint() }.ToArray1OfPnt();
                double tolerance = 0.001;
                OCGProp_PEquation equation = new OCGProp_PEquation(pointArray, tolerance);
                if (equation.IsPoint())
                {
                    throw new InvalidProgramException();
                }
                return equation.IsLinear();
            }
        }

        /// <summary>
        /// Two points give a straight part. More points give a bent tube, with one tool per point
        /// after the first.
        /// </summary>
        static private FETubeBase MakeTube(List<FEXYZPoint> points, BendTool tool, OCgp_Dir upvectorHint, Profile2D profile)
        {
            if (points.Count < 2)
            {
                return null;
            }
            if (points.Count == 2)
            {
                return MakeSingleStraightPart(points, upvectorHint, profile);
            }
            else
            {

                List<BendTool> tools = MakeBendTools(points, tool);

                return BendedTubePartMaker.MakeBendedTubeFromXYZ(points, profile, tools, upvectorHint, true);
            }
        }
        /// <summary>
        /// Each end is pushed outward along the tube line by its Extension. For example, p1
        /// (0,0,0), p2 (100,0,0) and a start extension of 10 move p1 to (-10,0,0). If the ends end
        /// up equal, no part is made and null is returned.
        /// </summary>
        static FETubeStraightPart MakeSingleStraightPart(List<FEXYZPoint> points, OCgp_Dir upvectorHint, Profile2D profile)
        {
            OCgp_Pnt p1 = points[0].GetPoint();
            OCgp_Pnt p2 = points[1].GetPoint();
            FETubeStraightPart firstTube = null;
            if (!points[0].Extension.IsZero())
            {
                OCgp_Vec vec = p2.Direction(p1).ToVec(points[0].Extension);
                p1 = p1.Translated(vec);
            }
            if (!points[1].Extension.IsZero())
            {
                OCgp_Vec vec = p1.Direction(p2).ToVec(points[1].Extension);
                p2 = p2.Translated(vec);
            }
            if (!p1.EqualPoint(p2))
            {
                firstTube = BendedTubePartMaker.MakeStraightPart(p1, p2, profile, upvectorHint);
            }
            return firstTube;
        }
        /// <summary>
        /// Changes the points as it goes. Any zero radius, including the first point's, is set to
        /// tool.CLR. Each later point with an override and a nonzero radius gets a tool for that
        /// radius. Every other point gets the given tool and its radius reset to CLR. For example,
        /// 4 points yield 3 tools.
        /// </summary>
        static List<BendTool> MakeBendTools(List<FEXYZPoint> points, BendTool tool)
        {
            List<BendTool> tools = new List<BendTool>();
            for (int i = 0; i < points.Count; i++)
            {
                var point = points[i];
                if (point.BendRadius.IsZero())
                {
                    point.BendRadius = tool.CLR;
                }
                if (i > 0)
                {
                    if (point.OverrideBendRadius && !point.BendRadius.IsZero())
                    {
                        var newTool = BendTool.GetOrCreateTool(tool.GetProfile(), point.BendRadius);
                        tools.Add(newTool);
                    }
                    else
                    {
                        tools.Add(tool);
                        point.BendRadius = tool.CLR;
                    }
                }
            }

            return tools;
        }
    }
}
