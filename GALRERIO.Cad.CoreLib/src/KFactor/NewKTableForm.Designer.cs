namespace GALRERIO.Cad.CoreLib.KFactor
{
    partial class NewKTableForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonMachineIcon = new System.Windows.Forms.Button();
            this.labelMachineName = new System.Windows.Forms.Label();
            this.textBoxTableName = new System.Windows.Forms.TextBox();
            this.labelMachineIcon = new System.Windows.Forms.Label();
            this.pictureBoxTableIcon = new System.Windows.Forms.PictureBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTableIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.Location = new System.Drawing.Point(12, 78);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(77, 27);
            this.buttonOK.TabIndex = 20;
            this.buttonOK.Text = "Save";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(301, 78);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(73, 27);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonMachineIcon
            // 
            this.buttonMachineIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMachineIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonMachineIcon.Location = new System.Drawing.Point(157, 10);
            this.buttonMachineIcon.Name = "buttonMachineIcon";
            this.buttonMachineIcon.Size = new System.Drawing.Size(217, 35);
            this.buttonMachineIcon.TabIndex = 5;
            this.buttonMachineIcon.Text = "New Image";
            this.buttonMachineIcon.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.buttonMachineIcon.UseVisualStyleBackColor = true;
            this.buttonMachineIcon.Click += new System.EventHandler(this.buttonMachineIcon_Click);
            // 
            // labelMachineName
            // 
            this.labelMachineName.AutoSize = true;
            this.labelMachineName.Location = new System.Drawing.Point(12, 55);
            this.labelMachineName.Name = "labelMachineName";
            this.labelMachineName.Size = new System.Drawing.Size(77, 13);
            this.labelMachineName.TabIndex = 6;
            this.labelMachineName.Text = "Machine name";
            // 
            // textBoxTableName
            // 
            this.textBoxTableName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTableName.Location = new System.Drawing.Point(101, 51);
            this.textBoxTableName.Name = "textBoxTableName";
            this.textBoxTableName.Size = new System.Drawing.Size(273, 20);
            this.textBoxTableName.TabIndex = 7;
            this.textBoxTableName.TextChanged += new System.EventHandler(this.textBoxMachineName_TextChanged);
            // 
            // labelMachineIcon
            // 
            this.labelMachineIcon.AutoSize = true;
            this.labelMachineIcon.Location = new System.Drawing.Point(12, 22);
            this.labelMachineIcon.Name = "labelMachineIcon";
            this.labelMachineIcon.Size = new System.Drawing.Size(71, 13);
            this.labelMachineIcon.TabIndex = 8;
            this.labelMachineIcon.Text = "Machine icon";
            // 
            // pictureBoxTableIcon
            // 
            this.pictureBoxTableIcon.Location = new System.Drawing.Point(105, 10);
            this.pictureBoxTableIcon.Name = "pictureBoxTableIcon";
            this.pictureBoxTableIcon.Size = new System.Drawing.Size(46, 35);
            this.pictureBoxTableIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxTableIcon.TabIndex = 10;
            this.pictureBoxTableIcon.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // NewKTableForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(397, 117);
            this.Controls.Add(this.pictureBoxTableIcon);
            this.Controls.Add(this.labelMachineIcon);
            this.Controls.Add(this.textBoxTableName);
            this.Controls.Add(this.labelMachineName);
            this.Controls.Add(this.buttonMachineIcon);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "NewKTableForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "newMachine";
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.NewBendingMachine_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTableIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonMachineIcon;
        private System.Windows.Forms.Label labelMachineName;
        private System.Windows.Forms.TextBox textBoxTableName;
        private System.Windows.Forms.Label labelMachineIcon;
        private System.Windows.Forms.PictureBox pictureBoxTableIcon;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
