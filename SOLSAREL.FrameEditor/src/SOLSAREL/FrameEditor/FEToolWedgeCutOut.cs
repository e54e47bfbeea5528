/*
 * Provides an editor tool that builds a wedge cut-out between selected straight tube parts.
 * Clicking in the view collects straight, non-bend parts into a red selection list and discards
 * any earlier result. Calculate runs from the button or from any parameter edit. It checks the
 * selection, runs FECutWedgeAlgo with the five length values and previews the as-built shape in
 * blue. A successful result enables Apply. Apply marks the frames that held the original parts as
 * helper items and adds a frame made from the new tube plus an item carrying the as-built shape,
 * all in one batch. It then resets the tool.
 */
using BELTETRA.OCDotNet.Foundation;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.FrameEditor
{

    class FEToolWedgeCutOut : FETool
    {
        private UnitTextBox inputASW;
        private UnitTextBox inputASO;
        private UnitTextBox inputGap1;
        private UnitTextBox inputGap2;
        private UnitTextBox inputOBR;
        private VisualItemList visualItems;
        private System.Windows.Forms.Label errorLabel;

        private System.Windows.Forms.Button buttonApply;
        /// <summary>
        /// Holds the last successful calculation; null means there is nothing to apply, and
        /// UpdateButtonState disables Apply in that case.
        /// </summary>
        private FECutWedgeAlgoResult result;
        /// <summary>
        /// Wraps the building of the panel, so any OnParamChanged callback raised while the boxes
        /// get their default values returns early from Calculate.
        /// </summary>
        private UpdateCounter update = new UpdateCounter();

        public FEToolWedgeCutOut (IViewToolContext context)
            : base (context)
        {
            Name = TR.Translate ("Wedge Cut Out");
            Id = "FEToolWedgeCutOut";
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.Mirror;

            visualItems = new VisualItemList (RootVisuals, Color.Red);

            MakeEditor ();
        }

        void MakeEditor ()
        {
            update.BeginUpdate ();
            MakeToolPanel (AppContext.Images);

            var uiGroup = UiBuilder.AddGroupBox ("Cut out parameters", 400);

            var pb = uiGroup.AddControl (new System.Windows.Forms.PictureBox (), 200) as System.Windows.Forms.PictureBox;
            pb.BackColor = Color.White;
            pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pb.Image = Resource1.WedgeImage;


            // Defaults are given in inches and converted to millimetres; for example 0.08 in
            // becomes 2.032 mm.
            inputASW = uiGroup.AddUnitLengthBox ("ASW(Arc Slot Width)", OnParamChanged, ConvertExtensions.InchToMM (0.08));
            inputASO = uiGroup.AddUnitLengthBox ("ASO (Arc Slot Offset)", OnParamChanged, ConvertExtensions.InchToMM (0.030));
            inputGap1 = uiGroup.AddUnitLengthBox ("Gap1", OnParamChanged, ConvertExtensions.InchToMM (0.01));
            inputGap2 = uiGroup.AddUnitLengthBox ("Gap2)", OnParamChanged, ConvertExtensions.InchToMM (0.01));
            inputOBR = uiGroup.AddUnitLengthBox ("OBR (Outer Bend Radius)", OnParamChanged, ConvertExtensions.InchToMM (3.0));
            uiGroup.AddButton ("Calculate", Calculate, ImageIndices.ShowAll);

            errorLabel = uiGroup.AddControl (new System.Windows.Forms.Label (), 30) as System.Windows.Forms.Label;
            errorLabel.ForeColor = Color.Red;
   

            UiBuilder.AddButton ("Selected connected Straight tubes", SelectTubesClick, ImageIndices.SelectTubes);
            UiBuilder.AddSpace (2);
            buttonApply = UiBuilder.AddButton ("Apply", Apply, ImageIndices.Apply);
            update.EndUpdate ();

        }


        private void SelectTubesClick ()
        {
            Reset ();
        }
        /// <summary>
        /// Returns the tool to an empty state: no result, no selection, no message and no preview,
        /// which also disables Apply.
        /// </summary>
        private void Reset ()
        {
            result = null;
            SelectionMgr.UnSelectAll ();
            HideError ();
            visualItems.Clear ();
            GetPreviewVisuals ().Clear ();

            UpdateButtonState ();
        }

        private void UpdateButtonState ()
        {
            buttonApply!.Enabled = result != null;
        }

        void Apply ()
        {
            if (result == null)
            {
                return;
            }

            var batch = new BatchCommand (TR.Translate ("Make Wedge Cut Tube"));

            // Each frame appears once, even when several original parts share it.
            var orginalFrames = GetUsedFrames (result.OrginalParts);

            foreach (var f in orginalFrames)
            {
                // The original frames stay in the document; they are only flagged as helper items,
                // inside the same undoable batch.
                batch.AddCommand (new ChangePropertyCommand (f, nameof (FEItem.IsHelperItem), true));
            }

            var newFrame = FEFrameMaker.MakeFrameFromPart (result.NewTube);
            var itemFrame = new FEItem ()
            {
                Shape = result.AsBuildShape,
                Name = orginalFrames.First ().Name
            };


            batch.AddCommand (new AddCommand (Document!, newFrame));
            batch.AddCommand (new AddCommand (Document, itemFrame));

            Execute (batch);
            Reset ();
        }

        protected override void HandleSelection (MouseListenerParams param)
        {
        }

        public override void OnMouseListenerActivate ()
        {
            base.OnMouseListenerActivate ();
            Reset ();
        }

        public override void OnViewMouseMove (MouseListenerParams param)
        {
            base.OnViewMouseMove (param);
        }
        public override void OnViewMouseClick (MouseListenerParams param)
        {
            base.OnViewMouseClick (param);

            // Ctrl or Shift keeps the current selection and toggles the clicked part. A plain
            // click empties the list first, so the clicked part becomes the only one.
            bool toggle = param.Ctrl || param.Shift;
            View.BeginUpdate ();
            if (!toggle)
            {
                result = null;
                visualItems.Clear ();
            }

            var hit = GetSelectedItemFace<FETubeStraightPart> (param, false);
            // Bend parts are never added; a click on one, or on empty space, only clears or keeps
            // the list.
            if (hit != null && !hit.Item1.IsBend)
            {
                visualItems.Toggle (hit.Item1);
                // Any change to the selection invalidates the stored result, so Apply is disabled
                // until Calculate runs again.
                result = null;
            }

            GetPreviewVisuals ().Clear ();
            View.EndUpdate ();
            HideError ();
            UpdateButtonState ();
        }

        private VisualNode GetPreviewVisuals ()
        {
            return RootVisuals!.GetOrCreateNodeByName ("PREVIEW");
        }

        void Calculate ()
        {
            // Skips recalculation while the panel is still being built.
            if (update.IsInUpdate)
                return;

            var parts = visualItems.OfType<FETubeStraightPart> ().ToList ();
            // The algorithm needs at least two parts.
            if (parts.Count < 2)
            {
                ShowMessage ("Select tubes", true);
                return;
            }

            if (!ProfileInfo.AllSameProfiles (parts.ConvertAll (t => t.Profile.ProfileInfo)))
            {
                ShowMessage ("Select tubes of same profile", true);
                return;
            }

            var obr = inputOBR!.Value;
            var asw = inputASW!.Value;
            var aso = inputASO!.Value;
            var gap1 = inputGap1!.Value;
            var gap2 = inputGap2!.Value;



            var pi = parts.First ().GetProfile ().ProfileInfo;
            // For round profiles the ASO input is ignored and derived from the profile. For
            // example, a diameter of 20 with a wall of 1.5 gives 0.5 * 20 - 1.5 = 8.5.
            if (pi.ProfileType == ProfileType.Round)
            {
                aso = 0.5 * pi.Diameter - pi.Thickness;
            }

            View.BeginUpdate ();

            var vis = GetPreviewVisuals ();
            vis.Clear ();


            var parameters = new FECutWedgeParameters (
                aSW: asw,
                oBR: obr,
                aSO: aso,
                gap1: gap1,
                gap2: gap2);

            var algo = new FECutWedgeAlgo (parameters);

            // Algorithm failures arrive as exceptions. Their message is shown and the result is
            // cleared, so a failed run never leaves a stale result to apply.
            try
            {
                HideError ();
                result = algo.Calculate (parts);
                vis.AddShape (result.AsBuildShape, Color.Blue);
                vis.SetPolygonOffset (1, 2.0f);
                ShowMessage ("Calculation succes", false);
            }
            catch (Exception ex)
            {
                ShowMessage (ex.Message, true);
                result = null;
            }

            vis.Show ();
            UpdateButtonState ();
            View.EndUpdate ();
        }

        /// <summary>
        /// Collects the FEFrame ancestors of the parts in first-seen order without duplicates;
        /// parts with no FEFrame ancestor are skipped.
        /// </summary>
        private List<FEFrame> GetUsedFrames (IEnumerable<FETubeStraightPart> parts)
        {
            var list = new List<FEFrame> ();

            foreach (var p in parts)
            {
                var f = p.AncestorOfType<FEFrame> ();
                if (f == null)
                    continue;

                if (!list.Contains (f))
                    list.Add (f);
            }

            return list;
        }

        private void HideError ()
        {
            errorLabel.Visible = false;
        }

        /// <summary>
        /// The same label shows both errors, in red with an "Error: " prefix, and success notes in
        /// green.
        /// </summary>
        void ShowMessage (string message, bool error)
        {
            if (error)
            {
                errorLabel.Text = "Error: " + message;
                errorLabel.ForeColor = Color.Red;
            }
            else
            {
                errorLabel.Text = message;
                errorLabel.ForeColor = Color.Green;
            }

            errorLabel.Visible = true;
        }
        /// <summary>
        /// Every parameter edit triggers a full recalculation and a new preview.
        /// </summary>
        void OnParamChanged ()
        {
            Calculate ();
        }

    }


}
