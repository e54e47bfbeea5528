namespace SOLSAREL.CamView
{
    partial class TubesPanel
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TubesPanel));
            this.toolStripTabes = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.listViewItems = new System.Windows.Forms.ListViewEx();
            this.columnHeaderTubes = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNestings = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLength = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNbrWanted = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDebugShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFromNestingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editDesiredNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.exportToStepFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTabes.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripTabes
            // 
            this.toolStripTabes.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStripTabes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTabes.ImageScalingSize = new System.Drawing.Size(17, 17);
            this.toolStripTabes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDelete});
            this.toolStripTabes.Location = new System.Drawing.Point(0, 0);
            this.toolStripTabes.Name = "toolStripTabes";
            this.toolStripTabes.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripTabes.Size = new System.Drawing.Size(24, 320);
            this.toolStripTabes.TabIndex = 0;
            this.toolStripTabes.Text = "toolStrip1";
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDelete.Image = global::SOLSAREL.CamView.Properties.Resources.delete5;
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(21, 21);
            this.toolStripButtonDelete.Text = "Delete active tube";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
            // 
            // listViewItems
            // 
            this.listViewItems.AllowColumnReorder = true;
            this.listViewItems.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTubes,
            this.columnHeaderNestings,
            this.columnHeaderLength,
            this.columnHeaderNbrWanted});
            this.listViewItems.ContextMenuStrip = this.contextMenuStrip1;
            this.listViewItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewItems.DoubleClickActivation = false;
            this.listViewItems.FullRowSelect = true;
            this.listViewItems.GridLines = true;
            this.listViewItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewItems.HideSelection = false;
            this.listViewItems.LabelEdit = true;
            this.listViewItems.Location = new System.Drawing.Point(24, 0);
            this.listViewItems.Name = "listViewItems";
            this.listViewItems.Size = new System.Drawing.Size(392, 320);
            this.listViewItems.SmallImageList = this.imageList1;
            this.listViewItems.TabIndex = 1;
            this.toolTip1.SetToolTip(this.listViewItems, "Right click in list.\r\nDouble click on \'Desired number\' to edit\r\n");
            this.listViewItems.UseCompatibleStateImageBehavior = false;
            this.listViewItems.View = System.Windows.Forms.View.Details;
            this.listViewItems.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewTubes_ItemSelectionChanged);
            this.listViewItems.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewTubes_MouseClick);
            // 
            // columnHeaderTubes
            // 
            this.columnHeaderTubes.Text = "Tubes";
            this.columnHeaderTubes.Width = 87;
            // 
            // columnHeaderNestings
            // 
            this.columnHeaderNestings.Text = "In nestings";
            this.columnHeaderNestings.Width = 86;
            // 
            // columnHeaderLength
            // 
            this.columnHeaderLength.Text = "Length";
            this.columnHeaderLength.Width = 85;
            // 
            // columnHeaderNbrWanted
            // 
            this.columnHeaderNbrWanted.Text = "DesiredNumber";
            this.columnHeaderNbrWanted.Width = 110;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.showDebugShapesToolStripMenuItem,
            this.removeFromNestingToolStripMenuItem,
            this.editDesiredNumberToolStripMenuItem,
            this.exportToStepFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(221, 152);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(220, 24);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // showDebugShapesToolStripMenuItem
            // 
            this.showDebugShapesToolStripMenuItem.Name = "showDebugShapesToolStripMenuItem";
            this.showDebugShapesToolStripMenuItem.Size = new System.Drawing.Size(220, 24);
            this.showDebugShapesToolStripMenuItem.Text = "Show debug shapes";
            this.showDebugShapesToolStripMenuItem.Click += new System.EventHandler(this.showDebugShapesToolStripMenuItem_Click);
            // 
            // removeFromNestingToolStripMenuItem
            // 
            this.removeFromNestingToolStripMenuItem.Name = "removeFromNestingToolStripMenuItem";
            this.removeFromNestingToolStripMenuItem.Size = new System.Drawing.Size(220, 24);
            this.removeFromNestingToolStripMenuItem.Text = "Remove from nesting";
            this.removeFromNestingToolStripMenuItem.Click += new System.EventHandler(this.removeFromNestingToolStripMenuItem_Click);
            // 
            // editDesiredNumberToolStripMenuItem
            // 
            this.editDesiredNumberToolStripMenuItem.Name = "editDesiredNumberToolStripMenuItem";
            this.editDesiredNumberToolStripMenuItem.Size = new System.Drawing.Size(220, 24);
            this.editDesiredNumberToolStripMenuItem.Text = "Edit Desired Number";
            this.editDesiredNumberToolStripMenuItem.Click += new System.EventHandler(this.editDesiredNumberToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.AddRange(new System.Drawing.Image[] { new System.Drawing.Bitmap(16, 16), new System.Drawing.Bitmap(16, 16) }); // the image stream was not shipped: blank placeholders
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "unknown.ico");
            this.imageList1.Images.SetKeyName(1, "OB2.png");
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // exportToStepFileToolStripMenuItem
            // 
            this.exportToStepFileToolStripMenuItem.Name = "exportToStepFileToolStripMenuItem";
            this.exportToStepFileToolStripMenuItem.Size = new System.Drawing.Size(220, 24);
            this.exportToStepFileToolStripMenuItem.Text = "Export to Step File";
            this.exportToStepFileToolStripMenuItem.Click += new System.EventHandler(this.exportToStepFileToolStripMenuItem_Click);
            // 
            // TubesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewItems);
            this.Controls.Add(this.toolStripTabes);
            this.Name = "TubesPanel";
            this.Size = new System.Drawing.Size(416, 320);
            this.toolStripTabes.ResumeLayout(false);
            this.toolStripTabes.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripTabes;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ListViewEx listViewItems;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ColumnHeader columnHeaderTubes;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDebugShapesToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ColumnHeader columnHeaderNestings;
        private System.Windows.Forms.ToolStripMenuItem removeFromNestingToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader columnHeaderLength;
        private System.Windows.Forms.ColumnHeader columnHeaderNbrWanted;
        private System.Windows.Forms.ToolStripMenuItem editDesiredNumberToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToStepFileToolStripMenuItem;
    }
}
