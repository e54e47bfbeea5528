namespace GALRERIO.Cad.Logger
{
    partial class LoggerCtrl
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoggerCtrl));
            this.listView = new System.Windows.Forms.ListView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonErrors = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonWarnings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonMessages = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.ContextMenuStrip = this.contextMenuStrip1;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Location = new System.Drawing.Point(0, 25);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(328, 213);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonErrors,
            this.toolStripSeparator1,
            this.toolStripButtonWarnings,
            this.toolStripSeparator2,
            this.toolStripButtonMessages});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(328, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonErrors
            // 
            this.toolStripButtonErrors.Checked = true;
            this.toolStripButtonErrors.CheckOnClick = true;
            this.toolStripButtonErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonErrors.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonErrors.Image")));
            this.toolStripButtonErrors.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonErrors.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonErrors.Name = "toolStripButtonErrors";
            this.toolStripButtonErrors.Size = new System.Drawing.Size(57, 22);
            this.toolStripButtonErrors.Text = "Errors";
            this.toolStripButtonErrors.Click += new System.EventHandler(this.button_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonWarnings
            // 
            this.toolStripButtonWarnings.Checked = true;
            this.toolStripButtonWarnings.CheckOnClick = true;
            this.toolStripButtonWarnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonWarnings.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonWarnings.Image")));
            this.toolStripButtonWarnings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonWarnings.Name = "toolStripButtonWarnings";
            this.toolStripButtonWarnings.Size = new System.Drawing.Size(77, 22);
            this.toolStripButtonWarnings.Text = "Warnings";
            this.toolStripButtonWarnings.Click += new System.EventHandler(this.button_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonMessages
            // 
            this.toolStripButtonMessages.Checked = true;
            this.toolStripButtonMessages.CheckOnClick = true;
            this.toolStripButtonMessages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonMessages.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonMessages.Image")));
            this.toolStripButtonMessages.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMessages.Name = "toolStripButtonMessages";
            this.toolStripButtonMessages.Size = new System.Drawing.Size(78, 22);
            this.toolStripButtonMessages.Text = "Messages";
            this.toolStripButtonMessages.Click += new System.EventHandler(this.button_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "error.png");
            this.imageList1.Images.SetKeyName(1, "info.png");
            this.imageList1.Images.SetKeyName(2, "Warning.png");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 48);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // LoggerCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.toolStrip1);
            this.Name = "LoggerCtrl";
            this.Size = new System.Drawing.Size(328, 238);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonWarnings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonMessages;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
    }
}
