/*
 * Builds a tool panel that turns either an imported DXF file or a typed text string into
 * OCTopoDS_Wire lists and shows their placement. The panel has two tabs and a shared "Placement
 * and Scale" group. Both the import and "Update text" paths end in SetWires. SetWires measures the
 * wires' bounding box after scaling them by the scale box. It then writes the box's minimum corner
 * into the X and Y position boxes and sets the scale back to 1. An UpdateCounter is held open
 * while the controls are built, so the location and scale handlers return early during that time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Dxf;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using OCBnd_Box = BELTETRA.OCDotNet.OCBnd_Box;

namespace SOLSAREL.CamViewBase
{
    class DxfOrTextOnCamItem : CamViewBaseTool
    {
        private TabControl tabControl;
        private TabPage tabPageDxf;
        private object buttonImportDxf;
        private CheckBox checkBoxKeepRefToDxf;
        private TabPage tabPageText;
        private TextBox textBox;
        private Button buttonFont;
        private UnitTextBox unitBoxScale;
        private Button buttonScaleToFit;
        private UnitTextBox unitBoxLocationX;
        private UnitTextBox unitBoxLocationY;
        private object checkBoxApplyToAllTubes;
        private Button buttonApply;
        public Font Font { get; private set; }

        /// <summary>
        /// Counts nested BeginUpdate/EndUpdate calls. While it is in update, LocationChanged and
        /// ScaleChanged return without acting.
        /// </summary>
        UpdateCounter update = new UpdateCounter();
        public DxfOrTextOnCamItem(IViewToolContext context) : base(context)
        {
            this.Name = TR.Translate("Dxf and Text");
            this.Id = "DxfOrTextOnCamItem";
            this.ToolCategory.TabName = Context.DefaultTabName;
            this.ToolCategory.PanelName = CamBasePanelNames.Contours;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            this.ImageIndex = ImageIndices.TextOnTube;
            this.DropDownParentName = TR.Translate("Text contours");
            MakeToolPanel();
        }
        /// <summary>
        /// The whole build sits between BeginUpdate and EndUpdate. Initial assignments, such as
        /// setting the scale box to 1, may raise the change handlers, and those handlers then see
        /// IsInUpdate and return.
        /// </summary>
        private void MakeToolPanel()
        {
            update.BeginUpdate();
            this.MakeToolPanel(AppContext.Images);
            // The default text font uses the parent control's font family at size 72.
            this.Font = new Font(UiBuilder.ParentControl.Font.FontFamily, 72);
            var builder = UiBuilder;
            this.tabControl = builder.AddControl(new TabControl(), 120);

            {
                this.tabPageDxf = new TabPage(TR.Translate("Dxf"));
                this.tabControl.TabPages.Add(this.tabPageDxf);




                UiVBuilder dxfPageBuilder = new UiVBuilder(this.tabPageDxf, builder.Images, 5, 5);
                this.buttonImportDxf = dxfPageBuilder.AddButton(TR.Translate("Import DXF file"), this.ImportDxfFile, ImageIndices.DXF, 26);

                this.checkBoxKeepRefToDxf = dxfPageBuilder.AddCheckbox(TR.Translate("Keep Reference to dxf"), true);
            }
            {
                this.tabPageText = new TabPage(TR.Translate("Text"));
                this.tabControl.TabPages.Add(this.tabPageText);

                UiVBuilder textPageBuilder = new UiVBuilder(this.tabPageText, builder.Images, 5, 5);

                this.textBox = textPageBuilder.AddControl(new TextBox(), 20);
                this.textBox.Multiline = false;
                this.textBox.Text = "Text";
                textPageBuilder.AddButton(TR.Translate("Update text"), this.UpdateTextClick, ImageIndices.Update, 26);
                this.buttonFont = textPageBuilder.AddButton(TR.Translate("Select Font"), this.SelectFontClick, ImageIndices.SelectFont, 26);
            }
            {
                builder.AddSpace(3);
                // The position rows use the default unit-length box, while the scale box has
                // HasUnits off because scale is a plain factor.
                var vgroup = builder.AddGroupBox(TR.Translate("Placement and Scale"), 135);
                {
                    var hrow = vgroup.AddHorizontalRow(25);
                    // The last argument gives the scale box its starting value of 1, which is also
                    // what SetWires resets it to.
                    this.unitBoxScale = hrow.AddUnitLengthBox(TR.Translate("Scale"), this.ScaleChanged, 1);
                    this.unitBoxScale.HasUnits = false;
                    this.unitBoxScale.Value = 1;
                    this.buttonScaleToFit = hrow.AddButton(TR.Translate("Scale To Fit"), ScaleToFitClick, ImageIndices.DXF, 60, true);

                }
                {
                    var hrow = vgroup.AddHorizontalRow(25);
                    this.unitBoxLocationX = hrow.AddUnitLengthBox(TR.Translate("X Position"), this.LocationChanged);
                    hrow.AddButton("Center X", this.CenterXClick, ImageIndices.CenterX, 60, true);
                }

                {
                    var hrow = vgroup.AddHorizontalRow(25);
                    this.unitBoxLocationY = hrow.AddUnitLengthBox(TR.Translate("Y Position"), this.LocationChanged);
                    hrow.AddButton("Center Y", this.CenterYClick, ImageIndices.CenterX, 60, true);
                }

                vgroup.AddButton("Reset postion", this.ResetPostionClick, ImageIndices.Back, 26);


                builder.AddSpace(1);
                var vgroup2 = builder.AddGroupBox(TR.Translate("Apply"), 100);
                this.checkBoxApplyToAllTubes = vgroup2.AddCheckbox(TR.Translate("Apply To All Items"), true, this.OncheckBoxApplyToAllTubes);
                this.buttonApply = vgroup2.AddButton(TR.Translate("Apply"), ApplyClick, ImageIndices.Apply, 26);

            }

            update.EndUpdate();

        }

        private void ApplyClick()
        {
        }

        private void OncheckBoxApplyToAllTubes()
        {
        }

        private void ResetPostionClick()
        {
        }

        private void CenterYClick()
        {

        }

        private void CenterXClick()
        {
        }

        private void LocationChanged()
        {
            if (update.IsInUpdate)
                return;

        }

        private void ScaleToFitClick()
        {
        }

        private void ScaleChanged()
        {
            if (update.IsInUpdate)
                return;


        }

        /// <summary>
        /// A null result from the import dialog leaves the panel unchanged. Otherwise the imported
        /// wires follow the same path as generated text.
        /// </summary>
        private void ImportDxfFile()
        {
            var result = DxfImport.ImportWiresFromDxfFileDlg();
            if (result != null)
            {
                var wires = result.Wires;
                SetWires(wires);
            }

        }
        /// <summary>
        /// Builds outline wires for the string in the current Font. The fixed size of 1000 and
        /// tolerance of 0.1 are passed straight to ShapeFromText.MakeWires, and calcBottomLeft is
        /// set while addCenter is not.
        /// </summary>
        private List<OCTopoDS_Wire> MakeTextShape(string txt)
        {
            float size = 1000f;
            float tolerance = 0.1f;
            bool calcBottomLeft = true;
            bool addCenter = false;
            var font = this.Font;
            return ShapeFromText.MakeWires(txt, font, calcBottomLeft, addCenter, size, tolerance);

        }
        /// <summary>
        /// Worked example: with scale 2 and a bounding box from (10,5) to (30,15), scaling about
        /// the minimum corner gives (10,5) to (50,25). So w = 40, h = 20, the position boxes get 10
        /// and 5, and the scale box goes back to 1.
        /// </summary>
        private void SetWires(List<OCTopoDS_Wire> wires)
        {

            // The wires are merged into one compound so a single bounding box covers all of them.
            OCTopoDS_Compound shape = OCIt.ToCompound(wires);

            OCBnd_Box bnd = shape.BoundingBox(true);
            OCgp_Pnt bndmin = bnd.CornerMin();
            OCgp_Pnt bndmax = bnd.CornerMax();


            // The scale is applied about the unscaled minimum corner, so that corner stays fixed
            // and only the maximum corner moves.
            OCBnd_Box bnds = shape.Scaled(bndmin, unitBoxScale.Value).BoundingBox(true);
            bndmin = bnds.CornerMin();
            OCgp_Pnt bndmaxs = bnds.CornerMax();

            double w = bndmaxs.X() - bndmin.X();
            double h = bndmaxs.Y() - bndmin.Y();

            var bounds = bndmin.Rectangle(w, h);
            this.unitBoxLocationX.Value = bndmin.X();
            this.unitBoxLocationY.Value = bndmin.Y();
            this.unitBoxScale.Value = 1;
        }

        private void SelectFontClick()
        {
        }

        /// <summary>
        /// The text box content is rebuilt into wires on every click, so a new font or string takes
        /// effect only when this runs.
        /// </summary>
        private void UpdateTextClick()
        {
            var txt = this.textBox.Text;
            List<OCTopoDS_Wire> shape = MakeTextShape(txt);
            SetWires(shape);
        }



    }
}
