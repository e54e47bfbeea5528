namespace GALRERIO.Cad.CoreLib.Plates
{
    partial class BendingMachineSelectCtrl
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
            this.comboBoxMachines = new System.Windows.Forms.ComboBox();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxMachines
            // 
            this.comboBoxMachines.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxMachines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMachines.Location = new System.Drawing.Point(4, 4);
            this.comboBoxMachines.Name = "comboBoxMachines";
            this.comboBoxMachines.Size = new System.Drawing.Size(219, 21);
            this.comboBoxMachines.TabIndex = 0;
            this.comboBoxMachines.SelectedIndexChanged += new System.EventHandler(this.comboBoxMachines_SelectedIndexChanged);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEdit.Location = new System.Drawing.Point(4, 32);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(219, 23);
            this.buttonEdit.TabIndex = 1;
            this.buttonEdit.Text = "Edit bending machines";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // BendingMachineSelectCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.comboBoxMachines);
            this.Name = "BendingMachineSelectCtrl";
            this.Size = new System.Drawing.Size(228, 65);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ComboBox comboBoxMachines;
        private System.Windows.Forms.Button buttonEdit;
    }
}
