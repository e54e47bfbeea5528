/*
 * Settings panel for the nest tool, built entirely in code by UiVBuilder stacking group boxes top
 * to bottom. It exposes the spacing and raw length inputs, the choice between reusing existing raw
 * tubes or making new ones, an optional override of the desired tube count, and the Nest only
 * selected switch. Only the two spacings and the raw length are kept between sessions, under fixed
 * ResourceManager keys. The radio buttons, checkboxes and desired count start from their defaults
 * each time.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using SOLSAREL.PlasmaTech;
using SOLSAREL.UI.Utils;
using System.Windows.Forms;
namespace SOLSAREL.CamView
{
    public class CVNestToolUI : UserControl
    {
        internal RadioButton radioButtonUseExisting;
        internal RadioButton radioButtonMakeNew;
        internal CheckBox checkBoxNestOnlySelected;
        internal Button buttonApply;
        public UnitTextBox FrontSpaceInputBox { get; }
        public UnitTextBox RawLengthInputBox { get; }
        public UnitTextBox MidSpaceInputBox { get; }
        internal CheckBox checkBoxOverrideDesiredNumber;
        internal UnitTextBox unitBoxDesired;
        private System.ComponentModel.IContainer components = null;

        public CVNestToolUI(ImageList images)
        {
            this.InitializeComponent();
            var uiBld = new UiVBuilder(this, images, 5, 5);
            var group = uiBld.AddGroupBox("Spacings", 90);
            this.FrontSpaceInputBox = group.AddUnitLengthBox("Space at tube end");
            this.MidSpaceInputBox = group.AddUnitLengthBox("Space between tubes");
            group.AddSpace(2);
            group = uiBld.AddGroupBox("Raw Length for New Tubes", 50);
            this.RawLengthInputBox = group.AddUnitLengthBox("Raw length");
            group.AddSpace(2);
            group = uiBld.AddGroupBox("Use raw length's", 70);
            radioButtonUseExisting = group.AddRadioButton("Use Existing Raw Tubes", null, true);
            radioButtonMakeNew = group.AddRadioButton("Make new Raw Tubes for nestings", null, false);
            group = uiBld.AddGroupBox("Desired number of tubes", 80);
            checkBoxOverrideDesiredNumber = group.AddCheckbox("Override desired number", false, CheckedBoxDesiredChanged);
            // The desired count reuses a length box with units switched off; DesiredNumberAll
            // reads it as a whole number.
            unitBoxDesired = group.AddUnitLengthBox("Desired number of tubes");
            this.unitBoxDesired.HasUnits = false;
            this.unitBoxDesired.Value = 1;
            group.AddSpace(2);

            this.checkBoxNestOnlySelected = uiBld.AddCheckbox("Nest only selected", false);
            group.AddSpace(2);
            buttonApply = uiBld.AddButton("Nest Tubes", null, ImageIndices.Apply, 26);
            //load saved values
            this.MidSpaceInputBox.Value = ResourceManager.GetDouble("CVNestToolUI.MidSpaceInputBox", ConvertExtensions.InchToMM(1));
            this.FrontSpaceInputBox.Value = ResourceManager.GetDouble("CVNestToolUI.FrontSpaceInputBox", ConvertExtensions.InchToMM(1));
            // Without a saved value, the spacings fall back to one inch (25.4 mm) and the raw
            // length to the machine's maximum tube length.
            this.RawLengthInputBox.Value = ResourceManager.GetDouble("CVNestToolUI.RawLengthInputBox", MachineDefaultParams.Instance.MaxTubeLength);
            // Syncs the desired-count box with the override checkbox, so the box starts disabled.
            this.UpdateUI();
        }

        public bool OverredideDesired
        {
            get { return this.checkBoxOverrideDesiredNumber.Checked; }
        }

        /// <summary>
        /// Truncates the box value toward zero, maps negatives to 1 and caps at 1000. Examples: 2.7
        /// gives 2, -3 gives 1, 5000 gives 1000. Zero is returned as 0.
        /// </summary>
        public int DesiredNumberAll
        {
            get
            {
                int num = (int)this.unitBoxDesired.Value;
                if (num < 0)
                    num = 1;
                if (num > 1000)
                    num = 1000;
                return num;
            }
        }

        /// <summary>
        /// Enables the desired-count box only while the override is checked.
        /// </summary>
        private void CheckedBoxDesiredChanged()
        {
            this.UpdateUI();
        }

        private void UpdateUI()
        {
            this.unitBoxDesired.Enabled = this.OverredideDesired;
        }
        public bool UseExistingNestTubes
        {
            get
            {
                return this.radioButtonUseExisting.Checked;
            }
        }

        /// <summary>
        /// Writes the three values under the same keys the constructor reads. CVNestTool calls this
        /// from its Dispose.
        /// </summary>
        internal void StoreValues()
        {
            ResourceManager.StoreObject("CVNestToolUI.MidSpaceInputBox", this.MidSpaceInputBox.Value);
            ResourceManager.StoreObject("CVNestToolUI.FrontSpaceInputBox", this.FrontSpaceInputBox.Value);
            ResourceManager.StoreObject("CVNestToolUI.RawLengthInputBox", this.RawLengthInputBox.Value);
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
        /// Sets only font, scaling and base size; all controls are added afterwards by the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CVNestToolUI";
            this.Size = new System.Drawing.Size(433, 551);
            this.ResumeLayout(false);
        }
    }
}
