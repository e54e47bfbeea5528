/*
 * A tool that moves the X origin of nested tubes. The user picks chuck side, tube end or a manual
 * value, and a manual value is previewed as an arrow on the active nest. Apply deep-clones each
 * target nest, either the active one or all nestings, and changes the offset on the clone. Each
 * original is then replaced by its clone through a remove and an add inside one BatchCommand. On
 * activation the nesting view is shown, a default nesting is offered when none exists, and the box
 * is loaded with the active nest's current offset.
 */
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SOLSAREL.CamView
{
    class CVToolChangeXOrigin : CamViewTool
    {
        private ArrowOnTube arrowVisuals;
        private UnitTextBox unitBoxXCoordinate;
        private CheckBox checkBoxApplyToAllTubes;
        private RadioButton radioButtonPlaceAtChuck;
        private RadioButton radioButtonPlaceAtOpposite;
        private RadioButton radioButtonManualPlacement;

        public CVToolChangeXOrigin(IViewToolContext context) : base(context)
        {
            this.Name = TR.Translate("Change Origin");
            this.Id = "CVToolChangeXOrigin.ID";
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Tube;
            ToolCategory.ImageIndex = 14;
            ImageIndex = 14;

            arrowVisuals = new ArrowOnTube(NestVisuals.RootNode);
            MakePanel();
        }

        void MakePanel()
        {
            MakeToolPanel(AppContext.Images);
            UiVBuilder builder = uiBuilder;
            this.radioButtonPlaceAtChuck = builder.AddRadioButton("Place at chuck side", OnMethodChanged, true);
            this.radioButtonPlaceAtOpposite = builder.AddRadioButton("Place at tube end", OnMethodChanged, false);
            this.radioButtonManualPlacement = builder.AddRadioButton("Manual Place origin", OnMethodChanged, false);

            builder = uiBuilder.AddGroupBox("", 50);
            unitBoxXCoordinate = builder.AddUnitLengthBox("Manual Origin", XUnitBoxChanged, 0);


            uiBuilder.AddSpace(2);
            checkBoxApplyToAllTubes = uiBuilder.AddCheckbox("Apply to all tubes", false);
            uiBuilder.AddSpace(2);
            uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply, 26);

            UpdateUIState();

        }

        private void OnMethodChanged()
        {
            UpdateUIState();
        }

        void UpdateUIState()
        {
            // The value box can be edited only in manual mode, yet Apply always passes its value
            // to ChangeOffset whatever the placement.
            unitBoxXCoordinate.Enabled = this.radioButtonManualPlacement.Checked;
        }

        void XUnitBoxChanged()
        {
            // Only TubeCamNestTube nests have an offset to preview; any other active nest leaves
            // the arrow as it is.
            if(!(CamModel.NestTubes.ActiveNest is TubeCamNestTube nest) )
            {
                return;
            }

            // The arrow is placed relative to the nest's current offset: a box value of 150 with
            // offset 100 puts it at 50.
            arrowVisuals.XDistance = this.unitBoxXCoordinate.Value - nest.Offset;
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            CamModelView.ShowView(CamModelViewBase.ViewType.Nesting);
            arrowVisuals.Clear();

            // With no nests the user is asked to create a default nesting; on Cancel the tool
            // closes itself, since nothing could be edited.
            if (CamModel.NestTubes.Count == 0)
            {
                if(CamModelView.AskToMakeDefaultNesting() == DialogResult.Cancel)
                {
                    CloseThis();
                    return;
                }
            }

            if(CamModel.NestTubes.ActiveNest is TubeCamNestTube nest)
            {
                // The box starts from the active nest's existing offset, so Apply with an
                // unchanged value keeps that value.
                this.unitBoxXCoordinate.Value = nest.Offset;
            }

            UpdateUIState();
        }

        protected override void OnActiveNestTubeChanged()
        {
            base.OnActiveNestTubeChanged();
            if (CamModel.NestTubes.ActiveNest is TubeCamNestTube nest)
            {
                this.unitBoxXCoordinate.Value = nest.Offset;
            }
            UpdateUIState();
        }

        public override void OnMouseListenerDeactivate()
        {
            base.OnMouseListenerDeactivate();
        }

        void Apply()
        {
            // Apply needs an active TubeCamNestTube even when "Apply to all tubes" is checked.
            if(!(CamModel.NestTubes.ActiveNest is TubeCamNestTube nest) )
            {
                return;
            }

            List<TubeCamNestTube> nests = new List<TubeCamNestTube>();
            bool applyToAll = this.checkBoxApplyToAllTubes.Checked;
            if (applyToAll)
            {
                nests.AddRange(CamModel.NestTubes.Nestings);
            }
            else
            {
                nests.Add(nest);
            }

            NestView.View.BeginUpdate();
            double xToSet = this.unitBoxXCoordinate.Value;
            BatchCommand BatchCommand = new BatchCommand(TR.Translate("Change X Origin"));

            AxisPlacement placement = GetPlacementType();
            foreach (var item in nests)
            {
                // Changes are made on a deep clone, and the clone takes the original's place under
                // the same parent through commands, so the original object itself is not modified.
                TubeCamNestTube clone = item.DeepClone();
                clone.ChangeOffset(placement, xToSet);

                // Remove the original tube
                BatchCommand.AddCommand(new RemoveCommand(item.Parent, item));
                BatchCommand.AddCommand(new AddCommand(item.Parent, clone));
            }

            Execute(BatchCommand);
            // The arrow is cleared and then recomputed from the box against the active nest after
            // the replacement.
            arrowVisuals.Clear();
            XUnitBoxChanged();
            NestView.View.ZoomAll();
            NestView.View.EndUpdate();

        }

        /// <summary>
        /// Manual placement takes priority; otherwise chuck side maps to Start and anything else to
        /// End.
        /// </summary>
        AxisPlacement GetPlacementType()
        {
            if (radioButtonManualPlacement.Checked)
                return AxisPlacement.Manual;

            if (this.radioButtonPlaceAtChuck.Checked)
                return AxisPlacement.Start;
            else
                return AxisPlacement.End;

        }
    }
}
