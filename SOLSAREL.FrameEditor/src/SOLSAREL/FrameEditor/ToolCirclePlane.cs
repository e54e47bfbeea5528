/*
 * A Tool2PointPlane variant where point1 is the circle centre and the second point sets the
 * radius. MakeCircleWireOnGrid builds a circle around the default axis, places it in the grid
 * plane centred on p1, and writes the resulting radius into the Radius box. MakeShape fills that
 * wire into a planar face and passes it through ExtractFace, which adds thickness if set. Typing a
 * radius moves point2 along its current direction from point1, so the preview and the applied
 * plate follow the typed value.
 */
using System;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Units;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.FrameEditor {
    internal class ToolCirclePlane : Tool2PointPlane {
        // controls for circle
        private UnitTextBox unitTextBoxRadius;

        public ToolCirclePlane(IViewToolContext context) : base(context) {
            Name = TR.Translate("Add Circular Plane");
            Id = "ToolCirclePlane";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.PlanerGeometry;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.RectanglePlane;
            InitPanel();

        }

        /// <summary>
        /// Replaces the base panel to add the Radius box; the thickness and placement controls are
        /// the same fields the base class reads.
        /// </summary>
        protected override void InitPanel() {
            MakeToolPanel(AppContext.Images);
            buttonStartSelect = uiBuilder.AddButton("Select 2 points on the grid", StartSelect, ImageIndices.PointFromStart);

            groupPanel = uiBuilder.AddGroupBox("Make cylinder", 200);
            groupPanel.AddSpace(1);
            radioButtonAbove = groupPanel.AddRadioButton("Above Plane", UpdatePreviewShapes, false);
            radioButtonMid = groupPanel.AddRadioButton("Mid Plane", UpdatePreviewShapes);
            radioButtonBelow = groupPanel.AddRadioButton("Below Plane", UpdatePreviewShapes, false);

            unitTextBoxThickness = groupPanel.AddUnitLengthBox("Thickness", UpdatePreviewShapes, 0.000);
            unitTextBoxThickness.Value = 0;

            unitTextBoxRadius = groupPanel.AddUnitLengthBox("Radius", UpdateRadius, 0.000);
            unitTextBoxRadius.Value = 0;
            applyButton = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
        }

        /// <summary>
        /// Example: point1 (0,0,0), point2 (3,4,0), distance 5; typing 10 moves point2 to (6,8,0).
        /// Nothing happens before both points are chosen, when they coincide, or for a radius of 0
        /// or less.
        /// </summary>
        private void UpdateRadius() {
            if (point1 == null || point2 == null || point1.EqualPoint(point2))
                return;
            // The equality test does nothing when the box already holds the current distance, as
            // it does after MakeCircleWireOnGrid writes the radius back.
            if (!point1.Distance(point2).EqualValue(unitTextBoxRadius.Value)) {
                if (unitTextBoxRadius.Value > 0) {
                    var vec = point1.Direction(point2).ToVec(unitTextBoxRadius.Value);
                    point2 = point1.Translated(vec);
                    hoverPoint = point2;
                    UpdatePreviewShapes(point2);
                }
            }
        }


        protected override OCTopoDS_Wire MakeWire(OCgp_Pnt currentPoint) {
            return MakeCircleWireOnGrid(point1, currentPoint);
        }

        protected override OCTopoDS_Shape MakeShape(OCgp_Pnt p1, OCgp_Pnt p2) {
            if (p1 == null || p2 == null || p1.EqualPoint(p2))
                return null;
            OCTopoDS_Shape result = null;
            var wireOnGrid = MakeCircleWireOnGrid(p1, p2);
            if (wireOnGrid != null) {
                result = ExtractFace(PlanerFaceFromWire(wireOnGrid));
            }

            return result;
        }

        private static OCTopoDS_Face PlanerFaceFromWire(OCTopoDS_Wire wire) {
            if (wire == null)
                return null;
            var faceMaker = new OCBRepBuilderAPI_MakeFace(wire);
            return faceMaker.Face();
        }

        private OCTopoDS_Wire MakeCircleWireOnGrid(OCgp_Pnt p1, OCgp_Pnt p2) {
            if (p1 == null || p2 == null || p1.EqualPoint(p2))
                return null;

            // Each preview or shape build writes the distance into the Radius box, so while
            // hovering the box shows the radius under the cursor.
            var radius = p1.Distance(p2);
            if (!unitTextBoxRadius.Value.EqualValue(radius))
                unitTextBoxRadius.Value = radius;

            // The circle is built around a default axis system, and the transformation between
            // that system and the grid axis moved to p1 places the circle in the grid plane around
            // p1.
            var c2d = new OCgp_Ax2();
            var circle = new OCGeom_Circle(new OCgp_Circ(c2d, radius));
            var edgeMaker = new OCBRepBuilderAPI_MakeEdge(circle);
            var wireMaker = new OCBRepBuilderAPI_MakeWire(edgeMaker.Edge());
            OCTopoDS_Wire result = wireMaker.Wire();

            var trsf = new OCgp_Trsf();
            var ax3 = new OCgp_Ax3(Grid.Axis);
            ax3.SetLocation(p1);
            trsf.SetTransformation(ax3, c2d.To3D());
            return result.Transformed(trsf).AsWire();
        }
    }
}
