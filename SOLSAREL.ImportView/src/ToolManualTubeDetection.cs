/*
 * Implements an import-view tool for picking one import item and then an edge or face on it as an
 * axis. The constructor builds the panel, and the edge and face checkboxes set the sub-shape
 * filter on a ShapeSelection. A click in ItemShape mode looks up the clicked ImportItem and passes
 * it to SetActiveItem. SetActiveItem hides the item, draws a gray copy of its shape, hands that
 * shape to the selection, and switches to AxisShape mode. Activating or deactivating the mouse
 * listener toggles the selection and clears the active item.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;
using static GALRERIO.Cad.View.OCViewBase;

namespace SOLSAREL.ImportView
{
    internal class ToolManualTubeDetection : ImportToolBase
    {
        #region UI
        /// <summary>
        /// Wired to SelectItem and SelectAxisShape, which set the mode used by the next view click.
        /// </summary>
        private Button buttonSelectShape,
                       buttonSelectFace;
        /// <summary>
        /// The edges and faces boxes are combined into the sub-shape filter by SetSelectShapeType.
        /// </summary>
        private CheckBox checkBoxEdges,
                         checkBoxFaces,
                         checkBoxReverse;
        private Button buttonApply;
        private RichTextInfoControl textInfo;
        #endregion
        #region Fields

        private ImportItem activeItem = null;
        private ShapeSelection shapeSelection;
        /// <summary>
        /// Decides how OnViewMouseClick treats a click.
        /// </summary>
        private enum SelectionType
        {
            ItemShape,
            AxisShape,
            None
        }
        /// <summary>
        /// Starts as None, so clicks before either select button is pressed change nothing.
        /// </summary>
        private SelectionType selectionType = SelectionType.None;
        private UpdateCounter update = new UpdateCounter();

        #endregion

        public ToolManualTubeDetection(IViewToolContext context) : base(context)
        {
            Name = "Detect profile";
            Id = "ToolProfileDetectio";

            ToolCategory.TabName = CategoryNames.Frame;
            ToolCategory.PanelName = CategoryNames.SpecialTubes;
            ToolCategory.ImageIndex = ImageIndices.ProfileDetect;
            ImageIndex = ImageIndices.ProfileDetect;
            // The Edge filter set here is replaced by SetSelectShapeType once MakePanel has built
            // the checkboxes.
            shapeSelection = new ShapeSelection(context.View);
            shapeSelection.SelectionType = ShapeSelection.ShapeSelectionType.Edge;
            MakePanel();
        }

        private void MakePanel()
        {
            update.BeginUpdate();
            MakeToolPanel(ImportToolContext.AppContext.Images);

            buttonSelectShape = uiBuilder.AddButton("Select a shape", SelectItem, 35, 26);

            var verticalGB1 = uiBuilder.AddGroupBox("Select axis", 250);
            buttonSelectFace = verticalGB1.AddButton("Select a axis shape", SelectAxisShape, 12, 26);
            checkBoxEdges = verticalGB1.AddCheckbox("Filter Edges", true, OnShapeTypeSelectChanged);
            checkBoxFaces = verticalGB1.AddCheckbox("Filter Faces", true, OnShapeTypeSelectChanged);

            checkBoxReverse = uiBuilder.AddCheckbox("Reverse start end", false, OnReverseCheckChanged);

            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply, 26);
            textInfo = uiBuilder.AddInfoControl(150);
            // Must run after the checkboxes exist because it reads their Checked state. With both
            // boxes checked by default, the filter becomes Edge|Face.
            SetSelectShapeType();

            update.EndUpdate();
        }

        private void OnShapeTypeSelectChanged()
        {
            SetSelectShapeType();
        }

        /// <summary>
        /// Both boxes checked gives Edge|Face, one gives just that type, and neither leaves the
        /// filter at None.
        /// </summary>
        private void SetSelectShapeType()
        {
            var selType = ShapeSelection.ShapeSelectionType.None;
            if (checkBoxEdges.Checked)
            {
                selType |= ShapeSelection.ShapeSelectionType.Edge;
            }
            if (checkBoxFaces.Checked)
            {
                selType |= ShapeSelection.ShapeSelectionType.Face;
            }
            shapeSelection.SelectionType = selType;
        }

        private void SelectItem()
        {
            // Turns off sub-shape filtering while the user picks a whole item; the next click is
            // handled by the ItemShape case.
            shapeSelection.SelectionType = ShapeSelection.ShapeSelectionType.None;
            selectionType = SelectionType.ItemShape;
        }

        private void SelectAxisShape()
        {
            // Reapplies the checkbox filter, undoing the None that SelectItem set.
            selectionType = SelectionType.AxisShape;
            SetSelectShapeType();
        }

        private void OnReverseCheckChanged()
        {
        }

        private void Apply()
        {
        }

        public override void OnMouseListenerActivate()
        {
            // Clearing the item here and on deactivate restores the transparency of any item left
            // active from a previous use.
            shapeSelection.Activate();
            SetActiveItem(null);
            base.OnMouseListenerActivate();
        }
        public override void OnMouseListenerDeactivate()
        {
            shapeSelection.DeActivate();
            SetActiveItem(null);
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            switch (selectionType)
            {
                case SelectionType.ItemShape:
                    // If nothing is found, SetActiveItem(null) drops the current item.
                    var item = View.LookupSelectedObject<ImportItem>();
                    SetActiveItem(item);
                    break;
                case SelectionType.AxisShape:
                    break;
                case SelectionType.None:
                default:
                    break;
            }
            UpdateUIState();
        }

        private void SetActiveItem(ImportItem item)
        {
            // Clicking the same item again skips all redrawing and only refreshes the UI.
            if (activeItem != item)
            {
                // The visuals are keyed to this tool and cleared, so at most one gray copy is
                // shown.
                var visual = GetOrCreateVisuals(this);
                visual.Clear();

                if (activeItem != null)
                {
                    shapeSelection.Shape = null;
                    // Makes the previous item opaque again before the new one takes over.
                    activeItem.Transparency = 0.0;
                    activeItem = null;
                }

                activeItem = item;
                if (activeItem != null)
                {
                    // The original is made fully transparent, so only the 0.9-transparent gray
                    // copy stays visible.
                    activeItem.Transparency = 1.0;

                    var shape = activeItem.GetShape();
                    shapeSelection.Shape = shape;
                    visual.AddShape(shape, Color.Gray, 0.9).SetSelectionMode(-1);
                    visual.Show();
                    // Choosing an item moves straight into axis picking on that item's shape.
                    SelectAxisShape();
                }

            }
            UpdateUIState();
        }

        private void UpdateUIState()
        {
        }
    }
}
