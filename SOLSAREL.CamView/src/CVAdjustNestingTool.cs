/*
 * Lets the user shift, rotate and flip selected tube references inside the active nest, with a
 * live preview before anything is committed. Selection changes fill selectedItems. Each edit of
 * the displacement, rotation or flip controls then redraws green preview shapes, using
 * MakeTransform to add the pending panel values to each item's stored position, axis rotation and
 * flip state. Apply deep-clones the active nest, writes the same offsets into the matching clone
 * items, and replaces the original nest with the clone in one batch command. The UpdateCounter
 * keeps change handlers from redrawing while the panel is built or reset on activation.
 */
using BELTETRA.OCDotNet;
using BELTETRA.OCDotNet.Foundation;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Config;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.PlasmaTech;
using SOLSAREL.Units;
using SOLSAREL.UI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace SOLSAREL.CamView
{
    internal class CVAdjustNestingTool : CamViewTool
    {
        private Button buttonMoveLeft;
        private Button buttonApply;
        private UnitTextBox unitBoxDisplacement;
        private UnitTextBox unitBoxRotation;
        private Button buttonApplyRotation;
        private CheckBox checkBoxFlip;
        private CheckBox checkBoxApplyFlipping;
        private UiVBuilder flipGrouBox;

        /// <summary>
        /// Nest references the panel values act on; refilled on every selection change and emptied
        /// on activation, after Apply and when the active nest changes.
        /// </summary>
        private List<TubeCamItemNestRef> selectedItems = new List<TubeCamItemNestRef>();
        /// <summary>
        /// While an update block is open, the change handlers skip UpdateVisualsAndUI, so several
        /// control values can be set with a single redraw at the end.
        /// </summary>
        private UpdateCounter update = new UpdateCounter();

        public CVAdjustNestingTool(IViewToolContext context) : base(context)
        {
            this.Name = GALRERIO.Cad.Translator.TR.Translate("Adjust Nesting");
            this.Id = "CVAdjustNestingTool.ID";
            this.ToolCategory.TabName = this.Context.DefaultTabName;
            this.ToolCategory.PanelName = GALRERIO.Cad.Translator.TR.Translate("Nesting");
            this.ToolCategory.ImageIndex = 38;
            this.ImageIndex = 39;
            MakePanel();
        }

        private void MakePanel()
        {
            // Change callbacks raised while the controls are created are ignored; otherwise
            // UpdateButtonState would touch buttonApply and flipGrouBox before they are assigned.
            this.update.BeginUpdate();
            base.MakeToolPanel(this.AppContext.Images);
            var group = uiBuilder.AddGroupBox("Change position", 150);
            // The 2.54 initial value does not last: OnMouseListenerActivate resets the
            // displacement to 0 before the tool is used.
            unitBoxDisplacement = group.AddUnitLengthBox("Displacement", MoveAmoudChanged, 2.54);
            group.AddButton("Move Left", MoveLeft, ImageIndices.Forward, 26);
            group.AddButton("Move Right", MoveRight, ImageIndices.Back, 26);

            group = uiBuilder.AddGroupBox("Change Rotation", 150);
            unitBoxRotation = group.AddUnitLengthBox("Rotation", RotationAmoudChanged, 0);
            group.AddButton("+90", Plus90, ImageIndices.Back, 26);
            group.AddButton("-90", Min90, ImageIndices.Back, 26);
            // The rotation box reuses a length box but holds plain degrees; Apply and
            // MakeTransform convert it with DegreesToRadians.
            this.unitBoxRotation.HasUnits = false;

            // This checkbox decides whether the Flip setting is used at all; UpdateButtonState
            // enables the flip group only while it is checked and tubes are selected.
            this.checkBoxApplyFlipping = group.AddCheckbox("Apply flipping", false, this.ApplyFlippingChanged);
            this.flipGrouBox = uiBuilder.AddGroupBox("Flip start end", 100);
            this.checkBoxFlip = this.flipGrouBox.AddCheckbox("Flip", false, this.FlipChanged);

            uiBuilder.AddSpace(3);
            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Select, 26);
            update.EndUpdate();
        }

        private void ApplyFlippingChanged()
        {
            if (!update.IsInUpdate)
                UpdateVisualsAndUI();
        }
        private void FlipChanged()
        {
            if (!update.IsInUpdate)
                UpdateVisualsAndUI();
        }
        /// <summary>
        /// Steps the pending rotation by 90 degrees; two presses give 180, which
        /// CheckRotationPossible accepts for both square and rectangular profiles.
        /// </summary>
        private void Min90()
        {
            unitBoxRotation.Value -= 90;
        }

        private void Plus90()
        {
            unitBoxRotation.Value += 90;
        }

        /// <summary>
        /// Adds one inch expressed in millimetres (25.4) to the pending displacement; MoveLeft
        /// subtracts the same amount.
        /// </summary>
        private void MoveRight()
        {
            unitBoxDisplacement.Value += ConvertExtensions.InchToMM(1);
        }

        private void MoveLeft()
        {
            unitBoxDisplacement.Value -= ConvertExtensions.InchToMM(1);
        }

        private void RotationAmoudChanged()
        {
            if (!update.IsInUpdate)
                UpdateVisualsAndUI();
        }

        private void MoveAmoudChanged()
        {
            if (!update.IsInUpdate)
                UpdateVisualsAndUI();
        }

        /// <summary>
        /// Commits the pending offsets. With no selection, or a rotation the profile rejects,
        /// nothing changes and the panel keeps its values.
        /// </summary>
        private void Apply()
        {
            if (!CheckRotationPossible())
            {
                return;
            }

            var origNest = CamModel.NestTubes.ActiveNest as TubeCamNestTube;
            // All edits go to a deep copy, so the original nest object can be removed intact by
            // the RemoveCommand while the copy is added in its place.
            var clone = origNest.DeepClone();

            double moveDispl = this.unitBoxDisplacement.Value;
            double rotationDeg = this.unitBoxRotation.Value;
            double rotationRad = rotationDeg.DegreesToRadians();
            bool flipValue = checkBoxFlip.Checked;
            bool applyFlip = checkBoxApplyFlipping.Checked;

            // A snapshot is taken because selectedItems is cleared before the loop.
            List<TubeCamItemNestRef> origSelected = this.selectedItems.ToList();
            this.selectedItems.Clear();
            List<TubeCamItemNestRef> selectedClone = new List<TubeCamItemNestRef>();
            foreach (var item in origSelected)
            {
                // The clone keeps the item IDs, so each selected reference finds its copy.
                // Example: position 100 with displacement 25.4 becomes 125.4, and a 90 degree
                // rotation adds π/2 to AxisRotation.
                var itemClone = clone.GetFirstById(item.ID);
                double newPos = itemClone.Position + moveDispl;
                double newMoveRot = itemClone.AxisRotation + rotationRad;
                bool newFlip = itemClone.IsFlipped;
                if (flipValue)
                    newFlip = !newFlip;
                selectedClone.Add(itemClone);
                itemClone.SetPosition(newPos);
                itemClone.SetAxisRotation(newMoveRot);
                // The toggled flip state is written only when Apply flipping is checked; otherwise
                // the Flip checkbox has no effect on the result.
                if (applyFlip)
                    itemClone.SetFlipped(newFlip);
            }

            // Remove and add go into one batch, so the swap of old nest for clone runs as a single
            // command.
            var command = new BatchCommand();
            command.AddCommand(new RemoveCommand(origNest.Parent, origNest));
            command.AddCommand(new AddCommand(origNest.Parent, clone));
            this.Execute(command);
            CamModel.NestTubes.ActiveNest = clone;
            this.selectedItems.Clear();
            // The offsets are zeroed because they are now part of the clone's stored values;
            // keeping them would apply them a second time to the next selection.
            this.unitBoxDisplacement.Value = 0;
            this.unitBoxRotation.Value = 0;
            UpdateVisualsAndUI();
        }

        /// <summary>
        /// Validates the pending rotation against the profile of the first selected item only. It
        /// returns false with no message on an empty selection or an unknown tube. A zero rotation
        /// always passes. For a non-zero rotation, angle profiles are refused, square profiles need
        /// a multiple of 90 (270 passes, 45 fails) and rectangular profiles a multiple of 180 (90
        /// fails). Other profile types are not restricted.
        /// </summary>
        private bool CheckRotationPossible()
        {
            if (this.selectedItems.Count == 0)
                return false;
            var firstItem = this.selectedItems.First();
            var camTube = CamModel.Tubes.FirstByIdDeep(firstItem.RefId) as TubeCamItem;
            if (camTube == null)
                return false;
            double rotationa = this.unitBoxRotation.Value;
            ProfileInfo profInfo = camTube.TubeData.ProfileInfo;
            if (!rotationa.IsZero())
            {
                if (profInfo.ProfileType == ProfileType.Angle)
                {
                    MessageBox.Show("Cannot rotate tubes with this profile");
                    return false;
                }
                else if (profInfo.ProfileType == ProfileType.Square)
                {
                    if (!(rotationa % 90).IsZero())
                    {
                        MessageBox.Show("Square tubes can only rotate 90x degrees");
                        return false;
                    }
                }
                else if (profInfo.ProfileType == ProfileType.Rectangular)
                {
                    if (!(rotationa % 180).IsZero())
                    {
                        MessageBox.Show("Rectangular tubes can only rotate 180 degrees");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// With no nestings, the tool cannot work. Yes switches to CVNestTool, No closes this tool,
        /// and both cases return false, so activation skips the reset.
        /// </summary>
        private bool CanActivate()
        {
            if (CamModel.NestTubes.Count == 0)
            {
                var result = MessageBox.Show("Make a nesting?", "No Nesting", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (result == DialogResult.Yes)
                {
                    this.SetActiveToolByType<CVNestTool>();
                }
                else
                {
                    this.CloseThis();
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Selection is cleared both locally and in the selection manager so no stale references
        /// from an earlier session get previewed. The offsets are reset inside an update block,
        /// followed by one explicit redraw.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            this.selectedItems.Clear();
            this.SelectionMgr.UnSelectAll();
            if (this.CanActivate())
            {
                update.BeginUpdate();
                unitBoxDisplacement.Value = 0;
                unitBoxRotation.Value = 0;
                CamModelView.ShowView(CamModelViewBase.ViewType.Nesting);
                UpdateVisualsAndUI();
                update.EndUpdate();
            }
        }

        private void UpdateVisualsAndUI()
        {
            this.UpdateVisuals();
            this.UpdateButtonState();
        }

        /// <summary>
        /// Clears the whole preview root and draws each selected item's tube shape, moved by its
        /// pending transform, in green. Items whose tube cannot be found are skipped because
        /// MakeTransform returns null for them.
        /// </summary>
        private void UpdateVisuals()
        {
            this.NestView3D.BeginUpdate();
            var root = this.NestVisuals.RootNode;
            root.Clear();
            foreach (TubeCamItemNestRef item in this.selectedItems)
            {
                var camTube = CamModel.Tubes.GetFirstById(item.RefId);
                var trf = MakeTransform(item);
                if (trf != null)
                {
                    var shape = camTube.Shape.Transformed(trf);
                    var itemNode = root.GetOrCreateNodeBySubject(item);
                    itemNode.AddShape(shape, System.Drawing.Color.Green);
                }
            }
            root.SetSelectionMode(OCSelectionMode.ShapeSelf, true);
            root.Show();
            this.NestView3D.EndUpdate();
        }

        /// <summary>
        /// Builds the preview placement from the item's stored position and rotation plus the
        /// pending panel offsets. Rotation about TubeAxis and translation along TubeDirection are
        /// each skipped when their total is zero. When both checkboxes are checked, a 180 degree
        /// turn about ToolAxis is added, with the pivot moved to the tube's middle. Example: length
        /// 1000 and new position 200 put the pivot 700 along the tube direction. The turn is
        /// left-multiplied, so it acts on the already placed shape.
        /// </summary>
        private OCgp_Trsf MakeTransform(TubeCamItemNestRef item)
        {
            var camTube = CamModel.Tubes.GetFirstById(item.RefId);
            if (camTube == null)
                return null;

            double rotationDeg = this.unitBoxRotation.Value;
            double rotationRad = rotationDeg.DegreesToRadians();
            double moveDisp = this.unitBoxDisplacement.Value;

            bool flipValue = checkBoxFlip.Checked;
            bool applyFlip = checkBoxApplyFlipping.Checked;
            bool newFlip = item.IsFlipped;
            double origPos = item.Position;
            double origRot = item.AxisRotation;


            double newPos = origPos + moveDisp;
            double newMoveRot = origRot + rotationRad;

            if (flipValue)
                newFlip = !newFlip;

            OCgp_Trsf finalTrf = new OCgp_Trsf();

            if (!newMoveRot.IsZero())
            {
                OCgp_Trsf trfRot = new OCgp_Trsf();
                trfRot.SetRotation(TubeCamNestTube.TubeAxis, newMoveRot);
                finalTrf = finalTrf.Multiplied(trfRot);
            }

            if (!newPos.IsZero())
            {
                OCgp_Trsf trfMove = new OCgp_Trsf();
                trfMove.SetTranslation(TubeCamNestTube.TubeDirection.ToVec(newPos));
                finalTrf = finalTrf.Multiplied(trfMove);
            }

            if (applyFlip)
            {
                if (flipValue)
                {
                    double len = camTube.Length;
                    var trf2 = new OCgp_Trsf();
                    OCgp_Ax1 axis = TubeCamNestTube.ToolAxis;
                    axis = new OCgp_Ax1(axis.Location().Translated(TubeCamNestTube.TubeDirection.ToVec(newPos + len * 0.5)), axis.Direction());
                    trf2.SetRotation(axis, ConvertExtensions.ToRadians(180.0));
                    finalTrf = trf2.Multiplied(finalTrf);
                }
            }
            return finalTrf;
        }

        /// <summary>
        /// With a selection, the label shows the count, for example "Apply to 3 tubes". Without a
        /// selection, Apply and the flip group are disabled.
        /// </summary>
        private void UpdateButtonState()
        {
            if (this.selectedItems.Count > 0)
            {
                this.buttonApply.Enabled = true;
                this.buttonApply.Text = string.Format("Apply to {0} tubes", this.selectedItems.Count);
                this.flipGrouBox.ParentControl.Enabled = this.checkBoxApplyFlipping.Checked;
            }
            else
            {
                this.flipGrouBox.ParentControl.Enabled = false;
                this.buttonApply.Enabled = false;
                this.buttonApply.Text = "Select tubes";
            }
        }

        protected override void OnModelChanged(ItemEventArgs arg)
        {
            base.OnModelChanged(arg);
        }

        /// <summary>
        /// When the active nest changes, the held references belong to the previous nest, so they
        /// are dropped and the preview is cleared.
        /// </summary>
        protected override void OnDescendentChanged(ItemEventArgs arg)
        {
            var evArg = arg as ItemEventArgsT<JD2Node>;
            if (evArg.EventType == NestingCollection.EventTypes.ActiveNest)
            {
                this.selectedItems.Clear();
                this.UpdateVisualsAndUI();
            }
            base.OnDescendentChanged(arg);
        }

        /// <summary>
        /// The list is replaced, not merged. Only TubeCamItemNestRef items count; other selected
        /// objects are ignored.
        /// </summary>
        protected override void OnSelectionManagerChanged()
        {
            base.OnSelectionManagerChanged();

            var items = this.SelectionMgr.ItemsOfType<TubeCamItemNestRef>();
            this.selectedItems.Clear();
            this.selectedItems.AddRange(items);
            this.UpdateVisualsAndUI();
        }
    }

}
