namespace GALRERIO.Cad.OCAFUtils
{
    partial class OCAFBrowser
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button buttonAddStepFile;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OCAFBrowser));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonAddStepFile = new System.Windows.Forms.Button();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(531, 477);
            this.splitContainer1.SplitterDistance = 265;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.listBox1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.treeView1);
            this.splitContainer2.Panel2.Controls.Add(this.buttonAddStepFile);
            this.splitContainer2.Size = new System.Drawing.Size(262, 477);
            this.splitContainer2.SplitterDistance = 62;
            this.splitContainer2.TabIndex = 1;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(262, 56);
            this.listBox1.TabIndex = 0;
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(262, 373);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // imageList1
            // 
            for (int i = 0; i < 8; i++) this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageList1.ImageStream resource
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "atlantikdesigner.ico");
            this.imageList1.Images.SetKeyName(1, "binary.ico");
            this.imageList1.Images.SetKeyName(2, "blockdevice.ico");
            this.imageList1.Images.SetKeyName(3, "camera_unmount.ico");
            this.imageList1.Images.SetKeyName(4, "cdrom_mount.ico");
            this.imageList1.Images.SetKeyName(5, "cdwriter_mount.ico");
            this.imageList1.Images.SetKeyName(6, "clanbomber.ico");
            this.imageList1.Images.SetKeyName(7, "desktop.ico");
            // 
            // buttonAddStepFile
            // 
            this.buttonAddStepFile.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonAddStepFile.Location = new System.Drawing.Point(0, 373);
            this.buttonAddStepFile.Name = "buttonAddStepFile";
            this.buttonAddStepFile.Size = new System.Drawing.Size(262, 38);
            this.buttonAddStepFile.TabIndex = 1;
            this.buttonAddStepFile.Text = "Choose stepfile";
            this.buttonAddStepFile.UseVisualStyleBackColor = true;
            this.buttonAddStepFile.Click += new System.EventHandler(this.buttonAddStepFile_Click);
            // 
            // OCAFBrowser
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "OCAFBrowser";
            this.Size = new System.Drawing.Size(531, 477);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
