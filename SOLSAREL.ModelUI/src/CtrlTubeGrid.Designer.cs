namespace SOLSAREL.ModelUI
{
    partial class CtrlTubeGrid
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlTubeGrid));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("dASDSADsad");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("zfSFasF");
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonAdd = new System.Windows.Forms.Button();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.textBoxDieName = new System.Windows.Forms.TextBox();
            this.labelDieName = new System.Windows.Forms.Label();
            this.labelMat = new System.Windows.Forms.Label();
            this.textBoxMatName = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxBendParameters = new System.Windows.Forms.GroupBox();
            this.unitTextBoxLeadIn = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxAchievedCLR = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxKFactor = new SOLSAREL.UI.Utils.UnitTextBox();
            this.buttonCalculateKFactor = new System.Windows.Forms.Button();
            this.panelProfileView = new System.Windows.Forms.Panel();
            this.tabControlProfileType = new System.Windows.Forms.TabControl();
            this.tabPageRound = new System.Windows.Forms.TabPage();
            this.unitTextBoxOD = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxWallRound = new SOLSAREL.UI.Utils.UnitTextBox();
            this.tabPageRectangle = new System.Windows.Forms.TabPage();
            this.unitTextBoxWallRect = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxCornerRad = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxHeight = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxWidt = new SOLSAREL.UI.Utils.UnitTextBox();
            this.tabPageProfile = new System.Windows.Forms.TabPage();
            this.buttonFromDXF = new System.Windows.Forms.Button();
            this.checkBoxInStock = new System.Windows.Forms.CheckBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.listViewDies = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSaveToDXF = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.groupBoxBendParameters.SuspendLayout();
            this.tabControlProfileType.SuspendLayout();
            this.tabPageRound.SuspendLayout();
            this.tabPageRectangle.SuspendLayout();
            this.tabPageProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            for (int i = 0; i < 2; i++) this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageList1.ImageStream resource
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "rect.JPG");
            this.imageList1.Images.SetKeyName(1, "round.JPG");
            // 
            // buttonAdd
            // 
            this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAdd.ImageKey = "ribbonButton050.png";
            this.buttonAdd.ImageList = this.imageList2;
            this.buttonAdd.Location = new System.Drawing.Point(122, 556);
            this.buttonAdd.Margin = new System.Windows.Forms.Padding(4);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(100, 33);
            this.buttonAdd.TabIndex = 8;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // imageList2
            // 
            for (int i = 0; i < 6; i++) this.imageList2.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageList2.ImageStream resource
            this.imageList2.TransparentColor = System.Drawing.Color.Empty;
            this.imageList2.Images.SetKeyName(0, "statusIconError_16px.png");
            this.imageList2.Images.SetKeyName(1, "dialog-clean.png");
            this.imageList2.Images.SetKeyName(2, "ribbonButton042.png");
            this.imageList2.Images.SetKeyName(3, "ribbonButton050.png");
            this.imageList2.Images.SetKeyName(4, "ribbonButton049.png");
            this.imageList2.Images.SetKeyName(5, "ribbonButton048.png");
            // 
            // textBoxDieName
            // 
            this.textBoxDieName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDieName.Location = new System.Drawing.Point(169, 20);
            this.textBoxDieName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxDieName.Name = "textBoxDieName";
            this.textBoxDieName.Size = new System.Drawing.Size(254, 22);
            this.textBoxDieName.TabIndex = 12;
            // 
            // labelDieName
            // 
            this.labelDieName.AutoSize = true;
            this.labelDieName.Location = new System.Drawing.Point(16, 20);
            this.labelDieName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDieName.Name = "labelDieName";
            this.labelDieName.Size = new System.Drawing.Size(102, 17);
            this.labelDieName.TabIndex = 13;
            this.labelDieName.Text = "Die description";
            // 
            // labelMat
            // 
            this.labelMat.AutoSize = true;
            this.labelMat.Location = new System.Drawing.Point(16, 47);
            this.labelMat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelMat.Name = "labelMat";
            this.labelMat.Size = new System.Drawing.Size(131, 17);
            this.labelMat.TabIndex = 15;
            this.labelMat.Text = "Material description";
            // 
            // textBoxMatName
            // 
            this.textBoxMatName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMatName.Location = new System.Drawing.Point(169, 47);
            this.textBoxMatName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxMatName.Name = "textBoxMatName";
            this.textBoxMatName.Size = new System.Drawing.Size(254, 22);
            this.textBoxMatName.TabIndex = 14;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.groupBoxBendParameters);
            this.panel1.Controls.Add(this.panelProfileView);
            this.panel1.Controls.Add(this.tabControlProfileType);
            this.panel1.Controls.Add(this.checkBoxInStock);
            this.panel1.Controls.Add(this.buttonSave);
            this.panel1.Controls.Add(this.buttonRemove);
            this.panel1.Controls.Add(this.labelDieName);
            this.panel1.Controls.Add(this.labelMat);
            this.panel1.Controls.Add(this.textBoxMatName);
            this.panel1.Controls.Add(this.textBoxDieName);
            this.panel1.Controls.Add(this.buttonAdd);
            this.panel1.Location = new System.Drawing.Point(552, 15);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(465, 602);
            this.panel1.TabIndex = 16;
            // 
            // groupBoxBendParameters
            // 
            this.groupBoxBendParameters.Controls.Add(this.unitTextBoxLeadIn);
            this.groupBoxBendParameters.Controls.Add(this.unitTextBoxAchievedCLR);
            this.groupBoxBendParameters.Controls.Add(this.unitTextBoxKFactor);
            this.groupBoxBendParameters.Controls.Add(this.buttonCalculateKFactor);
            this.groupBoxBendParameters.Location = new System.Drawing.Point(23, 267);
            this.groupBoxBendParameters.Name = "groupBoxBendParameters";
            this.groupBoxBendParameters.Size = new System.Drawing.Size(422, 133);
            this.groupBoxBendParameters.TabIndex = 23;
            this.groupBoxBendParameters.TabStop = false;
            this.groupBoxBendParameters.Text = "Bend tool parameters";
            // 
            // unitTextBoxLeadIn
            // 
            this.unitTextBoxLeadIn.AllowEmpty = false;
            this.unitTextBoxLeadIn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxLeadIn.FixedLeft = 110;
            this.unitTextBoxLeadIn.HasUnits = true;
            this.unitTextBoxLeadIn.LabelText = "Lead in";
            this.unitTextBoxLeadIn.Location = new System.Drawing.Point(20, 32);
            this.unitTextBoxLeadIn.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxLeadIn.Name = "unitTextBoxLeadIn";
            this.unitTextBoxLeadIn.ShowUnit = true;
            this.unitTextBoxLeadIn.Size = new System.Drawing.Size(378, 34);
            this.unitTextBoxLeadIn.TabIndex = 7;
            this.unitTextBoxLeadIn.Value = 1.5D;
            // 
            // unitTextBoxAchievedCLR
            // 
            this.unitTextBoxAchievedCLR.AllowEmpty = false;
            this.unitTextBoxAchievedCLR.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxAchievedCLR.FixedLeft = 110;
            this.unitTextBoxAchievedCLR.HasUnits = true;
            this.unitTextBoxAchievedCLR.LabelText = "Achieved CLR";
            this.unitTextBoxAchievedCLR.Location = new System.Drawing.Point(20, 64);
            this.unitTextBoxAchievedCLR.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxAchievedCLR.Name = "unitTextBoxAchievedCLR";
            this.unitTextBoxAchievedCLR.ShowUnit = true;
            this.unitTextBoxAchievedCLR.Size = new System.Drawing.Size(378, 34);
            this.unitTextBoxAchievedCLR.TabIndex = 11;
            this.toolTip1.SetToolTip(this.unitTextBoxAchievedCLR, "The CLR that is used to bend the tube");
            this.unitTextBoxAchievedCLR.Value = 1.5D;
            // 
            // unitTextBoxKFactor
            // 
            this.unitTextBoxKFactor.AllowEmpty = false;
            this.unitTextBoxKFactor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxKFactor.FixedLeft = 110;
            this.unitTextBoxKFactor.HasUnits = false;
            this.unitTextBoxKFactor.LabelText = "K-Factor";
            this.unitTextBoxKFactor.Location = new System.Drawing.Point(20, 93);
            this.unitTextBoxKFactor.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxKFactor.Name = "unitTextBoxKFactor";
            this.unitTextBoxKFactor.ShowUnit = false;
            this.unitTextBoxKFactor.Size = new System.Drawing.Size(220, 34);
            this.unitTextBoxKFactor.TabIndex = 16;
            this.unitTextBoxKFactor.Value = 1.5D;
            // 
            // buttonCalculateKFactor
            // 
            this.buttonCalculateKFactor.Location = new System.Drawing.Point(249, 98);
            this.buttonCalculateKFactor.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCalculateKFactor.Name = "buttonCalculateKFactor";
            this.buttonCalculateKFactor.Size = new System.Drawing.Size(139, 28);
            this.buttonCalculateKFactor.TabIndex = 18;
            this.buttonCalculateKFactor.Text = "Calculate k factor";
            this.buttonCalculateKFactor.UseVisualStyleBackColor = true;
            this.buttonCalculateKFactor.Click += new System.EventHandler(this.buttonCalculateKFactor_Click);
            // 
            // panelProfileView
            // 
            this.panelProfileView.Location = new System.Drawing.Point(19, 406);
            this.panelProfileView.Name = "panelProfileView";
            this.panelProfileView.Size = new System.Drawing.Size(140, 133);
            this.panelProfileView.TabIndex = 22;
            // 
            // tabControlProfileType
            // 
            this.tabControlProfileType.Controls.Add(this.tabPageRound);
            this.tabControlProfileType.Controls.Add(this.tabPageRectangle);
            this.tabControlProfileType.Controls.Add(this.tabPageProfile);
            this.tabControlProfileType.Location = new System.Drawing.Point(19, 76);
            this.tabControlProfileType.Name = "tabControlProfileType";
            this.tabControlProfileType.SelectedIndex = 0;
            this.tabControlProfileType.Size = new System.Drawing.Size(404, 183);
            this.tabControlProfileType.TabIndex = 21;
            // 
            // tabPageRound
            // 
            this.tabPageRound.Controls.Add(this.unitTextBoxOD);
            this.tabPageRound.Controls.Add(this.unitTextBoxWallRound);
            this.tabPageRound.Location = new System.Drawing.Point(4, 25);
            this.tabPageRound.Name = "tabPageRound";
            this.tabPageRound.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRound.Size = new System.Drawing.Size(396, 154);
            this.tabPageRound.TabIndex = 0;
            this.tabPageRound.Text = "Round Profile";
            this.tabPageRound.UseVisualStyleBackColor = true;
            // 
            // unitTextBoxOD
            // 
            this.unitTextBoxOD.AllowEmpty = false;
            this.unitTextBoxOD.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxOD.FixedLeft = 110;
            this.unitTextBoxOD.HasUnits = true;
            this.unitTextBoxOD.LabelText = "O.D.";
            this.unitTextBoxOD.Location = new System.Drawing.Point(8, 19);
            this.unitTextBoxOD.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxOD.Name = "unitTextBoxOD";
            this.unitTextBoxOD.ShowUnit = false;
            this.unitTextBoxOD.Size = new System.Drawing.Size(292, 34);
            this.unitTextBoxOD.TabIndex = 2;
            this.toolTip1.SetToolTip(this.unitTextBoxOD, "Leave 0 for rectnagular profiles");
            this.unitTextBoxOD.Value = 1.5D;
            // 
            // unitTextBoxWallRound
            // 
            this.unitTextBoxWallRound.AllowEmpty = false;
            this.unitTextBoxWallRound.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxWallRound.FixedLeft = 110;
            this.unitTextBoxWallRound.HasUnits = true;
            this.unitTextBoxWallRound.LabelText = "Wall";
            this.unitTextBoxWallRound.Location = new System.Drawing.Point(8, 63);
            this.unitTextBoxWallRound.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxWallRound.Name = "unitTextBoxWallRound";
            this.unitTextBoxWallRound.ShowUnit = false;
            this.unitTextBoxWallRound.Size = new System.Drawing.Size(292, 34);
            this.unitTextBoxWallRound.TabIndex = 5;
            this.unitTextBoxWallRound.Value = 1.5D;
            // 
            // tabPageRectangle
            // 
            this.tabPageRectangle.Controls.Add(this.unitTextBoxWallRect);
            this.tabPageRectangle.Controls.Add(this.unitTextBoxCornerRad);
            this.tabPageRectangle.Controls.Add(this.unitTextBoxHeight);
            this.tabPageRectangle.Controls.Add(this.unitTextBoxWidt);
            this.tabPageRectangle.Location = new System.Drawing.Point(4, 25);
            this.tabPageRectangle.Name = "tabPageRectangle";
            this.tabPageRectangle.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRectangle.Size = new System.Drawing.Size(396, 154);
            this.tabPageRectangle.TabIndex = 1;
            this.tabPageRectangle.Text = "Rectangular Profile";
            this.tabPageRectangle.UseVisualStyleBackColor = true;
            // 
            // unitTextBoxWallRect
            // 
            this.unitTextBoxWallRect.AllowEmpty = false;
            this.unitTextBoxWallRect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxWallRect.FixedLeft = 110;
            this.unitTextBoxWallRect.HasUnits = true;
            this.unitTextBoxWallRect.LabelText = "Wall";
            this.unitTextBoxWallRect.Location = new System.Drawing.Point(5, 103);
            this.unitTextBoxWallRect.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxWallRect.Name = "unitTextBoxWallRect";
            this.unitTextBoxWallRect.ShowUnit = false;
            this.unitTextBoxWallRect.Size = new System.Drawing.Size(319, 34);
            this.unitTextBoxWallRect.TabIndex = 6;
            this.unitTextBoxWallRect.Value = 1.5D;
            // 
            // unitTextBoxCornerRad
            // 
            this.unitTextBoxCornerRad.AllowEmpty = false;
            this.unitTextBoxCornerRad.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxCornerRad.FixedLeft = 110;
            this.unitTextBoxCornerRad.HasUnits = true;
            this.unitTextBoxCornerRad.LabelText = "Corner Radius";
            this.unitTextBoxCornerRad.Location = new System.Drawing.Point(5, 72);
            this.unitTextBoxCornerRad.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxCornerRad.Name = "unitTextBoxCornerRad";
            this.unitTextBoxCornerRad.ShowUnit = false;
            this.unitTextBoxCornerRad.Size = new System.Drawing.Size(319, 34);
            this.unitTextBoxCornerRad.TabIndex = 5;
            this.toolTip1.SetToolTip(this.unitTextBoxCornerRad, "Leave 0 for round profiles");
            this.unitTextBoxCornerRad.Value = 1.5D;
            // 
            // unitTextBoxHeight
            // 
            this.unitTextBoxHeight.AllowEmpty = false;
            this.unitTextBoxHeight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxHeight.FixedLeft = 110;
            this.unitTextBoxHeight.HasUnits = true;
            this.unitTextBoxHeight.LabelText = "Height";
            this.unitTextBoxHeight.Location = new System.Drawing.Point(5, 8);
            this.unitTextBoxHeight.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxHeight.Name = "unitTextBoxHeight";
            this.unitTextBoxHeight.ShowUnit = false;
            this.unitTextBoxHeight.Size = new System.Drawing.Size(319, 34);
            this.unitTextBoxHeight.TabIndex = 3;
            this.toolTip1.SetToolTip(this.unitTextBoxHeight, "Leave 0 for round profiles");
            this.unitTextBoxHeight.Value = 1.5D;
            // 
            // unitTextBoxWidt
            // 
            this.unitTextBoxWidt.AllowEmpty = false;
            this.unitTextBoxWidt.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxWidt.FixedLeft = 110;
            this.unitTextBoxWidt.HasUnits = true;
            this.unitTextBoxWidt.LabelText = "Width";
            this.unitTextBoxWidt.Location = new System.Drawing.Point(5, 42);
            this.unitTextBoxWidt.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxWidt.Name = "unitTextBoxWidt";
            this.unitTextBoxWidt.ShowUnit = false;
            this.unitTextBoxWidt.Size = new System.Drawing.Size(319, 34);
            this.unitTextBoxWidt.TabIndex = 4;
            this.toolTip1.SetToolTip(this.unitTextBoxWidt, "Leave 0 for round profiles");
            this.unitTextBoxWidt.Value = 1.5D;
            // 
            // tabPageProfile
            // 
            this.tabPageProfile.Controls.Add(this.buttonSaveToDXF);
            this.tabPageProfile.Controls.Add(this.buttonFromDXF);
            this.tabPageProfile.Location = new System.Drawing.Point(4, 25);
            this.tabPageProfile.Name = "tabPageProfile";
            this.tabPageProfile.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageProfile.Size = new System.Drawing.Size(396, 154);
            this.tabPageProfile.TabIndex = 2;
            this.tabPageProfile.Text = "General Profile";
            this.tabPageProfile.UseVisualStyleBackColor = true;
            // 
            // buttonFromDXF
            // 
            this.buttonFromDXF.ImageIndex = 5;
            this.buttonFromDXF.ImageList = this.imageList2;
            this.buttonFromDXF.Location = new System.Drawing.Point(47, 60);
            this.buttonFromDXF.Name = "buttonFromDXF";
            this.buttonFromDXF.Size = new System.Drawing.Size(142, 33);
            this.buttonFromDXF.TabIndex = 0;
            this.buttonFromDXF.Text = "From dxf";
            this.buttonFromDXF.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonFromDXF.UseVisualStyleBackColor = true;
            this.buttonFromDXF.Click += new System.EventHandler(this.buttonFromDXF_Click);
            // 
            // checkBoxInStock
            // 
            this.checkBoxInStock.AutoSize = true;
            this.checkBoxInStock.Location = new System.Drawing.Point(169, 406);
            this.checkBoxInStock.Name = "checkBoxInStock";
            this.checkBoxInStock.Size = new System.Drawing.Size(78, 21);
            this.checkBoxInStock.TabIndex = 20;
            this.checkBoxInStock.Text = "In stock";
            this.checkBoxInStock.UseVisualStyleBackColor = true;
            // 
            // buttonSave
            // 
            this.buttonSave.ImageIndex = 5;
            this.buttonSave.ImageList = this.imageList2;
            this.buttonSave.Location = new System.Drawing.Point(14, 556);
            this.buttonSave.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(100, 33);
            this.buttonSave.TabIndex = 19;
            this.buttonSave.Text = "Save";
            this.buttonSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.buttonSave, "Save the die parameters.\r\nWarning: this does not change any tubes.\r\nYou must re-apply this tool to tubes in the frame-editor.\r\n");
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonRemove
            // 
            this.buttonRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRemove.ImageIndex = 4;
            this.buttonRemove.ImageList = this.imageList2;
            this.buttonRemove.Location = new System.Drawing.Point(230, 556);
            this.buttonRemove.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(113, 33);
            this.buttonRemove.TabIndex = 17;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.ImageIndex = 1;
            this.button1.ImageList = this.imageList2;
            this.button1.Location = new System.Drawing.Point(16, 625);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(527, 38);
            this.button1.TabIndex = 17;
            this.button1.Text = "Close and Make Selected Die Set Active";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.button1, "Selects and close");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // listViewDies
            // 
            this.listViewDies.AllowColumnReorder = true;
            this.listViewDies.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewDies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.listViewDies.FullRowSelect = true;
            this.listViewDies.GridLines = true;
            this.listViewDies.HideSelection = false;
            listViewItem1.ToolTipText = "sa";
            this.listViewDies.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2});
            this.listViewDies.Location = new System.Drawing.Point(16, 62);
            this.listViewDies.Margin = new System.Windows.Forms.Padding(4);
            this.listViewDies.Name = "listViewDies";
            this.listViewDies.Size = new System.Drawing.Size(527, 555);
            this.listViewDies.SmallImageList = this.imageList1;
            this.listViewDies.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewDies.TabIndex = 0;
            this.toolTip1.SetToolTip(this.listViewDies, "Doubble click to select and close");
            this.listViewDies.UseCompatibleStateImageBehavior = false;
            this.listViewDies.View = System.Windows.Forms.View.Details;
            this.listViewDies.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listViewDies.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listViewDies.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Die description";
            this.columnHeader1.Width = 232;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "O.D.";
            this.columnHeader2.Width = 50;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Height";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Width";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Wall";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Material Description";
            this.columnHeader6.Width = 112;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Achieved CLR";
            this.columnHeader7.Width = 95;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Lead in";
            this.columnHeader8.Width = 86;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "K-Factor";
            this.columnHeader9.Width = 78;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "STOCK";
            this.columnHeader10.Width = 75;
            // 
            // buttonFilter
            // 
            this.buttonFilter.Location = new System.Drawing.Point(16, 15);
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.Size = new System.Drawing.Size(210, 29);
            this.buttonFilter.TabIndex = 18;
            this.buttonFilter.Text = "Show dies available";
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.ImageIndex = 2;
            this.buttonClose.ImageList = this.imageList2;
            this.buttonClose.Location = new System.Drawing.Point(552, 625);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(465, 38);
            this.buttonClose.TabIndex = 19;
            this.buttonClose.Text = "Close";
            this.buttonClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSaveToDXF
            // 
            this.buttonSaveToDXF.ImageIndex = 5;
            this.buttonSaveToDXF.ImageList = this.imageList2;
            this.buttonSaveToDXF.Location = new System.Drawing.Point(47, 99);
            this.buttonSaveToDXF.Name = "buttonSaveToDXF";
            this.buttonSaveToDXF.Size = new System.Drawing.Size(142, 33);
            this.buttonSaveToDXF.TabIndex = 1;
            this.buttonSaveToDXF.Text = "Save to dxf";
            this.buttonSaveToDXF.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonSaveToDXF.UseVisualStyleBackColor = true;
            this.buttonSaveToDXF.Click += new System.EventHandler(this.buttonSaveToDXF_Click);
            // 
            // CtrlTubeGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonFilter);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listViewDies);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CtrlTubeGrid";
            this.Size = new System.Drawing.Size(1021, 677);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxBendParameters.ResumeLayout(false);
            this.tabControlProfileType.ResumeLayout(false);
            this.tabPageRound.ResumeLayout(false);
            this.tabPageRectangle.ResumeLayout(false);
            this.tabPageProfile.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxOD;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxHeight;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxWidt;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxWallRound;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxLeadIn;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxAchievedCLR;
        private System.Windows.Forms.TextBox textBoxDieName;
        private System.Windows.Forms.Label labelDieName;
        private System.Windows.Forms.Label labelMat;
        private System.Windows.Forms.TextBox textBoxMatName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolTip toolTip1;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxKFactor;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonCalculateKFactor;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.CheckBox checkBoxInStock;
        private System.Windows.Forms.Button buttonFilter;
        private System.Windows.Forms.ListView listViewDies;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TabControl tabControlProfileType;
        private System.Windows.Forms.TabPage tabPageRound;
        private System.Windows.Forms.TabPage tabPageRectangle;
        private System.Windows.Forms.Button buttonAdd;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxCornerRad;
        private System.Windows.Forms.Panel panelProfileView;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxWallRect;
        private System.Windows.Forms.TabPage tabPageProfile;
        private System.Windows.Forms.Button buttonFromDXF;
        private System.Windows.Forms.GroupBox groupBoxBendParameters;
        private System.Windows.Forms.Button buttonSaveToDXF;
    }
}
