namespace SOLSAREL.FrameEditor {
    partial class CtrlDieLibInfo {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlDieLibInfo));
            this.buttonSelectActiveDieSet = new System.Windows.Forms.Button();
            this.labelName = new System.Windows.Forms.Label();
            this.labelDimension = new System.Windows.Forms.Label();
            this.labelCLR = new System.Windows.Forms.Label();
            this.labelWall = new System.Windows.Forms.Label();
            this.labelStock = new System.Windows.Forms.Label();
            this.panelProfileView = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // buttonSelectActiveDieSet
            // 
            this.buttonSelectActiveDieSet.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonSelectActiveDieSet.Image resource
            this.buttonSelectActiveDieSet.Location = new System.Drawing.Point(21, 20);
            this.buttonSelectActiveDieSet.Name = "buttonSelectActiveDieSet";
            this.buttonSelectActiveDieSet.Size = new System.Drawing.Size(228, 39);
            this.buttonSelectActiveDieSet.TabIndex = 0;
            this.buttonSelectActiveDieSet.Text = "Select Active Profile";
            this.buttonSelectActiveDieSet.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonSelectActiveDieSet.UseVisualStyleBackColor = true;
            this.buttonSelectActiveDieSet.Click += new System.EventHandler(this.buttonSelectActiveDieSet_Click);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(18, 62);
            this.labelName.Name = "label1";
            this.labelName.Size = new System.Drawing.Size(46, 17);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "label1";
            // 
            // labelDimension
            // 
            this.labelDimension.AutoSize = true;
            this.labelDimension.Location = new System.Drawing.Point(18, 88);
            this.labelDimension.Name = "label2";
            this.labelDimension.Size = new System.Drawing.Size(46, 17);
            this.labelDimension.TabIndex = 2;
            this.labelDimension.Text = "label2";
            // 
            // labelCLR
            // 
            this.labelCLR.AutoSize = true;
            this.labelCLR.Location = new System.Drawing.Point(18, 114);
            this.labelCLR.Name = "label3";
            this.labelCLR.Size = new System.Drawing.Size(46, 17);
            this.labelCLR.TabIndex = 3;
            this.labelCLR.Text = "label3";
            // 
            // labelWall
            // 
            this.labelWall.AutoSize = true;
            this.labelWall.Location = new System.Drawing.Point(18, 140);
            this.labelWall.Name = "label4";
            this.labelWall.Size = new System.Drawing.Size(46, 17);
            this.labelWall.TabIndex = 4;
            this.labelWall.Text = "label4";
            // 
            // labelStock
            // 
            this.labelStock.AutoSize = true;
            this.labelStock.Location = new System.Drawing.Point(18, 166);
            this.labelStock.Name = "label5";
            this.labelStock.Size = new System.Drawing.Size(46, 17);
            this.labelStock.TabIndex = 5;
            this.labelStock.Text = "label5";
            // 
            // panelProfileView
            // 
            this.panelProfileView.Location = new System.Drawing.Point(21, 186);
            this.panelProfileView.Name = "panel1";
            this.panelProfileView.Size = new System.Drawing.Size(121, 105);
            this.panelProfileView.TabIndex = 7;
            // 
            // CtrlDieLibInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelProfileView);
            this.Controls.Add(this.labelStock);
            this.Controls.Add(this.labelWall);
            this.Controls.Add(this.labelCLR);
            this.Controls.Add(this.labelDimension);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.buttonSelectActiveDieSet);
            this.Name = "CtrlDieLibInfo";
            this.Size = new System.Drawing.Size(364, 313);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.Button buttonSelectActiveDieSet;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelDimension;
        private System.Windows.Forms.Label labelCLR;
        private System.Windows.Forms.Label labelWall;
        private System.Windows.Forms.Label labelStock;
        private GALRERIO.Cad.View.ProfileView profileView;
        private System.Windows.Forms.Panel panelProfileView;
    }
}
