/*
 * Places evenly spaced points on a line between two picked points. While MakeLineHelper is active
 * it handles the picking; once a click leaves it inactive, MakePoints computes the positions and
 * VisualPoints shows them. The point count box redraws the points and the info label, which shows
 * the spacing. Apply adds the shown points as vertices in one batch command and then resets the
 * tool.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using VelviZa.FrameEditor;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Units;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.FrameEditor {

    internal class ToolDivideLine : FETool {
        private Button buttonStartSelect;
        private UnitTextBox textBoxNuberOfPoints;
        private Label labelInfo;
        private Button applyButton;
        private MakeLineHelper makeLineHelper;
        private VisualPoints visualPoints;

        public ToolDivideLine(IViewToolContext context) : base(context) {
            Name = TR.Translate("Divide Line");
            Id = "ToolDevideLine";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.Lines;
            ToolCategory.ImageIndex = ImageIndices.DevideLine;
            ImageIndex = ImageIndices.DevideLine;
            makeLineHelper = new MakeLineHelper(this);
            visualPoints = new VisualPoints(ASPECT_RING_BLACK5, RootVisuals);
            InitPanel();
        }

        private void InitPanel() {
            MakeToolPanel(AppContext.Images);
            buttonStartSelect = uiBuilder.AddButton("Select 2 points", StartSelect, ImageIndices.PointFromStart);
            textBoxNuberOfPoints = uiBuilder.AddUnitLengthBox("Nuber of points", NumberOfPointsChanged, 0);
            textBoxNuberOfPoints.HasUnits = false;
            textBoxNuberOfPoints.Value = 2;
            labelInfo = uiBuilder.AddControl(new Label(), height: 20);
            labelInfo.Text = "";
            applyButton = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
        }

        public override void OnViewMouseClick(MouseListenerParams param) {
            // Unlike the other tools, the base handler runs before the helper sees the click.
            base.OnViewMouseClick(param);
            if (makeLineHelper.IsActive) {
                makeLineHelper.OnViewMouseClick(param);
                // The helper becoming inactive after a click is taken to mean that both points
                // have been picked.
                if (!makeLineHelper.IsActive) {
                    UpdatePoints();
                }
            }
            UpdateButtonState();
        }

        private void UpdatePoints() {
            if (makeLineHelper.Valid()) {
                visualPoints.Points = MakePoints();
            } else {
                visualPoints.Points = null;
            }

        }

        public override void OnViewMouseMove(MouseListenerParams param) {
            base.OnViewMouseMove(param);
            if (makeLineHelper.IsActive) {
                makeLineHelper.OnViewMouseMove(param);
            }
        }

        /// <summary>
        /// An empty override, so a click here only picks points and runs no base selection
        /// handling.
        /// </summary>
        protected override void HandleSelection(MouseListenerParams param) {
        }

        public override void OnMouseListenerActivate() {
            ClearAll();
            base.OnMouseListenerActivate();
        }

        private void ClearAll() {
            visualPoints.Clear();
            makeLineHelper.Clear();
            makeLineHelper.IsActive = false;
            UpdateButtonState();
        }

        private void UpdateButtonState() {
            // Returns early while the panel controls have not been created yet.
            if (applyButton == null)
                return;
            applyButton.Enabled = makeLineHelper.Valid();
            if (makeLineHelper.Valid()) {
                // The label shows the spacing between neighbouring points, not the whole line
                // length.
                labelInfo.Text = $"Distance: {GlobalUnitSystem.ToDisplayLengthStringWithUnits(GetDistance(), 1)}";
            } else {
                labelInfo.Text = "Distance: No points selected";
            }
        }

        private void NumberOfPointsChanged() {
            UpdatePoints();
            UpdateButtonState();
        }

        private void Apply() {
            if (visualPoints.HasPoints()) {
                var batch = new BatchCommand(TR.Translate("Add points"));
                // Only the points currently shown are added. Changing the count without a valid
                // line leaves nothing to apply.
                batch.AddCommandRange(MakeAddShapesCmd(visualPoints.Points.ToVertices()));
                ExecuteCommand(batch);
                ClearAll();
            }
        }

        private void StartSelect() {
            makeLineHelper.Clear();
            visualPoints.Clear();
            makeLineHelper.IsActive = true;
            UpdateButtonState();
        }

        private double GetDistance() {
            double number = GetNumberOfPoints();
            // Example: a line length of 10 and 5 points gives a spacing of 2.5. The count is never
            // below 2, so the divisor is at least 1.
            return makeLineHelper.LineLength().Value / (number - 1);
        }

        /// <summary>
        /// Steps from Point1 along Dir by the spacing, count times. The last point lands at
        /// (count-1) × spacing, which is the full length, so both ends are included. Example: 3
        /// points on length 10 lie at 0, 5 and 10.
        /// </summary>
        private List<OCgp_Pnt> MakePoints() {
            if (!makeLineHelper.Valid())
                return null;
            var result = new List<OCgp_Pnt>();
            double number = GetNumberOfPoints();
            double dist = GetDistance();
            var dir = makeLineHelper.Dir();
            double v1 = 0;
            for (int i = 0; i < number; i++) {
                var v = dir.ToVec(v1);
                var pnt = makeLineHelper.Point1.Point.Translated(v);
                result.Add(pnt);
                v1 += dist;
            }
            return result;
        }

        private double GetNumberOfPoints() {
            // The cast truncates, so 3.7 becomes 3, and any value below 2, including zero or a
            // negative number, is raised to 2.
            double number = (int)textBoxNuberOfPoints.Value;
            if (number < 2) number = 2;
            return number;
        }
    }
}
