/*
 * Interactive tool that edits, deletes or re-segments the contours the user has picked on the
 * active CAM item. The selection is built by clicking (Ctrl or Shift keeps earlier picks), by
 * window drag or by layer. It lives in contourSelection, which drives button enablement, labels
 * and the values shown in the boxes through UpdateUIState. Each change button calls Update with
 * one flag set; Update builds new contours and swaps them in through one batch command, so a
 * single undo reverts the whole action. Activation, deactivation, an active item change and
 * undo/redo each clear the selection.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    class ToolEditContour : CamViewBaseTool
    {
        /// <summary>
        /// Highlight for the contour under the cursor, drawn aqua, solid, width 3, with box faces
        /// shown. Each mouse move sets its Item, and clicks, activation and deactivation set it to
        /// null.
        /// </summary>
        private ContourVisuals hoverShape;
        /// <summary>
        /// The picked contours, drawn in red. Every action reads its targets from here, and
        /// UpdateUIState enables buttons from its count.
        /// </summary>
        private ContoursVisuals contourSelection;
        /// <summary>
        /// Start and end offset boxes, passed to SetStartEndOffset only when Apply offsets is
        /// pressed. UpdateOverrideValues overwrites them from the first selected contour each time
        /// the selection becomes non-empty.
        /// </summary>
        private UnitTextBox unitBoxOffsetStart;
        private UnitTextBox unitBoxOffsetEnd;
        private Button buttonDelete;
        private Button buttonApplyRotations;
        private Button buttonReverse;
        private Button buttonFlipOffset;
        /// <summary>
        /// Lead rotation boxes are shown without units (HasUnits is false). Their values go
        /// straight to SetRotationsStartEnd.
        /// </summary>
        private UnitTextBox unitBoxRotationStart;
        private UnitTextBox unitBoxRotationEnd;
        /// <summary>
        /// Its state decides what the Override button does: write the box values into the contours,
        /// or reset the contours from their operation.
        /// </summary>
        private CheckBox checkBoxOverrideOperation;
        /// <summary>
        /// Untitled group holding the four override boxes. Its ParentControl is enabled only while
        /// the checkbox is checked and the selection is not empty.
        /// </summary>
        private UiVBuilder panelOverrideOperation;
        private UnitTextBox unitBoxLeadInLength;
        private UnitTextBox unitBoxLeadOutLength;
        private UnitTextBox unitBoxOverCutLength;
        private UnitTextBox unitOffsetOfContour;
        private Button buttonOverrideOperation;
        private UnitTextBox unitBoxDeflection;
        private UnitTextBox unitBoxMaxSegmentLength;
        private Button buttonApplySegmentation;
        private ComboBox comboBoxLayers;
        private Button buttonSelectByLayer;
        private Button buttonApplyOffsets;

        public ToolEditContour(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Edit Contours");
            Id = nameof(ToolEditContour);
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Contours;
            ToolCategory.ImageIndex = 36;
            ImageIndex = 36;

            this.hoverShape = new ContourVisuals(RootVisuals, Color.Aqua, 0, OCAspect_TypeOfLine.Aspect_TOL_SOLID, 3);
            hoverShape.DiplayBoxFaces = true;

            this.contourSelection = new ContoursVisuals(RootVisuals, Color.Red, 0);

            MakePanel();
        }

        private void MakePanel()
        {
            MakeToolPanel(AppContext.Images);

            #region "select Contours by layer
            // Layer picker. Pressing the button replaces the current selection with every contour
            // on the chosen layer.
            UiVBuilder builder0 = uiBuilder.AddGroupBox("Select by layer", 90);
            comboBoxLayers = builder0.AddControl(new ComboBox(), 30);

            this.buttonSelectByLayer = builder0.AddButton("Select By layer", SelectContoursByLayer, 22, 26);
            #endregion

            #region" tab page change contours
            // One 420-high tab control holds the change, override and advanced pages.
            var tab = uiBuilder.AddControl(new TabControl(), 420);
           
            var tabPageChange = new TabPage("Change contours");
            tab.TabPages.Add(tabPageChange);
            var builder1 = new UiVBuilder(tabPageChange, AppContext.Images, 3, 5);
            builder1.AddSpace(3);

            ///panel offset
            UiVBuilder offsetBuilder = builder1.AddGroupBox("Offset's", 110);
            // The change handlers do nothing. The offset values are read only when Apply offsets
            // is pressed, through MakeContourParams.
            this.unitBoxOffsetStart = offsetBuilder.AddUnitLengthBox("Offset of Start", OnOffsetStartChanged, 0);
            unitBoxOffsetStart.Value = 0;
            this.unitBoxOffsetEnd = offsetBuilder.AddUnitLengthBox("Offset of End", OnOffsetEndChanged, 0);
            unitBoxOffsetEnd.Value = 0;
            this.buttonApplyOffsets = offsetBuilder.AddButton("Apply offsets", this.ApplyOffsets, ImageIndices.Apply, 26);

            //panel rotation
            offsetBuilder = builder1.AddGroupBox("Rotation of leads", 110);
            this.unitBoxRotationStart = offsetBuilder.AddUnitLengthBox("Rotation of lead in", OnOffsetStartChanged, 0);
            unitBoxRotationStart.Value = 0;
            unitBoxRotationStart.HasUnits = false;
            this.unitBoxRotationEnd = offsetBuilder.AddUnitLengthBox("Rotation of lead out", OnOffsetEndChanged, 0);
            unitBoxRotationEnd.Value = 0;
            this.unitBoxRotationEnd.HasUnits = false;
            this.buttonApplyRotations = offsetBuilder.AddButton("Apply rotations", this.ApplyRotations, ImageIndices.Apply, 26);

            //panel reverse
            offsetBuilder = builder1.AddGroupBox("Reverese", 80);
            this.buttonReverse = offsetBuilder.AddButton("Reverse contours", this.Reverse, ImageIndices.Apply, 26);
            this.buttonFlipOffset = offsetBuilder.AddButton("Flip offsets", this.FlipOffset, ImageIndices.Apply, 26);
            
            builder1.AddSpace(3);
            //panel Delete
            offsetBuilder = builder1.AddGroupBox("Delete", 60);
            this.buttonDelete = offsetBuilder.AddButton("Delete contours", this.Delete, ImageIndices.Delete, 26);

            #endregion

            #region "tab page override operation
            var tabPageOverride = new TabPage("Override Operation's");
            tabPageOverride.ImageIndex = ImageIndices.Corner;
            tab.TabPages.Add(tabPageOverride);
            var builder2 = new UiVBuilder(tabPageOverride, AppContext.Images, 3, 5);
            builder2.AddSpace(3);
            offsetBuilder = builder2;
            // Toggling this checkbox only refreshes the UI. Contour parameters change only when
            // the Override button is pressed.
            checkBoxOverrideOperation = offsetBuilder.AddCheckbox("Override operation", false, OnOverideCheckChanged);
            this.panelOverrideOperation = offsetBuilder.AddGroupBox("", 140);
            unitBoxLeadInLength = panelOverrideOperation.AddUnitLengthBox("Lead In Lenght", this.OnLeadInLengthChanged, 0);
            unitBoxLeadOutLength = panelOverrideOperation.AddUnitLengthBox("Lead Out Lenght", this.OnLeadInLengthChanged, 0);
            unitBoxOverCutLength = panelOverrideOperation.AddUnitLengthBox("Over cut length", this.OnLeadInLengthChanged, 0);
            unitOffsetOfContour = panelOverrideOperation.AddUnitLengthBox("Offset of contour", this.OnLeadInLengthChanged, 0);
            // This button is added to the page, not to the override group. It therefore stays
            // usable while the group is disabled, and can reset contours to their operation values
            // when the checkbox is unchecked.
            this.buttonOverrideOperation = offsetBuilder.AddButton("Override Operation", this.OverrideOperation, ImageIndices.Apply, 26);
            #endregion
            
            #region "tab page advanced"
            var tabPageAdvanced = new TabPage("Advanced");
            tabPageAdvanced.ImageIndex = ImageIndices.Command;
            tab.TabPages.Add(tabPageAdvanced);
            var builder3 = new UiVBuilder(tabPageAdvanced, AppContext.Images, 3, 5);
            builder3.AddSpace(3);
            //panel segmentation
            offsetBuilder = builder3.AddGroupBox("Segmentate contours", 250);
            // Deflection starts at 0.1 and segment length at 0. Neither box has a change handler,
            // so ApplySegmentation reads both at click time.
            this.unitBoxDeflection = offsetBuilder.AddUnitLengthBox("Deflection", null, 0.1);
            this.unitBoxMaxSegmentLength = offsetBuilder.AddUnitLengthBox("Segment length", null, 0);
            this.buttonApplySegmentation = offsetBuilder.AddButton("Apply Segmentation", this.ApplySegmentation, ImageIndices.Apply, 26);
            #endregion
        }

        private void OnLeadInLengthChanged()
        {
            
        }

        private void OnOverideCheckChanged()
        {
            UpdateUIState();
            return;
        }

        private void OnOffsetEndChanged()
        {
            
        }

        private void OnOffsetStartChanged()
        {
            
        }

        /// <summary>
        /// On an ActiveItem event the selection is dropped, because the selected contours belong to
        /// the previous item.
        /// </summary>
        protected override void OnModelChanged(ItemEventArgs arg)
        {
            base.OnModelChanged(arg);
            if (((ItemEventArgsT<JD2Node>)arg).EventType == CamModelBase.EventTypes.ActiveItem)
            {
                contourSelection.Clear();
                UpdateUIState();
            }
        }

        /// <summary>
        /// Clears the selection and the hover highlight so that nothing stays drawn after the tool
        /// leaves. It also resets the buttons.
        /// </summary>
        public override void OnMouseListenerDeactivate()
        {
            contourSelection.Clear();
            this.hoverShape.Item = null;
            UpdateUIState();
            base.OnMouseListenerDeactivate();
        }

        /// <summary>
        /// Refills the layer combo on every activation so it lists the model's current layers. It
        /// clears all earlier contour selection, then closes the tool when
        /// HasValidOperationsShowMessageBox reports false.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            FillLayersCombo();
            CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
            CamModel.UnselectAllContours();
            contourSelection.Clear();
            UpdateUIState();
            this.hoverShape.Item = null;

            if (!CamModelView.HasValidOperationsShowMessageBox())
            {
                CloseThis();
            }
        }

        /// <summary>
        /// DropDownList limits the user to existing layers. The first layer is preselected, or
        /// nothing when the model has no layers.
        /// </summary>
        private void FillLayersCombo()
        {
            comboBoxLayers.DropDownStyle = ComboBoxStyle.DropDownList;
            var layers = CamModel.Layers;
            comboBoxLayers.Items.Clear();
            foreach (var l in layers.Children)
            {
                comboBoxLayers.Items.Add(l);
            }
            comboBoxLayers.SelectedItem = layers.Children.FirstOrDefault();
        }
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // LookupSelectedObject yields null when no contour is under the cursor, which clears
            // the highlight.
            this.hoverShape.Item = View.LookupSelectedObject<ContourItem>();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            View.BeginUpdate();
            // A plain click replaces the selection. With Ctrl or Shift held, the clicked contour
            // is toggled within the existing selection.
            if (!(param.Ctrl || param.Shift))
            {
                contourSelection.Clear();
            }
            // This local shadows the hoverShape field, which is reached through "this" below.
            ContourItem hoverShape = View.LookupSelectedObject<ContourItem>();
            if (hoverShape != null)
            {
                this.contourSelection.Toggle(hoverShape);
            }
            View.EndUpdate();
            UpdateUIState();
            // The hover highlight is cleared after a click so the new red selection is not hidden
            // under aqua.
            this.hoverShape.Item = null;
        }

        protected override void OnWindowSelect(WindowSelectEventArgs args)
        {
            // A window drag adds to the current selection and never clears it first.
            var list = View.LookupSelectedObjects<ContourItem>(args.StartPoint, args.EndPoint);
            if (list != null)
            {
                View.BeginUpdate();
                contourSelection.AddRange(list);
                View.EndUpdate();
            }
            UpdateUIState();
        }

        private void SelectContoursByLayer()
        {
            // Does nothing when no layer is selected in the combo.
            if (comboBoxLayers.SelectedItem is Layer layer)
            {
                var contours = CamModel.GetContoursForLayer(layer);
                View.BeginUpdate();
                contourSelection.Clear();
                contourSelection.AddRange(contours);
                View.EndUpdate();

                UpdateUIState();
            }
        }

        /// <summary>
        /// Each button handler calls Update with exactly one flag true. The argument order is
        /// reverse, useOffsets, useRotations, overrideOperation, flipOffsetSide.
        /// </summary>
        private void FlipOffset()
        {
            Update(false, false, false, false, true);
        }

        private void OverrideOperation()
        {
            Update(false, false, false, true, false);
        }

        private void Reverse()
        {
            Update(true, false, false, false, false);
        }
        private void ApplyRotations()
        {
            Update(false, false, true, false, false);
        }
        private void ApplyOffsets()
        {
            Update(false, true, false, false, false);
        }

        private void Delete()
        {
            // The selection is copied to a list first because it is cleared before the removal
            // batch is built from that list.
            var list = contourSelection.Items().ToList();
            if (list.Count == 0)
            {
                return;
            }
            View.BeginUpdate();
            contourSelection.Clear();

            var batch = RemoveCommand.Batch      (list);

            this.Execute(batch);
            View.EndUpdate();
            UpdateUIState();
        }

        /// <summary>
        /// Replaces each selected non-sketch contour with a re-segmented one built from its outer
        /// and inner 3D wires. Shells of the active item's shape are detected once and shared by
        /// all contours. Contours lacking either wire are skipped. All replacements go into one
        /// batch, and afterwards the selection is cleared rather than moved to the new contours.
        /// </summary>
        private void ApplySegmentation()
        {
            List<ContourItem> contourItemList = contourSelection.Items().ToList();
            if (contourItemList.Count == 0)
            {
                return;
            }
            double deflection = unitBoxDeflection.Value;
            double maxSegmentLength = unitBoxMaxSegmentLength.Value;
            CamItem camItem = CamModel.ActiveItem;
            ContourCalculator contourCalculator = camItem.ContourCalculator;
            ISurfaceCoordCalculator surfaceCalculator = camItem.SurfaceCalculator;
            ShellsDetection shellsDetection = ShellsDetect.Detect(camItem.Shape, false);

            BatchCommand batch = new BatchCommand("Segmentate contour");
            // At least 3 segments are requested per contour, whatever the deflection and length
            // give.
            var minSegments = 3;
            SegmentationParameters parameters = new SegmentationParameters(deflection, true, maxSegmentLength, minSegments);
            foreach (var contourItem in contourItemList)
            {
                if (contourItem.IsSketch)
                {
                    continue;
                }
                ContourWiresInfo contourWires = contourItem.BaseWires;
                OCTopoDS_Wire outWire3D = contourWires.OuterWire3D;
                OCTopoDS_Wire innerWire3D = contourWires.InnerWire3D;

                if (outWire3D == null || innerWire3D == null)
                {
                    continue;
                }
                int contourType = contourWires.ContourType;
                WireOnTube wots = new WireOnTube(outWire3D, innerWire3D, contourType);
                // The combined wires come back as new wire info, which the new item takes over,
                // so the old item keeps its own for undo. The contour is rebuilt with fresh default
                // parameters, so its earlier edits are not carried over.
                ContourWiresInfo newContourWires = TubeWindingMaker.MakeCombinedWires(wots, shellsDetection, parameters, surfaceCalculator);

                ContourItem newContourItem = new ContourItem(newContourWires);
                // The new item keeps the old layer but gets default ContourParameters.
                // UpdateContour computes it against the model's layers and operations before the
                // replace command is queued.
                newContourItem.LayerID = contourItem.LayerID;
                contourCalculator.UpdateContour(newContourItem, new ContourParameters(), CamModel.Layers, CamModel.Operations);
                batch.AddCommand(new ReplaceCommand(contourItem, newContourItem, ""));
            }

            Execute(batch);
            contourSelection.Clear();
            UpdateUIState();
        }

        /// <summary>
        /// Shared path for reverse, offset, rotation, override and flip. MakeNewContours maps each
        /// selected contour to a rebuilt copy. Each pair becomes a Remove of the old contour
        /// followed by an Add of the new one under the same parent, all in one batch. The new
        /// contours then become the selection, and the nest visuals are refreshed after the view
        /// update ends.
        /// </summary>
        private void Update(bool reverse, bool useOffsets, bool useRotations, bool overrideOperation, bool flipOffsetSide)
        {
            var list = contourSelection.Items().ToList();
            if (list.Count == 0)
            {
                return;
            }
            
            View.BeginUpdate();
            
            var batch = new BatchCommand(TR.Translate("Change contours"));
            
            var dict = MakeNewContours(list, reverse, useOffsets, useRotations, overrideOperation, flipOffsetSide);

            foreach (KeyValuePair<ContourItem, ContourItem> pair in dict)
            {
                JD2Node parentNode = pair.Key.Parent;
                // Remove is queued before Add, so the parent never holds the old and new contour
                // together once the batch has run.
                batch.AddCommand(new RemoveCommand(parentNode, pair.Key));
                batch.AddCommand(new AddCommand(parentNode, pair.Value));
            }

            Execute(batch);

            contourSelection.Clear();
            // Selecting the new contours lets actions chain. For example, pressing Reverse twice
            // acts on the reversed copies and restores the first direction.
            contourSelection.AddRange(dict.Values);
            UpdateUIState();
            View.EndUpdate();
            CamModelView.RefreshNestVisuals();
        }
        /// <summary>
        /// After undo or redo the selected items may no longer be in the model, so the selection is
        /// dropped.
        /// </summary>
        protected override void OnCommandManagerUndoRedo()
        {
            base.OnCommandManagerUndoRedo();
            contourSelection.Clear();
            UpdateUIState();
        }

        /// <summary>
        /// Builds one replacement per non-sketch contour, keyed by the original. Wires and
        /// parameters are deep-cloned, so the originals stay intact for undo. Each copy is
        /// recomputed by the ContourCalculator of the CamItem that owns the original.
        /// </summary>
        private Dictionary<ContourItem, ContourItem> MakeNewContours(List<ContourItem> contours, bool reverse, bool useOffsets, bool useRotations, bool overrideOperation, bool flipOffsetSide)
        {
            var dict = new Dictionary<ContourItem, ContourItem>();
            
            foreach (var contourItem in contours)
            {
                if (contourItem.IsSketch)
                {
                    continue;
                }
                var cc = contourItem.AncestorOfType<CamItem>().ContourCalculator;
                var baseWire = contourItem.BaseWires.OriginalWire;
                ContourParameters cp = MakeContourParams(contourItem,
                                                            reverse, useOffsets, useRotations, overrideOperation);
                // Flipping toggles the current side rather than setting it, so applying flip twice
                // returns to the starting side.
                if (flipOffsetSide)
                {
                    cp.WireOffsetIsReversed = !cp.WireOffsetIsReversed;
                }
                
                // The clone keeps the original's SourceId and LayerID, so layer selection and
                // source links still find it.
                ContourItem clonedContourItem = new ContourItem(contourItem.BaseWires.DeepClone(), contourItem.SourceId, contourItem.LayerID);
                cc.UpdateContourItem(clonedContourItem, cp);

                dict.Add(contourItem, clonedContourItem);
            }

            return dict;
        }

        /// <summary>
        /// Starts from a deep copy of the contour's own parameters and applies each requested
        /// change independently. Flags that are false leave those values as they were. Reverse
        /// toggles, so Reversed false becomes true and true becomes false.
        /// </summary>
        private ContourParameters MakeContourParams(ContourItem contour, bool applyReverse, bool applyOffets, bool applyRotation, bool applyOverrideOperation)
        {
            var parameters = contour.ContourParameters.DeepClone();
            if (applyOffets)
            {
                parameters.SetStartEndOffset(unitBoxOffsetStart.Value, unitBoxOffsetEnd.Value);
            }
            if (applyRotation)
            {
                parameters.SetRotationsStartEnd(unitBoxRotationStart.Value, unitBoxRotationEnd.Value);                
            }
            if (applyReverse)
            {
                parameters.Reversed = !parameters.Reversed;
            }
            if (applyOverrideOperation)
            {
                // When checked, the four box values are written into every selected contour. When
                // unchecked, each contour is reset from the operation CamModel assigns to it,
                // which may differ per contour.
                parameters.OverrideOpereration = checkBoxOverrideOperation.Checked;
                if (parameters.OverrideOpereration)
                {
                    parameters.LeadInLength = unitBoxLeadInLength.Value;
                    parameters.LeadOutLength = unitBoxLeadOutLength.Value;
                    parameters.OverCutLength = unitBoxOverCutLength.Value;
                    parameters.WireOffset = unitOffsetOfContour.Value;
                }
                else
                {
                    Operation op = CamModel.GetOperationForContour(contour);
                    parameters.UpdateFromOperation(op);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Every action button is enabled only when at least one contour is selected. Labels show
        /// the count, prefixed "ALL" when it equals the active item's contour count; for example, 5
        /// of 5 selected gives "ALL 5". The boxes are loaded from the first selected contour, so
        /// pressing an apply button without editing copies that contour's values to all selected
        /// contours.
        /// </summary>
        private void UpdateUIState()
        {
            var list = contourSelection.Items().ToList();
            buttonApplyOffsets.Enabled = list.Count > 0;
            buttonDelete.Enabled = list.Count > 0;
            buttonReverse.Enabled = list.Count > 0;
            buttonApplyRotations.Enabled = list.Count > 0;
            buttonFlipOffset.Enabled = list.Count > 0;
            checkBoxOverrideOperation.Enabled = true;
            this.buttonOverrideOperation.Enabled = list.Count > 0;
            this.buttonApplySegmentation.Enabled = list.Count > 0;
            if (list.Count > 0)
            {
                string prefixText = list.Count.ToString();
                if (CamModel.ActiveItem.Contours.Count == list.Count)
                {
                    prefixText = "ALL " + prefixText;
                }
                buttonFlipOffset.Text = string.Format(TR.Translate("Flip offset side of {0} Contours"), prefixText);
                buttonApplyOffsets.Text = string.Format(TR.Translate("Apply offset to {0} Contours"), prefixText);
                buttonDelete.Text = string.Format(TR.Translate("Delete {0} Contours"), prefixText);
                buttonReverse.Text = string.Format(TR.Translate("Reverse {0} Contours"), prefixText);
                buttonApplyRotations.Text = string.Format(TR.Translate("Rotate {0} Contours"), prefixText);
                buttonApplySegmentation.Text = string.Format(TR.Translate("Segmentate {0} Contours"), prefixText);
                UpdateOverrideValues(list.First());
            }
            else
            {
                buttonFlipOffset.Text = TR.Translate("Flip offset side");
                buttonApplyOffsets.Text = TR.Translate("Apply offsets");
                buttonDelete.Text = TR.Translate("Delete contours");
                buttonReverse.Text = TR.Translate("Reverse contours");
                buttonApplyRotations.Text = TR.Translate("Rotate contours");
            }

            // The override button text follows the checkbox: "Override N contours" when checked,
            // "Reset N contours to operation" otherwise.
            if (checkBoxOverrideOperation.Checked)
            {
                this.panelOverrideOperation.ParentControl.Enabled = list.Count > 0;
                this.buttonOverrideOperation.Text = $"Override {list.Count} contours";
            }
            else
            {
                this.buttonOverrideOperation.Text = $"Reset {list.Count} contours to operation";
                this.panelOverrideOperation.ParentControl.Enabled = false;
            }
        }
        /// <summary>
        /// Overwrites all eight boxes from this contour's parameters, so values typed but not yet
        /// applied are lost when the selection changes.
        /// </summary>
        private void UpdateOverrideValues(ContourItem contourItem)
        {
            var cp = contourItem.ContourParameters;
            this.unitBoxLeadInLength.Value = cp.LeadInLength;
            this.unitBoxLeadOutLength.Value = cp.LeadOutLength;
            this.unitBoxOverCutLength.Value = cp.OverCutLength;
            this.unitOffsetOfContour.Value = cp.WireOffset;

            this.unitBoxRotationStart.Value = cp.RotationLeadIn;
            this.unitBoxRotationEnd.Value = cp.RotationLeadOut;

            this.unitBoxOffsetStart.Value = cp.StartOffset;
            this.unitBoxOffsetEnd.Value = cp.EndOffset;
        }
    }
}
