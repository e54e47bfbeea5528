/*
 * Puts numbered text contours on cam items. The text box holds a format string in which {0}
 * becomes the item's 1-based index. The formatted text is turned into a wire compound in the
 * chosen font and previewed on the active item through ContoursOnCamItemVisuals. The scale and
 * position boxes drive that preview directly, guarded by an update counter so values written by
 * code do not feed back. Apply regenerates the text for every cam item, builds contours on the
 * "Part numbers" layer and executes them as one command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;

namespace SOLSAREL.CamViewBase
{
    class ToolPartNumbers : CamViewBaseTool
    {
        /// <summary>
        /// The preview and placement holder. Its CamItem, WiresShape2D, Location and Scale are set
        /// from this tool.
        /// </summary>
        ContoursOnCamItemVisuals contoursOnItem;

        public Font Font { get; private set; }

        UpdateCounter update = new UpdateCounter();
        private TextBox textBox;
        private Button buttonFont;
        private UnitTextBox unitBoxScale;
        private Button buttonScaleToFit;
        private UnitTextBox unitBoxX;
        private UnitTextBox unitBoxY;
        private Button buttonApply;

        /// <summary>
        /// The visuals are created before MakePanel, because the panel's callbacks write to
        /// contoursOnItem.
        /// </summary>
        public ToolPartNumbers(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Part numbers");
            Id = "CVTPartNumbers";
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Contours;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.TextOnTube;
            DropDownParentName = TR.Translate("Text contours");

            contoursOnItem = new ContoursOnCamItemVisuals(RootVisuals);

            MakePanel();
        }

        /// <summary>
        /// The whole build runs inside the update counter, so the initial values, such as scale 1,
        /// do not trigger ScaleChanged or LocationChanged.
        /// </summary>
        void MakePanel()
        {
            update.BeginUpdate();
            MakeToolPanel(AppContext.Images);
            Font = new System.Drawing.Font(UiBuilder.ParentControl.Font.FontFamily, 72);
            var builder = UiBuilder;
            this.textBox = builder.AddControl(new TextBox(),20);
            this.textBox.Multiline = false;
            // Default format: item index 0 formats as "Part_1", index 4 as "Part_5".
            this.textBox.Text = "Part_{0}";
            builder.AddButton(TR.Translate("Update text"), this.UpdateTextClick,ImageIndices.Update,26);
            buttonFont = builder.AddButton(TR.Translate("Select Font"), this.SelectFontClick,ImageIndices.SelectFont,26);

            builder = uiBuilder.AddGroupBox(TR.Translate("Placement and Scale"), 135);
            var horT = builder.AddHorizontalRow(25);
            unitBoxScale = horT.AddUnitLengthBox(TR.Translate("Scale"), ScaleChanged, 1);
            unitBoxScale.HasUnits = false;
            unitBoxScale.Value = 1;
            buttonScaleToFit = horT.AddButton(TR.Translate("Scale To Fit"), this.ScaleToFitClick, ImageIndices.DXF, 60, true);

            horT = builder.AddHorizontalRow(25);
            unitBoxX = horT.AddUnitLengthBox(TR.Translate("X Position"), this.LocationChanged);
            horT.AddButton("Center X", this.CenterXClick, ImageIndices.CenterX, 60, true);

            horT = builder.AddHorizontalRow(25);
            unitBoxY = horT.AddUnitLengthBox(TR.Translate("Y Position"), this.LocationChanged);
            horT.AddButton("Center Y", this.CenterYClick,ImageIndices.CenterX, 60, true);

            builder.AddButton("Reset postion", this.ResetPostionClick,ImageIndices.Back,26);

            uiBuilder.AddSpace(1);
            builder = uiBuilder.AddGroupBox(TR.Translate("Apply"),100);

            buttonApply = builder.AddButton(TR.Translate("Apply"), ApplyClick,ImageIndices.Apply,26);

            update.EndUpdate();
        }


        /// <summary>
        /// For each item, CamItem and WiresShape2D are reassigned so the preview carries that
        /// item's own number. Location and Scale are not touched, so every item gets the current
        /// placement. All results go into one command, and the preview is removed afterwards.
        /// </summary>
        void ApplyClick()
        {
            if (!contoursOnItem.HasValidData())
                return;

            var camItems = CamModel.CamItems().ToList();
            var layer = CamModel.Layers.GetOrCreateLayerById("Part numbers");

            // No description is given to the created contours.
            string description = null;

            var itemx = new List<Tuple<CamItem, List<ContourItem>>>();

            View.BeginUpdate(); 
            foreach (var item in camItems)
            {
                contoursOnItem.CamItem = item;

                // May be null when formatting or text building fails.
                contoursOnItem.WiresShape2D = GetWireText(item);


                var wires = contoursOnItem.Wires().ToList();
                var res = ContourMaker.MakeContoursOnCamItem(CamModel,item,wires,layer ,description);

                itemx.Add(res); 
            }
            View.EndUpdate();

            var cmd = ToolWiresOnCamItem.MakeCmd(itemx);
            Execute(cmd);

            RootVisuals.RemoveAisAndChildren();
        }


        /// <summary>
        /// The boxes are zeroed inside the update counter so their callbacks stay silent. The
        /// preview is then reset directly and its text regenerated.
        /// </summary>
        void ResetPostionClick()
        {
            update.BeginUpdate();
            unitBoxY.Value = 0;
            unitBoxX.Value = 0;
            unitBoxScale.Value = 1;
            update.EndUpdate();

            contoursOnItem.WiresShape2D = null;
            contoursOnItem.Location = new OCgp_Pnt2d(0, 0);
            contoursOnItem.Scale = 1;
            UpdateText(false);
        }

        /// <summary>
        /// Does nothing without valid data or a center; otherwise it copies only the Y of the
        /// center location.
        /// </summary>
        void CenterYClick()
        {
            if (!contoursOnItem.HasValidData())
                return;

           var cY = contoursOnItem.GetCenterLocation();
            if (cY != null)
            {
                unitBoxY.Value = cY.Y();
            }

        }

        void CenterXClick()
        {
            if (!contoursOnItem.HasValidData())
                return;

            var cX = contoursOnItem.GetCenterLocation();
            if (cX != null)
            {
                unitBoxX.Value = cX.X();
            }

        }
        void LocationChanged()
        {
            if (update.IsInUpdate)
                return;

            var x = unitBoxX.Value;
            var y = unitBoxY.Value;
            contoursOnItem.Location = new OCgp_Pnt2d(x, y);
        }

        /// <summary>
        /// A null result changes nothing. Otherwise the boxes are updated silently and the position
        /// is applied once through SetPostion instead of through three separate callbacks.
        /// </summary>
        void ScaleToFitClick()
        {

            var pos = contoursOnItem.GetPosToFitTube();

            if (pos != null)
            {
                update.BeginUpdate();
                unitBoxX.Value = pos.Location.X();
                unitBoxY.Value = pos.Location.Y();
                unitBoxScale.Value = pos.Scale;
                contoursOnItem.SetPostion(pos);
                update.EndUpdate();

            }
        }

        /// <summary>
        /// The text depends on the item's index, so switching items retargets the preview and
        /// rebuilds the text.
        /// </summary>
        protected override void OnActiveCamItemChanged()
        {
            base.OnActiveCamItemChanged();
            contoursOnItem.CamItem = CamModel.ActiveItem;
            UpdateText(false);
            UpdateUI();
        }

        void ScaleChanged()
        {
            if (update.IsInUpdate)
                return;

            contoursOnItem.Scale = unitBoxScale.Value;
        }

        void SelectFontClick()
        {
            var dlg = new FontDialog();
            dlg.Font = Font;
            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                dlg.Dispose();
                return;
            }



            Font = new System.Drawing.Font(dlg.Font.FontFamily, 72);
            buttonFont.Font = new System.Drawing.Font(Font.FontFamily, 9);
            dlg.Dispose();
            UpdateText(false);
            UpdateUI();
        }

        /// <summary>
        /// Retargets the preview to the current active item each time the tool becomes active.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            contoursOnItem.CamItem = CamModel.ActiveItem;
            UpdateText(false);
        }

        private void UpdateTextClick()
        {

            UpdateText(false);
        }

        /// <summary>
        /// Without an active item, the preview is left as it is. The reset flag is passed on to
        /// SetWireShape; every caller here passes false.
        /// </summary>
        void UpdateText(bool reset)
        {
            var activeItem = CamModel.ActiveItem;
            if (  activeItem == null)
                return;

            var wiresText = GetWireText(activeItem);

            SetWireShape(wiresText, reset);
        }

        /// <summary>
        /// Any exception is swallowed and null returned. For example, the text "Part_{" throws from
        /// string.Format, leaving the preview with no wires.
        /// </summary>
        private OCTopoDS_Compound GetWireText(CamItem camItem)
        {
            OCTopoDS_Compound wiresText = null;
            try
            {

                var txt =
                    string.Format(
                        textBox.Text,
                        camItem.IndexOfMe()+1
                    );

                wiresText = MakeTextShape(txt);
            }
            catch
            {
                wiresText = null;
                // ignored
            }

            return wiresText;
        }

        /// <summary>
        /// When resetPos is true, the placement also returns to a default Postion. The view update
        /// brackets both changes.
        /// </summary>
        private void SetWireShape(OCTopoDS_Shape wireShape, bool resetPos)
        {
            View.BeginUpdate();
            contoursOnItem.WiresShape2D = wireShape;
            if (resetPos)
            {
                contoursOnItem.SetPostion(new ContoursOnCamItemVisuals.Postion());
            }
            View.EndUpdate();
            UpdateUI();
        }

        void UpdateUI()
        {
        }




        /// <summary>
        /// Builds bold, non-underlined wires at a text scale of 1000 and a curve quality of 0.1,
        /// using the 72-point Font.
        /// </summary>
        OCTopoDS_Compound MakeTextShape(string txt)
        {
            float textScale = 1000;
            float curveQuality = 0.1f;
            bool isBold = true;
            bool isUnderlined = false;
            var font = Font;

            var wires = ShapeFromText.MakeWires(txt, font, isBold, isUnderlined, textScale, curveQuality);

            

            return wires.ToCompound();
        }





    }
}
