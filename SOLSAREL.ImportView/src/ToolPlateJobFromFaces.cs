/*
 * Builds a plate CAM job from planar faces picked in the import view. On activation, every face of
 * each import item is drawn in gray and the items themselves are made fully transparent. Clicking
 * a planar face toggles it in a green highlight list, and the Apply button's text and enabled
 * state follow the count. Apply flattens each selected face into the global XY frame and turns it
 * so it is longer than wide where needed. It then makes one plate and one nesting per face, adds
 * the model to the project, and closes the tool. Deactivation clears the selection and restores
 * the items' opacity.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using System.Drawing;
using System.Windows.Forms;
using static GALRERIO.Cad.View.OCViewBase;

namespace SOLSAREL.ImportView
{
    internal class ToolPlateJobFromFaces : ImportToolBase
    {
        #region UI
        private Button buttonSelectFace,
                       buttonApply;
        #endregion
        #region Fields
        private OCAIS_InteractiveContext Context { get { return View.Context; } }

        /// <summary>
        /// Holds the toggled faces, drawn green at 0.3 transparency under RootVisuals, and is the
        /// source of the faces Apply processes.
        /// </summary>
        private ShapesVisualsList selectedVisuals;

        private static OCStdSelect_ShapeTypeFilter FT_FACE = new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_FACE);
        private UpdateCounter update = new UpdateCounter();

        #endregion

        public ToolPlateJobFromFaces(IViewToolContext context) : base(context)
        {
            Name = "Cut steel beams with flat machine";
            Id = "ToolPlateJobFromFaces";

            ToolCategory.PanelName = CategoryNames.SpecialTubes;
            ToolCategory.ImageIndex = ImageIndices.ExportToStepfile;
            ToolCategory.TabName = CategoryNames.Frame;

            ImageIndex = ImageIndices.ExportToStepfile;

            selectedVisuals = new ShapesVisualsList(RootVisuals,
                                                        Color.Green,
                                                        0.3);
            MakePanel();
        }
        private void MakePanel()
        {
            update.BeginUpdate();
            MakeToolPanel(ImportToolContext.AppContext.Images);

            buttonSelectFace = uiBuilder.AddButton("Select planar face's", SelectFace, 35, 26);
            buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply, 26);

            update.EndUpdate();
        }

        private void Apply()
        {
            var model = new PlateCamModel();
            foreach (var face in selectedVisuals.ItemsOfType<OCTopoDS_Face>())
            {
                var uvs = face.GetBoundsUVPoints();
                var bounds = face.GetBoundsPoints();

                // The local frame is taken at the first UV bounds point, or at the second point
                // for a reversed face.
                var axis3 = face.GetAxis3(uvs[0].X(), uvs[0].Y());
                if (face.Orientation().Equals(OCTopAbs_Orientation.TopAbs_REVERSED))
                {
                    axis3 = face.GetAxis3(uvs[1].X(), uvs[1].Y());
                }
                var trsf = new OCgp_Trsf();
                // SetDisplacement maps the face's frame onto the default Ax3, so facePlate lies in
                // the XY plane at the origin and GetBinSize measures it in-plane.
                trsf.SetDisplacement(axis3, new OCgp_Ax3());
                var facePlate = face.Transformed(trsf);
                PlateMaker.GetBinSize(facePlate, out double width, out double length, out var boundBox);

                // If the bin comes out wider than long, the frame is rebuilt at the second UV
                // point and turned a quarter turn about its own normal. For example, a 200 wide by
                // 100 long face is then measured again in the turned frame.
                if (width > length)
                {
                    axis3 = face.GetAxis3(uvs[1].X(), uvs[1].Y());
                    axis3 = axis3.Rotated(axis3.Axis(), -System.Math.PI / 2);
                    trsf.SetDisplacement(axis3, new OCgp_Ax3());
                    facePlate = face.Transformed(trsf);

                    PlateMaker.GetBinSize(facePlate, out width, out length, out boundBox);
                }

                var plateName = $"name";
                var plate = PlateMaker.MakePlate(plateName, facePlate, 0);

                //lage shape som kan ligge i 3d rommet det originale planen lå i.
                var shape = ImportModel.LookupByFace(face).GetShape();
                // Uses the same transform as the face, so the item shape lines up with the
                // flattened plate.
                plate.SetParentShape(shape.Transformed(trsf));

                model.Plates.AddChild(plate);

                // Each face gets its own nesting, sized to its bin and pointing at the plate by
                // ID.
                var nesting = new PlateCamNesting(PlateMaker.MakeBinFace(width, length), width, length);
                var nestRef = new PlateCamItemNestRef(plate.ID);
                nesting.AddChild(nestRef);
                model.PlateNestings.AddChild(nesting);
            }
            // Runs once after all faces are processed, not per plate.
            model.EnsureAllLayersExist();
            model.RemoveAllContours();

            ImportView.Project.AddChild(model);
            CloseThis();
        }
        public override void OnMouseListenerActivate()
        {
            // Base activation runs first, and the face visuals are added inside a Begin/EndUpdate
            // pair.
            base.OnMouseListenerActivate();

            View.BeginUpdate();
            #region [v2]
            foreach (ImportItem item in ImportModel.Children)
            {
                var shape = item.GetShape();
                if (shape != null)
                {
                    foreach (OCTopoDS_Face face in shape.Faces())
                    {
                        // Each face is added as its own gray shape at 0.8 transparency over the
                        // now-hidden item.
                        Visualizer.RootNode.AddShape(face, Color.Gray, 0.8);
                    }
                }
            }
            selectedVisuals.Clear();
            ImportModel.SetTranparencyAll(1.0);
            Visualizer.RootNode.Show();
            #endregion

            View.EndUpdate();
            UpdateUIState();
        }

        public override void OnMouseListenerDeactivate()
        {
            View.BeginUpdate();
            selectedVisuals.Clear();
            ImportModel.SetTranparencyAll(0.0);
            View.EndUpdate();
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            // Only faces whose surface is a Geom_Plane are toggled; any other click is ignored.
            var face = View.GetSelectedFace();
            if (face != null)
            {
                if (face.Surface() is OCGeom_Plane)
                {
                    ToggelFaceSelection(face);
                }
            }
        }

        private void ToggelFaceSelection(OCTopoDS_Face face)
        {
            // Toggle adds the face or removes it, so clicking a selected face again deselects it.
            selectedVisuals.Toggle(face);
            UpdateUIState();
        }
        /// <summary>
        /// The select button does not start a mode; it only empties the current selection.
        /// </summary>
        private void SelectFace()
        {
            selectedVisuals.Clear();
            UpdateUIState();
        }

        private void UpdateUIState()
        {
            // For example, three faces show "Make job for 3 faces". With zero faces the button is
            // disabled, so Apply is not reached from the button with an empty list.
            buttonApply.Text = $"Make job for {selectedVisuals.Count} faces";
            buttonApply.Enabled = selectedVisuals.Count > 0;
        }
    }
}
