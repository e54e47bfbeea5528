/*
 * Adds a straight line between two picked points. StartSelect arms the selection. The first click
 * sets point1 and a second click sets point2 and ends the selection. Every redraw goes to one
 * "HOVER" visual: a red ring for the first point, a blue ring for the second and a dashed edge
 * between them. Apply is enabled only when both points exist and differ. It runs a single batch
 * command that adds the edge and, if the checkbox is ticked, its two end vertices, then clears
 * everything.
 */
using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor {
    internal class ToolAddLine : FETool {
        private Button buttonStartSelect, applyButton;
        private CheckBox checkBoxEndPoints;

        private OCgp_Pnt point1 = null;
        private OCgp_Pnt point2 = null;
        private bool isSelecting;

        public ToolAddLine(IViewToolContext context) : base(context) {
            Name = TR.Translate("Add Line");
            Id = "ToolAddLine";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.Lines;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.LinePP;
            InitPanel();
        }

        private void InitPanel() {
            MakeToolPanel(AppContext.Images);
            buttonStartSelect = uiBuilder.AddButton("Select 2 points", StartSelect, ImageIndices.PointFromStart);
            checkBoxEndPoints = uiBuilder.AddCheckbox("Add end points", true, AddEndPointsCheckChanged);

            applyButton = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
        }

        /// <summary>
        /// Empty on purpose: the checkbox is only read when Apply runs.
        /// </summary>
        private void AddEndPointsCheckChanged() {
        }

        public override void OnMouseListenerActivate() {
            StopSelect();
            base.OnMouseListenerActivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param) {
            if (isSelecting) {
                var pnt = GetPoint(param);
                if (pnt != null) {
                    if (point1 == null) {
                        point1 = pnt;
                        UpdateVisuals();
                    } else if (!IsPoint2(pnt)) {
                        point2 = pnt;
                        UpdateVisuals();
                        isSelecting = false;
                    }
                }
            }
            // The Apply button state is recomputed on every click, even outside a selection.
            UpdateButtonState();
            base.OnViewMouseClick(param);
        }

        private void UpdateButtonState() {
            applyButton.Enabled = ValidPoints();
        }


        private void UpdateVisuals() {
            ShowHover(point1, point2);
        }

        public override void OnViewMouseMove(MouseListenerParams param) {
            if (isSelecting) {
                var pnt = GetPoint(param);
                if (pnt != null) {
                    if (point1 == null) {
                        ShowHover(pnt, null);
                    } else if (!IsPoint2(pnt)) {
                        ShowHover(point1, pnt);
                    }
                } else {
                    // When the cursor gives no point, only the fixed first point stays drawn.
                    ShowHover(point1, null);
                }
            }
            base.OnViewMouseMove(param);
        }

        private void ShowHover(OCgp_Pnt pnt1, OCgp_Pnt pnt2) {
            View.BeginUpdate();
            var visual = GetOrCreateVisuals("HOVER");
            visual.Clear();
            if (pnt1 != null) {
                visual.AddPoint(pnt1, ASPECT_RING_RED);
            }

            if (pnt2 != null) {
                visual.AddPoint(pnt2, ASPECT_RING_BLUE);

                // The dashed edge is drawn only between distinct points, so MakeEdge is never
                // asked for a zero-length edge here.
                if (pnt1 != null && !pnt1.EqualPoint(pnt2)) {
                    var edge = MakeEdge(pnt1, pnt2);
                    visual.AddEdge(edge, Color.Black, 2, OCAspect_TypeOfLine.Aspect_TOL_DASH);
                }
            }
            visual.Show();
            View.EndUpdate();
        }

        private Boolean IsPoint2(OCgp_Pnt pnt) {
            if (point2 == null)
                return false;
            return point2.EqualPoint(pnt);
        }


        private void Apply() {
            // The guard repeats the button-state test, so a call made while the button state is
            // stale cannot build an edge from missing or coincident points.
            if (ValidPoints()) {
                var edge = MakeEdge(point1, point2);
                if (edge != null) {
                    var cmd = new BatchCommand("Add line");
                    cmd.AddCommand(MakeAddShapeCmd(edge));
                    if (checkBoxEndPoints.Checked) {
                        // The end points come from the created edge's own vertices, not from
                        // point1 and point2 directly, and all three additions run as one batch
                        // command.
                        cmd.AddCommand(MakeAddShapeCmd(edge.FirstVertex()));
                        cmd.AddCommand(MakeAddShapeCmd(edge.LastVertex()));
                    }
                    ExecuteCommand(cmd);
                    // The state is cleared only after a command actually ran; if no edge was made,
                    // the points are kept.
                    StopSelect();
                }
            }
        }

        private bool ValidPoints() {
            return point1 != null && point2 != null && !point1.EqualPoint(point2);
        }

        private void StopSelect() {
            isSelecting = false;
            point1 = null;
            point2 = null;
            RemoveAllVisuals();
            UpdateButtonState();
        }

        private void StartSelect() {
            isSelecting = true;
            point1 = null;
            point2 = null;
            RemoveAllVisuals();
            UpdateButtonState();
        }
    }
}
