/*
 * Computes marker wires for target tube parts with FEWireMarkerMaker, using a second set of
 * connected tube parts and a choice of outer, inner or both contours. Clicks sort tube parts into
 * a target list (red) or a connected list (green), depending on the selection mode. Each click and
 * each contour change recomputes the markers and redraws them in yellow under a "Markers" node.
 * Apply adds the markers to each part's MarkerWires in one batch. Remove deletes the existing
 * marker wires of the target parts. While the tool is active, the document's items are hidden and
 * every tube part is redrawn in gray with its stored marker wires in black. That view is rebuilt
 * after each executed batch and on undo or redo.
 */
using System.Windows.Forms;
using BELTETRA.OCDotNet.Foundation;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.FrameEditor
{
    public class FEWireMarkersTool : FETool
    {
        #region Private Members
        private Button buttonSelectTargetShapes = null!;
        private Button buttonSelectConnected = null!;
        private Button buttonApply = null!;
        private Button buttonRemoveSelected = null!;

        /// <summary>
        /// ToggleSelection removes a part from the other list before toggling it here, so a part is
        /// in at most one of the two lists.
        /// </summary>
        private PartVisuals targetShapesList;
        private PartVisuals connectedShapesList;

        private UiVBuilder groupBox = null!;

        /// <summary>
        /// Null until markers are computed and again after ClearAll; it is recomputed from both
        /// lists on every click or contour change.
        /// </summary>
        private List<WiresMarkerMakerResult>? markers;

        /// <summary>
        /// Shown on the button of the active selection mode and removed from the other one.
        /// </summary>
        private static int SelectImage = 42;

        private RadioButton radioButtonOuter = null!;
        private RadioButton radioButtonInner = null!;
        private RadioButton radioButtonBoth = null!;


        /// <summary>
        /// Line width used to draw the marker wires already stored on the parts.
        /// </summary>
        const int RubberWidth = 4;

        private enum SelectionMode
        {
            SelectTarget,
            SelectConnected
        }

        /// <summary>
        /// Activation switches the tool to target mode, so this initial value is overridden.
        /// </summary>
        private FEWireMarkersTool.SelectionMode selectionMode = FEWireMarkersTool.SelectionMode.SelectConnected;
        #endregion
        public FEWireMarkersTool (IViewToolContext context) :
            base (context)
        {
            Name = TR.Translate ("Wire markers");
            Id = "FEWireMarkers";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.BreakLineTool;

            targetShapesList = new PartVisuals (RootVisuals!, Color.Red);
            connectedShapesList = new PartVisuals (RootVisuals!, Color.Green);

            MakePanel ();
            UpdateButtonState ();
        }

        void MakePanel ()
        {
            MakeToolPanel (AppContext.Images);

            buttonSelectTargetShapes = uiBuilder.AddButton ("Select Target Tube", SetModeSelectTargets, SelectImage);
            uiBuilder.SetToolTip (buttonSelectTargetShapes, "Press CTRL key to multiple select");

            buttonSelectConnected = uiBuilder.AddButton ("Select Connected Tube", SetModeSelectConnected, SelectImage);
            uiBuilder.SetToolTip (buttonSelectConnected, "Press CTRL key to multiple select");

            var contourGroup = uiBuilder.AddGroupBox ("Contour types", 100);

            radioButtonOuter = contourGroup.AddRadioButton ("Outer contour", ContourTypeChanged, true);
            radioButtonInner = contourGroup.AddRadioButton ("Inner contour", ContourTypeChanged, false);
            radioButtonBoth = contourGroup.AddRadioButton ("Both Outer and Inner", ContourTypeChanged, false);

            buttonApply = uiBuilder.AddButton ("Apply", Apply, ImageIndices.Apply);
            groupBox = uiBuilder.AddGroupBox ("Nr of items", 150);
            buttonRemoveSelected = groupBox.AddButton ("Remove Selected contours", RemoveSelected, ImageIndices.Delete);
        }

        private void ContourTypeChanged ()
        {
            UpdateMarkers ();
        }

        void SetModeSelectTargets ()
        {
            selectionMode = FEWireMarkersTool.SelectionMode.SelectTarget;
            UpdateButtonState ();
        }

        void SetModeSelectConnected ()
        {
            selectionMode = FEWireMarkersTool.SelectionMode.SelectConnected;
            UpdateButtonState ();
        }

        private void RemoveSelected ()
        {
            if (targetShapesList.Count == 0)
            {
                return;
            }

            var batch = new BatchCommand ("Remove marker wires");

            // Each target part loses all children of its MarkerWires; the batch is run through the
            // local Execute, which also resets the selections.
            foreach (var part in targetShapesList.Parts)
            {
                batch.AddCommand (
                    RemoveCommand.Batch (
                        part.MarkerWires, part.MarkerWires.Children));
            }

            Execute (batch);
        }

        void Apply ()
        {
            if (markers is not null)
            {
                var batch = new BatchCommand ("Add wire markers");
                foreach (var data in markers!)
                {

                    var part = data.Part;
                    batch.AddCommand (
                        AddCommand.Batch (
                            part!.MarkerWires, data.Markers, "Add items"));
                }

                Execute (batch);
            }

        }

        void UpdateMarkers ()
        {
            // "Both" sets both flags; for example, Inner alone gives useInner true and useOuter
            // false.
            var useInner = radioButtonInner.Checked || radioButtonBoth.Checked;
            var useOuter = radioButtonOuter.Checked || radioButtonBoth.Checked;

            markers = FEWireMarkerMaker.Make (
                targetShapesList.Parts,
                connectedShapesList.Parts,
                useOuter: useOuter,
                useInner: useInner);

            ShowMarkers ();
        }

        void ShowMarkers ()
        {
            View.BeginUpdate ();
            // Each call clears the "Markers" node and redraws it, so with null markers it simply
            // erases the preview.
            var node = RootVisuals!.GetOrCreateNodeByName ("Markers");
            node.Clear ();
            if (markers != null)
            {
                foreach (var data in markers)
                {
                    foreach (var w in data.Markers)
                    {
                        node.AddWire (w.Wire!, Color.Yellow, 6.0);
                    }
                }
            }

            node.Show ();
            View.EndUpdate ();
        }

        /// <summary>
        /// Does nothing for an empty batch. Otherwise it runs the batch, drops the selections and
        /// markers, redraws all tube parts from the document and returns to target mode.
        /// </summary>
        void Execute (BatchCommand cmd)
        {
            if (cmd.Count > 0)
            {
                ExecuteCommand (cmd, false);
                ClearAll ();
                ShowAllFramePartsFromDoc ();
                SetModeSelectTargets ();
            }
        }

        public override void OnViewMouseClick (MouseListenerParams param)
        {
            // The part comes from the visualizer's current selection, not from the click
            // parameters; it is null when nothing is picked.
            var part = Visualizer.LookupSelectedObject<FETubePart> ();

            var toggle = param.Ctrl || param.Shift;

            // A plain click clears only the list of the current mode, so the other list keeps its
            // parts.
            var list = GetActiveList ();

            if (!toggle)
            {
                list.Clear ();
            }

            if (part is not null)
            {
                ToggleSelection (part);
            }

            UpdateMarkers ();
            UpdateButtonState ();
        }

        private PartVisuals GetActiveList ()
        {
            if (selectionMode == FEWireMarkersTool.SelectionMode.SelectConnected)
            {
                return connectedShapesList;
            }
            else
            {
                return targetShapesList;
            }
        }

        private void ToggleSelection (FETubePart part)
        {
            if (selectionMode == FEWireMarkersTool.SelectionMode.SelectConnected)
            {
                targetShapesList.Remove (part);
                connectedShapesList.Toggle (part);
            }
            else
            {
                connectedShapesList.Remove (part);
                targetShapesList.Toggle (part);
            }

            UpdateButtonState ();
        }

        public override void OnMouseListenerActivate ()
        {
            // These handlers are added on activation and removed on deactivation; both pairs must
            // stay matched, or a later undo would redraw a tool that is no longer active.
            CommandManager.OnRedo += CommandManager_UndoRedo;
            CommandManager.OnUndo += CommandManager_UndoRedo;

            SelectionMgr.UnSelectAll ();

            ShowAllFramePartsFromDoc ();

            SetModeSelectTargets ();

            base.OnMouseListenerActivate ();
        }

        public override void OnMouseListenerDeactivate ()
        {
            CommandManager.OnRedo -= CommandManager_UndoRedo;
            CommandManager.OnUndo -= CommandManager_UndoRedo;

            // The document items hidden on activation are shown again before the tool leaves.
            View.BeginUpdate ();

            ClearAll ();

            foreach (var item in Document!.Children)
            {
                item.Show ();
            }

            View.EndUpdate ();

            base.OnMouseListenerDeactivate ();
        }

        private void CommandManager_UndoRedo ()
        {
            ClearAll ();
            ShowAllFramePartsFromDoc ();
            UpdateButtonState ();
        }

        private void ShowAllFramePartsFromDoc ()
        {
            var parts = Document!.Children.ToList ();

            View.BeginUpdate ();
            // The tool's own visual tree is rebuilt from scratch and the document's items are
            // hidden, so only this rendering is visible.
            RootVisuals!.Remove ();

            foreach (var p in parts)
            {
                p.Hide ();
            }

            var list = Document.ItemsOfTypeDeep<FETubePart> ().ToList ();

            foreach (var part in list)
            {

                var node = RootVisuals.GetOrCreateNodeBySubject (part);
                node.AddShape (part.Shape!, Color.Gray, 0.8);

                // All stored marker wires of a part are merged into one compound and drawn as
                // thick black edges.
                var allWires = part.MarkerWires.AllWires ();

                node.AddEdgesAsCompound (OCIt.ToCompound (allWires).Edges (), Color.Black, RubberWidth);
            }

            RootVisuals.Show ();
            View.EndUpdate ();

        }

        /// <summary>
        /// Resets both selections and the computed markers and erases their preview; the gray tube
        /// rendering stays.
        /// </summary>
        private void ClearAll ()
        {
            targetShapesList.Clear ();
            connectedShapesList.Clear ();
            markers = null;
            ShowMarkers ();
        }

        protected override void HandleSelection (MouseListenerParams param)
        {
        }


        private void UpdateButtonState ()
        {
            if (selectionMode == FEWireMarkersTool.SelectionMode.SelectTarget)
            {
                buttonSelectConnected.Image = null!;
                buttonSelectTargetShapes.Image = GetAppImage (SelectImage);
            }
            else
            {
                buttonSelectConnected.Image = GetAppImage (SelectImage);
                buttonSelectTargetShapes.Image = null!;
            }

           // Apply needs at least one target and one connected part; Remove needs only targets.
           // The group title shows how many target tubes are selected.
           buttonApply.Enabled = targetShapesList.Count > 0 && connectedShapesList.Count > 0;
            buttonRemoveSelected.Enabled = targetShapesList.Count > 0;
            groupBox.ParentControl.Text = $"Nr of tubes : {targetShapesList.Count}";
        }
    }
}
