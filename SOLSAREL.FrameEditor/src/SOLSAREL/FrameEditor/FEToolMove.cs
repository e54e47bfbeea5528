/*
 * Implements an interactive move/copy tool in which the user sets a base point and a target point
 * by clicking in the view, typing coordinates or pressing an axis button. The vector from base to
 * target is handed to FEToolTransformBase as a pure translation through GetTransformation, and the
 * copy flag through MakeCopy. Every point change goes through SetBasePoint or SetTargetPoint,
 * which redraw the marker, sync the XYZ input and call UpdateShapes to refresh the preview and the
 * Apply button. The distance box and the points are kept in step both ways, and the shared update
 * counter stops each programmatic write from re-triggering the opposite handler.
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
    internal class FEToolMove : FEToolTransformBase
    {
        /// <summary>
        /// Which point the next click picks; None lets mouse-up pass through to the base class.
        /// </summary>
        private SelectionState selectionState = SelectionState.None;

        /// <summary>
        /// Both points stay null until set, and while either is null HasValidData is false, so
        /// Apply is disabled whenever UpdateButtonState runs.
        /// </summary>
        private OCgp_Pnt targetPoint = null;
        private OCgp_Pnt basePoint = null;

        private Button buttonSelectBase;
        private CtrlXYZInput baseXyzInputCtrl;

        private Button buttonSelectTarget;
        private CtrlXYZInput targetXyzInputCtrl;

        private Button buttonSelectTubes;

        private CheckBox checkBoxCopy;
        private Button buttonApply;

        private UnitTextBox textBoxNrOfCopies;

        private UnitTextBox textBoxDist;

        /// <summary>
        /// Guard shared by the change handlers: while IsInUpdate is true they return at once, so
        /// values written by code are not treated as user input.
        /// </summary>
        UpdateCounter update = new UpdateCounter();

        public FEToolMove(IViewToolContext context)
            : base(context)
        {
            this.Name = TR.Translate("Move or copy items");
            this.Id = @"fe_move_tool";
            this.ToolCategory.TabName = CategoryNames.Tube;
            this.ToolCategory.PanelName = CategoryNames.CategoryTransform;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            this.ImageIndex = ImageIndices.Move;

            MakeEditor();

            // MakeEditor sets the copies box to 1; this call then overwrites it with the base
            // class's current NrOfCopies.
            UpdateTextBoxNrOfCopies();
        }

        protected override bool MakeCopy()
        {
            return checkBoxCopy.Checked;
        }

        /// <summary>
        /// Example: base (1,0,0) and target (1,5,0) move the items by (0,5,0). Both points must be
        /// set, because GetTransVector uses both.
        /// </summary>
        protected override OCgp_Trsf GetTransformation()
        {
            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetTranslation(GetTransVector());

            return trsf;
        }

        /// <summary>
        /// Apply needs two distinct points and at least one selected item; coincident points would
        /// give a zero move.
        /// </summary>
        protected override bool HasValidData()
        {
            if (basePoint == null)
                return false;

            if (targetPoint == null)
                return false;

            if (basePoint.EqualPoint(targetPoint))
                return false;

            if (!this.HasSelectedItems())
                return false;

            return true;
        }

        private void MakeEditor()
        {
            // The whole build runs inside the update guard, so setting the initial box values does
            // not fire the change handlers.
            update.BeginUpdate();

            MakeToolPanel(AppContext.Images);

            UiVBuilder groubox = UiBuilder.AddGroupBox(@"Base Point", 100);

            buttonSelectBase = groubox.AddButton(@"Select Base Point", ()=>{
                SetSelectionState(SelectionState.Base);
            }, ImageIndices.SelectPoint1, 26);

            baseXyzInputCtrl = groubox.AddControl(new CtrlXYZInput(), 30); 

            UiBuilder.AddSpace(4);

            groubox = UiBuilder.AddGroupBox(@"Target Point", 160);

            buttonSelectTarget = groubox.AddButton(@"Select Target Point", () => {
                SetSelectionState(SelectionState.Target);
            }, ImageIndices.SelectPoint2, 26);

            targetXyzInputCtrl = groubox.AddControl(new CtrlXYZInput(), 30); 

            UiHBuilder buttonRow = groubox.AddHorizontalRow(25);

            buttonRow.AddButton(@"X Axis", UseXAxis, ImageIndices.XDir, 100);
            buttonRow.AddButton(@"Y Axis", UseYAxis, ImageIndices.YDir, 100);
            buttonRow.AddButton(@"Z Axis", UseZAxis, ImageIndices.ZDir, 100);

            groubox = UiBuilder.AddGroupBox(@"Select Items", 60);

            // Going back to None means later clicks reach the base class's OnViewMouseUp instead
            // of picking a point.
            buttonSelectTubes = groubox.AddButton(@"Select Items", () => {
                SetSelectionState(SelectionState.None);
            }, ImageIndices.SelectTubes, 26);

            groubox = UiBuilder.AddGroupBox(@"Number of copies", 80);

            textBoxNrOfCopies = groubox.AddUnitLengthBox(@"Number of copies", TextBoxNrOfCopies_Changed, 1.0);
            textBoxNrOfCopies.HasUnits = false;
            textBoxNrOfCopies.Value = 1.0;

            textBoxDist = groubox.AddUnitLengthBox(@"Distance", TextBoxDist_ValueChanged, 1.0);
            textBoxDist.HasUnits = true;
            textBoxDist.Value = 0.0;

            checkBoxCopy = UiBuilder.AddCheckbox(@"Copy Items", false);

            buttonApply = UiBuilder.AddButton(@"Apply", Apply, ImageIndices.Apply, 26);

            // The guard wraps both the point update and the distance refresh, so writing the
            // distance box here does not in turn move the target.
            baseXyzInputCtrl.Changed += (CtrlXYZInput panel)=>{
                if (update.IsInUpdate)
                    return;

                update.BeginUpdate();
                SetBasePoint(panel.GetPoint());
                UpdateDistance();
                update.EndUpdate();
            };

            targetXyzInputCtrl.Changed += (CtrlXYZInput panel)=>{
                if (update.IsInUpdate)
                    return;

                update.BeginUpdate();
                SetTargetPoint(panel.GetPoint());
                UpdateDistance();
                update.EndUpdate();
            };

            update.EndUpdate();
        }

        private void UseZAxis()
        {
            SetTargetDir(OCgp.DZ());
        }

        private void UseYAxis()
        {
            SetTargetDir(OCgp.DY());
        }

        private void UseXAxis()
        {
            SetTargetDir(OCgp.DX());
        }

        /// <summary>
        /// Keeps the current base-to-target length but points it along dir. With base (0,0,0) and
        /// target (3,4,0) the length is 5, so X Axis puts the target at (5,0,0). With no target the
        /// length is 1, and if the two points coincide the distance box value is used. With no
        /// base, the target becomes the unit point of dir, for example (0,0,1) for Z.
        /// </summary>
        private void SetTargetDir(OCgp_Dir dir)
        {
            if (basePoint != null)
            {
                double l = 1.0;
                if (targetPoint != null)
                    l = targetPoint.Distance(basePoint);

                if (l.IsZero())
                    l = textBoxDist.Value;

                SetTargetPoint(basePoint.Translated(dir.ToVec(l)));
                UpdateDistance();
            }
            else
            {
                SetTargetPoint(new OCgp_Pnt(dir.XYZ()));
            }
        }

        /// <summary>
        /// Copies the current move length into the distance box. When the data is invalid this is
        /// skipped and the box keeps its last value.
        /// </summary>
        private void UpdateDistance()
        {
            if (HasValidData())
            {
                var vec = GetTransVector();
                textBoxDist.Value = vec.Magnitude();
            }
        }

        /// <summary>
        /// Rescales the move to the typed distance and keeps its direction. With base (0,0,0),
        /// target (3,4,0) and distance 10, the direction is (0.6,0.8,0) and the target becomes
        /// (6,8,0). A negative value puts the target on the opposite side of the base. HasValidData
        /// has already ruled out coincident points, so the vector has a direction.
        /// </summary>
        private void TextBoxDist_ValueChanged()
        {
            if (update.IsInUpdate)
                return;

            update.BeginUpdate();

            if (HasValidData())
            {
                var vec = GetTransVector();
                vec = vec.ToDir().Multiply(textBoxDist.Value);
                var point2 = basePoint.Translated(vec);
                SetTargetPoint(point2);
                UpdateShapes();
            }

            update.EndUpdate();
        }

        private void TextBoxNrOfCopies_Changed()
        {
            if (update.IsInUpdate)
                return;

            update.BeginUpdate();

            // A non-positive count is rejected by writing the current NrOfCopies back. Positive
            // values are truncated, so 2.7 gives 2 copies.
            if (textBoxNrOfCopies.Value <= 0)
                textBoxNrOfCopies.Value = (double)this.NrOfCopies;
            else
            {
                this.NrOfCopies = (int)textBoxNrOfCopies.Value;
                this.UpdateShapes();
            }

            update.EndUpdate();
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
        /// The base class redraws the preview first; Apply is then enabled only if HasValidData
        /// holds.
        /// </summary>
        protected override void UpdateShapes()
        {
            base.UpdateShapes();

            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            buttonApply.Enabled = HasValidData();
        }

        /// <summary>
        /// On activation the tool refreshes Apply against the current selection and re-reads
        /// NrOfCopies from the base class.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            UpdateButtonState();
            UpdateTextBoxNrOfCopies();
        }

        /// <summary>
        /// While the target is being picked it follows the cursor, which gives a live preview; the
        /// base point is taken only on mouse-up. The event is always forwarded to the base class.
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
        /// In picking mode a click sets the point and ends picking without forwarding the event. If
        /// GetPoint finds no point, picking mode stays active for the next click.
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
        /// The SamePoint test skips redundant work. If SetPoint raises the control's Changed event,
        /// the call back into this method carries the same point and stops here. Order: store, draw
        /// the marker, sync the coordinate control, then UpdateShapes.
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
        /// Same flow as SetTargetPoint, applied to the base point with the blue marker.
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
        /// Each state name gets its own visual node, cleared before drawing, so at most one marker
        /// per point is shown; a null point only clears it.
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
        /// The base marker is a blue ring and the target marker a red one; both are static and
        /// shared by every instance.
        /// </summary>
        public static OCPrs3d_PointAspect BaseAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3,
            OCColors.ToOCCColor(System.Drawing.Color.Blue), 4);

        public static OCPrs3d_PointAspect TargetAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3,
                    OCColors.ToOCCColor(System.Drawing.Color.Red), 4);
    }
}
