/*
 * Rotates the cross-section of selected frames about the direction of each frame's first straight
 * part. Left clicks pick frames, and a degree value drives a live preview of the rotated profile
 * at both ends of that part. Apply rebuilds every picked frame with the rotated normal and writes
 * the results to the document. The angle is measured from the normal OCUtils.GetNormal gives for
 * the direction alone, so applying the same value twice gives the same normal rather than adding
 * up.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    internal class FEToolRotateProfile : FETool
    {
        private Button buttonSelectTubes;
        private UnitTextBox unitBoxRotation;
        private Button buttonApply;
        /// <summary>
        /// Picked frames, drawn in red; both the preview and Apply read this list.
        /// </summary>
        private VisualItemList selectedFrames;

        public FEToolRotateProfile(IViewToolContext context)
          : base(context)
        {
            Name = GALRERIO.Cad.Translator.TR.Translate("Rotate profile");
            Id = "FEToolRotateProfile";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.RotateTool;
            ImageIndex = ImageIndices.RotateTool;
            selectedFrames = new VisualItemList(RootVisuals, System.Drawing.Color.Red);
            MakePanel();
            // Nothing is picked yet, so the tool starts with Apply disabled.
            UpdateButtonState();
        }

        private void MakePanel()
        {
            MakeToolPanel(AppContext.Images);
            buttonSelectTubes = uiBuilder.AddButton("Select Tubes", null, ImageIndices.SelectTubes, 26);
            uiBuilder.SetToolTip(buttonSelectTubes, "Press CTRL key to multiple select");
            unitBoxRotation = uiBuilder.AddUnitLengthBox("Rotation angle [deg]", new Action(OnRotationChanged), 0.0);
            unitBoxRotation.HasUnits = false;
            buttonApply = uiBuilder.AddButton("Apply", new Action(Apply), ImageIndices.Apply, 26);
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            selectedFrames.Clear();
            SelectionMgr.UnSelectAll();
            UpdateButtonState();
        }

        /// <summary>
        /// Only left clicks change the pick; other buttons pass straight to the base handler. The
        /// picking and the preview redraw sit between BeginUpdate and EndUpdate.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            if (param.MouseButton != MouseButtons.Left)
            {
                base.OnViewMouseClick(param);
            }
            else
            {
                View.BeginUpdate();
                FEFrame feFrame = View.LookupSelectedObject<FEFrame>();
                bool ctrl = param.Ctrl;
                SetFrame(ctrl, feFrame);
                UpdateButtonState();
                View.EndUpdate();
                base.OnViewMouseClick(param);
            }
        }

        /// <summary>
        /// Without Ctrl the pick is replaced, so clicking empty space clears it. With Ctrl, a click
        /// adds a frame or removes one that is already picked.
        /// </summary>
        private void SetFrame(bool ctrl, FEFrame frame)
        {
            if (!ctrl)
                selectedFrames.Clear();
            if (frame != null)
                selectedFrames.Toggle(frame);
            UpdateProfileVisuals();
        }

        /// <summary>
        /// For example, 90 entered becomes pi/2 radians. For each frame with a straight part, the
        /// profile face is placed at P1, oriented by the rotated normal. A copy moved along the
        /// direction by the part length marks the far end. Frames without a straight part get no
        /// preview.
        /// </summary>
        private void UpdateProfileVisuals()
        {
            double angle = unitBoxRotation.Value.DegreesToRadians();
            List<FEFrame> list = selectedFrames.OfType<FEFrame>().ToList();
            VisualNode byName = RootVisuals.GetOrCreateNodeByName("PROFILES");
            View.BeginUpdate();
            byName.Clear();
            foreach (FEFrame feFrame in list)
            {
                FETubeStraightPart firstStraightPart = feFrame.GetFirstStraightPart();
                if (firstStraightPart != null)
                {
                    var dir = firstStraightPart.GetDir();
                    var normal = OCUtils.GetNormal(dir);
                    normal = normal.Rotated(new OCgp_Ax1(firstStraightPart.P1, dir), angle);
                    OCTopoDS_Shape faceAt = firstStraightPart.GetProfile().GetFaceAt(firstStraightPart.P1, dir, normal);
                    byName.AddShape(faceAt, Color.Black, 0.0);
                    byName.AddShape(faceAt.Translate(dir.ToVec(firstStraightPart.Lenght()), false), Color.Black, 0.0);
                }
            }
            byName.Show();
            View.EndUpdate();
        }

        protected override void HandleSelection(MouseListenerParams param)
        {
        }

        /// <summary>
        /// Frames without a straight part, or whose rebuild returns null, are left out. The points
        /// are deep-cloned so the new frame does not share them with the old one. The pick is
        /// cleared only when at least one frame was rebuilt and the document update reports
        /// success.
        /// </summary>
        private void Apply()
        {
            var list = selectedFrames.OfType<FEFrame>().ToList();
            if (list.Count == 0)
                return;
            double angle = unitBoxRotation.Value.DegreesToRadians();
            FEXYZItemUpdateResult xyzItemUpdateResult = new FEXYZItemUpdateResult();
            foreach (FEFrame feFrame in list)
            {
                var straightPart = feFrame.GetFirstStraightPart();
                if (straightPart == null)
                    continue;
                var dir = straightPart.GetDir();
                var normal = OCUtils.GetNormal(dir);
                normal = normal.Rotated(new OCgp_Ax1(straightPart.P1, dir), angle);
                FEXYZPoints xyzPoints = feFrame.XyzPoints.DeepClone();
                var profile = straightPart.GetProfile();
                var bendTool = feFrame.GetBendTool();
                FEFrame other = FEFrameMaker.MakeFrame(xyzPoints, profile, bendTool, false, feFrame, normal);
                if (other != null)
                    xyzItemUpdateResult.Add(feFrame, other);
            }
            if (xyzItemUpdateResult.Count <= 0 || !FrameUpdater.UpdateDocument(Document, xyzItemUpdateResult, "Rotate profile"))
                return;
            selectedFrames.Clear();
            UpdateButtonState();
        }

        private void OnRotationChanged()
        {
            UpdateProfileVisuals();
        }

        private void UpdateButtonState()
        {
            buttonApply.Enabled = selectedFrames.Count > 0;
        }
    }
}
