/*
 * Propagates an edit of one frame's point set through a document. FEXYZFrameUpdater finds the
 * frame the points belong to, or builds a new frame when none matches. It then moves matching
 * points of other frames that held the old coordinates and rebuilds those frames. Rebuilt frames
 * run through the same steps again, so a change can travel along chains of connected frames, and
 * each old/new pair is collected in result. newPoints, oldPoints, oldFrame and pointDifference are
 * overwritten on every nested call. Finally the point names of all new frames are updated.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public static class UpdatePointNames
    {
        public static void Update(IEnumerable<FETubeBase> frames)
        {
            foreach (var f in frames)
            {
                f.XyzPoints.UpdatePointNames();
            }
        }
    }
    public class FEXYZFrameUpdater
    {
        FEXYZItemUpdateResult result = new FEXYZItemUpdateResult();

        FEXYZPoints newPoints;
        FEXYZPoints oldPoints;
        FEXYZPointDifference pointDifference;
        FEFrame oldFrame;
        List<FEFrame> framesInDocument;
        Dictionary<FEFrame, FEXYZPoints> frames = new Dictionary<FEFrame, FEXYZPoints>();

        /// <summary>
        /// Resets result and frames so the instance can be reused; only this top-level call may
        /// create a brand-new frame.
        /// </summary>
        public FEXYZItemUpdateResult Update(IEnumerable<FEFrame> document, FEXYZPoints newPoints, FEXYZPoints oldPoints)
        {
            result = new FEXYZItemUpdateResult();
            frames = new Dictionary<FEFrame, FEXYZPoints>();
            framesInDocument = new List<FEFrame>(document);
            Update(newPoints, oldPoints, true);
            UpdatePointNames.Update(result.NewFrames().Cast<FEFrame>());
            return result;
        }

        private bool IsDone(FEFrame frame)
        {
            return result.Contains(frame);
        }
        /// <summary>
        /// makeNew is false on nested calls, so a point set matching no document frame is then
        /// ignored.
        /// </summary>
        private void Update(FEXYZPoints newPoints, FEXYZPoints oldPoints, bool makeNew)
        {
            oldFrame = null;
            this.newPoints = newPoints;
            this.oldPoints = oldPoints;
            pointDifference = new FEXYZPointDifference(newPoints, oldPoints);
            oldFrame = FindFrameInDocument();
            if (IsNewFrame())
            {
                if (makeNew)
                {
                    MakeNewFrame();
                }
            }
            else
            {
                UpdateOldFrame();
                UpdateOtherFrames();
            }
        }
        private void UpdateOldFrame()
        {
            if (IsDone(oldFrame))
            {
                return;
            }
            // Falls back to the library's selected tool, and then to that tool's profile, when the
            // frame lacks one.
            var tool = oldFrame.GetBendTool();
            var profile = oldFrame.GetProfile();
            if (null == tool)
            {
                tool = BendToolsLibrary.Instance.Selected;
            }

            if (null == profile)
            {
                profile = tool.GetProfile();
            }
            var newframe = FEFrameMaker.MakeFrame(newPoints, profile, tool, false, oldFrame, null);
            if (null != newframe)
            {
                result.Add(oldFrame, newframe);
            }
        }

        private void MakeNewFrame()
        {
            var tool = BendToolsLibrary.Instance.Selected;
            var profile = tool.GetProfile();
            var newFrame = FEFrameMaker.MakeFrame(newPoints, profile, tool, false, null, null);
            if (null != newFrame)
            {
                result.Add(null, newFrame);
            }
        }
        private void UpdateOtherFrames()
        {
            // Starts from an empty frames map, dropping entries left by an earlier or outer call.
            frames.Clear();

            foreach (var diff in pointDifference.ChangedPoints())
            {
                if (null != diff.OldPoint)
                {

                    foreach (var f in FindOtherFramesInDocByPoint(diff.OldPoint))
                    {
                        // Skips frames already in result and the edited frame itself, which bounds
                        // the recursion.
                        if (IsDone(f) || (f == oldFrame))
                        {
                            continue;
                        }
                        // The frame is cloned once, and all later diffs edit that same clone.
                        AddFrame(f);
                        var poly = frames[f];
                        var p = poly.FindPoint(diff.OldPoint.GetPoint());

                        // A point is only moved when it is the same point by ID or linked to the
                        // new point through MasterID; a diff whose new side is null moves nothing.
                        if (HasRelation(p, diff.NewPoint))
                        {
                            poly.ReplacePoint(diff.OldPoint.GetPoint(), diff.NewPoint.GetPoint());
                        }
                    }
                }
            }
            AddFramesToResult();
        }

        private bool HasRelation(FEXYZPoint OldPoint, FEXYZPoint NewPoint)
        {
            if( null == OldPoint)
            {
                return false;
            }
            if( null == NewPoint)
            {
                return false;
            }

            if( OldPoint.ID == NewPoint.ID)
            {
                return true;
            }
            if( OldPoint.MasterID == NewPoint.ID)
            {
                return true;
            }

            if( NewPoint.MasterID == OldPoint.ID)
            {
                return true;
            }
            return false;
        }

        private bool IsNewFrame()
        {
            return null == oldFrame;

        }

        private void AddFramesToResult()
        {
            Dictionary<FEFrame, FEXYZPoints> tmp = new Dictionary<FEFrame, FEXYZPoints>(frames);
            // again maps each rebuilt point set to its previous one and is local, so nested Update
            // calls, which clear and refill frames, cannot disturb the second loop.
            Dictionary<FEXYZPoints, FEXYZPoints> again = new Dictionary<FEXYZPoints, FEXYZPoints>();
            foreach (var e in tmp)
            {
                var frame = e.Key;
                var tool = frame.GetBendTool();
                var profile = frame.GetProfile();
                var oldPolyline = frame.XyzPoints;
                var newpolyline = e.Value;

                var newframe = FEFrameMaker.MakeFrame(newpolyline, profile, tool, false, frame, null);
                if (null != newframe)
                {
                   
                    // The rebuilt frame keeps the ID of the frame it replaces.
                    newframe.ID = frame.ID;
                    again.Add(newpolyline, oldPolyline);
                    result.Add(frame, newframe);
                }
            }

            foreach (var frameonframe in again)
            {

                // there might be more updated frames, on oldFrame, so the recursive call  new frames are added too
                Update(frameonframe.Key, frameonframe.Value, false);

            }
        }
        private void AddFrame(FEFrame frame)
        {
            if (!frames.ContainsKey(frame))
            {
                frames.Add(frame, frame.XyzPoints.Clone());
            }
        }



        /// <summary>
        /// Matches by coordinates through Contains, not by point ID.
        /// </summary>
        private IEnumerable<FEFrame> FindOtherFramesInDocByPoint(FEXYZPoint oldPoint)
        {
            foreach (var f in framesInDocument)
            {
                if (f != oldFrame && f.XyzPoints.Contains(oldPoint.GetPoint()))
                {
                    yield return f;
                }
            }
        }
        /// <summary>
        /// Returns the first document frame whose points match the ID of newPoints, or null, which
        /// makes IsNewFrame true.
        /// </summary>
        private FEFrame FindFrameInDocument()
        {
            foreach (var f in framesInDocument)
            {
                if (f.XyzPoints.MatchID(newPoints.ID))
                {
                    return f;
                }
            }
            return null;
        }


    }
}
