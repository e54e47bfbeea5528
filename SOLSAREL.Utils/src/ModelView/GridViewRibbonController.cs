/*
 * Builds the "Grid" ribbon tab for a 3D view and keeps its text boxes, check boxes and buttons in
 * step with the view's GridDescription in both directions. Edits in a control go straight into a
 * grid property through the callbacks set up in the constructor. Grid and view change events flow
 * back through UpdateUI, which rewrites every control. An UpdateCounter shared by the handlers
 * marks that refill, so handlers that check it skip writing back and Grid_GridChanged does not
 * start a second refill. Picking an offset or an origin in the view is left to subscribers of the
 * two public events.
 */
using System;
using System.Windows.Forms;
using BELTETRA.OCDotNet.Foundation;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;

namespace SOLSAREL.ModelView
{
    public class GridViewRibbonController
    {
        RibbonToolController ribbonToolController;

        View3D view;
        ImageList images;
        /// <summary>
        /// The grid being edited. AttachToGrid swaps it whenever the view gets a new one, and the
        /// Grid property reads this field, so callbacks always reach the current grid.
        /// </summary>
        GridDescription grid;

        UnitTextBox textBoxSizeX;
        UnitTextBox textBoxSizeY;
        UnitTextBox textBoxXStep;
        UnitTextBox textBoxYStep;
        UnitTextBox textBoxOffset;

        RibbonCheckBox checkBoxVisible;
        RibbonCheckBox axisBoxVisible;

        UnitTextBox unitBoxOrgX;
        UnitTextBox unitBoxOrgY;
        UnitTextBox unitBoxOrgZ;
        UnitTextBox unitBoxAngleX;
        UnitTextBox unitBoxAngleY;
        /// <summary>
        /// UpdateUI raises this counter around its refill; handlers that see IsInUpdate return
        /// without writing to the grid.
        /// </summary>
        UpdateCounter update = new UpdateCounter();
        UnitTextBox unitBoxAngleZ;

        public GridDescription Grid
        {
            get
            {
                return grid;
            }
        }

 
        public GridViewRibbonController(View3D view, RibbonToolController ribbonToolController, ImageList images )
        {
            this.ribbonToolController = ribbonToolController;
            this.view = view;
            this.images = images;
            // The view's existing grid is reused. A default grid is created and given to the view
            // only when the view has none, so the controls below always have a grid to read.
            grid = view.GridDescription;
            if (grid == null)
            {
                grid = new GridDescription();
                view.GridDescription = grid;
            }

            // These are the widths passed to AddUnitTextBox: 50 for the text part and 120 for the
            // whole item. The offset box uses a wider 80 and 160.
            int itemWith = 120;
            int textWidth = 50;
            string tab = TR.Translate("Grid");

            textBoxSizeX = ribbonToolController.AddUnitTextBox(TR.Translate("X Size"), tab, TR.Translate("Grid Size"), textWidth, itemWith, () =>
            {
                Grid.XSize = textBoxSizeX.Value;
            });
            textBoxSizeY = ribbonToolController.AddUnitTextBox(TR.Translate("Y Size"), tab, TR.Translate("Grid Size"), textWidth, itemWith, () =>
            {
                Grid.YSize = textBoxSizeY.Value;
            });
            
            textBoxXStep = ribbonToolController.AddUnitTextBox(TR.Translate("X Step"), tab, TR.Translate("Grid Step"), textWidth, itemWith, () =>
            {
                Grid.XStep = textBoxXStep.Value;
            });

            textBoxYStep = ribbonToolController.AddUnitTextBox(TR.Translate("Y Step"), tab, TR.Translate("Grid Step"), textWidth, itemWith, () =>
            {
                Grid.YStep = textBoxYStep.Value;
            });

            checkBoxVisible = ribbonToolController.AddCheckBox(TR.Translate("Grid Visible"), tab, TR.Translate("Visible"));
            checkBoxVisible.CheckBoxCheckChanged += (s, o) => {
                if (update.IsInUpdate) return;
                Grid.Visible  = checkBoxVisible.Checked;
            };

            // Its change handler is attached further down, after the angle boxes are created.
            axisBoxVisible = ribbonToolController.AddCheckBox(TR.Translate("Axis Visible"), tab, TR.Translate("Visible"));

            textBoxOffset = ribbonToolController.AddUnitTextBox(TR.Translate("Grid Offset"), tab, TR.Translate("Offset"),  80, 160, () =>
            {
                Grid.Offset = textBoxOffset.Value;
            });

            // The numbers are indexes into the images list passed to the constructor.
            AddActionButtonTool(TR.Translate("Select Grid Offset"), tab, TR.Translate("Offset"), 19, SelectGridOffset);
            AddActionButtonTool(TR.Translate("Reset Grid Offset"), tab, TR.Translate("Offset"), 22, ResetGridOffset);
            AddActionButtonTool(TR.Translate("Plane XY"),tab,  TR.Translate("Grid Planes"), 12, SetPlaneXY);
            AddActionButtonTool(TR.Translate("Plane YZ"), tab,  TR.Translate("Grid Planes"), 13, SetPlaneYZ);
            AddActionButtonTool(TR.Translate("Plane ZX"), tab,  TR.Translate("Grid Planes"), 14, SetPlaneZX);
            AddActionButtonTool(TR.Translate("Select Grid Origin"), tab, TR.Translate("Grid Origin"), 18, SetOrigin);
            AddActionButtonTool(TR.Translate("Reset Grid Origin"), tab, TR.Translate("Grid Origin"), 20, ResetOrigin);

            // All three origin boxes share OrgTextChanged, which reads all three values, so
            // editing one box keeps the other two coordinates as they are shown.
            unitBoxOrgX = ribbonToolController.AddUnitTextBox(TR.Translate("Org X"), tab, TR.Translate("Origin"), textWidth, itemWith, OrgTextChanged);
            unitBoxOrgY = ribbonToolController.AddUnitTextBox(TR.Translate("Org Y"), tab, TR.Translate("Origin"), textWidth, itemWith, OrgTextChanged);
            unitBoxOrgZ = ribbonToolController.AddUnitTextBox(TR.Translate("Org Z"), tab, TR.Translate("Origin"), textWidth, itemWith, OrgTextChanged);

            unitBoxAngleX = ribbonToolController.AddUnitTextBox("Angle X", tab, TR.Translate("Angles"), textWidth, itemWith, AngleXChanged);
            // The angle boxes have units switched off, unlike the size, step, offset and origin
            // boxes.
            unitBoxAngleX.HasUnits = false;
            unitBoxAngleY = ribbonToolController.AddUnitTextBox("Angle Y", tab, TR.Translate("Angles"), textWidth, itemWith, AngleYChanged);
            unitBoxAngleY.HasUnits = false;
            unitBoxAngleZ = ribbonToolController.AddUnitTextBox("Angle Z", tab, TR.Translate("Angles"), textWidth, itemWith, AngleZChanged);
            unitBoxAngleZ.HasUnits = false;

            axisBoxVisible.CheckBoxCheckChanged += (s, o) => {
                if (update.IsInUpdate) return;
                Grid.ShowAxis = axisBoxVisible.Checked;
            };
            // The controls are filled from the grid before any grid or view event is hooked.
            // UpdateUI runs inside the update guard, so guarded callbacks it triggers do not write
            // back.
            UpdateUI();
            // The view may replace its GridDescription. View_GridChanged then moves the
            // subscription to the new grid and refills the controls.
            view.GridChanged += View_GridChanged;

            // This rereads view.GridDescription, which is the grid chosen above, and subscribes to
            // its changes.
            AttachToGrid();

        }

        private void OrgTextChanged()
        {
            if (update.IsInUpdate)
                return;
            // SetOrigin takes all three coordinates at once. For example, typing 10 in Org X while
            // Y shows 0 and Z shows 5 sets the grid origin to (10, 0, 5).
            Grid.SetOrigin(unitBoxOrgX.Value, unitBoxOrgY.Value, unitBoxOrgZ.Value);
        }
        private void AngleZChanged()
        {
            if (update.IsInUpdate)
                return;
            Grid.RotationZ = unitBoxAngleZ.Value;
        }
        private void AngleYChanged()
        {
            if (update.IsInUpdate)
                return;
            Grid.RotationY = unitBoxAngleY.Value;
        }

        private void AngleXChanged()
        {
            if (update.IsInUpdate)
                return;
            Grid.RotationX = unitBoxAngleX.Value;
        }

        /// <summary>
        /// The order matters: reattaching first makes UpdateUI read from the new grid through the
        /// Grid property.
        /// </summary>
        private void View_GridChanged()
        {
            AttachToGrid();
            UpdateUI();
        }

        private void AttachToGrid()
        {
            // Unsubscribing from the previous grid stops it from driving this controller. Removing
            // a handler that was never added, as on the first call, has no effect.
            if (grid != null)
                grid.GridChanged -= Grid_GridChanged;
            grid = view.GridDescription;
            if (grid != null)
                grid.GridChanged += Grid_GridChanged;
        }

        private void ResetGridOffset()
        {
            grid.Offset = 0;
        }

        /// <summary>
        /// The Select Grid Offset button raises this event. The controller does no picking itself,
        /// so with no subscriber the button does nothing.
        /// </summary>
        public event Action OnSelectGridOffset;
        private void SelectGridOffset()
        {
            OnSelectGridOffset?.Invoke();
        }

        private void ResetOrigin()
        {
            // Like the three plane buttons, resetting the origin also sets Offset back to 0.
            grid.ResetOrigin();
            grid.Offset = 0;
        }

        public event Action OnSelectOrigin;
        private void SetOrigin()
        {
            OnSelectOrigin?.Invoke();
        }

        private void SetPlaneZX()
        {
            grid.SetPlaneZX();
            grid.Offset = 0;
        }

        private void SetPlaneXY()
        {
            grid.SetPlaneXY();
            grid.Offset = 0;
        }

        private void SetPlaneYZ()
        {
            grid.SetPlaneYZ();
            grid.Offset = 0;
        }

        private void AddActionButtonTool(string name, string tabName, string panelName, int imageIndex, Action action)
        {
            // The label, ribbon placement, icon and callback are wrapped into an ActionTool.
            // AddActionTool then registers it with its Apply method as the click handler.
            AddActionTool(new ActionTool(name, tabName, panelName, images.Images[imageIndex], action));
        }

        private void AddActionTool(ActionTool item)
        {
            ribbonToolController.AddButton(item, item.Apply);
        }

        private void UpdateUI()
        {
            // BeginUpdate and EndUpdate bracket the refill, so handlers that check IsInUpdate
            // ignore the values set here.
            update.BeginUpdate();
            textBoxSizeX.Value = Grid.XSize;
            textBoxSizeY.Value = Grid.YSize;
            textBoxXStep.Value = Grid.XStep;
            textBoxYStep.Value = Grid.YStep;
            checkBoxVisible.Checked = Grid.Visible;
            axisBoxVisible.Checked = Grid.ShowAxis;
            textBoxOffset.Value = Grid.Offset;

            unitBoxAngleX.Value = Grid.RotationX;
            unitBoxAngleY.Value = Grid.RotationY;
            unitBoxAngleZ.Value = Grid.RotationZ;
            unitBoxOrgX.Value = Grid.Origin3d.X();
            unitBoxOrgY.Value = Grid.Origin3d.Y();
            unitBoxOrgZ.Value = Grid.Origin3d.Z();

            update.EndUpdate();
        }

        private void Grid_GridChanged(object sender, EventArgs e)
        {
            // A grid change raised while UpdateUI is running is ignored, which stops one refill
            // from starting another.
            if (update.IsInUpdate)
                return;
            UpdateUI();
        }
    }
}
