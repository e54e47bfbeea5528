namespace SOLSAREL.FrameEditor
{
    partial class FETransformPointsUI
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FETransformPointsUI));
            this.CXR = new System.Windows.Forms.CheckBox();
            this.TXR = new System.Windows.Forms.TextBox();
            this.TYR = new System.Windows.Forms.TextBox();
            this.CYR = new System.Windows.Forms.CheckBox();
            this.TZR = new System.Windows.Forms.TextBox();
            this.CZR = new System.Windows.Forms.CheckBox();
            this.LR = new System.Windows.Forms.Label();
            this.LA = new System.Windows.Forms.Label();
            this.TZA = new System.Windows.Forms.TextBox();
            this.CZA = new System.Windows.Forms.CheckBox();
            this.TYA = new System.Windows.Forms.TextBox();
            this.CYA = new System.Windows.Forms.CheckBox();
            this.TXA = new System.Windows.Forms.TextBox();
            this.CXA = new System.Windows.Forms.CheckBox();
            this.buttonApply = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonSelectPolygon = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // CXR
            // 
            this.CXR.AutoSize = true;
            this.CXR.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CXR.Location = new System.Drawing.Point(23, 197);
            this.CXR.Name = "CXR";
            this.CXR.Size = new System.Drawing.Size(39, 21);
            this.CXR.TabIndex = 0;
            this.CXR.Text = "X";
            this.CXR.UseVisualStyleBackColor = true;
            this.CXR.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // TXR
            // 
            this.TXR.Location = new System.Drawing.Point(68, 196);
            this.TXR.Name = "TXR";
            this.TXR.Size = new System.Drawing.Size(66, 22);
            this.TXR.TabIndex = 1;
            this.TXR.TextChanged += new System.EventHandler(this.TextboxChanged);
            this.TXR.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.TXR.Leave += new System.EventHandler(this.TextBoxLeave);
            // 
            // TYR
            // 
            this.TYR.Location = new System.Drawing.Point(192, 196);
            this.TYR.Name = "TYR";
            this.TYR.Size = new System.Drawing.Size(66, 22);
            this.TYR.TabIndex = 3;
            this.TYR.TextChanged += new System.EventHandler(this.TextboxChanged);
            this.TYR.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.TYR.Leave += new System.EventHandler(this.TextBoxLeave);
            // 
            // CYR
            // 
            this.CYR.AutoSize = true;
            this.CYR.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CYR.Location = new System.Drawing.Point(147, 197);
            this.CYR.Name = "CYR";
            this.CYR.Size = new System.Drawing.Size(39, 21);
            this.CYR.TabIndex = 2;
            this.CYR.Text = "Y";
            this.CYR.UseVisualStyleBackColor = true;
            this.CYR.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // TZR
            // 
            this.TZR.Location = new System.Drawing.Point(314, 196);
            this.TZR.Name = "TZR";
            this.TZR.Size = new System.Drawing.Size(66, 22);
            this.TZR.TabIndex = 5;
            this.TZR.TextChanged += new System.EventHandler(this.TextboxChanged);
            this.TZR.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.TZR.Leave += new System.EventHandler(this.TextBoxLeave);
            // 
            // CZR
            // 
            this.CZR.AutoSize = true;
            this.CZR.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CZR.Location = new System.Drawing.Point(269, 197);
            this.CZR.Name = "CZR";
            this.CZR.Size = new System.Drawing.Size(39, 21);
            this.CZR.TabIndex = 4;
            this.CZR.Text = "Z";
            this.CZR.UseVisualStyleBackColor = true;
            this.CZR.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // LR
            // 
            this.LR.AutoSize = true;
            this.LR.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LR.Location = new System.Drawing.Point(20, 176);
            this.LR.Name = "LR";
            this.LR.Size = new System.Drawing.Size(72, 17);
            this.LR.TabIndex = 6;
            this.LR.Text = "Relative:";
            // 
            // LA
            // 
            this.LA.AutoSize = true;
            this.LA.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LA.Location = new System.Drawing.Point(20, 122);
            this.LA.Name = "LA";
            this.LA.Size = new System.Drawing.Size(76, 17);
            this.LA.TabIndex = 13;
            this.LA.Text = "Absolute:";
            // 
            // TZA
            // 
            this.TZA.Location = new System.Drawing.Point(314, 142);
            this.TZA.Name = "TZA";
            this.TZA.Size = new System.Drawing.Size(66, 22);
            this.TZA.TabIndex = 12;
            this.TZA.TextChanged += new System.EventHandler(this.TextboxChanged);
            this.TZA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.TZA.Leave += new System.EventHandler(this.TextBoxLeave);
            // 
            // CZA
            // 
            this.CZA.AutoSize = true;
            this.CZA.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CZA.Location = new System.Drawing.Point(269, 143);
            this.CZA.Name = "CZA";
            this.CZA.Size = new System.Drawing.Size(39, 21);
            this.CZA.TabIndex = 11;
            this.CZA.Text = "Z";
            this.CZA.UseVisualStyleBackColor = true;
            this.CZA.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // TYA
            // 
            this.TYA.Location = new System.Drawing.Point(192, 142);
            this.TYA.Name = "TYA";
            this.TYA.Size = new System.Drawing.Size(66, 22);
            this.TYA.TabIndex = 10;
            this.TYA.TextChanged += new System.EventHandler(this.TextboxChanged);
            this.TYA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.TYA.Leave += new System.EventHandler(this.TextBoxLeave);
            // 
            // CYA
            // 
            this.CYA.AutoSize = true;
            this.CYA.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CYA.Location = new System.Drawing.Point(147, 143);
            this.CYA.Name = "CYA";
            this.CYA.Size = new System.Drawing.Size(39, 21);
            this.CYA.TabIndex = 9;
            this.CYA.Text = "Y";
            this.CYA.UseVisualStyleBackColor = true;
            this.CYA.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // TXA
            // 
            this.TXA.Location = new System.Drawing.Point(68, 142);
            this.TXA.Name = "TXA";
            this.TXA.Size = new System.Drawing.Size(66, 22);
            this.TXA.TabIndex = 8;
            this.TXA.TextChanged += new System.EventHandler(this.TextboxChanged);
            this.TXA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.TXA.Leave += new System.EventHandler(this.TextBoxLeave);
            // 
            // CXA
            // 
            this.CXA.AutoSize = true;
            this.CXA.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CXA.Location = new System.Drawing.Point(23, 143);
            this.CXA.Name = "CXA";
            this.CXA.Size = new System.Drawing.Size(39, 21);
            this.CXA.TabIndex = 7;
            this.CXA.Text = "X";
            this.CXA.UseVisualStyleBackColor = true;
            this.CXA.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // buttonApply
            // 
            this.buttonApply.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonApply.Image resource
            this.buttonApply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonApply.Location = new System.Drawing.Point(23, 282);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(357, 45);
            this.buttonApply.TabIndex = 14;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(46, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(210, 85);
            this.label1.TabIndex = 15;
            this.label1.Text = "Hint:\r\nSelect points in the view.\r\nUse CTRL to multi select.\r\nUse SHIFT to select with window\r\n\r\n";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing pictureBox1.Image resource
            this.pictureBox1.Location = new System.Drawing.Point(23, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(17, 19);
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // buttonSelectPolygon
            // 
            this.buttonSelectPolygon.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSelectPolygon.Location = new System.Drawing.Point(23, 234);
            this.buttonSelectPolygon.Name = "buttonSelectPolygon";
            this.buttonSelectPolygon.Size = new System.Drawing.Size(357, 42);
            this.buttonSelectPolygon.TabIndex = 17;
            this.buttonSelectPolygon.Text = "Select points with polygon window";
            this.buttonSelectPolygon.UseVisualStyleBackColor = true;
            // 
            // FETransformPointsUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonSelectPolygon);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.LA);
            this.Controls.Add(this.TZA);
            this.Controls.Add(this.CZA);
            this.Controls.Add(this.TYA);
            this.Controls.Add(this.CYA);
            this.Controls.Add(this.TXA);
            this.Controls.Add(this.CXA);
            this.Controls.Add(this.LR);
            this.Controls.Add(this.TZR);
            this.Controls.Add(this.CZR);
            this.Controls.Add(this.TYR);
            this.Controls.Add(this.CYR);
            this.Controls.Add(this.TXR);
            this.Controls.Add(this.CXR);
            this.Name = "FETransformPointsUI";
            this.Size = new System.Drawing.Size(504, 373);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox CXR;
        private System.Windows.Forms.TextBox TXR;
        private System.Windows.Forms.TextBox TYR;
        private System.Windows.Forms.CheckBox CYR;
        private System.Windows.Forms.TextBox TZR;
        private System.Windows.Forms.CheckBox CZR;
        private System.Windows.Forms.Label LR;
        private System.Windows.Forms.Label LA;
        private System.Windows.Forms.TextBox TZA;
        private System.Windows.Forms.CheckBox CZA;
        private System.Windows.Forms.TextBox TYA;
        private System.Windows.Forms.CheckBox CYA;
        private System.Windows.Forms.TextBox TXA;
        private System.Windows.Forms.CheckBox CXA;
        internal System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        internal System.Windows.Forms.Button buttonSelectPolygon;
    }
}
