/*
 * Creates a reference transformation that repeats a chosen item along the direction from one
 * picked XYZ point to another. selectionMode decides whether a view click picks the item or point
 * 1 or point 2, and the three buttons toggle that mode. Every change goes through
 * UpdateUIAndVisuals, which refreshes the button icons, the Apply state and the preview. The
 * preview shows the item in green, the copies in red and the picked points as red rings. Apply
 * stores the item id, both point ids, the count and the distance, with the previewed compound as
 * the shape, then resets the picks.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.UI.Utils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public class FEToolRefTransformation : FETool
    {
        /// <summary>
        /// None means view clicks change no pick.
        /// </summary>
        private enum SelectionMode { None, Shape, Point1, Point2 };
        private SelectionMode selectionMode;
        private Button buttonSelectShapes;
        private Button buttonSelectPoint1;
        private Button buttonSelectPoint2;
        private FEXYZPoint xyzPoint1;
        private FEXYZPoint xyzPoint2;

        private FEItem selectedItem;

        private UnitTextBox unitboxDistance;
        private UnitTextBox unitboxNrOfItems;
        private Button buttonApply;
        /// <summary>
        /// While inside BeginUpdate/EndUpdate, the box change handlers skip UpdateVisuals, so
        /// building the panel does not redraw.
        /// </summary>
        private UpdateCounter update = new UpdateCounter();
        
        public FEToolRefTransformation(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Ref transformation");
            Id = "FEToolRefTransformation";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.CategoryTransform;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.BreakLineTool;
            MakePanel();
        }

        private void MakePanel()
        {
            update.BeginUpdate();
            MakeToolPanel(AppContext.Images);
            buttonSelectShapes = uiBuilder.AddButton("Select Shapes to transform", SelectShapeButtonClick, ImageIndices.Select);
            buttonSelectPoint1 = uiBuilder.AddButton("Select Point 1", SelectPoint1ButtonClick, ImageIndices.Select);
            buttonSelectPoint2 = uiBuilder.AddButton("Select Point 2", SelectPoint2ButtonClick, ImageIndices.Select);
            uiBuilder.AddSpace(3);

            unitboxDistance = uiBuilder.AddUnitLengthBox("Distance", OnDistanceChanged, 100.0);
            unitboxNrOfItems = uiBuilder.AddUnitLengthBox("Nr of items", OnNunberOfItemsChanged, 2.0);
            // The count uses a length box with units turned off. Its value is truncated to an int
            // where it is used, so 2.7 gives 2 copies.
            unitboxNrOfItems.HasUnits = false;

            uiBuilder.AddSpace(3);

            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
            update.EndUpdate();
        }

        private void OnNunberOfItemsChanged()
        {
            if (!update.IsInUpdate)
            {
                UpdateVisuals();
            }
        }

        private void OnDistanceChanged()
        {
            if (!update.IsInUpdate)
            {
                UpdateVisuals();
            }
        }

        void Apply()
        {
            if(!CanApply()) { return; }

            var nodeIds = new string[] { selectedItem.ID };
            int nrChilds = (int)unitboxNrOfItems.Value;
            double distance = unitboxDistance.Value;
            FERefTransformation trans = new FERefTransformation(nodeIds, xyzPoint1.ID, xyzPoint2.ID, nrChilds, distance);
            trans.Shape = MakeCompound();
            ExecuteCommand(new VelviZa.FrameEditor.AddItemCommand(Document, trans), false);
            ResetSelection();
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            // Clears any existing selection and restarts in Shape mode with no picks.
            SelectionMgr.UnSelectAll();
            ResetSelection();
        }
        private void ResetSelection()
        {
            xyzPoint1 = null;
            xyzPoint2 = null;
            selectedItem = null;
            selectionMode = SelectionMode.Shape;
            UpdateUIAndVisuals();
        }

        private void SelectPoint2ButtonClick()
        {
            ToggleSelection(SelectionMode.Point2);
        }

        /// <summary>
        /// Clicking the button of the active mode switches it off, to None; any other button makes
        /// its mode active.
        /// </summary>
        private void ToggleSelection(SelectionMode mode)
        {
            if( selectionMode == mode )
            {
                selectionMode = SelectionMode.None;
            }
            else
            {
                selectionMode = mode;
            }
            UpdateUIAndVisuals();
        }

        private void SelectPoint1ButtonClick()
        {
            ToggleSelection(SelectionMode.Point1);
        }

        private void SelectShapeButtonClick()
        {
            ToggleSelection(SelectionMode.Shape);
        }

        /// <summary>
        /// Point modes take the first XYZ point near the click, and Shape mode takes the FEItem
        /// selected in the view. A click that finds nothing keeps the previous pick.
        /// </summary>
        protected override void HandleSelection(MouseListenerParams param)
        {
            base.GetPoint(param);
            if (selectionMode == SelectionMode.Point1 )
            {
                var points = this.GetNearXYZPoints(param);
                var pnt = points.FirstOrDefault();
                if (pnt != null)
                {
                    xyzPoint1 = pnt;
                }
            }
            else if(selectionMode == SelectionMode.Point2)
            {
                var points = this.GetNearXYZPoints(param);
                var pnt = points.FirstOrDefault();
                if (pnt != null)
                {
                    xyzPoint2 = pnt;
                }
            }
            else if(selectionMode == SelectionMode.Shape)
            {
                var item = base.View.LookupSelectedObject<FEItem>();
                if(item != null)
                {
                    selectedItem = item;
                }
            }
            UpdateUIAndVisuals();
        }

        /// <summary>
        /// One shared marker style, used for both picked points.
        /// </summary>
        private static OCPrs3d_PointAspect pointAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Red), 6);

        /// <summary>
        /// Copy i is translated by distance*(i+1), so with distance 100 and count 2 the copies sit
        /// at 100 and 200; the original is not included. It returns null while no direction exists,
        /// and a count of zero or less gives an empty compound. Callers only reach it with
        /// selectedItem set.
        /// </summary>
        private OCTopoDS_Shape MakeCompound()
        {
            OCgp_Dir dir = GetDirection();
            if( dir != null)
            {
                OCTopoDS_Compound compound = OCCBuilder.MakeCompound();
                int nrshapes = (int)unitboxNrOfItems.Value;
                double distance = unitboxDistance.Value;
                for (int i = 0; i < nrshapes; i++)
                {
                    OCgp_Trsf trsf = new OCgp_Trsf();
                    trsf.SetTranslation(dir.ToVec( distance * (i + 1)));
                    OCTopoDS_Shape shape = selectedItem.Shape.Transformed(trsf, false);
                    OCCBuilder.Add(compound, shape);
                }
                return compound;
            }
            return null;
        }

        private void UpdateVisuals()
        {
            View.BeginUpdate();
            // The whole root node is cleared, so each refresh redraws everything from the current
            // picks.
            RootVisuals.Clear();
            if(selectedItem != null )
            {
                RootVisuals.AddShape(selectedItem.Shape, Color.Green, 0.9);
                OCTopoDS_Shape shape = MakeCompound();
                if( shape != null)
                {
                    RootVisuals.AddShape(shape, Color.Red, 0.98);
                }
            }
            if( xyzPoint1 != null)
            {
                RootVisuals.AddPoint(xyzPoint1.GetPoint(), pointAspect);
            }
            if(xyzPoint2 != null)
            {
                RootVisuals.AddPoint(xyzPoint2.GetPoint(), pointAspect);
            }

            RootVisuals.Show();
            View.EndUpdate();
        }

        /// <summary>
        /// Null when either point is missing or both coincide, since coinciding points give no
        /// direction.
        /// </summary>
        private OCgp_Dir GetDirection()
        {
            if( xyzPoint1 == null || xyzPoint2 == null)
            {
                return null;
            }
            if(xyzPoint1.EqualPoint(xyzPoint2))
            {
                return null;
            }
            return xyzPoint1.GetPoint().Direction(xyzPoint2.GetPoint());
        }

        /// <summary>
        /// A button shows the Apply icon once its value is picked and no icon otherwise. The button
        /// of the active mode shows the Select icon instead.
        /// </summary>
        private void UpdateUIAndVisuals()
        {
            buttonSelectShapes.Image = selectedItem == null ? null : GetAppImage(ImageIndices.Apply);
            buttonSelectPoint1.Image = xyzPoint1 == null ? null : GetAppImage(ImageIndices.Apply);
            buttonSelectPoint2.Image = xyzPoint2 == null ? null : GetAppImage(ImageIndices.Apply);
            if(selectionMode == SelectionMode.Point1)
            {
                buttonSelectPoint1.Image = GetAppImage(ImageIndices.Select);
            }
            else if(selectionMode == SelectionMode.Point2)
            {
                buttonSelectPoint2.Image = GetAppImage(ImageIndices.Select);
            }
            else if( selectionMode == SelectionMode.Shape)
            {
                buttonSelectShapes.Image = GetAppImage(ImageIndices.Select);
            }

            buttonApply.Enabled = CanApply();
            UpdateVisuals();
        }

        bool CanApply()
        {
            return xyzPoint1 != null && xyzPoint2 != null && selectedItem != null && GetDirection() != null;
        }

        /// <summary>
        /// Any selection made through the selection manager is cleared; the tool keeps its picks in
        /// its own fields.
        /// </summary>
        protected override void OnSelectionManagerChanged()
        {
            SelectionMgr.UnSelectAll();
        }
    }
}
