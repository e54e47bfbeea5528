namespace VelviZa.Unbending
{
    partial class BendListItem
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BendListItem));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelIndex = new System.Windows.Forms.Label();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxStartEnd = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.labelIndex);
            this.panel1.Controls.Add(this.buttonUp);
            this.panel1.Controls.Add(this.buttonDown);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBoxStartEnd);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(351, 41);
            this.panel1.TabIndex = 6;
            this.panel1.Click += new System.EventHandler(this.item_Click);
            // 
            // labelIndex
            // 
            this.labelIndex.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelIndex.ForeColor = System.Drawing.Color.White;
            this.labelIndex.Location = new System.Drawing.Point(7, 3);
            this.labelIndex.Margin = new System.Windows.Forms.Padding(0);
            this.labelIndex.Name = "labelIndex";
            this.labelIndex.Size = new System.Drawing.Size(32, 33);
            this.labelIndex.TabIndex = 0;
            this.labelIndex.Text = "1";
            this.labelIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelIndex.Click += new System.EventHandler(this.item_Click);
            // 
            // buttonUp
            // 
            this.buttonUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonUp.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonUp.Image resource
            this.buttonUp.Location = new System.Drawing.Point(259, 5);
            this.buttonUp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(40, 30);
            this.buttonUp.TabIndex = 4;
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonDown.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonDown.Image resource
            this.buttonDown.Location = new System.Drawing.Point(307, 5);
            this.buttonDown.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(40, 30);
            this.buttonDown.TabIndex = 5;
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(43, 12);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "Bend end";
            this.label1.Click += new System.EventHandler(this.item_Click);
            // 
            // comboBoxStartEnd
            // 
            this.comboBoxStartEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStartEnd.FormattingEnabled = true;
            this.comboBoxStartEnd.Items.AddRange(new object[] {
            "From start",
            "From end"});
            this.comboBoxStartEnd.Location = new System.Drawing.Point(120, 9);
            this.comboBoxStartEnd.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.comboBoxStartEnd.Name = "comboBoxStartEnd";
            this.comboBoxStartEnd.Size = new System.Drawing.Size(131, 24);
            this.comboBoxStartEnd.TabIndex = 2;
            this.comboBoxStartEnd.SelectedIndexChanged += new System.EventHandler(this.comboBoxStartEnd_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(351, 41);
            this.panel2.TabIndex = 7;
            // 
            // BendListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel2);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BendListItem";
            this.Size = new System.Drawing.Size(351, 41);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Label labelIndex;
        public System.Windows.Forms.Button buttonUp;
        public System.Windows.Forms.Button buttonDown;
        public System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxStartEnd;
        private System.Windows.Forms.Panel panel2;
    }
}
