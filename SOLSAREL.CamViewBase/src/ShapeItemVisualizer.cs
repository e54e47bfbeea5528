/*
 * Builds a cached shell from a cam item and draws it into the visualizer's root node in the chosen
 * display mode. It also lays out a tabbed panel that forwards user edits to a ToolWiresOnCamItem.
 * The shell is built on first request and reused across display-mode changes; assigning a
 * different item clears it, so the next redraw rebuilds it. In the panel, an update counter wraps
 * values written by code, so the scale and location callbacks do not echo them back to the tool.
 * The chosen font and text are read from ResourceManager and written back under the same keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.UI.Utils;
using SOLSAREL.Config;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using System.Drawing;
using SOLSAREL.Models;
using SOLSAREL.Dxf;

namespace SOLSAREL.CamViewBase
{
    public class ShapeItemVisualizer : ObjectVisualizer
    {
        CamItem item;
        DisplayMode displayMode;
        /// <summary>
        /// Lazily built by GetShell. Only the Item setter resets it, so changing DisplayMode
        /// redraws from the same shell.
        /// </summary>
        OCTopoDS_Shell shell;

        public ShapeItemVisualizer(View3D view) : base(view)
        {
        }
        /// <summary>
        /// Assigning the same reference does nothing. For a new item, the cached shell is dropped
        /// before UpdateVisuals so the redraw builds geometry for the new item.
        /// </summary>
        public CamItem Item
        {
            get => item;
            set
            {
                if (item != value)
                {
                    item = value;
                    shell = null;
                    UpdateVisuals();
                }
            }
        }

        /// <summary>
        /// Redraws only when the mode actually changes; the shell cache is kept.
        /// </summary>
        public DisplayMode DisplayMode
        {
            get => displayMode;
            set
            {
                if (displayMode != value)
                {
                    displayMode = value;
                    UpdateVisuals();

                }
            }
        }
        /// <summary>
        /// Returns the cached shell when there is one. Otherwise it builds one from a
        /// uniform-profile tube, a non-uniform tube or a plate. For any other item type, or with no
        /// item, it returns null and leaves the cache empty, so the build is attempted again on the
        /// next call.
        /// </summary>
        public OCTopoDS_Shell GetShell()
        {
            if (shell == null && Item != null)
            {
                if (item is TubeCamItem tube)
                {
                    if (tube.HasUniformProfile)
                    {
                        var tubeData = tube.TubeData;
                        var profile = Item.Shape;

                        // Detection yields an outer shell and, when present, an inner shell.
                        var data = TubeShellDataDetect.Detect(tubeData, profile, 0.5);

                        shell = data.OuterShell;
                        if (data.InnerShell != null) 
                        {
                            // The inner faces are added into the outer shell object itself, so the
                            // returned shell carries both walls of a hollow tube.
                            OCCBuilder.Add(shell, OCIt.Faces(data.InnerShell, OCTopAbs_ShapeEnum.TopAbs_SHAPE));
                        }
                    }
                    else 
                    {
                        var outerSurface = tube.SurfaceCalculator as NonUniformProfileSurfaceCalculator;

                        var faces = OCIt.Faces(outerSurface.OuterShell, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                        // Only the calculator's outer shell contributes faces here; no inner wall
                        // is added.
                        shell = ShapeInfo.BuildShellFromFaces(faces);
                    }
                }
                else if(item is PlateCamItem plateItem)
                {
                    var faces = OCIt.Faces(plateItem.PlateShape, OCTopAbs_ShapeEnum.TopAbs_SHAPE).ToList();

                    shell = ShapeInfo.BuildShellFromFaces(faces);

                }
            }
            return shell;
        }

        /// <summary>
        /// Always clears the root node first, so a null item or a null Shape leaves the view empty
        /// rather than showing the previous item.
        /// </summary>
        protected virtual void UpdateVisuals()
        {
            var node = RootNode;
            node.Clear();

            // The guard tests Item.Shape even for plates, although the plate shell is built from
            // PlateShape.
            if (item != null && Item.Shape != null)
            {
                var shell = GetShell();
                // Closed free-boundary wires are collected with a 0.001 tolerance. When none are
                // found, every wire of the shell is used instead, so Edges and Wires modes still
                // draw something.
                var wires = OCUtils.GetClosedFreeBoudedWires(shell, 0.001);
                if (wires.Count == 0) 
                {
                    wires = new List<OCTopoDS_Wire>(OCIt.Wires(shell));
                }

                // Shape draws the whole shell in gray and Faces adds each face as a separate
                // shape. Edges and Wires draw in green from the wire list. Any other mode adds
                // nothing, but the node is still shown.
                if (displayMode == DisplayMode.Shape)
                {
                    node.AddShape(shell, Color.Gray, 0.9);
                }
                else if (displayMode == DisplayMode.Edges)
                {
                    var edges = wires.GetEdgesOfWires();

                    node.AddEdges(edges, Color.Green,1);
                }
                else if (displayMode == DisplayMode.Wires)
                {
                    node.AddWires(wires, Color.Green);
                }
                else if (displayMode == DisplayMode.Faces)
                {
                    var faces = OCIt.Faces(shell, OCTopAbs_ShapeEnum.TopAbs_SHAPE);

                    node.AddShapes(faces, Color.Black, 0.9);
                }

                node.Show();
            }
        }
    }

    /// <summary>
    /// Holds no geometry of its own. Every button and box either calls into the tool or is read
    /// back by it through the public properties.
    /// </summary>
    class UIForWiresOnCamItem
    {
        ToolWiresOnCamItem tool;

        /// <summary>
        /// Only the family of the chosen font is kept; the size is always 72, while the font button
        /// displays the same family at 9.
        /// </summary>
        public Font Font { get; private set; }

        /// <summary>
        /// While in update, ScaleChanged and LocationChanged return early, so values written by
        /// SetPosition do not reach the tool.
        /// </summary>
        UpdateCounter update = new UpdateCounter();
        UnitTextBox unitBoxScale;
        Button buttonScaleToFit;
        UnitTextBox unitBoxX;
        UnitTextBox unitBoxY;
        Button buttonApply;
        CheckBox checkBoxApplyToAllTubes;
        CheckBox checkBoxKeepRefToDxf;
        Button buttonImportDxf;
        TabPage tabPageText;
        TextBox textBox;
        Button buttonFont;
        TabControl tabControl;
        TabPage tabPageDxf;

        /// <summary>
        /// InitPanel must run before LoadSettings, because LoadSettings writes to buttonFont and
        /// textBox, which InitPanel creates.
        /// </summary>
        public UIForWiresOnCamItem(ToolWiresOnCamItem tool)
        {
            this.tool = tool;
            Font = new Font(tool.UiBuilder.ParentControl.Font.FontFamily, 72);
            InitPanel();

            LoadSettings();
        }

        void InitPanel()
        {
            var builder = tool.UiBuilder;
            // The tab selected here decides WireOnContourType: the Dxf tab means Dxf and any other
            // tab means Text.
            tabControl = builder.AddControl(new TabControl(), 120);
            tabPageDxf = new TabPage(TR.Translate("Dxf"));
            tabControl.TabPages.Add(tabPageDxf);
            var dxfBuilder = new UiVBuilder(tabPageDxf, builder.Images, 5, 5);
            buttonImportDxf = dxfBuilder.AddButton(TR.Translate("Import DXF file"), ImportDxfFile, ImageIndices.DXF,26);

            // Starts checked; the tool reads it through KeepRefToDxf.
            checkBoxKeepRefToDxf = dxfBuilder.AddCheckbox(TR.Translate("Keep Reference to dxf"), true);


            tabPageText = new TabPage(TR.Translate("Text"));
            tabControl.TabPages.Add(tabPageText);
            var textBuilder = new UiVBuilder(tabPageText, builder.Images, 5, 5);
            this.textBox = textBuilder.AddControl(new TextBox(),20);
            this.textBox.Multiline = false;
            this.textBox.Text = "Text";
            textBuilder.AddButton(TR.Translate("Update text"), this.UpdateTextClick,ImageIndices.Update,26);
            buttonFont = textBuilder.AddButton(TR.Translate("Select Font"), this.SelectFontClick,ImageIndices.SelectFont,26);



            builder.AddSpace(3);
            var grp = builder.AddGroupBox(TR.Translate("Placement and Scale"), 135);
            var horT = grp.AddHorizontalRow(25);
            // A unitless factor starting at 1; edits reach the tool through ScaleChanged.
            unitBoxScale = horT.AddUnitLengthBox(TR.Translate("Scale"), ScaleChanged, 1);
            unitBoxScale.HasUnits = false;
            unitBoxScale.Value = 1;
            buttonScaleToFit = horT.AddButton(TR.Translate("Scale To Fit"), this.ScaleToFitClick, ImageIndices.DXF, 60, true);

            horT = grp.AddHorizontalRow(25);
            unitBoxX = horT.AddUnitLengthBox(TR.Translate("X Position"), this.LocationChanged);
            // Center X and Center Y write the box value outside the update counter, so any change
            // callback the box raises passes the centered value on to the tool.
            horT.AddButton("Center X", this.CenterXClick, ImageIndices.CenterX, 60, true);

            horT = grp.AddHorizontalRow(25);
            unitBoxY = horT.AddUnitLengthBox(TR.Translate("Y Position"), this.LocationChanged);
            horT.AddButton("Center Y", this.CenterYClick,ImageIndices.CenterX, 60, true);

            grp.AddButton("Reset postion", this.ResetPostionClick,ImageIndices.Back,26);

            builder.AddSpace(1);
            grp = builder.AddGroupBox(TR.Translate("Apply"), 100);

            // Starts checked. Toggling it only refreshes the Apply button's label and enabled
            // state.
            checkBoxApplyToAllTubes = grp.AddCheckbox(TR.Translate("Apply To All Items"),true,OncheckBoxApplyToAllTubes);
            buttonApply = grp.AddButton(TR.Translate("Apply"), this.ApplyClick, ImageIndices.Apply, 26);
        }
        void OncheckBoxApplyToAllTubes() 
        {
            UpdateUI();
        }
        /// <summary>
        /// Hands the tool a default-constructed Postion instead of writing the boxes directly.
        /// </summary>
        void ResetPostionClick()
        {
            tool.SetPosition(new ContoursOnCamItemVisuals.Postion());
        }

        /// <summary>
        /// Writes scale, X and Y inside one update, so the three assignments fire no callbacks back
        /// into the tool.
        /// </summary>
        internal void SetPosition(ContoursOnCamItemVisuals.Postion pos)
        {
            update.BeginUpdate();
            unitBoxScale.Value = pos.Scale;
            unitBoxX.Value = pos.Location.X();
            unitBoxY.Value = pos.Location.Y();
            update.EndUpdate();
        }

        public bool ApplyToAllTubes => checkBoxApplyToAllTubes.Checked;
        public bool KeepRefToDxf => checkBoxKeepRefToDxf.Checked;

        public string Text => textBox.Text;

      

        /// <summary>
        /// Derived from the selected tab, not stored, so switching tabs changes the result
        /// immediately.
        /// </summary>
        public WireOnContourType WireOnContourType
        {
            get
            {
                if (tabControl.SelectedTab == tabPageDxf)
                {
                    return WireOnContourType.Dxf;

                }
                else
                {
                    return WireOnContourType.Text;
                }
            }
        }

        void ApplyClick()
        {
            tool.Apply();
        }

        /// <summary>
        /// A null center leaves the Y box unchanged.
        /// </summary>
        void CenterYClick()
        {
            var cY = tool.GetCenterY();

            if (cY != null)
            {
                unitBoxY.Value = cY.Value;
            }
        }

        void CenterXClick()
        {
            var cX = tool.GetCenterX();

            if (cX != null)
            {
                unitBoxX.Value = cX.Value;
            }
        }

        /// <summary>
        /// Sends both coordinates together even when only one box changed.
        /// </summary>
        void LocationChanged()
        {
            if (update.IsInUpdate)
                return;

            tool.UpdateLocation(unitBoxX.Value, unitBoxY.Value);
        }

        void ScaleToFitClick()
        {
            tool.ScaleToFit();
        }
        /// <summary>
        /// Unlike SetPosition, this write is not wrapped in the update counter.
        /// </summary>
        internal void SetScale(double scale)
        {
            unitBoxScale.Value = scale;
        }
        void ScaleChanged()
        {
            if (update.IsInUpdate)
                return;

            tool.UpdateScale(unitBoxScale.Value);
        }

        void UpdateTextClick()
        {
            tool.UpdateTextShape(textBox.Text,false);
        }

        /// <summary>
        /// Cancelling disposes the dialog and keeps the current Font. On OK, only the family is
        /// taken at 72, the font button is restyled, and the text shape is regenerated before the
        /// UI refresh.
        /// </summary>
        void SelectFontClick()
        {
            var dlg = new FontDialog();
            dlg.Font = Font;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                dlg.Dispose();
                return;
            }



            Font = new System.Drawing.Font(dlg.Font.FontFamily, 72);
            buttonFont.Font = new System.Drawing.Font(Font.FontFamily, 9);
            dlg.Dispose();
            tool.UpdateTextShape(textBox.Text,false);
            UpdateUI();
        }

        /// <summary>
        /// A null import result leaves the tool untouched.
        /// </summary>
        void ImportDxfFile()
        {
            var importResult = DxfImport.ImportWiresFromDxfFileDlg();

            if (importResult != null)
            {
                tool.SetImportFromDxf(importResult);
            }
               
            
        }

        /// <summary>
        /// Apply is enabled only while the tool reports valid data. The label follows the
        /// apply-to-all checkbox.
        /// </summary>
        internal void UpdateUI()
        {
            buttonApply.Enabled = tool.HasValidData();

            if (checkBoxApplyToAllTubes.Checked)
            {
                buttonApply.Text = "Apply to ALL cam items";
            }
            else
            {
                buttonApply.Text = "Apply to current cam item";
            }

        }

        /// <summary>
        /// Falls back to the current Font and to "Text" when nothing is stored. The keys must match
        /// those written by StoreSettings.
        /// </summary>
        internal void LoadSettings()
        {
            Font = (Font)ResourceManager.GetObject("CVToolWiresOnTubeUI.Font.V2",
                            Font);
            buttonFont.Font = new System.Drawing.Font(Font.FontFamily, 9);

            textBox.Text =
                    (string)ResourceManager.GetObject("CVToolWiresOnTubeUI.Text",
                                    "Text");

        }

        /// <summary>
        /// Writes under the same two keys that LoadSettings reads.
        /// </summary>
        internal void StoreSettings()
        {
            ResourceManager.StoreObject("CVToolWiresOnTubeUI.Font.V2", Font);
            ResourceManager.StoreObject("CVToolWiresOnTubeUI.Text", textBox.Text);
        }
    }
}
