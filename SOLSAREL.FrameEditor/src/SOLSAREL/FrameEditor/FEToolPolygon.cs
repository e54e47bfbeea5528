/*
 * Lets the user click grid points to outline a closed polygon and turns it into a plate. Each
 * click snaps to a grid point. A point is added when it is non-null and not already present.
 * Clicking the first point again, once three points exist, closes the polygon. A closed polygon
 * becomes a face, extruded by the thickness relative to the grid plane when that is nonzero. The
 * result is previewed in green, and Apply adds it as an FEPlate through a document command.
 * Ordinary point additions go through the local undo stack, which Reset clears; activation and
 * grid changes both reset.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.UI.Utils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.FrameEditor
{
    internal class FEToolPolygon : FETool
    {
        /// <summary>
        /// Preview result built from the points. It is null until the polygon is closed, and Apply
        /// only acts when it is set.
        /// </summary>
        OCTopoDS_Shape shape;
        private Button buttonStartPolygon;
        private UiVBuilder propertiesPanel;
        private Button buttonApply;
        private RadioButton radioButtonAbove;
        private RadioButton radioButtonMid;
        private RadioButton radioButtonBelow;
        private UnitTextBox unitTextBoxThickness;

        /// <summary>
        /// Each vertex gets its own object, so AddPointCmd.Unexecute removes exactly the entry it
        /// added, by reference.
        /// </summary>
        private class PolyPoint
        {
            public OCgp_Pnt Point;
        }

        /// <summary>
        /// Undoable point addition. Unexecute also rebuilds the shape and the button state, because
        /// removing a point can affect closure.
        /// </summary>
        private class AddPointCmd : UndoCommand
        {
            private FEToolPolygon toolPolygon;
            private PolyPoint point;

            public AddPointCmd(FEToolPolygon toolPolygon, PolyPoint point)
            {
                this.toolPolygon = toolPolygon;
                this.point = point;
            }

            public override void Execute()
            {
                toolPolygon.points.Add(point);
                toolPolygon.DrawPointsAndShape();
                toolPolygon.DrawHover(null);
            }

            public override void Unexecute()
            {
                toolPolygon.points.Remove(point);
                toolPolygon.shape = toolPolygon.MakeShape();
                toolPolygon.DrawPointsAndShape();
                toolPolygon.DrawHover(null);
                toolPolygon.UpdateButtonState();
            }
        }

        /// <summary>
        /// Vertices in click order. Once closed, the last entry repeats the first, for example
        /// A,B,C,A.
        /// </summary>
        List<PolyPoint> points = new List<PolyPoint>();

        public FEToolPolygon(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Add polygon");
            Id = "FEToolPolygon";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.PlanerGeometry;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.RectanglePlane;
            InitPanel();
        }

        void InitPanel()
        {
            MakeToolPanel(AppContext.Images);
            buttonStartPolygon = uiBuilder.AddButton("Select points on the grid", StartPolygon, ImageIndices.PointFromStart);
            propertiesPanel = uiBuilder.AddGroupBox("Make Plate", 130);
            propertiesPanel.AddSpace(1);
            radioButtonAbove = propertiesPanel.AddRadioButton("Above Plane", UpdatePreviewShapes, false);
            radioButtonMid = propertiesPanel.AddRadioButton("Mid Plane", UpdatePreviewShapes, true);
            radioButtonBelow = propertiesPanel.AddRadioButton("Below Plane", UpdatePreviewShapes, false);
            unitTextBoxThickness = propertiesPanel.AddUnitLengthBox("Plate thickness", UpdatePreviewShapes, 0.0);
            // A zero thickness means MakeShape returns the flat face without extruding.
            unitTextBoxThickness.Value = 0.0;
            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
        }

        private void UpdatePreviewShapes()
        {
            shape = MakeShape();
            DrawPointsAndShape();
        }

        private void Apply()
        {
            if (shape != null)
            {
                FEPlate plate = new FEPlate(shape);
                var cmd = new VelviZa.FrameEditor.AddItemCommand(Document, plate);
                ExecuteCommand(cmd, false);
                // Resetting clears the points and the local undo history, so the next polygon
                // starts empty.
                Reset();
            }
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // After closing, hover feedback stops; the user must Apply or start again.
            if (IsClosed()) { return; }

            OCgp_Pnt point = GetGridPoint(param);
            EchoPoint(point);

            DrawHover(point);
            UpdateButtonState();
        }

        public override void OnViewMouseUp(MouseListenerParams param)
        {
            base.OnViewMouseUp(param);
        }

        public override void OnGridChanged(GALRERIO.Cad.CoreLib.GridDescription grid)
        {
            base.OnGridChanged(grid);
            Reset();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (IsClosed()) { return; }

            OCgp_Pnt point = GetGridPoint(param);
            bool canAdd = CanAddPoint(point);
            // The first point is already contained, so CanAddPoint rejects it and only CanClose
            // can accept it. With A,B,C placed, clicking A appends A and builds the shape.
            bool canClose = CanClose(point);
            if(canClose || canAdd)
            {
                // The closing point is appended directly rather than through AddPointCmd.
                if (canClose)
                {
                    points.Add(new PolyPoint() { Point = point });
                    shape = MakeShape();
                    DrawPointsAndShape();
                    DrawHover(null);
                }
                else
                {
                    var cmd = new AddPointCmd(this, new PolyPoint() { Point = point });
                    LocalCommandManager.ExecuteCommand(cmd, false);
                    DrawPointsAndShape();
                    DrawHover(null);
                }
            }
            UpdateButtonState();

        }

        /// <summary>
        /// Needs at least three points already placed and a point equal to the first one.
        /// </summary>
        bool CanClose(OCgp_Pnt point)
        {
            if( points.Count < 3 || point == null)
            {
                return false;
            }
            OCgp_Pnt first = points.FirstOrDefault().Point;
            return first.EqualPoint(point);
        }

        /// <summary>
        /// With A,B,C,A the last point equals the first, so this returns true. With A,B,C it
        /// returns false.
        /// </summary>
        public bool IsClosed()
        {
            if (points.Count < 3) { return false; }
            return CanClose(points.Last().Point);
        }

        /// <summary>
        /// Rejects null and duplicate points; the further check applies only once two or more
        /// points exist.
        /// </summary>
        bool CanAddPoint(OCgp_Pnt point)
        {
            
            if( point == null )
            {
                return false;
            }
            if( ContainsPoint(point))
            {
                return false;
            }
            if(points.Count > 1 &&  Intersect(point))
            {
                return false;
            }
            return true;
        }

        bool Intersect(OCgp_Pnt point)
        {
            return false;
        }

        bool ContainsPoint(OCgp_Pnt point)
        {
            return points.Any(pnt => pnt.Point.EqualPoint(point));
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            Reset();
        }

        private void Reset()
        {
            points.Clear();
            shape = null;
            DrawPointsAndShape();
            DrawHover(null);
            UpdateButtonState();
            LocalCommandManager.Clear();
        }

        /// <summary>
        /// Uses its own "HOVER" node, so it can be redrawn on every mouse move without touching the
        /// committed points. A red size-4 marker means the click would close the polygon; a black
        /// size-2 marker means it would add a point. A dashed edge previews the segment from the
        /// last vertex, and positions that cannot be used show nothing.
        /// </summary>
        private void DrawHover(OCgp_Pnt hoverPoint)
        {
            View.BeginUpdate();
            VisualNode visualNode = RootVisuals.GetOrCreateNodeByName("HOVER");
            visualNode.Clear();
            if (hoverPoint != null)
            {
                bool canAdd = CanAddPoint(hoverPoint);
                bool canClose = CanClose(hoverPoint);
                if (canClose || canAdd)
                {
                    Color color = canClose ? Color.Red : Color.Black;
                    double size = canClose ? 4.0 : 2.0;
                    visualNode.AddPoint(hoverPoint, color, size);
                    PolyPoint p = points.LastOrDefault();
                    if (p != null && !p.Point.EqualPoint(hoverPoint))
                    {
                        OCTopoDS_Edge myEdge = p.Point.MakeEdgeTo(hoverPoint);
                        visualNode.AddEdge(myEdge, color, size, OCAspect_TypeOfLine.Aspect_TOL_DASH);
                    }
                }
            }
            visualNode.Show();
            View.EndUpdate();

        }

        /// <summary>
        /// Draws solid edges between consecutive vertices, skipping zero-length ones, and a blue
        /// marker at each vertex. The repeated closing point draws the final edge back to the
        /// start.
        /// </summary>
        private void DrawPointsAndShape()
        {
            View.BeginUpdate();
            VisualNode visualNode = RootVisuals.GetOrCreateNodeByName("POLYPOINTS");
            visualNode.Clear();
            PolyPoint lastPoint = null;
            foreach (var point in points)
            {
                if (lastPoint != null && !point.Point.EqualPoint(lastPoint.Point) )
                {
                    OCTopoDS_Edge myEdge = lastPoint.Point.MakeEdgeTo(point.Point);
                    visualNode.AddEdge(myEdge, Color.Black, 2, OCAspect_TypeOfLine.Aspect_TOL_SOLID);
                }
                visualNode.AddPoint(point.Point, Color.Blue, 3);
                lastPoint = point;
            }
            if (shape != null)
            {
                visualNode.AddShape(shape, Color.Green, 0.9);
            }
            visualNode.Show();
            View.EndUpdate();
        }

        private void StartPolygon()
        {
            Reset();
        }

        /// <summary>
        /// The point list, including the repeated first point, is passed in order to build the
        /// wire, which is then filled into a face.
        /// </summary>
        OCTopoDS_Face MakeFace()
        {
            if (!IsClosed())
            {
                return null;                
            }
            var edgeArray = points.ConvertAll(p => p.Point);
            return TopoCast.WireFromPoints(edgeArray).MakeFace();
        }

        /// <summary>
        /// Extrudes along the grid plane's axis. For the mid option, the face is first moved back
        /// by half the thickness. With thickness 10, it moves by -5 and is then extruded by 10,
        /// spanning -5 to +5 around the plane. The below option reverses the extrusion vector.
        /// </summary>
        OCTopoDS_Shape MakeShape()
        {
            var face = MakeFace();

            if(face == null) { return null; }

            double thickness = unitTextBoxThickness.Value;
            if (thickness.IsZero())
            {
                return face;
            }

            OCgp_Dir direction = Grid.PlaneWithOffset.Axis().Direction();
            OCgp_Vec extrude = direction.ToVec(thickness);


            if (radioButtonBelow.Checked)
            {
                extrude = extrude.Reversed();
            }
            else if (radioButtonMid.Checked)
            {
                var move = direction.ToVec(-0.5 * thickness);
                face = face.Translated(move, false);
            }

            var prism = new OCBRepPrimAPI_MakePrism(face, extrude);
            return prism.Shape();
        }

        /// <summary>
        /// Apply and the plate properties are only usable once the polygon is closed.
        /// </summary>
        private void UpdateButtonState()
        {
            buttonApply.Enabled = IsClosed();
            propertiesPanel.ParentControl.Enabled = IsClosed();
        }

    }
}
