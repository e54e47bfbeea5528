namespace SOLSAREL.ModelUI
{
    partial class FormKFactorCalc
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
            if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormKFactorCalc));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonCalculate = new System.Windows.Forms.Button();
            this.unitTextBoxDiam = new SOLSAREL.UI.Utils.UnitTextBox();
            this.textInfo = new System.Windows.Forms.RichTextInfoControl();
            this.unitTextBoxL2 = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxL1 = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxCLR = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxL = new SOLSAREL.UI.Utils.UnitTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.Location = new System.Drawing.Point(16, 654);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(76, 28);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(103, 654);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(362, 28);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK, take over calculated values.";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::SOLSAREL.ModelUI.Properties.Resources.l1;
            this.pictureBox1.Location = new System.Drawing.Point(16, 15);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(447, 234);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // buttonCalculate
            // 
            this.buttonCalculate.Location = new System.Drawing.Point(19, 470);
            this.buttonCalculate.Name = "buttonCalculate";
            this.buttonCalculate.Size = new System.Drawing.Size(94, 31);
            this.buttonCalculate.TabIndex = 10;
            this.buttonCalculate.Text = "Calculate";
            this.buttonCalculate.UseVisualStyleBackColor = true;
            this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculate_Click);
            // 
            // unitTextBoxDiam
            // 
            this.unitTextBoxDiam.AllowEmpty = true;
            this.unitTextBoxDiam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unitTextBoxDiam.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxDiam.FixedLeft = 200;
            this.unitTextBoxDiam.HasUnits = true;
            this.unitTextBoxDiam.LabelText = "Outer diamtere of tube";
            this.unitTextBoxDiam.Location = new System.Drawing.Point(20, 298);
            this.unitTextBoxDiam.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxDiam.Name = "unitTextBoxDiam";
            this.unitTextBoxDiam.ShowUnit = true;
            this.unitTextBoxDiam.Size = new System.Drawing.Size(447, 34);
            this.unitTextBoxDiam.TabIndex = 9;
            this.unitTextBoxDiam.Value = double.NaN;
            this.unitTextBoxDiam.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            this.unitTextBoxDiam.Enter += new System.EventHandler(this.unitTextBox_Enter);
            // 
            // textInfo
            // 
            this.textInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textInfo.Location = new System.Drawing.Point(19, 520);
            this.textInfo.Margin = new System.Windows.Forms.Padding(4);
            this.textInfo.Name = "textInfo";
            this.textInfo.NameLength = 20;
            this.textInfo.Size = new System.Drawing.Size(446, 126);
            this.textInfo.TabIndex = 8;
            this.textInfo.Text = "";
            this.textInfo.WordWrap = false;
            // 
            // unitTextBoxL2
            // 
            this.unitTextBoxL2.AllowEmpty = true;
            this.unitTextBoxL2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unitTextBoxL2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxL2.FixedLeft = 200;
            this.unitTextBoxL2.HasUnits = true;
            this.unitTextBoxL2.LabelText = "Length of leg 2";
            this.unitTextBoxL2.Location = new System.Drawing.Point(19, 423);
            this.unitTextBoxL2.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxL2.Name = "unitTextBoxL2";
            this.unitTextBoxL2.ShowUnit = true;
            this.unitTextBoxL2.Size = new System.Drawing.Size(447, 34);
            this.unitTextBoxL2.TabIndex = 4;
            this.unitTextBoxL2.Value = double.NaN;
            this.unitTextBoxL2.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            this.unitTextBoxL2.Enter += new System.EventHandler(this.unitTextBox_Enter);
            // 
            // unitTextBoxL1
            // 
            this.unitTextBoxL1.AllowEmpty = true;
            this.unitTextBoxL1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unitTextBoxL1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxL1.FixedLeft = 200;
            this.unitTextBoxL1.HasUnits = true;
            this.unitTextBoxL1.LabelText = "Length of leg 1";
            this.unitTextBoxL1.Location = new System.Drawing.Point(19, 382);
            this.unitTextBoxL1.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxL1.Name = "unitTextBoxL1";
            this.unitTextBoxL1.ShowUnit = true;
            this.unitTextBoxL1.Size = new System.Drawing.Size(447, 34);
            this.unitTextBoxL1.TabIndex = 3;
            this.unitTextBoxL1.Value = double.NaN;
            this.unitTextBoxL1.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            this.unitTextBoxL1.Enter += new System.EventHandler(this.unitTextBox_Enter);
            // 
            // unitTextBoxCLR
            // 
            this.unitTextBoxCLR.AllowEmpty = true;
            this.unitTextBoxCLR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unitTextBoxCLR.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxCLR.FixedLeft = 200;
            this.unitTextBoxCLR.HasUnits = true;
            this.unitTextBoxCLR.LabelText = "Center Line Radius (CLR)";
            this.unitTextBoxCLR.Location = new System.Drawing.Point(20, 340);
            this.unitTextBoxCLR.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxCLR.Name = "unitTextBoxCLR";
            this.unitTextBoxCLR.ShowUnit = true;
            this.unitTextBoxCLR.Size = new System.Drawing.Size(447, 34);
            this.unitTextBoxCLR.TabIndex = 2;
            this.unitTextBoxCLR.Value = double.NaN;
            this.unitTextBoxCLR.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            this.unitTextBoxCLR.Enter += new System.EventHandler(this.unitTextBox_Enter);
            // 
            // unitTextBoxL
            // 
            this.unitTextBoxL.AllowEmpty = true;
            this.unitTextBoxL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unitTextBoxL.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxL.FixedLeft = 200;
            this.unitTextBoxL.HasUnits = true;
            this.unitTextBoxL.LabelText = "Length of tube";
            this.unitTextBoxL.Location = new System.Drawing.Point(19, 256);
            this.unitTextBoxL.Margin = new System.Windows.Forms.Padding(0);
            this.unitTextBoxL.Name = "unitTextBoxL";
            this.unitTextBoxL.ShowUnit = true;
            this.unitTextBoxL.Size = new System.Drawing.Size(447, 34);
            this.unitTextBoxL.TabIndex = 1;
            this.unitTextBoxL.Value = double.NaN;
            this.unitTextBoxL.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            this.unitTextBoxL.Enter += new System.EventHandler(this.unitTextBox_Enter);
            // 
            // FormKFactorCalc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 697);
            this.Controls.Add(this.buttonCalculate);
            this.Controls.Add(this.unitTextBoxDiam);
            this.Controls.Add(this.textInfo);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.unitTextBoxL2);
            this.Controls.Add(this.unitTextBoxL1);
            this.Controls.Add(this.unitTextBoxCLR);
            this.Controls.Add(this.unitTextBoxL);
            this.Controls.Add(this.pictureBox1);
            // The $this.Icon resource is missing: the form keeps the default icon.
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormKFactorCalc";
            this.Text = "Calculate K factor";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxL;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxCLR;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxL1;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxL2;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RichTextInfoControl textInfo;
        private UI.Utils.UnitTextBox unitTextBoxDiam;
        private System.Windows.Forms.Button buttonCalculate;
    }
}
