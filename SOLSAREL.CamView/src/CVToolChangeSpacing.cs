/*
 * Tool for changing the spacing of existing nestings. While active, it draws a length dimension
 * along the active nest tube and redraws it when a spacing input or the active nest changes. Apply
 * hands the two spacing values to CamModelView, either for every nesting or only for the active
 * one. Input handlers are attached on activation and removed on deactivation, and the panel's
 * values are saved at that point.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Units;
using System.Windows.Forms;

namespace SOLSAREL.CamView
{
    internal class CVToolChangeSpacing : CamViewTool
    {
        private CVToolChangeSpacingUI panel;
        public CVToolChangeSpacing(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Change Nest Spacing");
            Id = "CVToolChangeSpacing.ID";
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Tube;
            ToolCategory.ImageIndex = 26;
            ImageIndex = 26;
            panel = new CVToolChangeSpacingUI(AppContext.Images);
            panel.buttonApply.Click += (s, o) => Apply();
        }

        public override void OnMouseListenerActivate()
        {
            CamModelView.ShowView(CamModelViewBase.ViewType.Nesting);
            // Handlers are attached here and detached in OnMouseListenerDeactivate, so edits
            // redraw only while the tool is active; the pair must stay balanced or a handler would
            // run more than once.
            panel.FrontSpaceInputBox.ValueChanged += InputBox_ValueChanged;
            panel.MidSpaceInputBox.ValueChanged += InputBox_ValueChanged;
            UpdateVisuals();
            base.OnMouseListenerActivate();
        }

        public override void OnMouseListenerDeactivate()
        {
            panel.FrontSpaceInputBox.ValueChanged -= InputBox_ValueChanged;
            panel.MidSpaceInputBox.ValueChanged -= InputBox_ValueChanged;
            // Settings are saved on every deactivation, not only on dispose.
            panel.StoreSettings();
            base.OnMouseListenerDeactivate();
        }

        private void InputBox_ValueChanged()
        {
            UpdateVisuals();
        }

        protected override void OnActiveNestTubeChanged()
        {
            base.OnActiveNestTubeChanged();
            UpdateVisuals();
        }

        /// <summary>
        /// Works in a child node named DIMS, so clearing it leaves other nest visuals alone. Apply
        /// is disabled whenever there is no active nest tube.
        /// </summary>
        private void UpdateVisuals()
        {
            var root = this.NestVisuals.RootNode.GetOrCreateNodeByName("DIMS");
            this.NestView3D.BeginUpdate();
            root.Clear();
            panel.buttonApply.Enabled = this.ActiveNestTube != null;
            if (this.ActiveNestTube != null)
            {
                var dim = MakeDim(0, ActiveNestTube.GetNestLength());
                if (dim != null)
                {
                    root.AddAisShape(dim);
                    root.Show();
                }
            }
            this.NestView3D.EndUpdate();
        }

        /// <summary>
        /// Returns null for a zero-length span. Otherwise it measures along the X axis from x1 to
        /// x2 with the label in display units to two decimals; for example, 0 to 3000 mm is
        /// labelled as 3000 mm in the current unit.
        /// </summary>
        private OCAIS_LengthDimension MakeDim(double x1, double x2)
        {
            if (x1.EqualValue(x2))
            {
                return null;
            }

            var p1 = new OCgp_Pnt(x1, 0, 0);
            var p2 = new OCgp_Pnt(x2, 0, 0);
            var dir1 = OCUtils.GetDir(p1, p2);
            var normal = OCUtils.GetNormal(dir1);

            string val = GlobalUnitSystem.ToDisplayLengthString(x2 - x1, 2);

            var line = DimensionItem.CreateDimension(p1, p2, 100, val, normal, dir1);
            return line;
        }

        /// <summary>
        /// The radio choice decides whether the spacings go to all nestings or only to the active
        /// nest tube.
        /// </summary>
        private void Apply()
        {
            if (panel.ApplyToAllTubes)
                CamModelView.ChangeSpacingsAll(panel.FrontSpaceInputBox.Value, panel.MidSpaceInputBox.Value);
            else
                CamModelView.ChangeSpacingsTube(this.ActiveNestTube, panel.FrontSpaceInputBox.Value, panel.MidSpaceInputBox.Value);
        }

        public override Control GetPanel()
        {
            return panel;
        }

        public override void Dispose()
        {
            if (panel != null)
            {
                panel.Dispose();
                panel = null;
            }
            base.Dispose();
        }
    }
}
