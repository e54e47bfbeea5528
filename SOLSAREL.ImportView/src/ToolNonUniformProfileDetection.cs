/*
 * Turns an imported shape with a non-uniform tubular outer surface into a tube item with CAM jobs.
 * The user picks a shape (skipped when the model has one item), then an outer face. SetActiveItem
 * and SetSelectedFace store these and refresh the preview in UpdateVisuals, which finds the
 * continuous shell holding the face and draws the shell, free boundary wires, neutral wire,
 * profile face and axis computed by NonUniformProfileSurfaceCalculator. The Reverse check box
 * redraws that preview. Apply recomputes the calculator, builds the tube, replaces the source item
 * through a ReplaceCommand and creates CAM jobs before closing the tool.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Utils;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.ImportView
{
    class ToolNonUniformProfileDetection : ImportToolBase
    {
        /// <summary>
        /// select first a shape or select directly a face
        /// </summary>
        enum SelectionMode
        {
            Shape,
            Face
        }

        public ToolNonUniformProfileDetection(IViewToolContext context)
            : base(context)
        {
            Name = "Cut funnel beams with rotary machine";
            Id = this.GetType().Name;
            ToolCategory.TabName = CategoryNames.Frame;
            ToolCategory.PanelName = CategoryNames.SpecialTubes;
            ToolCategory.ImageIndex = ImageIndices.ProfileDetect;
            ImageIndex = ImageIndices.ProfileDetect;
            MakePanel();
        }

        SOLSAREL.Models.ImportItem activeItem;
        /// <summary>
        /// Click handling branches on this: Shape mode looks up an ImportItem, Face mode reads the
        /// picked face.
        /// </summary>
        SelectionMode selectionMode = SelectionMode.Shape;
        OCTopoDS_Face selectedFace;
        /// <summary>
        /// While IsInUpdate is true during the panel build, OnReverseCheckChanged skips
        /// UpdateVisuals.
        /// </summary>
        UpdateCounter update = new UpdateCounter();
        Button buttonSelectShape;
        Button buttonSelectFace;
        CheckBox checkBoxReverse;
        Button buttonApply;
        RichTextInfoControl textInfo;

        void MakePanel()
        {
            update.BeginUpdate();
            MakeToolPanel(this.ImportToolContext.AppContext.Images);
            buttonSelectShape = uiBuilder.AddButton("Select a shape", SelectShape, 35);
            buttonSelectFace = uiBuilder.AddButton("Select a outer face", SelectFace, 12);
            checkBoxReverse = uiBuilder.AddCheckbox("Reverse start end", false, OnReverseCheckChanged);
            buttonApply = uiBuilder.AddButton("Make Job", Apply, ImageIndices.Apply);
            textInfo = uiBuilder.AddInfoControl(150);
            update.EndUpdate();
        }

        void OnReverseCheckChanged()
        {
            if(!update.IsInUpdate)
            {
                UpdateVisuals();
            }
        }
        void Apply()
        {
            bool reverse = checkBoxReverse.Checked;
            // The calculator works on the whole shape of the active item; the selected face only
            // gates the Apply button and the preview. If the calculator or the tube maker returns
            // null, nothing changes and the tool stays open.
            var calc = GALRERIO.Cad.CoreLib.NonUniformProfileSurfaceCalculator.Make(activeItem.GetShape(), reverse);
            if(calc == null)
            {
                return;
            }
            var tube = GALRERIO.Cad.CoreLib.NonUniformTubeMaker.Make(calc);
            if(tube != null)
            {
                // The new tube item keeps the source item's name, and only the new item is passed
                // to MakeCamJobs.
                var importItem = ModelConvert.MakeTubeItem(tube, this.activeItem.Name);
                var command = new ReplaceCommand(activeItem, importItem, "Covert to tube");
                this.Execute(command);
                this.ImportView.MakeCamJobs(new SOLSAREL.Models.ImportItem[] { importItem });
                CloseThis();
            }
        }
        void SelectFace()
        {
            // Only switches the mode; the current active item and face stay as they are.
            selectionMode = SelectionMode.Face;
        }
        #region Mouselistener
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            Reset();
            // With a single item there is nothing to choose, so it becomes active at once and the
            // tool starts in Face mode with the shape button hidden.
            if(this.Model.Count == 1)
            {
                this.buttonSelectShape.Visible = false;
                this.SetActiveItem(this.ImportModel.FirstChild());
                selectionMode = SelectionMode.Face;
            }
            else
            {
                this.buttonSelectShape.Visible = true;
                selectionMode = SelectionMode.Shape;
            }
        }

        public override void OnMouseListenerDeactivate()
        {
            // Reset restores the active item's transparency and clears the preview before the base
            // deactivates.
            Reset();
            base.OnMouseListenerDeactivate();
        }

        private void SelectShape()
        {
            // Clears item and face, so the user starts over from picking a shape.
            Reset();
            selectionMode = SelectionMode.Shape;
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (selectionMode == SelectionMode.Shape)
            {
                var item = this.View.LookupSelectedObject<SOLSAREL.Models.ImportItem>();
                if (item != null)
                {
                    SetActiveItem(item);
                    // After a shape is chosen, the next click picks a face on it.
                    selectionMode = SelectionMode.Face;
                }
            }
            else
            {
                // A click that hits no face passes null and clears the face selection and the
                // preview.
                OCTopoDS_Face face = this.View.GetSelectedFace();
                this.SetSelectedFace(face);
            }            
        }
        #endregion

        private void Reset()
        {
            // Clears both selections; each setter also refreshes the visuals and the button state.
            this.SetSelectedFace(null);
            this.SetActiveItem(null);
        }

        private void SetSelectedFace(OCTopoDS_Face face)
        {
            this.selectedFace = face;
            UpdateVisuals();
        }
        private void UpdateVisuals()
        {
            var visuals = GetOrCreateVisuals("TEMP_VISUALS");
            // TEMP_VISUALS holds only the face preview; the active item's own faces sit in the
            // separate ACTIVE_ITEM node and are kept.
            visuals.RemoveAisAndChildren();
            if (selectedFace != null)
            {
              
                var cylAndPipes = this.FindShell(selectedFace);
                if (cylAndPipes != null)
                {
                    visuals.AddShape(selectedFace, System.Drawing.Color.Blue, 0.9);
                    visuals.AddShape(cylAndPipes, System.Drawing.Color.Green, 0.9);

                    bool reverse = checkBoxReverse.Checked;
                    // Recomputed on every refresh, so toggling Reverse changes this preview the
                    // same way it changes the result of Apply.
                    var calc = NonUniformProfileSurfaceCalculator.Make(activeItem.GetShape(), reverse);
                    if (calc != null)
                    {
                        var freeWires = calc.NonUniformOuterShell.FreeboundWires;
                        visuals.AddWires(freeWires, System.Drawing.Color.Black);

                        // The neutral wire is drawn yellow at width 2 on top of the black free
                        // boundary wires.
                        var neutralWire = NonUniformNeutralWire.Make(calc.NonUniformOuterShell, 20);
                        visuals.AddWire(neutralWire, System.Drawing.Color.Yellow, 2);

                        var profile = GALRERIO.Cad.CoreLib.NonUniformProfileMaker.Make(calc);
                        visuals.AddShape(profile.Profile.GetFaceAt(calc.Axis), System.Drawing.Color.Black);

                        // The axis is drawn with half the profile diameter, so a diameter of 60
                        // gives an axis size of 30.
                        visuals.AddAxis2(calc.Axis, 0.5 * profile.Profile.ProfileInfo.Diameter);
                    }
                }
                visuals.Show();
            }
            UpdateUIState();
        }

        private OCTopoDS_Shell FindShell(OCTopoDS_Face face)
        {
            if (activeItem == null)
            {
                return null;
            }
            // The shape is split into continuous shells, and the first one containing the face is
            // rebuilt as a single shell. The test reads the selectedFace field, which is the same
            // face in the only call, from UpdateVisuals.
            var shapeList = ContiniousShell.CreateContiniousShells(activeItem.GetShape());
            foreach(var shapeInfo in shapeList)
            {
                if (shapeInfo.ContainsFace(this.selectedFace))
                {
                    return NonUniformProfileSurfaceCalculator.BuildShellFromFaces(shapeInfo.Faces);
                }
            }
            return null;
        }

        private void SetActiveItem(SOLSAREL.Models.ImportItem item)
        {
            if(this.activeItem != item)
            {
                if(activeItem != null)
                {
                    // The previous item is made opaque again (0) before switching.
                    activeItem.Transparency = 0;
                    this.activeItem = null;
                }
                var visuals = GetOrCreateVisuals("ACTIVE_ITEM");
                visuals.RemoveAisAndChildren();
                this.activeItem = item;
                if (activeItem != null)
                {
                    // The item itself becomes fully transparent (1), and its faces are redrawn in
                    // gray at 0.9 in the ACTIVE_ITEM node.
                    activeItem.Transparency = 1;
                    var shape = activeItem.GetShape();
                    visuals.AddShapes(OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE), System.Drawing.Color.Gray, 0.9);                   
                    visuals.Show();
                }
            }
            // Runs even when the item did not change, so button states are refreshed on every
            // call.
            UpdateUIState();
        }
        private void UpdateUIState()
        {
            // Apply needs both an item and a face; face selection needs only an item.
            buttonApply.Enabled = activeItem != null && selectedFace != null;
            buttonSelectFace.Enabled = activeItem != null;
            textInfo.Clear();
            
            if (selectedFace!=null)
            {
                var surf = selectedFace.Surface();
                // Shows the .NET type name of the face's surface object.
                textInfo.Prop("Surface type", surf.GetType().ToString());
            }
            else
            {
                textInfo.Prop("Surface type", "No surface selected");
            }
        }
    }
}
