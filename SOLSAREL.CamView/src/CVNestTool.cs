/*
 * Runs automatic tube nesting from the panel settings. Apply refreshes contours, collects the
 * tubes to nest, the spacing, raw length and desired-count values, and the optional existing raw
 * lengths. It passes these to TubeNestOptimized and adds the resulting nest tubes to the model in
 * one batch. The panel lives as long as the tool and saves its values when the tool is disposed.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Config;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.PlasmaTech;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace SOLSAREL.CamView
{
    internal class CVNestTool : CamViewTool
    {
        private CVNestToolUI panel;

        public CVNestTool(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Nest Tubes");
            Id = "CVNestTool.ID";
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = TR.Translate("Nesting");
            ToolCategory.ImageIndex = 32;
            this.ImageIndex = 35;
            panel = new CVNestToolUI(AppContext.Images);
            // Apply is wired once here for the tool's lifetime; GetPanel hands out this same panel
            // instance.
            panel.buttonApply.Click += (s, o) => Apply();
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            CamModelView.ShowView(CamModelViewBase.ViewType.Nesting);
        }
        private void Apply()
        {
            CamModel.UpdateContours();
            //if there is no valid data just return
            if (!CamModelView.HasValidContours())
                return;

            // Stays empty unless the panel asks to reuse existing raw tubes; then it holds one
            // length per current nesting.
            List<double> rawLengths = new List<double>();

            if (panel.UseExistingNestTubes)
            {
                rawLengths = GetRawLengths();
            }

            double rawLengthMinimum = panel.RawLengthInputBox.Value;
            double frontSpace = panel.FrontSpaceInputBox.Value;
            double midleSpace = panel.MidSpaceInputBox.Value;
            // Null tells the optimizer there is no override; otherwise the panel's clamped count
            // is passed.
            int? overrideDesired = null;
            if (panel.OverredideDesired)
                overrideDesired = panel.DesiredNumberAll;


            var itemsToNest = CamModel.Tubes.Children.ToList();
            // With Nest only selected, only TubeCamItem objects in the current selection are
            // nested instead of every tube.
            if (panel.checkBoxNestOnlySelected.Checked)
                itemsToNest = this.ToolContext.SelectionMgr.ItemsOfType<TubeCamItem>().ToList();

            if (itemsToNest.Count == 0)
            {
                MessageBox.Show("No selected tubes to nest");
                return;
            }

            int machTime = 250;
            TubeNestOptimized nesting = new TubeNestOptimized(rawLengths, itemsToNest, rawLengthMinimum, frontSpace, midleSpace, overrideDesired, machTime);
            // A null result aborts without a message and leaves the model unchanged.
            if (nesting.NestTubes == null)
                return;

            var solutions = nesting.NestTubes;

            BatchCommand batch = new BatchCommand(TR.Translate("Nest tubes"));
            // A full run replaces all existing nestings, while a selected-only run adds its
            // results next to them.
            if (!panel.checkBoxNestOnlySelected.Checked)
            {
                batch.AddCommand(RemoveCommand.Batch(CamModel.NestTubes, CamModel.NestTubes.Children));
            }
            batch.AddCommand(AddCommand.Batch(CamModel.NestTubes, solutions, "Add items"));
            Execute(batch);
            CamModelView.ShowView(CamModelViewBase.ViewType.Nesting);
        }

        /// <summary>
        /// If any item lacks contours, asks whether to add them; Yes switches to
        /// ToolAddContoursOnCamItem. Both answers return false.
        /// </summary>
        private bool HasValidContours()
        {
            //if user choses not to fix contours, return invalid
            if (!CamModel.AllItemsHaveContours())
            {
                StringBuilder bld = new StringBuilder();
                bld.AppendLine("Some tubes dont have cutting contours");
                bld.AppendLine("Please add some contours");
                bld.AppendLine();
                bld.AppendLine("Do you want to add contours?");
                var res = MessageBox.Show(bld.ToString(), "Some tubes dont have cutting contours", MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    this.SetActiveToolByType<ToolAddContoursOnCamItem>();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns one raw length per nesting, in the order Nestings yields them, duplicates
        /// included.
        /// </summary>
        private List<double> GetRawLengths()
        {
            List<double> usedRawLengths = new List<double>();
            foreach (TubeCamNestTube nest in CamModel.NestTubes.Nestings)
            {
                usedRawLengths.Add(nest.RawLength);
            }
            return usedRawLengths;
        }

        public override Control GetPanel()
        {
            return panel;
        }

        /// <summary>
        /// Values are stored before the panel is disposed so the next CVNestToolUI constructor
        /// reads them back.
        /// </summary>
        public override void Dispose()
        {
            if (panel != null)
            {
                panel.StoreValues();
                panel.Dispose();
                panel = null;
            }
            base.Dispose();
        }
    }
}
