namespace SOLSAREL.CamView
{
    partial class NestTubesUI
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
            this.components = new System.ComponentModel.Container();
            this.listViewNestTubes = new System.Windows.Forms.ListViewEx();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNestLength = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRawLength = new System.Windows.Forms.ColumnHeader();
            this.toolStripTabes = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAddNestTube = new System.Windows.Forms.ToolStripButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStripTabes.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewNestTubes
            // 
            this.listViewNestTubes.AllowColumnReorder = true;
            this.listViewNestTubes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderNestLength,
            this.columnHeaderRawLength});
            this.listViewNestTubes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewNestTubes.DoubleClickActivation = false;
            this.listViewNestTubes.FullRowSelect = true;
            this.listViewNestTubes.GridLines = true;
            this.listViewNestTubes.HideSelection = false;
            this.listViewNestTubes.Location = new System.Drawing.Point(24, 0);
            this.listViewNestTubes.Name = "listViewNestTubes";
            this.listViewNestTubes.Size = new System.Drawing.Size(314, 320);
            this.listViewNestTubes.TabIndex = 0;
            this.toolTip1.SetToolTip(this.listViewNestTubes, "Double click on 'Raw length' to edit");
            this.listViewNestTubes.UseCompatibleStateImageBehavior = false;
            this.listViewNestTubes.View = System.Windows.Forms.View.Details;
            this.listViewNestTubes.SelectedIndexChanged += new System.EventHandler(this.listViewNestTubes_SelectedIndexChanged);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Item";
            this.columnHeaderName.Width = 114;
            // 
            // columnHeaderNestLength
            // 
            this.columnHeaderNestLength.Text = "Nest Length";
            this.columnHeaderNestLength.Width = 95;
            // 
            // columnHeaderRawLength
            // 
            this.columnHeaderRawLength.Text = "Raw Length";
            this.columnHeaderRawLength.Width = 115;
            // 
            // toolStripTabes
            // 
            this.toolStripTabes.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStripTabes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTabes.ImageScalingSize = new System.Drawing.Size(17, 17);
            this.toolStripTabes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDelete,
            this.toolStripButtonAddNestTube});
            this.toolStripTabes.Location = new System.Drawing.Point(0, 0);
            this.toolStripTabes.Name = "toolStripTabes";
            this.toolStripTabes.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripTabes.Size = new System.Drawing.Size(24, 320);
            this.toolStripTabes.TabIndex = 1;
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
            // toolStripButtonAddNestTube
            // 
            this.toolStripButtonAddNestTube.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddNestTube.Image = global::SOLSAREL.CamView.Properties.Resources.plus;
            this.toolStripButtonAddNestTube.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddNestTube.Name = "toolStripButtonAddNestTube";
            this.toolStripButtonAddNestTube.Size = new System.Drawing.Size(21, 21);
            this.toolStripButtonAddNestTube.Text = "Add operation";
            this.toolStripButtonAddNestTube.Click += new System.EventHandler(this.toolStripButtonAddNestTube_Click);
            // 
            // NestTubesUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewNestTubes);
            this.Controls.Add(this.toolStripTabes);
            this.Name = "NestTubesUI";
            this.Size = new System.Drawing.Size(338, 320);
            this.toolStripTabes.ResumeLayout(false);
            this.toolStripTabes.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.ListViewEx listViewNestTubes;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderNestLength;
        private System.Windows.Forms.ToolStrip toolStripTabes;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddNestTube;
        private System.Windows.Forms.ColumnHeader columnHeaderRawLength;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
