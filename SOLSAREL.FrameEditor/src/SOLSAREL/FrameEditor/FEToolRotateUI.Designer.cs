namespace SOLSAREL.FrameEditor
{
    partial class FEToolRotateUI
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        internal SOLSAREL.UI.Utils.CtrlXYZInput baseXyzInputCtrl;
        internal SOLSAREL.UI.Utils.CtrlXYZInput targetXyzInputCtrl;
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
            this.textBoxNrOfCopiesDummy = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxCopy = new System.Windows.Forms.CheckBox();
            this.buttonSelectTubes = new System.Windows.Forms.Button();
            this.buttonSelectTarget = new System.Windows.Forms.Button();
            this.panelXYZTarget = new System.Windows.Forms.Panel();
            this.buttonSelectBase = new System.Windows.Forms.Button();
            this.panelXYZBase = new System.Windows.Forms.Panel();
            this.buttonApply = new System.Windows.Forms.Button();
            this.textBoxRotationAngleDummy = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxNrOfCopiesDummy
            // 
            this.textBoxNrOfCopiesDummy.Location = new System.Drawing.Point(165, 395);
            this.textBoxNrOfCopiesDummy.Name = "textBoxNrOfCopies";
            this.textBoxNrOfCopiesDummy.Size = new System.Drawing.Size(169, 22);
            this.textBoxNrOfCopiesDummy.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 395);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 17);
            this.label1.TabIndex = 16;
            this.label1.Text = "Number of copies";
            // 
            // checkBoxCopy
            // 
            this.checkBoxCopy.AutoSize = true;
            this.checkBoxCopy.Checked = true;
            this.checkBoxCopy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCopy.Location = new System.Drawing.Point(258, 35);
            this.checkBoxCopy.Name = "checkBoxCopy";
            this.checkBoxCopy.Size = new System.Drawing.Size(123, 21);
            this.checkBoxCopy.TabIndex = 15;
            this.checkBoxCopy.Text = "Keep Orginal\'s";
            this.checkBoxCopy.UseVisualStyleBackColor = true;
            // 
            // buttonSelectTubes
            // 
            this.buttonSelectTubes.Location = new System.Drawing.Point(22, 88);
            this.buttonSelectTubes.Name = "buttonSelectTubes";
            this.buttonSelectTubes.Size = new System.Drawing.Size(211, 34);
            this.buttonSelectTubes.TabIndex = 14;
            this.buttonSelectTubes.Text = "Select tubes";
            this.buttonSelectTubes.UseVisualStyleBackColor = true;
            // 
            // buttonSelectTarget
            // 
            this.buttonSelectTarget.Location = new System.Drawing.Point(22, 236);
            this.buttonSelectTarget.Name = "buttonSelectTarget";
            this.buttonSelectTarget.Size = new System.Drawing.Size(211, 34);
            this.buttonSelectTarget.TabIndex = 13;
            this.buttonSelectTarget.Text = "Select target point";
            this.buttonSelectTarget.UseVisualStyleBackColor = true;
            // 
            // panelXYZTarget
            // 
            this.panelXYZTarget.Location = new System.Drawing.Point(21, 276);
            this.panelXYZTarget.Name = "panelXYZTarget";
            this.panelXYZTarget.Size = new System.Drawing.Size(313, 29);
            this.panelXYZTarget.TabIndex = 12;
            // 
            // buttonSelectBase
            // 
            this.buttonSelectBase.Location = new System.Drawing.Point(25, 150);
            this.buttonSelectBase.Name = "buttonSelectBase";
            this.buttonSelectBase.Size = new System.Drawing.Size(211, 34);
            this.buttonSelectBase.TabIndex = 11;
            this.buttonSelectBase.Text = "Select base point";
            this.buttonSelectBase.UseVisualStyleBackColor = true;
            // 
            // panelXYZBase
            // 
            this.panelXYZBase.Location = new System.Drawing.Point(24, 190);
            this.panelXYZBase.Name = "panelXYZBase";
            this.panelXYZBase.Size = new System.Drawing.Size(313, 29);
            this.panelXYZBase.TabIndex = 10;
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(26, 26);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(211, 37);
            this.buttonApply.TabIndex = 9;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            // 
            // textBoxRotationAngleDummy
            // 
            this.textBoxRotationAngleDummy.Location = new System.Drawing.Point(165, 355);
            this.textBoxRotationAngleDummy.Name = "textBoxRotationAngle";
            this.textBoxRotationAngleDummy.Size = new System.Drawing.Size(169, 22);
            this.textBoxRotationAngleDummy.TabIndex = 19;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 355);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 17);
            this.label2.TabIndex = 18;
            this.label2.Text = "Rotation Angle";
            // 
            // FEToolRotateUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxRotationAngleDummy);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxNrOfCopiesDummy);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxCopy);
            this.Controls.Add(this.buttonSelectTubes);
            this.Controls.Add(this.buttonSelectTarget);
            this.Controls.Add(this.panelXYZTarget);
            this.Controls.Add(this.buttonSelectBase);
            this.Controls.Add(this.panelXYZBase);
            this.Controls.Add(this.buttonApply);
            this.Name = "FEToolRotateUI";
            this.Size = new System.Drawing.Size(428, 457);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        internal System.Windows.Forms.TextBoxValueInt textBoxNrOfCopies = new System.Windows.Forms.TextBoxValueInt();
        internal System.Windows.Forms.TextBoxValueDouble textBoxRotationAngle = new System.Windows.Forms.TextBoxValueDouble();

        #endregion

        private System.Windows.Forms.TextBox textBoxNrOfCopiesDummy;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.CheckBox checkBoxCopy;
        public System.Windows.Forms.Button buttonSelectTubes;
        public System.Windows.Forms.Button buttonSelectTarget;
        private System.Windows.Forms.Panel panelXYZTarget;
        public System.Windows.Forms.Button buttonSelectBase;
        private System.Windows.Forms.Panel panelXYZBase;
        public System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.TextBox textBoxRotationAngleDummy;
        private System.Windows.Forms.Label label2;
    }
}
