/*
 * Imports wires from a DXF file and inserts them into the model, either as a bare wire compound or
 * as a planar plate, with a preview before Apply. Import stores the wires and tries to build one
 * face from them. Each preview refresh rebuilds the shape from the current panel values: it moves
 * the shape so its bounding-box minimum corner sits on the grid location or on a picked target
 * point, scales it, and can extrude it by the plate thickness. The target point is picked like a
 * cursor, following the mouse until a click fixes it, and Apply adds the shape as an FEPlate and
 * resets all state.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using VelviZa.FrameEditor.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static BELTETRA.OCDotNet.Foundation.OCCExtensions;
using SOLSAREL.UI.Utils;
using BELTETRA.OCDotNet;
using VelviZa.FrameEditor;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Dxf;
using System.Windows.Forms;
using SOLSAREL.Units;

namespace SOLSAREL.FrameEditor
{
    class ToolInsertDXF : FETool
    {
        public ToolInsertDXF(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Add DXF");
            Id = "ToolInsertDXF";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.PlanerGeometry;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.DXF;
            InitPanel();
        }

        /// <summary>
        /// These choose where the thickness goes relative to the face plane; MakeShape turns the
        /// choice into prism offsets.
        /// </summary>
        private RadioButton radioButtonAbove;
        private RadioButton radioButtonMid;
        private RadioButton radioButtonBelow;
        private UI.Utils.UnitTextBox unitTextBoxThickness;
        private Button buttonApply;
        private UI.Utils.UnitTextBox unitTextBoxScale;
        private Button buttonSelectTarget;

        private void InitPanel()
        {

            MakeToolPanel(AppContext.Images);
            uiBuilder.AddButton("Import DXF file", ImportDxfFile, ImageIndices.DXF);
            buttonSelectTarget = uiBuilder.AddButton("Select target point", SelectTargetPoint, ImageIndices.BreakLineTool);
            // Wires Only hides the plate group, because the wire-compound path in MakeShape
            // ignores thickness and side.
            this.checkboxWiresOnly = uiBuilder.AddCheckbox("Wires Only", false, MakeWireCheckBoxChanged);
            // Every change of scale, thickness or side calls UpdatePlate, so the preview follows
            // the panel; the scale has no units, and 1.0 keeps the imported size.
            unitTextBoxScale = uiBuilder.AddUnitLengthBox("Scale", UpdatePlate);
            unitTextBoxScale.HasUnits = false;
            unitTextBoxScale.Value = 1.0;



            groupMakePlate = uiBuilder.AddGroupBox("Make Plate", 150);
            groupMakePlate.AddSpace(1);
            unitTextBoxThickness = groupMakePlate.AddUnitLengthBox("Plate thickness", UpdatePlate);
            this.unitTextBoxThickness.Value = 0;
            radioButtonAbove = groupMakePlate.AddRadioButton("Above Plane", UpdatePlate, false);
            radioButtonMid = groupMakePlate.AddRadioButton("Mid Plane", UpdatePlate, true);
            radioButtonBelow = groupMakePlate.AddRadioButton("Below Plane", UpdatePlate, false);




            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);

        }

        private CheckBox checkboxWiresOnly;
        private void MakeWireCheckBoxChanged()
        {
            groupMakePlate.ParentControl.Visible = !checkboxWiresOnly.Checked;
        }

        /// <summary>
        /// Face built from the imported wires, or null when face building failed; the plate path
        /// needs it.
        /// </summary>
        private OCTopoDS_Face faceShape;
        /// <summary>
        /// Imported wires as read; the wires-only path needs only these.
        /// </summary>
        private List<OCTopoDS_Wire> allWires;

        UiVBuilder groupMakePlate;

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            faceShape = null;
            allWires = null;
            selectTargetPoint = false;
            targetPoint = null;
            UpdateButtonState();
        }

        /// <summary>
        /// While true, mouse moves and clicks set targetPoint, and the base handlers still run
        /// afterwards.
        /// </summary>
        bool selectTargetPoint = false;
        /// <summary>
        /// Where the bounding-box minimum corner is placed; null means the grid axis location.
        /// </summary>
        OCgp_Pnt targetPoint = null;

        private void SelectTargetPoint()
        {
            // Clearing the point first puts the preview back at the grid location until the mouse
            // moves.
            targetPoint = null;
            selectTargetPoint = true;
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            if (selectTargetPoint)
            {
                var pnt = GetPoint(param);
                if (pnt != null)
                {
                    targetPoint = pnt;
                    selectTargetPoint = false;
                    UpdatePlate();
                }
            }

            base.OnViewMouseClick(param);
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            if (selectTargetPoint)
            {
                var pnt = GetPoint(param);
                // A point equal to the current one is skipped, so moves that land on the same spot
                // do not rebuild the preview.
                if (pnt != null && !IsSameTargetPoint(pnt))
                {
                    targetPoint = pnt;
                    UpdatePlate();
                }
            }

            base.OnViewMouseMove(param);
        }

        private bool IsSameTargetPoint(OCgp_Pnt pnt)
        {
            if (targetPoint == null) return false;
            return targetPoint.EqualPoint(pnt);
        }

        /// <summary>
        /// Rebuilds the shared preview node from scratch: the placed outline in black, the placed
        /// bounding box as a dashed grey line, and the final shape in green. In wires-only mode
        /// faceShape may be null; the outline and box calls then get null and draw nothing, so only
        /// the green compound shows.
        /// </summary>
        void UpdatePlate()
        {
            var plateShape = MakeShape();

            View.BeginUpdate();

            var node = GetOrCreateVisuals("PREVIEW_SHAPE");
            node.Clear();

            if (plateShape != null)
            {
                ShowWires(PlaceShapeOnGrid(faceShape));

                // The box is transformed with the transformation taken from the face's own
                // bounding box, the same one PlaceShapeOnGrid applies to the face, so the box and
                // the outline line up.
                ShowWires(GetBoundingShape(faceShape), Color.Gray, 3, OCAspect_TypeOfLine.Aspect_TOL_DASH);

                node.AddShape(plateShape, Color.Green, 0.9);

                node.Show();
            }

            View.EndUpdate();
        }

        private void Apply()
        {
            var shape = MakeShape();
            if (shape != null)
            {
                // The shape is rebuilt here rather than taken from the preview, so it reflects the
                // panel values at the moment Apply is clicked.
                var plate = new FEPlate(shape);
                var cmd = new AddItemCommand(Document, plate);
                ExecuteCommand(cmd);
                // After the item is added, all state is reset, which disables the panel until the
                // next import.
                RemoveAllVisuals();
                faceShape = null;
                allWires = null;
                selectTargetPoint = false;
                targetPoint = null;
                UpdateButtonState();
            }
        }

        /// <summary>
        /// Builds the final shape from the current state. It returns null when nothing usable was
        /// imported; in plate mode that includes the case where no face could be built.
        /// </summary>
        OCTopoDS_Shape MakeShape()
        {
            if (checkboxWiresOnly.Checked)
            {
                // An empty wire list counts as nothing to insert.
                if (allWires == null || allWires.Count == 0) return null;
                var compound = OCCBuilder.MakeCompound();
                OCCBuilder.Add(compound, allWires);
                compound = TopoCast.AsCompound(PlaceShapeOnGrid(compound));
                return compound;
            }
            else
            {
                if (this.faceShape == null) return null;
                var faceShape = TopoCast.AsFace(PlaceShapeOnGrid(this.faceShape));

                var shape = (OCTopoDS_Shape)faceShape;
                var thickness = this.unitTextBoxThickness.Value;

                // A zero thickness leaves the flat face as the result.
                if (faceShape != null && !thickness.IsZero())
                {
                    var axis3 = faceShape.GetAxis3Mid();

                    // The two values are offsets along the direction of the face's mid axis,
                    // passed to MakePrism. With thickness 10, the default branch (Below) gives 0
                    // and 10, Mid gives -5 and 5, and Above gives 0 and -10.
                    var upper = 0.0;
                    var lower = thickness;

                    if (this.radioButtonMid.Checked)
                    {
                        upper = -0.5 * thickness;
                        lower = 0.5 * thickness;
                    }
                    else if (this.radioButtonAbove.Checked)
                    {
                        lower = -thickness;
                    }

                    shape = OCUtils.MakePrism(shape, axis3.Direction(), upper, lower);
                }

                return shape;
            }
        }

        /// <summary>
        /// A new grid moves the placement location, so any picked target point is dropped, the
        /// preview is rebuilt on the new grid, and the view zooms to fit.
        /// </summary>
        public override void OnGridChanged(GridDescription grid)
        {
            base.OnGridChanged(grid);
            targetPoint = null;
            this.selectTargetPoint = false;
            UpdatePlate();
            View.ZoomAll();
        }



        /// <summary>
        /// Returns the face's axis-aligned bounding box as a box solid, moved exactly as the face
        /// is placed; returns null when there is no face.
        /// </summary>
        OCTopoDS_Shape GetBoundingShape(OCTopoDS_Face face)
        {
            if (face == null) return null;
            OCBnd_Box bb = GetBoundinBox(face);
            var rect = MakeBoundingShape(bb);
            var trsf = GetTransformation(bb);
            return rect.Transformed(trsf);
        }

        OCTopoDS_Shape MakeBoundingShape(OCBnd_Box bb)
        {

            var pmin = bb.CornerMin();
            var pmax = bb.CornerMax();

            var mbox = new OCBRepPrimAPI_MakeBox(pmin, pmax);
            return mbox.Shape();
        }

        /// <summary>
        /// The transformation comes from the shape's own bounding box, so the placed result depends
        /// on the shape's extent, not on where the import put it.
        /// </summary>
        OCTopoDS_Shape PlaceShapeOnGrid(OCTopoDS_Shape shape)
        {
            if (shape == null) return null;
            var bb = GetBoundinBox(shape);
            var trsf = GetTransformation(bb);
            shape = shape.Transformed(trsf);
            return shape;
        }

        /// <summary>
        /// Moves the minimum corner of the bounding box to the grid axis location
        /// (or to the target point, if one is set) and applies the scale.
        /// </summary>
        OCgp_Trsf GetTransformation(OCBnd_Box bb)
        {
            var trfs = new OCgp_Trsf();


            var pmax = bb.CornerMax();
            var pmin = bb.CornerMin();

            // oldAxis is an axis with default orientation located at the box minimum. Moving it
            // onto the grid axis brings that corner to the grid location and also turns the shape
            // into the grid's orientation.
            var trfs1 = new OCgp_Trsf();
            var oldAxis = new OCgp_Ax3()
            {
            }; oldAxis.SetLocation(pmin);
            var newAxis = new OCgp_Ax3(Grid.Axis);


            if (targetPoint != null)
            {
                newAxis.SetLocation(targetPoint);
            }

            trfs1.SetDisplacement(oldAxis, newAxis);

            trfs.PreMultiply(trfs1);

            // PreMultiply applies the scale after the displacement, so scaling happens about the
            // new location. Example: box minimum at (5,5,0), grid at the origin with standard
            // orientation, scale 2. The corner moves to the origin, and a point at (7,5,0) first
            // goes to (2,0,0) and then to (4,0,0). A zero scale is skipped, so the shape is not
            // collapsed.
            if (!unitTextBoxScale.Value.IsZero())
            {
                var trfs2 = new OCgp_Trsf();
                trfs2.SetScale(newAxis.Location(), unitTextBoxScale.Value);
                trfs.PreMultiply(trfs2);
            }



            return trfs;
        }

        static OCBnd_Box GetBoundinBox(OCTopoDS_Shape shape)
        {
            OCBnd_Box bb = new OCBnd_Box();
            // The true argument lets the bounding box use triangulation, such as the mesh SetWires
            // computes for the face.
            OCBRepBndLib.Add(shape, bb, true);
            return bb;
        }

        private void ImportDxfFile()
        {
            var rst = DxfImport.ImportWiresFromDxfFileDlg();
            // A null result leaves the current import and preview untouched.
            if (rst != null)
            {
                SetWires(rst.Wires);
                targetPoint = null;
                selectTargetPoint = false;
                UpdateButtonState();
                UpdatePlate();
            }
        }

        /// <summary>
        /// The wires are kept even when no face can be built, so wires-only insertion still works
        /// when face building fails.
        /// </summary>
        void SetWires(List<OCTopoDS_Wire> wires)
        {
            this.allWires = wires;
            //make effort to make planer face
            var face = FaceFromPlanerWires(wires);
            faceShape = null;

            if (face != null)
            {
                // The face is meshed with linear deflection 0.1 before it is kept.
                new OCBRepMesh_IncrementalMesh(face, 0.1).Perform();
                faceShape = face;
            }
        }


        private void UpdateButtonState()
        {
            // Everything except Import stays disabled until something has been imported.
            buttonSelectTarget.Enabled = HasValidShape();
            buttonApply.Enabled = HasValidShape();
            groupMakePlate.ParentControl.Enabled = HasValidShape();
            this.unitTextBoxScale.Enabled = HasValidShape();
        }


        bool HasValidShape()
        {
            return faceShape != null || allWires != null;
        }

        /// <summary>
        /// Adds the shape's edges to the shared preview node as one compound; by default they are
        /// drawn as solid black lines of width 2.
        /// </summary>
        void ShowWires(OCTopoDS_Shape shape, Color? color = null, double width = 2, OCAspect_TypeOfLine lineType = OCAspect_TypeOfLine.Aspect_TOL_SOLID)
        {
            if (shape == null) return;
            if (color == null) color = Color.Black;
            var node = GetOrCreateVisuals("PREVIEW_SHAPE");
            node.AddEdgesAsCompound(shape.Edges(), color.Value, width, lineType);
            node.Show();
        }

        /// <summary>
        /// Builds a face from the given wires; returns null if that fails.
        /// </summary>
        public static OCTopoDS_Face FaceFromPlanerWires(IEnumerable<OCTopoDS_Wire> wires)
        {
            try
            {
                // The wires are copied into a new list and sorted with SortWiresByMass before the
                // face is built; an exception from either step yields null.
                var built = FaceBuilder.BuildFaceFromWires(WireSorter.SortWiresByMass(new List<OCTopoDS_Wire>(wires)), true, true);
                return built;
            }
            catch { }

            return null;
        }
    }
}
