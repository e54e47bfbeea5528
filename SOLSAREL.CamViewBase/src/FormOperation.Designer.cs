namespace SOLSAREL.CamViewBase
{
    partial class FormOperation
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboBoxContourMethod = new System.Windows.Forms.ComboBox();
            this.labelContourMethod = new System.Windows.Forms.Label();
            this.labelLayer = new System.Windows.Forms.Label();
            this.comboBoxLayers = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.panelCutSettings = new System.Windows.Forms.Panel();
            this.panelPlasmaTechPlaceholder = new System.Windows.Forms.Panel();
            this.labelMaterial = new System.Windows.Forms.Label();
            this.comboBoxToolType = new System.Windows.Forms.ComboBox();
            this.labelToolType = new System.Windows.Forms.Label();
            this.labelRepoName = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxOffset = new System.Windows.Forms.GroupBox();
            this.labelHalfCutWidth = new System.Windows.Forms.Label();
            this.labelKerfWidth = new System.Windows.Forms.Label();
            this.unitTextBoxManualOffset = new SOLSAREL.UI.Utils.UnitTextBox();
            this.radioButtonUseManualOfset = new System.Windows.Forms.RadioButton();
            this.radioButtonUseKerfWidth = new System.Windows.Forms.RadioButton();
            this.groupBoxDrill = new System.Windows.Forms.GroupBox();
            this.unitTextBoxDrillFeedrate = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxDrillDepth = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxDrillRPlane = new SOLSAREL.UI.Utils.UnitTextBox();
            this.groupBoxLeadin = new System.Windows.Forms.GroupBox();
            this.textBoxValueDoubleFeedrateModifier = new System.Windows.Forms.TextBoxValueDouble();
            this.labelFeedModifier = new System.Windows.Forms.Label();
            this.unitTextBoxLeadIn = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxLeadOut = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxOvercut = new SOLSAREL.UI.Utils.UnitTextBox();
            this.groupBoxRules = new System.Windows.Forms.GroupBox();
            this.checkBoxUseCamRule = new System.Windows.Forms.CheckBox();
            this.buttonMakeOperationsForAllLyers = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.unitTextBoxDeflection = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxMaxSegLength = new SOLSAREL.UI.Utils.UnitTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelComment = new System.Windows.Forms.Label();
            this.textBoxComment = new System.Windows.Forms.TextBox();
            this.groupBoxCoolant = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableCoolant2 = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableCoolant1 = new System.Windows.Forms.CheckBox();
            this.textBoxValueCoolantDwell = new System.Windows.Forms.TextBoxValueDouble();
            this.checkBoxEnablePneumaticStabilizer = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBoxOffset.SuspendLayout();
            this.groupBoxDrill.SuspendLayout();
            this.groupBoxLeadin.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxCoolant.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxContourMethod
            // 
            this.comboBoxContourMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContourMethod.FormattingEnabled = true;
            this.comboBoxContourMethod.Items.AddRange(new object[] {
            "Outside Offset",
            "Inside Offset",
            "No Offset"});
            this.comboBoxContourMethod.Location = new System.Drawing.Point(131, 142);
            this.comboBoxContourMethod.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBoxContourMethod.Name = "comboBoxContourMethod";
            this.comboBoxContourMethod.Size = new System.Drawing.Size(221, 24);
            this.comboBoxContourMethod.TabIndex = 0;
            this.comboBoxContourMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxContourMethod_SelectedIndexChanged);
            // 
            // labelContourMethod
            // 
            this.labelContourMethod.AutoSize = true;
            this.labelContourMethod.Location = new System.Drawing.Point(15, 144);
            this.labelContourMethod.Name = "labelContourMethod";
            this.labelContourMethod.Size = new System.Drawing.Size(101, 16);
            this.labelContourMethod.TabIndex = 1;
            this.labelContourMethod.Text = "Contour method";
            // 
            // labelLayer
            // 
            this.labelLayer.AutoSize = true;
            this.labelLayer.Location = new System.Drawing.Point(12, 84);
            this.labelLayer.Name = "labelLayer";
            this.labelLayer.Size = new System.Drawing.Size(41, 16);
            this.labelLayer.TabIndex = 3;
            this.labelLayer.Text = "Layer";
            // 
            // comboBoxLayers
            // 
            this.comboBoxLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLayers.FormattingEnabled = true;
            this.comboBoxLayers.Items.AddRange(new object[] {
            "Outside Offset",
            "Inside Offset",
            "No Offset"});
            this.comboBoxLayers.Location = new System.Drawing.Point(125, 82);
            this.comboBoxLayers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBoxLayers.Name = "comboBoxLayers";
            this.comboBoxLayers.Size = new System.Drawing.Size(221, 24);
            this.comboBoxLayers.TabIndex = 2;
            this.comboBoxLayers.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayers_SelectedIndexChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.Location = new System.Drawing.Point(12, 754);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(701, 754);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(125, 18);
            this.textBoxName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(221, 22);
            this.textBoxName.TabIndex = 9;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 22);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(44, 16);
            this.labelName.TabIndex = 10;
            this.labelName.Text = "Name";
            // 
            // panelCutSettings
            // 
            this.panelCutSettings.Location = new System.Drawing.Point(12, 662);
            this.panelCutSettings.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panelCutSettings.Name = "panelCutSettings";
            this.panelCutSettings.Size = new System.Drawing.Size(765, 79);
            this.panelCutSettings.TabIndex = 12;
            // 
            // panelPlasmaTechPlaceholder
            // 
            this.panelPlasmaTechPlaceholder.Location = new System.Drawing.Point(12, 579);
            this.panelPlasmaTechPlaceholder.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panelPlasmaTechPlaceholder.Name = "panelPlasmaTechPlaceholder";
            this.panelPlasmaTechPlaceholder.Size = new System.Drawing.Size(765, 78);
            this.panelPlasmaTechPlaceholder.TabIndex = 11;
            // 
            // labelMaterial
            // 
            this.labelMaterial.Location = new System.Drawing.Point(363, 18);
            this.labelMaterial.Name = "labelMaterial";
            this.labelMaterial.Size = new System.Drawing.Size(317, 22);
            this.labelMaterial.TabIndex = 15;
            this.labelMaterial.Text = "xxxxxxxxxxxxxxxxxxxxxxxxxxx";
            // 
            // comboBoxToolType
            // 
            this.comboBoxToolType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxToolType.FormattingEnabled = true;
            this.comboBoxToolType.Location = new System.Drawing.Point(125, 50);
            this.comboBoxToolType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBoxToolType.Name = "comboBoxToolType";
            this.comboBoxToolType.Size = new System.Drawing.Size(220, 24);
            this.comboBoxToolType.TabIndex = 13;
            this.comboBoxToolType.SelectedIndexChanged += new System.EventHandler(this.comboBoxToolType_SelectedIndexChanged);
            // 
            // labelToolType
            // 
            this.labelToolType.AutoSize = true;
            this.labelToolType.Location = new System.Drawing.Point(12, 54);
            this.labelToolType.Name = "labelToolType";
            this.labelToolType.Size = new System.Drawing.Size(39, 16);
            this.labelToolType.TabIndex = 16;
            this.labelToolType.Text = "Type";
            // 
            // labelRepoName
            // 
            this.labelRepoName.Location = new System.Drawing.Point(363, 50);
            this.labelRepoName.Name = "labelRepoName";
            this.labelRepoName.Size = new System.Drawing.Size(317, 25);
            this.labelRepoName.TabIndex = 17;
            this.labelRepoName.Text = "xxxxxxxxxxxxxxxxxxxxxxxxxxx";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // groupBoxOffset
            // 
            this.groupBoxOffset.Controls.Add(this.labelHalfCutWidth);
            this.groupBoxOffset.Controls.Add(this.labelKerfWidth);
            this.groupBoxOffset.Controls.Add(this.unitTextBoxManualOffset);
            this.groupBoxOffset.Controls.Add(this.radioButtonUseManualOfset);
            this.groupBoxOffset.Controls.Add(this.radioButtonUseKerfWidth);
            this.groupBoxOffset.Controls.Add(this.comboBoxContourMethod);
            this.groupBoxOffset.Controls.Add(this.labelContourMethod);
            this.groupBoxOffset.Location = new System.Drawing.Point(12, 164);
            this.groupBoxOffset.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxOffset.Name = "groupBoxOffset";
            this.groupBoxOffset.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxOffset.Size = new System.Drawing.Size(373, 262);
            this.groupBoxOffset.TabIndex = 20;
            this.groupBoxOffset.TabStop = false;
            this.groupBoxOffset.Text = "Countour offset";
            // 
            // labelHalfCutWidth
            // 
            this.labelHalfCutWidth.AutoSize = true;
            this.labelHalfCutWidth.ForeColor = System.Drawing.Color.Green;
            this.labelHalfCutWidth.Location = new System.Drawing.Point(15, 68);
            this.labelHalfCutWidth.Name = "labelHalfCutWidth";
            this.labelHalfCutWidth.Size = new System.Drawing.Size(44, 16);
            this.labelHalfCutWidth.TabIndex = 11;
            this.labelHalfCutWidth.Text = "label1";
            // 
            // labelKerfWidth
            // 
            this.labelKerfWidth.AutoSize = true;
            this.labelKerfWidth.ForeColor = System.Drawing.Color.Green;
            this.labelKerfWidth.Location = new System.Drawing.Point(15, 37);
            this.labelKerfWidth.Name = "labelKerfWidth";
            this.labelKerfWidth.Size = new System.Drawing.Size(44, 16);
            this.labelKerfWidth.TabIndex = 10;
            this.labelKerfWidth.Text = "label1";
            // 
            // unitTextBoxManualOffset
            // 
            this.unitTextBoxManualOffset.AllowEmpty = false;
            this.unitTextBoxManualOffset.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxManualOffset.FixedLeft = 125;
            this.unitTextBoxManualOffset.HasUnits = true;
            this.unitTextBoxManualOffset.LabelText = "Manual Offset";
            this.unitTextBoxManualOffset.Location = new System.Drawing.Point(19, 209);
            this.unitTextBoxManualOffset.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxManualOffset.Name = "unitTextBoxManualOffset";
            this.unitTextBoxManualOffset.ShowUnit = true;
            this.unitTextBoxManualOffset.Size = new System.Drawing.Size(289, 34);
            this.unitTextBoxManualOffset.TabIndex = 9;
            this.unitTextBoxManualOffset.Value = double.NaN;
            // 
            // radioButtonUseManualOfset
            // 
            this.radioButtonUseManualOfset.AutoSize = true;
            this.radioButtonUseManualOfset.Location = new System.Drawing.Point(19, 181);
            this.radioButtonUseManualOfset.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.radioButtonUseManualOfset.Name = "radioButtonUseManualOfset";
            this.radioButtonUseManualOfset.Size = new System.Drawing.Size(158, 20);
            this.radioButtonUseManualOfset.TabIndex = 2;
            this.radioButtonUseManualOfset.Text = "Manual Contour Offset";
            this.radioButtonUseManualOfset.UseVisualStyleBackColor = true;
            this.radioButtonUseManualOfset.CheckedChanged += new System.EventHandler(this.radioButtonOffset_CheckedChanged);
            // 
            // radioButtonUseKerfWidth
            // 
            this.radioButtonUseKerfWidth.AutoSize = true;
            this.radioButtonUseKerfWidth.Checked = true;
            this.radioButtonUseKerfWidth.Location = new System.Drawing.Point(19, 110);
            this.radioButtonUseKerfWidth.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.radioButtonUseKerfWidth.Name = "radioButtonUseKerfWidth";
            this.radioButtonUseKerfWidth.Size = new System.Drawing.Size(236, 20);
            this.radioButtonUseKerfWidth.TabIndex = 0;
            this.radioButtonUseKerfWidth.TabStop = true;
            this.radioButtonUseKerfWidth.Text = "Use Half of the Kerf Width as Offfset";
            this.radioButtonUseKerfWidth.UseVisualStyleBackColor = true;
            this.radioButtonUseKerfWidth.CheckedChanged += new System.EventHandler(this.radioButtonOffset_CheckedChanged);
            // 
            // groupBoxDrill
            // 
            this.groupBoxDrill.Controls.Add(this.unitTextBoxDrillFeedrate);
            this.groupBoxDrill.Controls.Add(this.unitTextBoxDrillDepth);
            this.groupBoxDrill.Controls.Add(this.unitTextBoxDrillRPlane);
            this.groupBoxDrill.Location = new System.Drawing.Point(391, 164);
            this.groupBoxDrill.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxDrill.Name = "groupBoxDrill";
            this.groupBoxDrill.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxDrill.Size = new System.Drawing.Size(388, 166);
            this.groupBoxDrill.TabIndex = 12;
            this.groupBoxDrill.TabStop = false;
            this.groupBoxDrill.Text = "Drilling";
            // 
            // unitTextBoxDrillFeedrate
            // 
            this.unitTextBoxDrillFeedrate.AllowEmpty = false;
            this.unitTextBoxDrillFeedrate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxDrillFeedrate.FixedLeft = 125;
            this.unitTextBoxDrillFeedrate.HasUnits = true;
            this.unitTextBoxDrillFeedrate.LabelText = "Feedrate (per minute)";
            this.unitTextBoxDrillFeedrate.Location = new System.Drawing.Point(20, 98);
            this.unitTextBoxDrillFeedrate.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxDrillFeedrate.Name = "unitTextBoxDrillFeedrate";
            this.unitTextBoxDrillFeedrate.ShowUnit = true;
            this.unitTextBoxDrillFeedrate.Size = new System.Drawing.Size(331, 25);
            this.unitTextBoxDrillFeedrate.TabIndex = 2;
            this.unitTextBoxDrillFeedrate.Value = double.NaN;
            // 
            // unitTextBoxDrillDepth
            // 
            this.unitTextBoxDrillDepth.AllowEmpty = false;
            this.unitTextBoxDrillDepth.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxDrillDepth.FixedLeft = 125;
            this.unitTextBoxDrillDepth.HasUnits = true;
            this.unitTextBoxDrillDepth.LabelText = "Depth";
            this.unitTextBoxDrillDepth.Location = new System.Drawing.Point(20, 68);
            this.unitTextBoxDrillDepth.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxDrillDepth.Name = "unitTextBoxDrillDepth";
            this.unitTextBoxDrillDepth.ShowUnit = true;
            this.unitTextBoxDrillDepth.Size = new System.Drawing.Size(331, 25);
            this.unitTextBoxDrillDepth.TabIndex = 1;
            this.unitTextBoxDrillDepth.Value = double.NaN;
            // 
            // unitTextBoxDrillRPlane
            // 
            this.unitTextBoxDrillRPlane.AllowEmpty = false;
            this.unitTextBoxDrillRPlane.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxDrillRPlane.FixedLeft = 125;
            this.unitTextBoxDrillRPlane.HasUnits = true;
            this.unitTextBoxDrillRPlane.LabelText = "Return Plane Height";
            this.unitTextBoxDrillRPlane.Location = new System.Drawing.Point(20, 37);
            this.unitTextBoxDrillRPlane.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxDrillRPlane.Name = "unitTextBoxDrillRPlane";
            this.unitTextBoxDrillRPlane.ShowUnit = true;
            this.unitTextBoxDrillRPlane.Size = new System.Drawing.Size(331, 25);
            this.unitTextBoxDrillRPlane.TabIndex = 0;
            this.unitTextBoxDrillRPlane.Value = double.NaN;
            // 
            // groupBoxLeadin
            // 
            this.groupBoxLeadin.Controls.Add(this.textBoxValueDoubleFeedrateModifier);
            this.groupBoxLeadin.Controls.Add(this.labelFeedModifier);
            this.groupBoxLeadin.Controls.Add(this.unitTextBoxLeadIn);
            this.groupBoxLeadin.Controls.Add(this.unitTextBoxLeadOut);
            this.groupBoxLeadin.Controls.Add(this.unitTextBoxOvercut);
            this.groupBoxLeadin.Location = new System.Drawing.Point(391, 164);
            this.groupBoxLeadin.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxLeadin.Name = "groupBoxLeadin";
            this.groupBoxLeadin.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxLeadin.Size = new System.Drawing.Size(387, 166);
            this.groupBoxLeadin.TabIndex = 21;
            this.groupBoxLeadin.TabStop = false;
            this.groupBoxLeadin.Text = "LeadIn and out";
            this.groupBoxLeadin.Enter += new System.EventHandler(this.groupBoxLeadin_Enter);
            // 
            // textBoxValueDoubleFeedrateModifier
            // 
            this.textBoxValueDoubleFeedrateModifier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxValueDoubleFeedrateModifier.Location = new System.Drawing.Point(184, 134);
            this.textBoxValueDoubleFeedrateModifier.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxValueDoubleFeedrateModifier.Name = "textBoxValueDoubleFeedrateModifier";
            this.textBoxValueDoubleFeedrateModifier.Size = new System.Drawing.Size(84, 22);
            this.textBoxValueDoubleFeedrateModifier.TabIndex = 28;
            this.textBoxValueDoubleFeedrateModifier.Value = 0D;
            // 
            // labelFeedModifier
            // 
            this.labelFeedModifier.AutoSize = true;
            this.labelFeedModifier.Location = new System.Drawing.Point(22, 136);
            this.labelFeedModifier.Name = "labelFeedModifier";
            this.labelFeedModifier.Size = new System.Drawing.Size(85, 16);
            this.labelFeedModifier.TabIndex = 27;
            this.labelFeedModifier.Text = "Feedrate (%)";
            // 
            // unitTextBoxLeadIn
            // 
            this.unitTextBoxLeadIn.AllowEmpty = false;
            this.unitTextBoxLeadIn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxLeadIn.FixedLeft = 125;
            this.unitTextBoxLeadIn.HasUnits = true;
            this.unitTextBoxLeadIn.LabelText = "Lead in length";
            this.unitTextBoxLeadIn.Location = new System.Drawing.Point(19, 37);
            this.unitTextBoxLeadIn.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxLeadIn.Name = "unitTextBoxLeadIn";
            this.unitTextBoxLeadIn.ShowUnit = true;
            this.unitTextBoxLeadIn.Size = new System.Drawing.Size(288, 34);
            this.unitTextBoxLeadIn.TabIndex = 8;
            this.unitTextBoxLeadIn.Value = double.NaN;
            this.unitTextBoxLeadIn.ValueChanged += new System.Action(this.UpdateError);
            // 
            // unitTextBoxLeadOut
            // 
            this.unitTextBoxLeadOut.AllowEmpty = false;
            this.unitTextBoxLeadOut.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxLeadOut.FixedLeft = 125;
            this.unitTextBoxLeadOut.HasUnits = true;
            this.unitTextBoxLeadOut.LabelText = "Lead out length";
            this.unitTextBoxLeadOut.Location = new System.Drawing.Point(19, 68);
            this.unitTextBoxLeadOut.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxLeadOut.Name = "unitTextBoxLeadOut";
            this.unitTextBoxLeadOut.ShowUnit = true;
            this.unitTextBoxLeadOut.Size = new System.Drawing.Size(288, 34);
            this.unitTextBoxLeadOut.TabIndex = 18;
            this.unitTextBoxLeadOut.Value = double.NaN;
            this.unitTextBoxLeadOut.ValueChanged += new System.Action(this.UpdateError);
            // 
            // unitTextBoxOvercut
            // 
            this.unitTextBoxOvercut.AllowEmpty = false;
            this.unitTextBoxOvercut.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxOvercut.FixedLeft = 125;
            this.unitTextBoxOvercut.HasUnits = true;
            this.unitTextBoxOvercut.LabelText = "Overcut length";
            this.unitTextBoxOvercut.Location = new System.Drawing.Point(19, 97);
            this.unitTextBoxOvercut.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxOvercut.Name = "unitTextBoxOvercut";
            this.unitTextBoxOvercut.ShowUnit = true;
            this.unitTextBoxOvercut.Size = new System.Drawing.Size(288, 34);
            this.unitTextBoxOvercut.TabIndex = 19;
            this.unitTextBoxOvercut.Value = double.NaN;
            this.unitTextBoxOvercut.ValueChanged += new System.Action(this.UpdateError);
            // 
            // groupBoxRules
            // 
            this.groupBoxRules.Location = new System.Drawing.Point(11, 118);
            this.groupBoxRules.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxRules.Name = "groupBoxRules";
            this.groupBoxRules.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxRules.Size = new System.Drawing.Size(351, 62);
            this.groupBoxRules.TabIndex = 22;
            this.groupBoxRules.TabStop = false;
            // 
            // checkBoxUseCamRule
            // 
            this.checkBoxUseCamRule.AutoSize = true;
            this.checkBoxUseCamRule.Checked = true;
            this.checkBoxUseCamRule.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseCamRule.Location = new System.Drawing.Point(18, 96);
            this.checkBoxUseCamRule.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxUseCamRule.Name = "checkBoxUseCamRule";
            this.checkBoxUseCamRule.Size = new System.Drawing.Size(111, 20);
            this.checkBoxUseCamRule.TabIndex = 0;
            this.checkBoxUseCamRule.Text = "Use cam rule:";
            this.checkBoxUseCamRule.UseVisualStyleBackColor = true;
            // 
            // buttonMakeOperationsForAllLyers
            // 
            this.buttonMakeOperationsForAllLyers.Location = new System.Drawing.Point(365, 74);
            this.buttonMakeOperationsForAllLyers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonMakeOperationsForAllLyers.Name = "buttonMakeOperationsForAllLyers";
            this.buttonMakeOperationsForAllLyers.Size = new System.Drawing.Size(268, 33);
            this.buttonMakeOperationsForAllLyers.TabIndex = 23;
            this.buttonMakeOperationsForAllLyers.Text = "Make Operations for all Layers";
            this.buttonMakeOperationsForAllLyers.UseVisualStyleBackColor = true;
            this.buttonMakeOperationsForAllLyers.Click += new System.EventHandler(this.buttonMakeOperationsForAllLyers_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.unitTextBoxDeflection);
            this.groupBox1.Controls.Add(this.unitTextBoxMaxSegLength);
            this.groupBox1.Controls.Add(this.checkBoxUseCamRule);
            this.groupBox1.Controls.Add(this.groupBoxRules);
            this.groupBox1.Location = new System.Drawing.Point(391, 334);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(387, 241);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Path generation";
            // 
            // unitTextBoxDeflection
            // 
            this.unitTextBoxDeflection.AllowEmpty = false;
            this.unitTextBoxDeflection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxDeflection.FixedLeft = 180;
            this.unitTextBoxDeflection.HasUnits = true;
            this.unitTextBoxDeflection.LabelText = "Deflection generated paths";
            this.unitTextBoxDeflection.Location = new System.Drawing.Point(19, 22);
            this.unitTextBoxDeflection.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxDeflection.Name = "unitTextBoxDeflection";
            this.unitTextBoxDeflection.ShowUnit = true;
            this.unitTextBoxDeflection.Size = new System.Drawing.Size(352, 34);
            this.unitTextBoxDeflection.TabIndex = 20;
            this.unitTextBoxDeflection.Value = double.NaN;
            // 
            // unitTextBoxMaxSegLength
            // 
            this.unitTextBoxMaxSegLength.AllowEmpty = false;
            this.unitTextBoxMaxSegLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxMaxSegLength.FixedLeft = 180;
            this.unitTextBoxMaxSegLength.HasUnits = true;
            this.unitTextBoxMaxSegLength.LabelText = "Maximum segment length";
            this.unitTextBoxMaxSegLength.Location = new System.Drawing.Point(19, 60);
            this.unitTextBoxMaxSegLength.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxMaxSegLength.Name = "unitTextBoxMaxSegLength";
            this.unitTextBoxMaxSegLength.ShowUnit = true;
            this.unitTextBoxMaxSegLength.Size = new System.Drawing.Size(352, 34);
            this.unitTextBoxMaxSegLength.TabIndex = 23;
            this.unitTextBoxMaxSegLength.Value = double.NaN;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 81);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 16);
            this.label1.TabIndex = 12;
            this.label1.Text = "Coolant Dwell (s)";
            // 
            // labelComment
            // 
            this.labelComment.AutoSize = true;
            this.labelComment.Location = new System.Drawing.Point(12, 121);
            this.labelComment.Name = "labelComment";
            this.labelComment.Size = new System.Drawing.Size(64, 16);
            this.labelComment.TabIndex = 26;
            this.labelComment.Text = "Comment";
            // 
            // textBoxComment
            // 
            this.textBoxComment.Location = new System.Drawing.Point(125, 117);
            this.textBoxComment.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBoxComment.Name = "textBoxComment";
            this.textBoxComment.Size = new System.Drawing.Size(221, 22);
            this.textBoxComment.TabIndex = 25;
            // 
            // groupBoxCoolant
            // 
            this.groupBoxCoolant.Controls.Add(this.checkBoxEnablePneumaticStabilizer);
            this.groupBoxCoolant.Controls.Add(this.checkBoxEnableCoolant2);
            this.groupBoxCoolant.Controls.Add(this.checkBoxEnableCoolant1);
            this.groupBoxCoolant.Controls.Add(this.textBoxValueCoolantDwell);
            this.groupBoxCoolant.Controls.Add(this.label1);
            this.groupBoxCoolant.Location = new System.Drawing.Point(12, 430);
            this.groupBoxCoolant.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxCoolant.Name = "groupBoxCoolant";
            this.groupBoxCoolant.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxCoolant.Size = new System.Drawing.Size(373, 145);
            this.groupBoxCoolant.TabIndex = 27;
            this.groupBoxCoolant.TabStop = false;
            this.groupBoxCoolant.Text = "IO";
            // 
            // checkBoxEnableCoolant2
            // 
            this.checkBoxEnableCoolant2.AutoSize = true;
            this.checkBoxEnableCoolant2.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnableCoolant2.Location = new System.Drawing.Point(14, 54);
            this.checkBoxEnableCoolant2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxEnableCoolant2.Name = "checkBoxEnableCoolant2";
            this.checkBoxEnableCoolant2.Size = new System.Drawing.Size(177, 20);
            this.checkBoxEnableCoolant2.TabIndex = 29;
            this.checkBoxEnableCoolant2.Text = "Coolant Pump 2 Enabled";
            this.checkBoxEnableCoolant2.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableCoolant1
            // 
            this.checkBoxEnableCoolant1.AutoSize = true;
            this.checkBoxEnableCoolant1.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnableCoolant1.Location = new System.Drawing.Point(14, 26);
            this.checkBoxEnableCoolant1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxEnableCoolant1.Name = "checkBoxEnableCoolant1";
            this.checkBoxEnableCoolant1.Size = new System.Drawing.Size(177, 20);
            this.checkBoxEnableCoolant1.TabIndex = 28;
            this.checkBoxEnableCoolant1.Text = "Coolant Pump 1 Enabled";
            this.checkBoxEnableCoolant1.UseVisualStyleBackColor = true;
            // 
            // textBoxValueCoolantDwell
            // 
            this.textBoxValueCoolantDwell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxValueCoolantDwell.Location = new System.Drawing.Point(247, 79);
            this.textBoxValueCoolantDwell.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxValueCoolantDwell.Name = "textBoxValueCoolantDwell";
            this.textBoxValueCoolantDwell.Size = new System.Drawing.Size(105, 22);
            this.textBoxValueCoolantDwell.TabIndex = 24;
            this.textBoxValueCoolantDwell.Value = 0D;
            // 
            // checkBoxEnablePneumaticStabilizer
            // 
            this.checkBoxEnablePneumaticStabilizer.AutoSize = true;
            this.checkBoxEnablePneumaticStabilizer.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnablePneumaticStabilizer.Location = new System.Drawing.Point(14, 110);
            this.checkBoxEnablePneumaticStabilizer.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxEnablePneumaticStabilizer.Name = "checkBoxEnablePneumaticStabilizer";
            this.checkBoxEnablePneumaticStabilizer.Size = new System.Drawing.Size(173, 20);
            this.checkBoxEnablePneumaticStabilizer.TabIndex = 30;
            this.checkBoxEnablePneumaticStabilizer.Text = "Tube Stabilizer Enabled";
            this.checkBoxEnablePneumaticStabilizer.UseVisualStyleBackColor = true;
            // 
            // FormOperation
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(788, 792);
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxDrill);
            this.Controls.Add(this.groupBoxCoolant);
            this.Controls.Add(this.labelComment);
            this.Controls.Add(this.textBoxComment);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxOffset);
            this.Controls.Add(this.groupBoxLeadin);
            this.Controls.Add(this.panelPlasmaTechPlaceholder);
            this.Controls.Add(this.panelCutSettings);
            this.Controls.Add(this.buttonMakeOperationsForAllLyers);
            this.Controls.Add(this.labelRepoName);
            this.Controls.Add(this.labelToolType);
            this.Controls.Add(this.labelMaterial);
            this.Controls.Add(this.comboBoxToolType);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelLayer);
            this.Controls.Add(this.comboBoxLayers);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FormOperation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Operation";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBoxOffset.ResumeLayout(false);
            this.groupBoxOffset.PerformLayout();
            this.groupBoxDrill.ResumeLayout(false);
            this.groupBoxLeadin.ResumeLayout(false);
            this.groupBoxLeadin.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxCoolant.ResumeLayout(false);
            this.groupBoxCoolant.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxContourMethod;
        private System.Windows.Forms.Label labelContourMethod;
        private System.Windows.Forms.Label labelLayer;
        private System.Windows.Forms.ComboBox comboBoxLayers;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxLeadIn;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Panel panelCutSettings;
        private System.Windows.Forms.Panel panelPlasmaTechPlaceholder;
        private System.Windows.Forms.Label labelMaterial;
        private System.Windows.Forms.ComboBox comboBoxToolType;
        private System.Windows.Forms.Label labelToolType;
        private System.Windows.Forms.Label labelRepoName;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxLeadOut;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxOvercut;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox groupBoxLeadin;
        private System.Windows.Forms.GroupBox groupBoxOffset;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxManualOffset;
        private System.Windows.Forms.RadioButton radioButtonUseManualOfset;
        private System.Windows.Forms.RadioButton radioButtonUseKerfWidth;
        private System.Windows.Forms.Label labelKerfWidth;
        private System.Windows.Forms.Label labelHalfCutWidth;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxDeflection;
        private System.Windows.Forms.GroupBox groupBoxRules;
        private System.Windows.Forms.CheckBox checkBoxUseCamRule;
        private System.Windows.Forms.Button buttonMakeOperationsForAllLyers;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxMaxSegLength;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBoxDrill;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxDrillRPlane;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxDrillFeedrate;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxDrillDepth;
        private System.Windows.Forms.TextBoxValueDouble textBoxValueCoolantDwell;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelComment;
        private System.Windows.Forms.TextBox textBoxComment;
        private System.Windows.Forms.GroupBox groupBoxCoolant;
        private System.Windows.Forms.CheckBox checkBoxEnableCoolant2;
        private System.Windows.Forms.CheckBox checkBoxEnableCoolant1;
        private System.Windows.Forms.Label labelFeedModifier;
        private System.Windows.Forms.TextBoxValueDouble textBoxValueDoubleFeedrateModifier;
        private System.Windows.Forms.CheckBox checkBoxEnablePneumaticStabilizer;
    }
}
