namespace SOLSAREL.CamView
{
    partial class PartView3D
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Libera los recursos utilizados.
        /// </summary>
        /// <param name="disposing">true si se deben liberar los recursos administrados.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartView3D));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonZoomAll = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonZoomAll});
            this.toolStrip1.Location = new System.Drawing.Point(0, 311);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(498, 27);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonZoomAll
            // 
            this.toolStripButtonZoomAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonZoomAll.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonZoomAll.Image")));
            this.toolStripButtonZoomAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonZoomAll.Name = "toolStripButtonZoomAll";
            this.toolStripButtonZoomAll.Size = new System.Drawing.Size(75, 24);
            this.toolStripButtonZoomAll.Text = "Zoom All";
            this.toolStripButtonZoomAll.Click += new System.EventHandler(this.toolStripButtonZoomAll_Click);
            // 
            // PartView3D
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Name = "PartView3D";
            this.Size = new System.Drawing.Size(498, 338);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonZoomAll;
    }
}
