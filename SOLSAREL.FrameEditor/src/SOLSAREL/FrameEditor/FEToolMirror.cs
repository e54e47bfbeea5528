/*
 * Mirrors the selected frame items across a plane. The plane can be given by a base point plus a
 * normal direction, a picked planar face, the view grid, or typed coordinates, and it can be
 * shifted by an offset. A SelectionState field decides what mouse moves and clicks mean:
 * previewing and setting the base point, the target point, or a face, or (in Items) normal item
 * selection handled by the base class. Every change of point, direction or offset goes through
 * UpdateShapes, which redraws the markers and the plane preview and re-enables Apply. GridStorage
 * saves and loads a GridDescription as bytes under one resource key.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System;
using System.Linq;

namespace SOLSAREL.FrameEditor
{
    internal class FEToolMirror : FEToolTransformBase
    {
        #region Static Data
        /// <summary>
        /// Marker styles for the preview: a blue ring at the base point and a red ring
        /// (TargetAspect) at the tip of the direction vector, both of size 4.
        /// </summary>
        public static OCPrs3d_PointAspect BaseAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(System.Drawing.Color.Blue), 4);
        public static OCPrs3d_PointAspect TargetAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(System.Drawing.Color.Red), 4);
        private enum SelectionState
        {
            Items,
            Base,
            Target,
            Face
        }

        #endregion

        /// <summary>
        /// Starts as Items, the enum's default value, so until a Select button is pressed, clicks
        /// go to item selection.
        /// </summary>
        private SelectionState selectionState;
        private System.Windows.Forms.Button buttonSelectBase;
        private CtrlXYZInput baseXyzInputCtrl;
        private System.Windows.Forms.Button buttonSelectTarget;
        private CtrlXYZInput directionXyzInputCtrl;
        /// <summary>
        /// Taken from the document when the tool is activated; it sets the size of the plane
        /// preview.
        /// </summary>
        private OCBnd_Box boundingBox;
        private System.Windows.Forms.Button buttonSelectTubes;

        public FEToolMirror(IViewToolContext context) : base(context)
        {
            Name = GALRERIO.Cad.Translator.TR.Translate("Mirror items");
            Id = "fe_mirror_tool";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.CategoryTransform;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.Mirror;
            MakeEditor();
        }
        protected override bool MakeCopy()
        {
            return checkBoxCopy.Checked;
        }

        /// <summary>
        /// Builds a mirror about the plane through basePoint, moved by the offset along the unit
        /// direction, with direction as its normal. For example, base (0,0,0), direction (0,0,20)
        /// and offset 5 give the plane z=5, so (1,2,3) maps to (1,2,7). Only the direction of the
        /// vector counts, not its length.
        /// </summary>
        protected override OCgp_Trsf GetTransformation()
        {
            OCgp_Trsf t = new OCgp_Trsf();
            double offset = unitBoxOffset.Value;
            OCgp_Pnt point = basePoint;
            if (!offset.IsZero())
            {
                point = point.Translated(direction.ToDir().ToVec(offset));
            }
            OCgp_Ax2 axis = new OCgp_Ax2(point, direction.ToDir());
            t.SetMirror(axis);
            return t;
        }

        /// <summary>
        /// The axis needs a base point and a non-zero direction. Items are checked separately in
        /// HasValidData.
        /// </summary>
        private bool HasValidAxis()
        {
            if (basePoint == null)
            {
                return false;
            }
            if (direction == null)
            {
                return false;
            }
            if (direction.IsNullVector())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drives the enabled state of Apply through UpdateButtonState.
        /// </summary>
        protected override bool HasValidData()
        {
            if (!HasValidAxis())
            {
                return false;
            }
            if (!HasSelectedItems())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the side panel. The XYZ controls feed SetBasePoint and SetDirection, so typed
        /// values and mouse picks share one path.
        /// </summary>
        private void MakeEditor()
        {
            MakeToolPanel(AppContext.Images);

            var basegroup = UiBuilder.AddGroupBox("Base Point", 90);
            buttonSelectBase = basegroup.AddButton("Select Base Point", () =>
            {
                SetSelectionState(SelectionState.Base);
            }, ImageIndices.SelectPoint1, 26);
            this.baseXyzInputCtrl = basegroup.AddControl(new CtrlXYZInput(), 30);

            var targetgroup = UiBuilder.AddGroupBox("Target Point", 130);
            buttonSelectTarget = targetgroup.AddButton("Select Target Point", () =>
            {
                SetSelectionState(SelectionState.Target);
            }, ImageIndices.SelectPoint2, 26);
            this.directionXyzInputCtrl = targetgroup.AddControl(new CtrlXYZInput(), 30);
            var r = targetgroup.AddHorizontalRow(25);
            r.AddButton("X Axis", this.UseXAxis, ImageIndices.XDir, 100);
            r.AddButton("Y Axis", this.UseYAxis, ImageIndices.YDir, 100);
            r.AddButton("Z Axis", this.UseZAxis, ImageIndices.ZDir, 100);

            var selectionplane = UiBuilder.AddGroupBox("Select plane", 110);
            selectionplane.AddButton("Use grid as mirror plane", this.UseGridAsPlane, ImageIndices.Grid, 26);
            selectionplane.AddButton("Select mirror Face", () =>
            {
                SetSelectionState(SelectionState.Face);
            }, ImageIndices.SelectPlane, 26);
            this.unitBoxOffset = selectionplane.AddUnitLengthBox("Offset of plane", this.OnOffsetChanged);

            var selectionGroup = UiBuilder.AddGroupBox("Select Items", 60);
            buttonSelectTubes = selectionGroup.AddButton("Select Items", () =>
            {
                SetSelectionState(SelectionState.Items);
            }, ImageIndices.SelectTubes, 26);

            checkBoxCopy = UiBuilder.AddCheckbox("Copy Items", false);
            buttonApply = UiBuilder.AddButton("Apply", this.Apply, ImageIndices.Apply, 26);

            baseXyzInputCtrl.Changed += (panel) =>
            {
                SetBasePoint(panel.GetPoint());
            };
            directionXyzInputCtrl.Changed += (panel) =>
            {
                SetDirection(panel.GetVector());
            };
        }

        /// <summary>
        /// The length 20 only affects where the target marker is drawn. The mirror itself uses just
        /// the direction.
        /// </summary>
        private void UseZAxis()
        {
            SetDirection(new OCgp_Vec(0, 0, 20));
        }
        private void UseYAxis()
        {
            SetDirection(new OCgp_Vec(0, 20, 0));
        }
        private void UseXAxis()
        {
            SetDirection(new OCgp_Vec(20, 0, 0));
        }

        private void OnOffsetChanged()
        {
            UpdateShapes();
        }

        /// <summary>
        /// Does nothing when the view has no grid.
        /// </summary>
        private void UseGridAsPlane()
        {
            var grid = View.GridDescription;
            if (grid != null)
            {
                SetPlane(grid.PlaneWithOffset);
            }
        }

        private void SetSelectionState(SelectionState state)
        {
            this.selectionState = state;
        }

        /// <summary>
        /// The plane preview is a square centred on the offset plane point. Its side is four grid X
        /// steps, or, when the document has geometry, the largest component of the bounding-box
        /// diagonal. For example, a diagonal of (10,40,25) gives a 40-unit square.
        /// </summary>
        protected override void UpdateShapes()
        {
            base.UpdateShapes();
            UpdateButtonState();
            ShowPoints();
            var mirrorplane = GetOrCreateVisuals("MIRROR_PLANE");
            mirrorplane.Clear();
            if (HasValidAxis())
            {
                var maxvalue = Grid.XStep * 4;
                //mirror plane
                if (!boundingBox.IsVoid())
                {
                    var maxpoint = boundingBox.CornerMax();
                    var diagonal = boundingBox.CornerMin().VecTo(maxpoint);
                    maxvalue = Math.Max(Math.Max(diagonal.X(), diagonal.Y()), diagonal.Z());
                }
                var offset = unitBoxOffset.Value;
                var plpoint = basePoint;
                if (!offset.IsZero())
                {
                    plpoint = plpoint.Translated(direction.ToDir().ToVec(offset));
                }
                var point2 = plpoint.Translated(direction);
                var plane = MakeFace(plpoint, point2, maxvalue);
                mirrorplane.AddShape(plane, System.Drawing.Color.LightGray, 0.7);
                mirrorplane.AddEdges(OCIt.Edges(plane), System.Drawing.Color.Black, 2);
                mirrorplane.Show();
            }
        }

        /// <summary>
        /// Builds a square face of side maxValue in the plane through basePoint whose normal points
        /// from basePoint to targetPoint. Its parameter range is -maxValue/2 to +maxValue/2 on both
        /// axes.
        /// </summary>
        private OCTopoDS_Face MakeFace(OCgp_Pnt basePoint, OCgp_Pnt targetPoint, double maxValue)
        {
            var pln = new OCgp_Pln(new OCgp_Ax3(basePoint, basePoint.Direction(targetPoint)));
            var halfval = 0.5 * maxValue;
            var mkface = new OCBRepLib_MakeFace(pln, -halfval, halfval, -halfval, halfval);
            return mkface.Face();
        }

        private void UpdateButtonState()
        {
            buttonApply.Enabled = HasValidData();
        }

        /// <summary>
        /// The bounding box is read here rather than in the constructor, so the preview scales to
        /// the document as it is when the tool opens. Any leftover face highlight is cleared.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            boundingBox = Document.GetBoundingBox();
            ShowFace(null);
            UpdateShapes();
            UpdateButtonState();
        }

        /// <summary>
        /// This only previews. In Base state the base point follows the cursor; in Target state the
        /// direction follows the cursor, but only once a base point exists; in Face state the face
        /// under the cursor is highlighted. The base class still gets every move.
        /// </summary>
        public override void OnViewMouseMove(GALRERIO.Cad.View.MouseListenerParams param)
        {
            if (selectionState != SelectionState.Items)
            {
                if (selectionState == SelectionState.Face)
                {
                    var currentItem = GetSelectedItemFace<FEItem>(param, true);
                    ShowFace(currentItem);
                }
                else
                {
                    var pnt = GetPoint(param);
                    if (pnt != null)
                    {
                        if (selectionState == SelectionState.Target)
                        {
                            if (basePoint != null)
                            {
                                var vec = basePoint.VecTo(pnt);
                                SetDirection(vec);
                            }
                        }
                        else if (selectionState == SelectionState.Base)
                        {
                            SetBasePoint(pnt);
                        }
                    }
                }
            }
            base.OnViewMouseMove(param);
        }

        /// <summary>
        /// Commits the pick for the current state and returns to Items. Only a planar face can set
        /// the plane; clicking any other face still leaves Face mode without changing anything. If
        /// no point is found under the cursor in Base or Target state, the state stays as it is so
        /// the user can click again.
        /// </summary>
        public override void OnViewMouseUp(GALRERIO.Cad.View.MouseListenerParams param)
        {
            if (selectionState != SelectionState.Items)
            {
                if (selectionState == SelectionState.Face)
                {
                    var currentItem = GetSelectedItemFace<FEItem>(param, true);
                    if (currentItem != null)
                    {
                        var gs = currentItem.Item2.Surface() as OCGeom_Plane;
                        if (gs != null)
                        {
                            SetPlane(gs.Pln());
                        }
                    }
                    ShowFace(null);
                    selectionState = SelectionState.Items;
                    return;
                }
                var pnt = GetPoint(param);
                if (pnt != null)
                {
                    if (selectionState == SelectionState.Base)
                    {
                        SetBasePoint(pnt);
                    }
                    else if (basePoint != null)
                    {
                        var vec = basePoint.VecTo(pnt);
                        SetDirection(vec);
                    }
                    selectionState = SelectionState.Items;
                    return;
                }
            }
            else
            {
                base.OnViewMouseUp(param);
            }
        }

        /// <summary>
        /// The plane's origin becomes the base point and its unit normal becomes the direction, so
        /// the target marker is drawn one unit from the base.
        /// </summary>
        private void SetPlane(OCgp_Pln plane)
        {
            var origin = plane.Location();
            var dir = plane.Axis().Direction();
            SetBasePoint(origin);
            SetDirection(dir.ToVec());
        }

        #region Show/Hide point data

        /// <summary>
        /// The face currently highlighted, kept so that hovering over the same face does not
        /// rebuild the highlight on every mouse move.
        /// </summary>
        private OCTopoDS_Face selectedFace;

        /// <summary>
        /// Passing null clears the highlight and the cache.
        /// </summary>
        private void ShowFace(Tuple<FEItem, OCTopoDS_Face> item)
        {
            var node = RootVisuals.GetOrCreateNodeByName("FACE");
            if (item != null)
            {
                if (!item.Item2.EqualShapeRef(selectedFace))
                {
                    selectedFace = item.Item2;
                    node.Clear();
                    node.AddShape(selectedFace, System.Drawing.Color.Red);
                    node.Show();
                }
            }
            else
            {
                this.selectedFace = null;
                node.Clear();
            }
        }
        #endregion

        #region Manipulate Direction

        /// <summary>
        /// Null or zero vectors are ignored, so the last valid direction stays. The equality check
        /// skips redrawing when the same vector comes in again, for example on repeated mouse moves
        /// over the same point.
        /// </summary>
        private void SetDirection(OCgp_Vec vec)
        {
            if (vec == null || vec.IsNullVector())
            {
                return;
            }
            if (!CtrlXYZInputExtensions.SameVector(direction, vec))
            {
                direction = vec;
                basePoint?.Translated(direction);
                directionXyzInputCtrl.SetVector(direction);
                UpdateShapes();
            }
        }
        #endregion

        #region Manipulate base point
        /// <summary>
        /// Points within 0.001 of the current base point count as unchanged, so there is no redraw
        /// and no write back to the input control.
        /// </summary>
        private void SetBasePoint(OCgp_Pnt point)
        {
            if (!CtrlXYZInputExtensions.SamePoint(point, basePoint, 0.001))
            {
                this.basePoint = point;
                baseXyzInputCtrl.SetPoint(this.basePoint);
                UpdateShapes();
            }
        }

        #endregion


        #region Manipulate points

        /// <summary>
        /// Draws the base marker, and when the direction is valid also the target marker at base +
        /// direction and a red line between them.
        /// </summary>
        private void ShowPoints()
        {
            var points = GetOrCreateVisuals("POINTS");
            points.Clear();
            if (basePoint != null)
            {
                points.AddPoint(basePoint, BaseAspect);
                if (direction != null && !direction.IsNullVector())
                {
                    var target = basePoint.Translated(direction);
                    points.AddPoint(target, TargetAspect);
                    var edge = basePoint.MakeEdgeTo(target);
                    points.AddEdge(edge, System.Drawing.Color.Red, 3);
                }
            }
            points.Show();
        }
        #endregion

        private OCgp_Vec direction;

        private OCgp_Pnt basePoint;

        private System.Windows.Forms.CheckBox checkBoxCopy;

        private System.Windows.Forms.Button buttonApply;

        private UnitTextBox unitBoxOffset;
    }

    /// <summary>
    /// Serialises the grid description into a byte buffer stored under RESOURCE_ID, and
    /// deserialises it back.
    /// </summary>
    public static class GridStorage
    {
        public static void StoreGridDescription(GridDescription grid)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            grid.Serialize(ms);
            SOLSAREL.Config.ResourceManager.StoreObject(RESOURCE_ID, ms.GetBuffer());
        }


        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        public static GridDescription LoadGridDescription()
        {
            GridDescription result = null;
            byte[] buffer = SOLSAREL.Config.ResourceManager.GetObject(RESOURCE_ID, null) as byte[];
            if (buffer != null)
            {
                var ms = new System.IO.MemoryStream(buffer);
                result = new GridDescription();
                result.DeSerialize(ms);
                //Always reset to default value
                result.Origin3d = OCgp.Origin();
            }
            return result;
        }
        /// <summary>
        /// The key under which the serialised grid bytes are stored and read back.
        /// </summary>
        private static string RESOURCE_ID = "GridDescription.2";
    }
}
