/*
 * Implements a rotate tool that turns the selected items by RotationAngle about an axis through
 * the base point, pointing towards the target point. Points are set by clicking, typing
 * coordinates or the axis buttons. Every change goes through SetBasePoint or SetTargetPoint, which
 * redraw the marker, sync the XYZ input and call UpdateShapes. UpdateShapes lets the base class
 * redraw the preview, adds a red edge showing the axis, and enables Apply only when HasValidData
 * holds. FEToolTransformBase receives the rotation through GetTransformation and the copy flag
 * through MakeCopy.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    internal class FEToolRotate : FEToolTransformBase
    {
        /// <summary>
        /// Which point the next click picks; None lets mouse-up pass through to the base class.
        /// </summary>
        SelectionState selectionState = SelectionState.None;

        OCgp_Pnt targetPoint = null;
        OCgp_Pnt basePoint = null;

        private Button buttonSelectBase;
        private CtrlXYZInput baseXyzInputCtrl;
        private Button buttonSelectTarget;
        private CtrlXYZInput targetXyzInputCtrl;
        private Button buttonSelectTubes;
        private UnitTextBox textBoxNrOfCopies;
        private CheckBox checkBoxCopy;
        private Button buttonApply;
        private UnitTextBox textBoxRotationAngle;

        /// <summary>
        /// Angle as typed in the box, converted by ToRadians when the transformation is built; the
        /// default 0 gives no rotation.
        /// </summary>
        public double RotationAngle { get; private set; } = 0;

        /// <summary>
        /// While IsInUpdate is true the box handlers return at once, so values written by code are
        /// not taken as user input.
        /// </summary>
        UpdateCounter update = new UpdateCounter();

        public FEToolRotate(IViewToolContext context)
            : base(context)
        {
            this.Name = TR.Translate("Rotate items");
            this.Id = @"FEToolRotate";
            this.ToolCategory.TabName = CategoryNames.Tube;
            this.ToolCategory.PanelName = CategoryNames.CategoryTransform;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            this.ImageIndex = ImageIndices.RotateTool;

            MakeEditor();

            UpdateTextBoxNrOfCopies();
            UpdateTextBoxRotationAngle();
        }

        protected override bool MakeCopy()
        {
            return checkBoxCopy.Checked;
        }

        /// <summary>
        /// Only the direction from base to target matters, not its length. Example: base (0,0,0),
        /// target (0,0,20) and angle 90 give a 90 degree turn about Z, taking (1,0,0) to (0,1,0) by
        /// the right-hand rule.
        /// </summary>
        protected override OCgp_Trsf GetTransformation()
        {
            OCgp_Trsf trsf = new OCgp_Trsf();

            OCgp_Ax1 axis = new OCgp_Ax1(this.basePoint, GetTransVector().ToDir());
            trsf.SetRotation(axis, this.RotationAngle.ToRadians());

            return trsf;
        }

        /// <summary>
        /// Coincident points give no axis direction, and GetTransformation relies on this check
        /// having passed.
        /// </summary>
        protected override bool HasValidData()
        {
            if (basePoint == null)
                return false;

            if (targetPoint == null)
                return false;

            if (basePoint.EqualPoint(targetPoint))
                return false;

            if(!this.HasSelectedItems())
                return false;

            return true;
        }

        /// <summary>
        /// Built inside the update guard, so the initial values written to the boxes do not reach
        /// the handlers.
        /// </summary>
        private void MakeEditor()
        {
            update.BeginUpdate();

            MakeToolPanel(AppContext.Images);

            UiVBuilder groubox =  UiBuilder.AddGroupBox(@"Base Point", 90);

            buttonSelectBase = groubox.AddButton(@"Select Base Point", () => {
                SetSelectionState(SelectionState.Base);
            }, ImageIndices.SelectPoint1, 26);

            baseXyzInputCtrl = groubox.AddControl(new CtrlXYZInput(), 30);

            groubox =  UiBuilder.AddGroupBox(@"Target Point", 150);

            buttonSelectTarget = groubox.AddButton(@"Select Target Point", () => {
                SetSelectionState(SelectionState.Target);
            }, ImageIndices.SelectPoint2, 26);

            targetXyzInputCtrl = groubox.AddControl(new CtrlXYZInput(), 30);

            UiHBuilder buttonRow = groubox.AddHorizontalRow(25);

            buttonRow.AddButton(@"X Axis", UseXAxis, ImageIndices.XDir, 100);
            buttonRow.AddButton(@"Y Axis", UseYAxis, ImageIndices.YDir, 100);
            buttonRow.AddButton(@"Z Axis", UseZAxis, ImageIndices.ZDir, 100);

            groubox = UiBuilder.AddGroupBox(@"Select Items to rotate", 50);

            buttonSelectTubes = groubox.AddButton(@"Select items to rotate", () => {
                SetSelectionState(SelectionState.None);
            }, ImageIndices.SelectTubes, 26);

            groubox = UiBuilder.AddGroupBox(@"Number of copies", 70);

            textBoxNrOfCopies = groubox.AddUnitLengthBox(@"Number of copies", TextBoxNrOfCopies_Changed, 1.0);
            textBoxNrOfCopies.HasUnits = false;
            textBoxNrOfCopies.Value = 1.0;

            textBoxRotationAngle = groubox.AddUnitLengthBox(@"Rotation angle", TextBoxRotationAngle_Changed, 1.0);
            textBoxRotationAngle.HasUnits = false;
            textBoxRotationAngle.Value = 0;

            checkBoxCopy = UiBuilder.AddCheckbox(@"Copy Items", false);

            buttonApply = UiBuilder.AddButton(@"Apply", Apply, ImageIndices.Apply, 26);

            // These handlers have no update guard. If SetPoint raises Changed again, the call
            // carries the same point and the SamePoint check ends it.
            baseXyzInputCtrl.Changed += (CtrlXYZInput panel) =>
            {
                SetBasePoint(panel.GetPoint());
            };

            targetXyzInputCtrl.Changed += (CtrlXYZInput panel) =>
            {
                SetTargetPoint(panel.GetPoint());
            };

            update.EndUpdate();
        }

        /// <summary>
        /// Only the direction of these vectors matters for the axis; the length 20 only sets where
        /// the target marker and the axis edge end.
        /// </summary>
        private void UseZAxis()
        {
            SetTargetFromBase(new OCgp_Vec(0, 0, 20));
        }

        private void UseYAxis()
        {
            SetTargetFromBase(new OCgp_Vec(0, 20, 0));
        }

        private void UseXAxis()
        {
            SetTargetFromBase(new OCgp_Vec(20, 0, 0));
        }

        /// <summary>
        /// Does nothing until a base point exists.
        /// </summary>
        private void SetTargetFromBase(OCgp_Vec v)
        {
            if (basePoint != null)
            {
                var target = basePoint.Translated(v);
                SetTargetPoint(target);
            }
        }

        /// <summary>
        /// The value is taken as is and the preview is redrawn at once; 450 turns the items the
        /// same as 90.
        /// </summary>
        private void TextBoxRotationAngle_Changed()
        {
            if (update.IsInUpdate)
                return;

            this.RotationAngle = textBoxRotationAngle.Value;

            this.UpdateShapes();
        }

        /// <summary>
        /// Pushes the stored angle into the box, except while an update is running.
        /// </summary>
        private void UpdateTextBoxRotationAngle()
        {
            if (update.IsInUpdate)
                return;

            textBoxRotationAngle.Value = this.RotationAngle;
        }

        private void TextBoxNrOfCopies_Changed()
        {
            if (update.IsInUpdate)
                return;

            // A non-positive count is rejected by writing the current NrOfCopies back. Positive
            // values are truncated, so 3.9 gives 3 copies.
            if (textBoxNrOfCopies.Value <= 0)
                textBoxNrOfCopies.Value = (double)this.NrOfCopies;
            else
            {
                this.NrOfCopies = (int)textBoxNrOfCopies.Value;
                this.UpdateShapes();
            }
        }

        private void UpdateTextBoxNrOfCopies()
        {
            textBoxNrOfCopies.Value = (double)this.NrOfCopies;
        }

        private void SetSelectionState(SelectionState state)
        {
            selectionState = state;
        }

        /// <summary>
        /// After the base redraw, a red edge from base to target shows the axis when the points
        /// differ. Then Apply is enabled or disabled through HasValidData.
        /// </summary>
        protected override void UpdateShapes()
        {
            base.UpdateShapes();

            if (basePoint != null && targetPoint != null)
            {
                if (!basePoint.EqualPoint(targetPoint))
                {
                    OCTopoDS_Edge edge = basePoint.MakeEdgeTo(targetPoint);
                    GhostVisuals.AddEdge(edge, System.Drawing.Color.Red, 3.0);
                }

                GhostVisuals.Show();
            }

            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            buttonApply.Enabled = HasValidData();
        }

        /// <summary>
        /// On activation the tool refreshes Apply and re-reads NrOfCopies and the angle into their
        /// boxes.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            UpdateButtonState();
            UpdateTextBoxNrOfCopies();
            UpdateTextBoxRotationAngle();
        }

        /// <summary>
        /// While the target is being picked it follows the cursor, so the axis preview moves live.
        /// The event is always forwarded to the base class.
        /// </summary>
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            if (selectionState != SelectionState.None)
            {
                OCgp_Pnt point = base.GetPoint(param);

                if (selectionState == SelectionState.Target && point != null)
                {
                    SetTargetPoint(point);
                }
            }

            base.OnViewMouseMove(param);
        }

        /// <summary>
        /// In picking mode a click sets the point and ends picking without forwarding the event. A
        /// null point leaves picking active.
        /// </summary>
        public override void OnViewMouseUp(MouseListenerParams param)
        {
            if (selectionState != SelectionState.None)
            {
                OCgp_Pnt point = base.GetPoint(param);

                if (point != null)
                {
                    if (selectionState == SelectionState.Base)
                        SetBasePoint(point);
                    else
                        SetTargetPoint(point);

                    selectionState = SelectionState.None;
                }
            }
            else
            {
                base.OnViewMouseUp(param);
            }
        }

        /// <summary>
        /// Skips the work when the point is unchanged. Otherwise it stores the point, draws the red
        /// marker, syncs the coordinate control and redraws the preview.
        /// </summary>
        private void SetTargetPoint(OCgp_Pnt newTargetPoint)
        {
            if (!newTargetPoint.SamePoint(targetPoint))
            {
                targetPoint = newTargetPoint;
                ShowPoint(targetPoint, SelectionState.Target);
                targetXyzInputCtrl.SetPoint(targetPoint);
                UpdateShapes();
            }
        }

        /// <summary>
        /// Same flow for the base point, with the blue marker.
        /// </summary>
        private void SetBasePoint(OCgp_Pnt point)
        {
            if (!point.SamePoint(basePoint))
            {
                basePoint = point;
                ShowPoint(basePoint, SelectionState.Base);
                baseXyzInputCtrl.SetPoint(basePoint);
                UpdateShapes();
            }
        }

        /// <summary>
        /// Here only the direction is used, as the axis direction.
        /// </summary>
        private OCgp_Vec GetTransVector()
        {
            return basePoint.VecTo(targetPoint);
        }

        enum SelectionState
        {
            None,
            Base,
            Target
        }

        /// <summary>
        /// Each state name gets its own visual node, cleared before drawing, so a new point
        /// replaces the old marker and a null point only clears it.
        /// </summary>
        private void ShowPoint(OCgp_Pnt point, SelectionState state)
        {
            //visualize point and show it.
            VisualNode visuals = base.GetOrCreateVisuals(state.ToString());

            visuals.Clear();

            if (point != null)
            {
                OCPrs3d_PointAspect aspect = BaseAspect;

                if (state == SelectionState.Target)
                    aspect = TargetAspect;

                visuals.AddPoint(point, aspect);
                visuals.Show();
            }
        }

        /// <summary>
        /// Static aspects shared by every instance: a blue ring for the base point and a red ring
        /// for the target point.
        /// </summary>
        public static OCPrs3d_PointAspect BaseAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3,
            OCColors.ToOCCColor(System.Drawing.Color.Blue), 4);

        public static OCPrs3d_PointAspect TargetAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3,
                    OCColors.ToOCCColor(System.Drawing.Color.Red), 4);
    }
}
