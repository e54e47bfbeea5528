/*
 * Builds a plate from two points picked on the view grid. StartSelect arms the selection. The
 * first click fixes point1, later mouse moves move hoverPoint and redraw the preview, and a second
 * click on a different point fixes point2 and ends the selection. Subclasses supply the geometry
 * by overriding MakeShape and MakeWire, which return null here, so this class alone previews only
 * the hover ring. ExtractFace turns a face into a prism when a thickness is set. Apply wraps the
 * result in an FEPlate and adds it through an AddItemCommand, then clears all points and visuals.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor {
    internal class Tool2PointPlane : FETool {
        // State
        protected OCgp_Pnt point1 = null;
        protected OCgp_Pnt point2 = null;
        /// <summary>
        /// The last grid point drawn under the cursor. After the second click it equals point2, so
        /// the parameterless UpdatePreviewShapes keeps drawing the final shape when the panel
        /// controls change.
        /// </summary>
        protected OCgp_Pnt hoverPoint = null;

        // controls for all
        protected Boolean isSelecting;
        protected RadioButton radioButtonAbove;
        protected RadioButton radioButtonMid;
        protected RadioButton radioButtonBelow;
        protected UnitTextBox unitTextBoxThickness;

        protected Button buttonStartSelect;
        protected UiVBuilder groupPanel;
        protected Button applyButton;


        public Tool2PointPlane(IViewToolContext context) : base(context) {
        }

        /// <summary>
        /// This constructor does not call InitPanel, so each subclass must call it (or its own
        /// override) to create the controls the other methods read.
        /// </summary>
        protected virtual void InitPanel() {
            MakeToolPanel(AppContext.Images);

            buttonStartSelect = uiBuilder.AddButton("Select 2 points on the grid", StartSelect, ImageIndices.PointFromStart);

            groupPanel = uiBuilder.AddGroupBox("Make Plate", 170);
            groupPanel.AddSpace(1);
            // Each radio button and the thickness box call the parameterless UpdatePreviewShapes,
            // so changing them redraws the preview at hoverPoint.
            radioButtonAbove = groupPanel.AddRadioButton("Above Plane", UpdatePreviewShapes, false);
            radioButtonMid = groupPanel.AddRadioButton("Mid Plane", UpdatePreviewShapes);
            radioButtonBelow = groupPanel.AddRadioButton("Below Plane", UpdatePreviewShapes, false);

            unitTextBoxThickness = groupPanel.AddUnitLengthBox("Plate thickness", UpdatePreviewShapes, 0.000);
            unitTextBoxThickness.Value = 0;

            applyButton = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
        }

        // Common code

        protected Boolean HasThickness() {
            return !unitTextBoxThickness.Value.IsZero();
        }

        protected void StartSelect() {
            // The old points and visuals are dropped before arming, so a new pick always starts
            // with point1.
            ResetPoints();
            isSelecting = true;
        }

        private void StopSelect() {
            ResetPoints();
            isSelecting = false;
        }

        private void ResetPoints() {
            point1 = null;
            point2 = null;
            hoverPoint = null;
            RemoveAllVisuals();
        }

        protected void Apply() {
            // The shape is built from point1 and point2. If no shape results, nothing is added,
            // but StopSelect still clears the state.
            AddShape();
            StopSelect();
        }

        public override void OnViewMouseClick(MouseListenerParams param) {
            if (isSelecting) {
                var pnt = GetGridPoint(param);
                if (pnt != null) {
                    if (point1 == null) {
                        point1 = pnt;
                        GetOrCreateVisuals("point1");
                    } else if (point2 == null && !pnt.EqualPoint(point1)) {
                        point2 = pnt;
                        // hoverPoint is set to point2 so that later redraws triggered by the
                        // controls reuse the chosen point instead of a stale hover position.
                        hoverPoint = pnt;
                        isSelecting = false;
                        UpdatePreviewShapes(point2);
                    }
                }
            }

            base.OnViewMouseClick(param);
        }

        public override void OnViewMouseMove(MouseListenerParams param) {
            if (isSelecting) {
                var pnt = GetGridPoint(param);
                EchoPoint(pnt);
                if (pnt != null) {
                    if (point1 == null) {
                        // The ring is not redrawn while the cursor stays on the same grid point.
                        if (!IsHovering(pnt)) {
                            hoverPoint = pnt;
                            var visual = GetOrCreateVisuals("point1");
                            visual.Clear();
                            visual.AddPoint(pnt, ASPECT_RING_RED);
                            visual.Show();
                        }
                    } else if (point2 == null && !pnt.EqualPoint(point1) && !IsHovering(pnt)) {
                        hoverPoint = pnt;
                        UpdatePreviewShapes();
                    }
                }
            }
            base.OnViewMouseMove(param);
        }

        protected void UpdatePreviewShapes() {
            UpdatePreviewShapes(hoverPoint);
        }

        /// <summary>
        /// Displays the current shapes that will be added.  
        /// </summary>
        protected void UpdatePreviewShapes(OCgp_Pnt currentPoint) {
            var visual = GetOrCreateVisuals("PREVIEW_SHAPE");
            visual.Clear();

            // The old preview is cleared before the null check, so a null point just removes it.
            if (currentPoint == null)
                return;

            View.BeginUpdate();
            visual.AddPoint(currentPoint, ASPECT_RING_BLUE);

            // point1 may still be null during the first hover; the overriding MakeShape must
            // accept that.
            var shape = MakeShape(point1, currentPoint);
            if (shape != null) {
                visual.AddShape(shape, Color.Green, transparency: 0.8);
            }

            var wireOnGrid = MakeWire(currentPoint);

            if (wireOnGrid != null) {
                visual.AddWire(wireOnGrid, Color.Black, 2, OCAspect_TypeOfLine.Aspect_TOL_DASH);
            }
            visual.Show();
            View.EndUpdate();
        }

        protected virtual OCTopoDS_Wire MakeWire(OCgp_Pnt currentPoint) {
            return null;
        }

        private Boolean IsHovering(OCgp_Pnt p) {
            if (hoverPoint == null)
                return false;
            if (p == null)
                return false;

            return hoverPoint.EqualPoint(p);
        }


        // Standard Mouse listeners
        public override void OnMouseListenerActivate() {
            StopSelect();
            Grid.Visible = true;
            base.OnMouseListenerActivate();
        }

        public override void OnMouseListenerClose() {
            StopSelect();
            base.OnMouseListenerClose();
        }

        // Shapes
        private void AddShape() {
            var shape = MakeShape();
            if (shape != null) {
                var item = new FEPlate(shape);
                var cmd = new AddItemCommand(Document, item);
                ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Provides the result of MakeShape(p1, p2) from point1 and point2 
        /// </summary>
        private OCTopoDS_Shape MakeShape() {

            return MakeShape(point1, point2);
        }

        protected virtual OCTopoDS_Shape MakeShape(OCgp_Pnt p1, OCgp_Pnt p2) {
            return null;
        }

        /// <summary>
        /// With thickness t, the face is extruded along the direction of its mid axis. Mid gives
        /// the range -t/2..t/2 (t = 10 gives -5..5), Above gives 0..-t (0..-10), and any other
        /// choice, such as Below, gives 0..t (0..10). With no thickness the face itself is
        /// returned, and a null face passes through as null.
        /// </summary>
        protected OCTopoDS_Shape ExtractFace(OCTopoDS_Face face) {
            OCTopoDS_Shape result = face;
            if (face != null && HasThickness()) {
                var thickness = GetThickeness();
                if (!thickness.IsZero()) {
                    var ax3 = face.GetAxis3Mid();
                    double h1 = 0;
                    double h2 = thickness;

                    if (CenterAtMid()) {
                        h1 = -0.5 * thickness;
                        h2 = 0.5 * thickness;
                    } else if (CenterAbove()) {
                        h2 = -thickness;
                    }

                    var prism = OCUtils.MakePrism(face, ax3.Direction(), h1, h2);
                    result = prism;
                }
            }

            return result;
        }

        private double GetThickeness() {
            return unitTextBoxThickness.Value;
        }

        private bool CenterAbove() {
            return radioButtonAbove.Checked;
        }

        private bool CenterAtMid() {
            return radioButtonMid.Checked;
        }
    }
}
