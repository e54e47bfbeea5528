namespace SOLSAREL.CamView
{
    partial class ContourView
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContourView));
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonViewHome = new System.Windows.Forms.ToolStripButton();
            this.panelViewHolder = new System.Windows.Forms.Panel();
            this.toolStripButtonZoomAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(92, 26);
            this.toolStripMenuItem3.Text = "0";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonZoomAll,
            this.toolStripSeparator1,
            this.toolStripButtonViewHome,
            this.toolStripSeparator2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 365);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(467, 27);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonViewHome
            // 
            this.toolStripButtonViewHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonViewHome.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonViewHome.Image")));
            this.toolStripButtonViewHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonViewHome.Name = "toolStripButtonViewHome";
            this.toolStripButtonViewHome.Size = new System.Drawing.Size(24, 24);
            this.toolStripButtonViewHome.Text = "View home";
            this.toolStripButtonViewHome.Click += new System.EventHandler(this.toolStripButtonViewHome_Click);
            // 
            // panelViewHolder
            // 
            this.panelViewHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelViewHolder.Location = new System.Drawing.Point(0, 0);
            this.panelViewHolder.Name = "panelViewHolder";
            this.panelViewHolder.Size = new System.Drawing.Size(467, 365);
            this.panelViewHolder.TabIndex = 2;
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
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // ContourView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelViewHolder);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ContourView";
            this.Size = new System.Drawing.Size(467, 392);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripButton toolStripButtonViewHome;
        private System.Windows.Forms.Panel panelViewHolder;
        public System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonZoomAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    }
}
