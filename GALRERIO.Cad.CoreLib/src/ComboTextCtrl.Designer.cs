namespace GALRERIO.Cad.CoreLib
{
    partial class ComboTextCtrl
    {
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
            this.ComboBox = new System.Windows.Forms.ComboBox();
            this.Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ComboBox
            // 
            this.ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ComboBox.BackColor = System.Drawing.SystemColors.Control;
            this.ComboBox.FormattingEnabled = true;
            this.ComboBox.Location = new System.Drawing.Point(0, 4);
            this.ComboBox.Name = "ComboBox";
            this.ComboBox.Size = new System.Drawing.Size(75, 21);
            this.ComboBox.TabIndex = 0;
            // 
            // Label
            // 
            this.Label.AllowDrop = true;
            this.Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Label.AutoSize = true;
            this.Label.BackColor = System.Drawing.Color.White;
            this.Label.Enabled = false;
            this.Label.Location = new System.Drawing.Point(83, 8);
            this.Label.Name = "Label";
            this.Label.Size = new System.Drawing.Size(35, 13);
            this.Label.TabIndex = 1;
            this.Label.Text = "label1";
            // 
            // ComboTextCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Label);
            this.Controls.Add(this.ComboBox);
            this.Name = "ComboTextCtrl";
            this.Size = new System.Drawing.Size(118, 27);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
