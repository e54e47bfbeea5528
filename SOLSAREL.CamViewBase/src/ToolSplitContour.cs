/*
 * Tool that splits one contour at a picked point. Moving the mouse shows a red marker where a
 * split would land, and a click fixes a blue marker on a non-sketch contour. Apply cuts the
 * contour there with the gap from the box and swaps it for the resulting pieces in one undoable
 * batch. Activation and active item changes clear both markers.
 */
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.CamViewBase
{
    internal class ToolSplitContour : ToolMarkerOnContour
    {
        /// <summary>
        /// Red preview that follows the cursor, distinct from the blue marker that Apply actually
        /// uses.
        /// </summary>
        private SplitMarkerVisuals hoverMarker;
        private SplitMarkerVisuals pickedMarker;
        private Button buttonSelectMarker;
        private UnitTextBox unitTextBoxGap;
        private Button buttonApply;

        public ToolSplitContour(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Split Contour");
            Id = nameof(ToolSplitContour);
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Contours;
            ToolCategory.ImageIndex = ImageIndices.SplitContour;
            ImageIndex = ImageIndices.SplitContour;

            hoverMarker = new SplitMarkerVisuals(RootVisuals, System.Drawing.Color.Red, 50);
            pickedMarker = new SplitMarkerVisuals(RootVisuals, System.Drawing.Color.Blue, 50);

            MakePanel();
        }

        private void MakePanel()
        {
            MakeToolPanel(AppContext.Images);
            buttonSelectMarker = uiBuilder.AddButton(TR.Translate("Select location on contour"), null, ImageIndices.SplitContour, 26);
            uiBuilder.AddSpace(2);
            UiVBuilder groupBox = uiBuilder.AddGroupBox("Split Selected Contour", 80);
            // Split gap starts at 1 length unit and is read only when Apply runs.
            unitTextBoxGap = groupBox.AddUnitLengthBox(TR.Translate("Split Gap"), UnitBoxValueChanged, 1);
            buttonApply = groupBox.AddButton(TR.Translate("Split Contour"), Apply, ImageIndices.Apply, 26);
        }

        private void UnitBoxValueChanged()
        {
        }

        /// <summary>
        /// Builds split info from the picked point and gap, then replaces the original contour with
        /// the new pieces under the same parent. If Split returns null, nothing changes and the
        /// picked marker is kept for another try.
        /// </summary>
        private void Apply()
        {
            SplitMarker splitMarker = pickedMarker.SplitMarker;
            if (splitMarker == null)
            {
                MessageBox.Show(TR.Translate("Pick a point on a contour"));
                return;
            }

            ContourSplitInfo info = new ContourSplitInfo(splitMarker.Point, unitTextBoxGap.Value);

            ContourSplitResult splitResult = ContourSplit.Split(splitMarker.Contour, info);
            if (splitResult != null)
            {
                JD2Node parentNode = splitResult.OrginalContour.Parent;
                BatchCommand batch = new BatchCommand(TR.Translate("Split contour"));

                batch.AddCommand(new RemoveCommand(parentNode, splitResult.OrginalContour));
                foreach (var c in splitResult.NewContours)
                {
                    batch.AddCommand(new AddCommand(parentNode, c));
                }

                Execute(batch);

                // Both markers are cleared because they refer to the contour that was just
                // removed.
                pickedMarker.Clear();
                hoverMarker.Clear();
                UpdateUIState();
            }
        
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
            CamModel.UnselectAllContours();
            hoverMarker.Clear();
            pickedMarker.Clear();
            UpdateUIState();
            if (!CamModelView.HasValidOperationsShowMessageBox())
            {
                CloseThis();
            }
        }

        /// <summary>
        /// Markers are cleared because they point at contours of the previous item.
        /// </summary>
        protected override void OnActiveCamItemChanged()
        {
            base.OnActiveCamItemChanged();
            hoverMarker.Clear();
            pickedMarker.Clear();
            UpdateUIState();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            var contour = View.LookupSelectedObject<ContourItem>();
            // Sketch contours never get a marker, so they cannot be split.
            if (contour != null && !contour.IsSketch)
            {
                hoverMarker.SplitMarker = GetSplitMarker(contour, param.ScreenPoint);
            }
            else
            {
                hoverMarker.Clear();
            }

        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            View.BeginUpdate();
            hoverMarker.Clear();
            var contour = View.LookupSelectedObject<ContourItem>();
            // A click on a contour replaces the earlier pick. A click on empty space or on a
            // sketch keeps the earlier pick.
            if (contour != null && !contour.IsSketch)
            {
                pickedMarker.SplitMarker = GetSplitMarker(contour, param.ScreenPoint);
            }
            UpdateUIState();
            View.EndUpdate();

        }

        /// <summary>
        /// Split is possible only once a marker has been picked.
        /// </summary>
        private void UpdateUIState()
        {
            buttonApply.Enabled = pickedMarker.SplitMarker != null;
        }
    }
}
