/*
 * Settings panel for the spacing tool, built in code with UiVBuilder. It holds the end and
 * between-tube spacing inputs, a choice between the active nest tube and all nested tubes, and the
 * Apply button the tool wires up. Spacing values load when the panel is constructed and are saved
 * by StoreSettings under keys separate from the nest tool's.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using SOLSAREL.UI.Utils;
using System.Windows.Forms;
namespace SOLSAREL.CamView
{
    public class CVToolChangeSpacingUI : UserControl
    {
        internal RadioButton radioButtonOnlySelectedTube;
        internal RadioButton radioButtonApplyToAll;
        internal Button buttonApply;
        private System.ComponentModel.IContainer components = null;
        public UnitTextBox FrontSpaceInputBox { get; }
        public UnitTextBox MidSpaceInputBox { get; }

        public CVToolChangeSpacingUI(ImageList images)
        {
            this.InitializeComponent();
            this.Width = 350;
            var uiBld = new UiVBuilder(this, images, 5, 5);
            var grp = uiBld.AddGroupBox("Spacings", 80);
            this.FrontSpaceInputBox = grp.AddUnitLengthBox("Space at tube end");
            this.MidSpaceInputBox = grp.AddUnitLengthBox("Space between tubes");

            grp = uiBld.AddGroupBox("Tubes to nest", 65);
            this.radioButtonOnlySelectedTube = grp.AddRadioButton("Apply only for active nest tube", null, false);
            // Apply to all nested tubes is the default choice; this choice is not saved between
            // sessions.
            this.radioButtonApplyToAll = grp.AddRadioButton("Apply to all nested tubes", null, true);

            uiBld.AddSpace(2);
            this.buttonApply = uiBld.AddButton("Apply Spacings", null, ImageIndices.Apply, 26);
            this.LoadSettings();
        }

        public bool ApplyToAllTubes
        {
            get { return this.radioButtonApplyToAll.Checked; }
        }
        /// <summary>
        /// Each value falls back to one inch (25.4 mm) when nothing is stored. The stored object is
        /// cast to double, so values must be saved as doubles, as StoreSettings does.
        /// </summary>
        internal void LoadSettings()
        {
            this.FrontSpaceInputBox.Value = (double)ResourceManager.GetObject(
                "CVToolChangeSpacingUI.FrontSpaceInputBox", ConvertExtensions.InchToMM(1));
            this.MidSpaceInputBox.Value = (double)ResourceManager.GetObject(
                "CVToolChangeSpacingUI.MidSpaceInputBox", ConvertExtensions.InchToMM(1));
        }
        /// <summary>
        /// Uses the same keys LoadSettings reads; CVToolChangeSpacing calls this when the tool
        /// deactivates.
        /// </summary>
        internal void StoreSettings()
        {
            ResourceManager.StoreObject("CVToolChangeSpacingUI.FrontSpaceInputBox",
                this.FrontSpaceInputBox.Value);
            ResourceManager.StoreObject("CVToolChangeSpacingUI.MidSpaceInputBox",
                this.MidSpaceInputBox.Value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only scaling, name and base size; all controls come from the constructor, which
        /// also overrides the width to 350.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CVToolChangeSpacingUI";
            this.Size = new System.Drawing.Size(363, 354);
            this.ResumeLayout(false);
        }
    }
}
