namespace SOLSAREL.ImportView
{
	partial class ImportView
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportView));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.sendItemToPPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToSTEPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.detectFeaturesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.detectSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelTextInfoPlaceholder = new System.Windows.Forms.Panel();
			this.panelMainView = new System.Windows.Forms.Panel();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			for (int i = 0; i < 3; i++) this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageList1.ImageStream resource
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "empty.ico");
			this.imageList1.Images.SetKeyName(1, "empty.ico");
			this.imageList1.Images.SetKeyName(2, "empty2.jpg");
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendItemToPPToolStripMenuItem,
            this.exportToSTEPToolStripMenuItem,
            this.detectFeaturesToolStripMenuItem,
            this.detectSelectedToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(243, 108);
			// 
			// sendItemToPPToolStripMenuItem
			// 
			this.sendItemToPPToolStripMenuItem.Name = "sendItemToPPToolStripMenuItem";
			this.sendItemToPPToolStripMenuItem.Size = new System.Drawing.Size(242, 26);
			this.sendItemToPPToolStripMenuItem.Text = "Make job";
			this.sendItemToPPToolStripMenuItem.Click += new System.EventHandler(this.sendItemToPPToolStripMenuItem_Click);
			// 
			// exportToSTEPToolStripMenuItem
			// 
			this.exportToSTEPToolStripMenuItem.Name = "exportToSTEPToolStripMenuItem";
			this.exportToSTEPToolStripMenuItem.Size = new System.Drawing.Size(242, 26);
			this.exportToSTEPToolStripMenuItem.Text = "Export to STEP";
			this.exportToSTEPToolStripMenuItem.Click += new System.EventHandler(this.exportToSTEPToolStripMenuItem_Click);
			// 
			// detectFeaturesToolStripMenuItem
			// 
			this.detectFeaturesToolStripMenuItem.Name = "detectFeaturesToolStripMenuItem";
			this.detectFeaturesToolStripMenuItem.Size = new System.Drawing.Size(242, 26);
			this.detectFeaturesToolStripMenuItem.Text = "Detect all features";
			this.detectFeaturesToolStripMenuItem.Click += new System.EventHandler(this.detectFeaturesToolStripMenuItem_Click);
			// 
			// detectSelectedToolStripMenuItem
			// 
			this.detectSelectedToolStripMenuItem.Name = "detectSelectedToolStripMenuItem";
			this.detectSelectedToolStripMenuItem.Size = new System.Drawing.Size(242, 26);
			this.detectSelectedToolStripMenuItem.Text = "Detect selected features";
			this.detectSelectedToolStripMenuItem.Click += new System.EventHandler(this.detectSelectedToolStripMenuItem_Click);
			// 
			// panelTextInfoPlaceholder
			// 
			this.panelTextInfoPlaceholder.Location = new System.Drawing.Point(570, 94);
			this.panelTextInfoPlaceholder.Name = "panelTextInfoPlaceholder";
			this.panelTextInfoPlaceholder.Size = new System.Drawing.Size(94, 62);
			this.panelTextInfoPlaceholder.TabIndex = 0;
			// 
			// panelMainView
			// 
			this.panelMainView.Location = new System.Drawing.Point(287, 94);
			this.panelMainView.Name = "panelMainView";
			this.panelMainView.Size = new System.Drawing.Size(186, 124);
			this.panelMainView.TabIndex = 0;
			// 
			// ImportView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(759, 379);
			this.Controls.Add(this.panelTextInfoPlaceholder);
			this.Controls.Add(this.panelMainView);
			this.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			// The $this.Icon resource is missing: the form keeps the default icon.
			this.Name = "FormImport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import";
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panelMainView;
		private System.Windows.Forms.Panel panelTextInfoPlaceholder;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem sendItemToPPToolStripMenuItem;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripMenuItem exportToSTEPToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem detectFeaturesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem detectSelectedToolStripMenuItem;
	}
}
