namespace SOLSAREL.FrameEditor.Tools.Tubes
{
	partial class PointEditCtrlEx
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
			this.checkBoxRX = new System.Windows.Forms.CheckBox();
			this.textBoxRX = new System.Windows.Forms.TextBox();
			this.textBoxRY = new System.Windows.Forms.TextBox();
			this.checkBoxRY = new System.Windows.Forms.CheckBox();
			this.textBoxRZ = new System.Windows.Forms.TextBox();
			this.checkBoxRZ = new System.Windows.Forms.CheckBox();
			this.labelX = new System.Windows.Forms.Label();
			this.labelY = new System.Windows.Forms.Label();
			this.labelZ = new System.Windows.Forms.Label();
			this.labelR = new System.Windows.Forms.LinkLabel();
			this.labelA = new System.Windows.Forms.LinkLabel();
			this.textBoxAZ = new System.Windows.Forms.TextBox();
			this.checkBoxAZ = new System.Windows.Forms.CheckBox();
			this.textBoxAY = new System.Windows.Forms.TextBox();
			this.checkBoxAY = new System.Windows.Forms.CheckBox();
			this.textBoxAX = new System.Windows.Forms.TextBox();
			this.checkBoxAX = new System.Windows.Forms.CheckBox();
			this.labelAN = new System.Windows.Forms.Label();
			this.textBoxANZ = new System.Windows.Forms.TextBox();
			this.checkBoxANZ = new System.Windows.Forms.CheckBox();
			this.textBoxANY = new System.Windows.Forms.TextBox();
			this.checkBoxANY = new System.Windows.Forms.CheckBox();
			this.textBoxANX = new System.Windows.Forms.TextBox();
			this.checkBoxANX = new System.Windows.Forms.CheckBox();
			this.panelCaption = new System.Windows.Forms.Panel();
			this.comboBoxConType = new System.Windows.Forms.ComboBox();
			this.labelCaption = new System.Windows.Forms.Label();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.panelXYZPoint = new System.Windows.Forms.GroupBox();
			this.checkBoxUsePolarCoordinates = new System.Windows.Forms.CheckBox();
			this.unitTextBoxLength = new SOLSAREL.UI.Utils.UnitTextBox();
			this.panelRefPoint = new System.Windows.Forms.GroupBox();
			this.checkBoxOnBend = new System.Windows.Forms.CheckBox();
			this.labelUnit = new System.Windows.Forms.Label();
			this.checkBoxFromEnd = new System.Windows.Forms.CheckBox();
			this.textBoxRelativeValue = new System.Windows.Forms.TextBox();
			this.checkBoxIsRelativeValue = new System.Windows.Forms.CheckBox();
			this.textBoxBendRadius = new System.Windows.Forms.TextBox();
			this.checkBoxOverrideBendRadius = new System.Windows.Forms.CheckBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.panelBendOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxCamMarker = new System.Windows.Forms.CheckBox();
			this.groupBoxCamMarker = new System.Windows.Forms.GroupBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageCoords = new System.Windows.Forms.TabPage();
			this.groupBoxPolar = new System.Windows.Forms.GroupBox();
			this.unitTextBoxInclination = new SOLSAREL.UI.Utils.UnitTextBox();
			this.unitTextBoxAzimuth = new SOLSAREL.UI.Utils.UnitTextBox();
			this.tabPageBendRadius = new System.Windows.Forms.TabPage();
			this.tabPageCamMarker = new System.Windows.Forms.TabPage();
			this.tabPageRefPoint = new System.Windows.Forms.TabPage();
			this.tabPageExtension = new System.Windows.Forms.TabPage();
			this.groupBoxExtension = new System.Windows.Forms.GroupBox();
			this.textBoxExtension = new System.Windows.Forms.TextBox();
			this.panelCaption.SuspendLayout();
			this.panelXYZPoint.SuspendLayout();
			this.panelRefPoint.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.panelBendOptions.SuspendLayout();
			this.groupBoxCamMarker.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageCoords.SuspendLayout();
			this.groupBoxPolar.SuspendLayout();
			this.tabPageBendRadius.SuspendLayout();
			this.tabPageCamMarker.SuspendLayout();
			this.tabPageRefPoint.SuspendLayout();
			this.tabPageExtension.SuspendLayout();
			this.groupBoxExtension.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxRX
			// 
			this.checkBoxRX.AutoSize = true;
			this.checkBoxRX.Location = new System.Drawing.Point(75, 68);
			this.checkBoxRX.Name = "checkBoxRX";
			this.checkBoxRX.Size = new System.Drawing.Size(18, 17);
			this.checkBoxRX.TabIndex = 0;
			this.checkBoxRX.UseVisualStyleBackColor = true;
			this.checkBoxRX.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// textBoxRX
			// 
			this.textBoxRX.Location = new System.Drawing.Point(96, 61);
			this.textBoxRX.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxRX.Name = "textBoxRX";
			this.textBoxRX.Size = new System.Drawing.Size(55, 22);
			this.textBoxRX.TabIndex = 1;
			this.textBoxRX.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxRX.Enter += new System.EventHandler(this.text_enter);
			this.textBoxRX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxRX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxRX.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// textBoxRY
			// 
			this.textBoxRY.Location = new System.Drawing.Point(179, 61);
			this.textBoxRY.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxRY.Name = "textBoxRY";
			this.textBoxRY.Size = new System.Drawing.Size(53, 22);
			this.textBoxRY.TabIndex = 3;
			this.textBoxRY.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxRY.Enter += new System.EventHandler(this.text_enter);
			this.textBoxRY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxRY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxRY.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxRY
			// 
			this.checkBoxRY.AutoSize = true;
			this.checkBoxRY.Location = new System.Drawing.Point(158, 68);
			this.checkBoxRY.Name = "checkBoxRY";
			this.checkBoxRY.Size = new System.Drawing.Size(18, 17);
			this.checkBoxRY.TabIndex = 2;
			this.checkBoxRY.UseVisualStyleBackColor = true;
			this.checkBoxRY.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// textBoxRZ
			// 
			this.textBoxRZ.Location = new System.Drawing.Point(261, 61);
			this.textBoxRZ.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxRZ.Name = "textBoxRZ";
			this.textBoxRZ.Size = new System.Drawing.Size(53, 22);
			this.textBoxRZ.TabIndex = 5;
			this.textBoxRZ.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxRZ.Enter += new System.EventHandler(this.text_enter);
			this.textBoxRZ.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxRZ.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxRZ.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxRZ
			// 
			this.checkBoxRZ.AutoSize = true;
			this.checkBoxRZ.Location = new System.Drawing.Point(240, 68);
			this.checkBoxRZ.Name = "checkBoxRZ";
			this.checkBoxRZ.Size = new System.Drawing.Size(18, 17);
			this.checkBoxRZ.TabIndex = 4;
			this.checkBoxRZ.UseVisualStyleBackColor = true;
			this.checkBoxRZ.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// labelX
			// 
			this.labelX.AutoSize = true;
			this.labelX.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelX.Location = new System.Drawing.Point(111, 13);
			this.labelX.Name = "labelX";
			this.labelX.Size = new System.Drawing.Size(18, 17);
			this.labelX.TabIndex = 6;
			this.labelX.TabStop = true;
			this.labelX.Text = "X";
			this.labelX.Click += new System.EventHandler(this.labelX_Click);
			// 
			// labelY
			// 
			this.labelY.AutoSize = true;
			this.labelY.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelY.Location = new System.Drawing.Point(189, 13);
			this.labelY.Name = "labelY";
			this.labelY.Size = new System.Drawing.Size(18, 17);
			this.labelY.TabIndex = 7;
			this.labelY.TabStop = true;
			this.labelY.Text = "Y";
			this.labelY.Click += new System.EventHandler(this.labelY_Click);
			// 
			// labelZ
			// 
			this.labelZ.AutoSize = true;
			this.labelZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelZ.Location = new System.Drawing.Point(273, 13);
			this.labelZ.Name = "labelZ";
			this.labelZ.Size = new System.Drawing.Size(18, 17);
			this.labelZ.TabIndex = 8;
			this.labelZ.TabStop = true;
			this.labelZ.Text = "Z";
			this.labelZ.Click += new System.EventHandler(this.labelZ_Click);
			// 
			// labelR
			// 
			this.labelR.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelR.Location = new System.Drawing.Point(0, 65);
			this.labelR.Name = "labelR";
			this.labelR.Size = new System.Drawing.Size(72, 19);
			this.labelR.TabIndex = 9;
			this.labelR.TabStop = true;
			this.labelR.Text = "Relative";
			this.labelR.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelR_LinkClicked);
			// 
			// labelA
			// 
			this.labelA.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelA.Location = new System.Drawing.Point(0, 37);
			this.labelA.Name = "labelA";
			this.labelA.Size = new System.Drawing.Size(72, 19);
			this.labelA.TabIndex = 16;
			this.labelA.TabStop = true;
			this.labelA.Text = "Absolute";
			this.labelA.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelA_LinkClicked);
			// 
			// textBoxAZ
			// 
			this.textBoxAZ.Location = new System.Drawing.Point(261, 33);
			this.textBoxAZ.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxAZ.Name = "textBoxAZ";
			this.textBoxAZ.Size = new System.Drawing.Size(53, 22);
			this.textBoxAZ.TabIndex = 15;
			this.textBoxAZ.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxAZ.Enter += new System.EventHandler(this.text_enter);
			this.textBoxAZ.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxAZ.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxAZ.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxAZ
			// 
			this.checkBoxAZ.AutoSize = true;
			this.checkBoxAZ.Location = new System.Drawing.Point(240, 40);
			this.checkBoxAZ.Name = "checkBoxAZ";
			this.checkBoxAZ.Size = new System.Drawing.Size(18, 17);
			this.checkBoxAZ.TabIndex = 14;
			this.checkBoxAZ.UseVisualStyleBackColor = true;
			this.checkBoxAZ.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// textBoxAY
			// 
			this.textBoxAY.Location = new System.Drawing.Point(179, 33);
			this.textBoxAY.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxAY.Name = "textBoxAY";
			this.textBoxAY.Size = new System.Drawing.Size(53, 22);
			this.textBoxAY.TabIndex = 13;
			this.textBoxAY.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxAY.Enter += new System.EventHandler(this.text_enter);
			this.textBoxAY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxAY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxAY.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxAY
			// 
			this.checkBoxAY.AutoSize = true;
			this.checkBoxAY.Location = new System.Drawing.Point(158, 40);
			this.checkBoxAY.Name = "checkBoxAY";
			this.checkBoxAY.Size = new System.Drawing.Size(18, 17);
			this.checkBoxAY.TabIndex = 12;
			this.checkBoxAY.UseVisualStyleBackColor = true;
			this.checkBoxAY.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// textBoxAX
			// 
			this.textBoxAX.Location = new System.Drawing.Point(96, 33);
			this.textBoxAX.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxAX.Name = "textBoxAX";
			this.textBoxAX.Size = new System.Drawing.Size(55, 22);
			this.textBoxAX.TabIndex = 11;
			this.textBoxAX.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxAX.Enter += new System.EventHandler(this.text_enter);
			this.textBoxAX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxAX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxAX.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxAX
			// 
			this.checkBoxAX.AutoSize = true;
			this.checkBoxAX.Location = new System.Drawing.Point(75, 40);
			this.checkBoxAX.Name = "checkBoxAX";
			this.checkBoxAX.Size = new System.Drawing.Size(18, 17);
			this.checkBoxAX.TabIndex = 10;
			this.checkBoxAX.UseVisualStyleBackColor = true;
			this.checkBoxAX.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// labelAN
			// 
			this.labelAN.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelAN.Location = new System.Drawing.Point(0, 93);
			this.labelAN.Name = "labelAN";
			this.labelAN.Size = new System.Drawing.Size(59, 17);
			this.labelAN.TabIndex = 23;
			this.labelAN.TabStop = true;
			this.labelAN.Text = "Angle ";
			// 
			// textBoxANZ
			// 
			this.textBoxANZ.Location = new System.Drawing.Point(261, 89);
			this.textBoxANZ.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxANZ.Name = "textBoxANZ";
			this.textBoxANZ.Size = new System.Drawing.Size(53, 22);
			this.textBoxANZ.TabIndex = 22;
			this.textBoxANZ.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxANZ.Enter += new System.EventHandler(this.text_enter);
			this.textBoxANZ.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxANZ.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxANZ.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxANZ
			// 
			this.checkBoxANZ.AutoSize = true;
			this.checkBoxANZ.Location = new System.Drawing.Point(240, 96);
			this.checkBoxANZ.Name = "checkBoxANZ";
			this.checkBoxANZ.Size = new System.Drawing.Size(18, 17);
			this.checkBoxANZ.TabIndex = 21;
			this.checkBoxANZ.UseVisualStyleBackColor = true;
			this.checkBoxANZ.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// textBoxANY
			// 
			this.textBoxANY.Location = new System.Drawing.Point(179, 89);
			this.textBoxANY.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxANY.Name = "textBoxANY";
			this.textBoxANY.Size = new System.Drawing.Size(53, 22);
			this.textBoxANY.TabIndex = 20;
			this.textBoxANY.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxANY.Enter += new System.EventHandler(this.text_enter);
			this.textBoxANY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxANY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxANY.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxANY
			// 
			this.checkBoxANY.AutoSize = true;
			this.checkBoxANY.Location = new System.Drawing.Point(158, 96);
			this.checkBoxANY.Name = "checkBoxANY";
			this.checkBoxANY.Size = new System.Drawing.Size(18, 17);
			this.checkBoxANY.TabIndex = 19;
			this.checkBoxANY.UseVisualStyleBackColor = true;
			this.checkBoxANY.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// textBoxANX
			// 
			this.textBoxANX.Location = new System.Drawing.Point(96, 89);
			this.textBoxANX.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxANX.Name = "textBoxANX";
			this.textBoxANX.Size = new System.Drawing.Size(55, 22);
			this.textBoxANX.TabIndex = 18;
			this.textBoxANX.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBoxANX.Enter += new System.EventHandler(this.text_enter);
			this.textBoxANX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBoxANX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxANX.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// checkBoxANX
			// 
			this.checkBoxANX.AutoSize = true;
			this.checkBoxANX.Location = new System.Drawing.Point(75, 96);
			this.checkBoxANX.Name = "checkBoxANX";
			this.checkBoxANX.Size = new System.Drawing.Size(18, 17);
			this.checkBoxANX.TabIndex = 17;
			this.checkBoxANX.UseVisualStyleBackColor = true;
			this.checkBoxANX.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// panelCaption
			// 
			this.panelCaption.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.panelCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCaption.Controls.Add(this.comboBoxConType);
			this.panelCaption.Controls.Add(this.labelCaption);
			this.panelCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCaption.Location = new System.Drawing.Point(5, 5);
			this.panelCaption.Name = "panelCaption";
			this.panelCaption.Size = new System.Drawing.Size(470, 24);
			this.panelCaption.TabIndex = 24;
			this.toolTips.SetToolTip(this.panelCaption, "Right click for options");
			this.panelCaption.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseClick);
			this.panelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelCaption_MouseDown);
			// 
			// comboBoxConType
			// 
			this.comboBoxConType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxConType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxConType.FormattingEnabled = true;
			this.comboBoxConType.Location = new System.Drawing.Point(310, -1);
			this.comboBoxConType.Name = "comboBoxConType";
			this.comboBoxConType.Size = new System.Drawing.Size(156, 24);
			this.comboBoxConType.TabIndex = 1;
			this.comboBoxConType.Click += new System.EventHandler(this.comboBoxConType_Click);
			// 
			// labelCaption
			// 
			this.labelCaption.AutoSize = true;
			this.labelCaption.ForeColor = System.Drawing.Color.White;
			this.labelCaption.Location = new System.Drawing.Point(3, 3);
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new System.Drawing.Size(46, 17);
			this.labelCaption.TabIndex = 0;
			this.labelCaption.Text = "label1";
			this.labelCaption.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseClick);
			this.labelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelCaption_MouseDown);
			// 
			// buttonSelect
			// 
			this.buttonSelect.Location = new System.Drawing.Point(6, 148);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(278, 31);
			this.buttonSelect.TabIndex = 28;
			this.buttonSelect.Text = "Driven by point (select in view)";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// panelXYZPoint
			// 
			this.panelXYZPoint.Controls.Add(this.textBoxAX);
			this.panelXYZPoint.Controls.Add(this.checkBoxRX);
			this.panelXYZPoint.Controls.Add(this.labelAN);
			this.panelXYZPoint.Controls.Add(this.textBoxRX);
			this.panelXYZPoint.Controls.Add(this.textBoxANZ);
			this.panelXYZPoint.Controls.Add(this.checkBoxRY);
			this.panelXYZPoint.Controls.Add(this.checkBoxANZ);
			this.panelXYZPoint.Controls.Add(this.textBoxRY);
			this.panelXYZPoint.Controls.Add(this.textBoxANY);
			this.panelXYZPoint.Controls.Add(this.checkBoxRZ);
			this.panelXYZPoint.Controls.Add(this.checkBoxANY);
			this.panelXYZPoint.Controls.Add(this.textBoxRZ);
			this.panelXYZPoint.Controls.Add(this.textBoxANX);
			this.panelXYZPoint.Controls.Add(this.labelX);
			this.panelXYZPoint.Controls.Add(this.checkBoxANX);
			this.panelXYZPoint.Controls.Add(this.labelY);
			this.panelXYZPoint.Controls.Add(this.labelA);
			this.panelXYZPoint.Controls.Add(this.labelZ);
			this.panelXYZPoint.Controls.Add(this.textBoxAZ);
			this.panelXYZPoint.Controls.Add(this.labelR);
			this.panelXYZPoint.Controls.Add(this.checkBoxAZ);
			this.panelXYZPoint.Controls.Add(this.checkBoxAX);
			this.panelXYZPoint.Controls.Add(this.textBoxAY);
			this.panelXYZPoint.Controls.Add(this.checkBoxAY);
			this.panelXYZPoint.Location = new System.Drawing.Point(6, 26);
			this.panelXYZPoint.Name = "panelXYZPoint";
			this.panelXYZPoint.Size = new System.Drawing.Size(402, 116);
			this.panelXYZPoint.TabIndex = 25;
			this.panelXYZPoint.TabStop = false;
			this.panelXYZPoint.Text = "Coordinates";
			this.panelXYZPoint.Enter += new System.EventHandler(this.panelXYZPoint_Enter);
			// 
			// checkBoxUsePolarCoordinates
			// 
			this.checkBoxUsePolarCoordinates.AutoSize = true;
			this.checkBoxUsePolarCoordinates.Location = new System.Drawing.Point(9, 3);
			this.checkBoxUsePolarCoordinates.Name = "checkBoxUsePolarCoordinates";
			this.checkBoxUsePolarCoordinates.Size = new System.Drawing.Size(178, 21);
			this.checkBoxUsePolarCoordinates.TabIndex = 30;
			this.checkBoxUsePolarCoordinates.Text = "Use Length and Angles";
			this.checkBoxUsePolarCoordinates.UseVisualStyleBackColor = true;
			this.checkBoxUsePolarCoordinates.CheckedChanged += new System.EventHandler(this.checkBoxUseLength_CheckedChanged);
			// 
			// unitTextBoxLength
			// 
			this.unitTextBoxLength.AllowEmpty = false;
			this.unitTextBoxLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.unitTextBoxLength.FixedLeft = 120;
			this.unitTextBoxLength.HasUnits = true;
			this.unitTextBoxLength.LabelText = "Length";
			this.unitTextBoxLength.Location = new System.Drawing.Point(19, 18);
			this.unitTextBoxLength.Margin = new System.Windows.Forms.Padding(0);
			this.unitTextBoxLength.Name = "unitTextBoxLength";
			this.unitTextBoxLength.ShowUnit = true;
			this.unitTextBoxLength.Size = new System.Drawing.Size(266, 25);
			this.unitTextBoxLength.TabIndex = 29;
			this.unitTextBoxLength.Value = double.NaN;
			// 
			// panelRefPoint
			// 
			this.panelRefPoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelRefPoint.Controls.Add(this.checkBoxOnBend);
			this.panelRefPoint.Controls.Add(this.labelUnit);
			this.panelRefPoint.Controls.Add(this.checkBoxFromEnd);
			this.panelRefPoint.Controls.Add(this.textBoxRelativeValue);
			this.panelRefPoint.Controls.Add(this.checkBoxIsRelativeValue);
			this.panelRefPoint.Location = new System.Drawing.Point(3, 5);
			this.panelRefPoint.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.panelRefPoint.Name = "panelRefPoint";
			this.panelRefPoint.Size = new System.Drawing.Size(446, 105);
			this.panelRefPoint.TabIndex = 26;
			this.panelRefPoint.TabStop = false;
			this.panelRefPoint.Text = "Ref Point";
			// 
			// checkBoxOnBend
			// 
			this.checkBoxOnBend.AutoSize = true;
			this.checkBoxOnBend.Location = new System.Drawing.Point(18, 48);
			this.checkBoxOnBend.Name = "checkBoxOnBend";
			this.checkBoxOnBend.Size = new System.Drawing.Size(85, 21);
			this.checkBoxOnBend.TabIndex = 4;
			this.checkBoxOnBend.Text = "On bend";
			this.checkBoxOnBend.UseVisualStyleBackColor = true;
			this.checkBoxOnBend.CheckedChanged += new System.EventHandler(this.checkBoxOnBend_CheckedChanged);
			// 
			// labelUnit
			// 
			this.labelUnit.AutoSize = true;
			this.labelUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelUnit.Location = new System.Drawing.Point(259, 75);
			this.labelUnit.Name = "labelUnit";
			this.labelUnit.Size = new System.Drawing.Size(46, 18);
			this.labelUnit.TabIndex = 3;
			this.labelUnit.Text = "label1";
			// 
			// checkBoxFromEnd
			// 
			this.checkBoxFromEnd.AutoSize = true;
			this.checkBoxFromEnd.Location = new System.Drawing.Point(18, 21);
			this.checkBoxFromEnd.Name = "checkBoxFromEnd";
			this.checkBoxFromEnd.Size = new System.Drawing.Size(249, 21);
			this.checkBoxFromEnd.TabIndex = 2;
			this.checkBoxFromEnd.Text = "Distance measured from next point";
			this.checkBoxFromEnd.UseVisualStyleBackColor = true;
			this.checkBoxFromEnd.CheckedChanged += new System.EventHandler(this.checkBoxFromStart_CheckedChanged);
			// 
			// textBoxRelativeValue
			// 
			this.textBoxRelativeValue.Location = new System.Drawing.Point(171, 75);
			this.textBoxRelativeValue.Name = "textBoxRelativeValue";
			this.textBoxRelativeValue.Size = new System.Drawing.Size(73, 22);
			this.textBoxRelativeValue.TabIndex = 1;
			this.textBoxRelativeValue.TextChanged += new System.EventHandler(this.textBoxRelativeValue_TextChanged);
			this.textBoxRelativeValue.Enter += new System.EventHandler(this.text_enter);
			this.textBoxRelativeValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxRelativeValue_KeyDown);
			this.textBoxRelativeValue.Leave += new System.EventHandler(this.textBoxRelativeValue_Leave);
			// 
			// checkBoxIsRelativeValue
			// 
			this.checkBoxIsRelativeValue.AutoSize = true;
			this.checkBoxIsRelativeValue.Location = new System.Drawing.Point(18, 75);
			this.checkBoxIsRelativeValue.Name = "checkBoxIsRelativeValue";
			this.checkBoxIsRelativeValue.Size = new System.Drawing.Size(141, 21);
			this.checkBoxIsRelativeValue.TabIndex = 0;
			this.checkBoxIsRelativeValue.Text = "Percentage value";
			this.checkBoxIsRelativeValue.UseVisualStyleBackColor = true;
			this.checkBoxIsRelativeValue.CheckedChanged += new System.EventHandler(this.checkBoxIsRelativeValue_CheckedChanged);
			// 
			// textBoxBendRadius
			// 
			this.textBoxBendRadius.Location = new System.Drawing.Point(18, 60);
			this.textBoxBendRadius.Name = "textBoxBendRadius";
			this.textBoxBendRadius.Size = new System.Drawing.Size(189, 22);
			this.textBoxBendRadius.TabIndex = 2;
			// 
			// checkBoxOverrideBendRadius
			// 
			this.checkBoxOverrideBendRadius.AutoSize = true;
			this.checkBoxOverrideBendRadius.Location = new System.Drawing.Point(18, 33);
			this.checkBoxOverrideBendRadius.Name = "checkBoxOverrideBendRadius";
			this.checkBoxOverrideBendRadius.Size = new System.Drawing.Size(164, 21);
			this.checkBoxOverrideBendRadius.TabIndex = 0;
			this.checkBoxOverrideBendRadius.Text = "Override bend radius";
			this.checkBoxOverrideBendRadius.UseVisualStyleBackColor = true;
			this.checkBoxOverrideBendRadius.CheckedChanged += new System.EventHandler(this.checkBoxOverrideBendRadius_CheckedChanged);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// panelBendOptions
			// 
			this.panelBendOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelBendOptions.Controls.Add(this.textBoxBendRadius);
			this.panelBendOptions.Controls.Add(this.checkBoxOverrideBendRadius);
			this.panelBendOptions.Location = new System.Drawing.Point(6, 6);
			this.panelBendOptions.Name = "panelBendOptions";
			this.panelBendOptions.Size = new System.Drawing.Size(440, 97);
			this.panelBendOptions.TabIndex = 29;
			this.panelBendOptions.TabStop = false;
			this.panelBendOptions.Text = "Override Bend Radius";
			// 
			// checkBoxCamMarker
			// 
			this.checkBoxCamMarker.AutoSize = true;
			this.checkBoxCamMarker.Location = new System.Drawing.Point(18, 21);
			this.checkBoxCamMarker.Name = "checkBoxCamMarker";
			this.checkBoxCamMarker.Size = new System.Drawing.Size(106, 21);
			this.checkBoxCamMarker.TabIndex = 32;
			this.checkBoxCamMarker.Text = "Cam Marker";
			this.checkBoxCamMarker.UseVisualStyleBackColor = true;
			this.checkBoxCamMarker.CheckedChanged += new System.EventHandler(this.checkBoxCamMarker_CheckedChanged);
			// 
			// groupBoxCamMarker
			// 
			this.groupBoxCamMarker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxCamMarker.Controls.Add(this.checkBoxCamMarker);
			this.groupBoxCamMarker.Location = new System.Drawing.Point(3, 3);
			this.groupBoxCamMarker.Name = "groupBoxCamMarker";
			this.groupBoxCamMarker.Size = new System.Drawing.Size(446, 57);
			this.groupBoxCamMarker.TabIndex = 31;
			this.groupBoxCamMarker.TabStop = false;
			this.groupBoxCamMarker.Text = "Cam marker";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageCoords);
			this.tabControl1.Controls.Add(this.tabPageBendRadius);
			this.tabControl1.Controls.Add(this.tabPageCamMarker);
			this.tabControl1.Controls.Add(this.tabPageRefPoint);
			this.tabControl1.Controls.Add(this.tabPageExtension);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(5, 29);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(470, 221);
			this.tabControl1.TabIndex = 32;
			// 
			// tabPageCoords
			// 
			this.tabPageCoords.Controls.Add(this.buttonSelect);
			this.tabPageCoords.Controls.Add(this.checkBoxUsePolarCoordinates);
			this.tabPageCoords.Controls.Add(this.groupBoxPolar);
			this.tabPageCoords.Controls.Add(this.panelXYZPoint);
			this.tabPageCoords.Location = new System.Drawing.Point(4, 25);
			this.tabPageCoords.Name = "tabPageCoords";
			this.tabPageCoords.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageCoords.Size = new System.Drawing.Size(462, 192);
			this.tabPageCoords.TabIndex = 0;
			this.tabPageCoords.Text = "Coordinates";
			this.tabPageCoords.UseVisualStyleBackColor = true;
			// 
			// groupBoxPolar
			// 
			this.groupBoxPolar.Controls.Add(this.unitTextBoxLength);
			this.groupBoxPolar.Controls.Add(this.unitTextBoxInclination);
			this.groupBoxPolar.Controls.Add(this.unitTextBoxAzimuth);
			this.groupBoxPolar.Location = new System.Drawing.Point(9, 198);
			this.groupBoxPolar.Name = "groupBoxPolar";
			this.groupBoxPolar.Size = new System.Drawing.Size(399, 111);
			this.groupBoxPolar.TabIndex = 33;
			this.groupBoxPolar.TabStop = false;
			this.groupBoxPolar.Text = "Length and angles";
			// 
			// unitTextBoxInclination
			// 
			this.unitTextBoxInclination.AllowEmpty = false;
			this.unitTextBoxInclination.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.unitTextBoxInclination.FixedLeft = 120;
			this.unitTextBoxInclination.HasUnits = false;
			this.unitTextBoxInclination.LabelText = "Angle Z";
			this.unitTextBoxInclination.Location = new System.Drawing.Point(19, 68);
			this.unitTextBoxInclination.Margin = new System.Windows.Forms.Padding(0);
			this.unitTextBoxInclination.Name = "unitTextBoxInclination";
			this.unitTextBoxInclination.ShowUnit = false;
			this.unitTextBoxInclination.Size = new System.Drawing.Size(266, 25);
			this.unitTextBoxInclination.TabIndex = 32;
			this.unitTextBoxInclination.Value = double.NaN;
			// 
			// unitTextBoxAzimuth
			// 
			this.unitTextBoxAzimuth.AllowEmpty = false;
			this.unitTextBoxAzimuth.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.unitTextBoxAzimuth.FixedLeft = 120;
			this.unitTextBoxAzimuth.HasUnits = false;
			this.unitTextBoxAzimuth.LabelText = "Angle X";
			this.unitTextBoxAzimuth.Location = new System.Drawing.Point(19, 43);
			this.unitTextBoxAzimuth.Margin = new System.Windows.Forms.Padding(0);
			this.unitTextBoxAzimuth.Name = "unitTextBoxAzimuth";
			this.unitTextBoxAzimuth.ShowUnit = false;
			this.unitTextBoxAzimuth.Size = new System.Drawing.Size(266, 25);
			this.unitTextBoxAzimuth.TabIndex = 31;
			this.unitTextBoxAzimuth.Value = double.NaN;
			// 
			// tabPageBendRadius
			// 
			this.tabPageBendRadius.Controls.Add(this.panelBendOptions);
			this.tabPageBendRadius.Location = new System.Drawing.Point(4, 25);
			this.tabPageBendRadius.Name = "tabPageBendRadius";
			this.tabPageBendRadius.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageBendRadius.Size = new System.Drawing.Size(452, 191);
			this.tabPageBendRadius.TabIndex = 1;
			this.tabPageBendRadius.Text = "Bend radius";
			this.tabPageBendRadius.UseVisualStyleBackColor = true;
			// 
			// tabPageCamMarker
			// 
			this.tabPageCamMarker.Controls.Add(this.groupBoxCamMarker);
			this.tabPageCamMarker.Location = new System.Drawing.Point(4, 25);
			this.tabPageCamMarker.Name = "tabPageCamMarker";
			this.tabPageCamMarker.Size = new System.Drawing.Size(452, 191);
			this.tabPageCamMarker.TabIndex = 2;
			this.tabPageCamMarker.Text = "Cam marker";
			this.tabPageCamMarker.UseVisualStyleBackColor = true;
			// 
			// tabPageRefPoint
			// 
			this.tabPageRefPoint.Controls.Add(this.panelRefPoint);
			this.tabPageRefPoint.Location = new System.Drawing.Point(4, 25);
			this.tabPageRefPoint.Name = "tabPageRefPoint";
			this.tabPageRefPoint.Size = new System.Drawing.Size(452, 191);
			this.tabPageRefPoint.TabIndex = 3;
			this.tabPageRefPoint.Text = "Ref Point";
			this.tabPageRefPoint.UseVisualStyleBackColor = true;
			// 
			// tabPageExtension
			// 
			this.tabPageExtension.Controls.Add(this.groupBoxExtension);
			this.tabPageExtension.Location = new System.Drawing.Point(4, 25);
			this.tabPageExtension.Name = "tabPageExtension";
			this.tabPageExtension.Size = new System.Drawing.Size(452, 191);
			this.tabPageExtension.TabIndex = 4;
			this.tabPageExtension.Text = "Extension";
			this.tabPageExtension.UseVisualStyleBackColor = true;
			// 
			// groupBoxExtension
			// 
			this.groupBoxExtension.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxExtension.Controls.Add(this.textBoxExtension);
			this.groupBoxExtension.Location = new System.Drawing.Point(3, 3);
			this.groupBoxExtension.Name = "groupBoxExtension";
			this.groupBoxExtension.Size = new System.Drawing.Size(440, 58);
			this.groupBoxExtension.TabIndex = 31;
			this.groupBoxExtension.TabStop = false;
			this.groupBoxExtension.Text = "Extension of start or end";
			// 
			// textBoxExtension
			// 
			this.textBoxExtension.Location = new System.Drawing.Point(18, 21);
			this.textBoxExtension.Name = "textBoxExtension";
			this.textBoxExtension.Size = new System.Drawing.Size(189, 22);
			this.textBoxExtension.TabIndex = 30;
			// 
			// PointEditCtrlEx
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.panelCaption);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "PointEditCtrlEx";
			this.Padding = new System.Windows.Forms.Padding(5);
			this.Size = new System.Drawing.Size(480, 255);
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.panelXYZPoint.ResumeLayout(false);
			this.panelXYZPoint.PerformLayout();
			this.panelRefPoint.ResumeLayout(false);
			this.panelRefPoint.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.panelBendOptions.ResumeLayout(false);
			this.panelBendOptions.PerformLayout();
			this.groupBoxCamMarker.ResumeLayout(false);
			this.groupBoxCamMarker.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPageCoords.ResumeLayout(false);
			this.tabPageCoords.PerformLayout();
			this.groupBoxPolar.ResumeLayout(false);
			this.tabPageBendRadius.ResumeLayout(false);
			this.tabPageCamMarker.ResumeLayout(false);
			this.tabPageRefPoint.ResumeLayout(false);
			this.tabPageExtension.ResumeLayout(false);
			this.groupBoxExtension.ResumeLayout(false);
			this.groupBoxExtension.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox checkBoxRX;
		private System.Windows.Forms.TextBox textBoxRX;
		private System.Windows.Forms.TextBox textBoxRY;
		private System.Windows.Forms.CheckBox checkBoxRY;
		private System.Windows.Forms.TextBox textBoxRZ;
		private System.Windows.Forms.CheckBox checkBoxRZ;
		private System.Windows.Forms.Label labelX;
		private System.Windows.Forms.Label labelY;
		private System.Windows.Forms.Label labelZ;
		private System.Windows.Forms.TextBox textBoxAZ;
		private System.Windows.Forms.CheckBox checkBoxAZ;
		private System.Windows.Forms.TextBox textBoxAY;
		private System.Windows.Forms.CheckBox checkBoxAY;
		private System.Windows.Forms.TextBox textBoxAX;
		private System.Windows.Forms.CheckBox checkBoxAX;
		private System.Windows.Forms.LinkLabel labelR;
		private System.Windows.Forms.LinkLabel labelA;
		private System.Windows.Forms.Label labelAN;
		private System.Windows.Forms.TextBox textBoxANZ;
		private System.Windows.Forms.CheckBox checkBoxANZ;
		private System.Windows.Forms.TextBox textBoxANY;
		private System.Windows.Forms.CheckBox checkBoxANY;
		private System.Windows.Forms.TextBox textBoxANX;
		private System.Windows.Forms.CheckBox checkBoxANX;
		private System.Windows.Forms.Panel panelCaption;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.Label labelCaption;
		private System.Windows.Forms.ComboBox comboBoxConType;
		private System.Windows.Forms.GroupBox panelXYZPoint;
		private System.Windows.Forms.GroupBox panelRefPoint;
		private System.Windows.Forms.TextBox textBoxRelativeValue;
		private System.Windows.Forms.CheckBox checkBoxIsRelativeValue;
		private System.Windows.Forms.Button buttonSelect;
		private System.Windows.Forms.CheckBox checkBoxFromEnd;
		private System.Windows.Forms.Label labelUnit;
		private System.Windows.Forms.TextBox textBoxBendRadius;
		private System.Windows.Forms.CheckBox checkBoxOverrideBendRadius;
		private System.Windows.Forms.CheckBox checkBoxOnBend;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.GroupBox panelBendOptions;
		private System.Windows.Forms.CheckBox checkBoxCamMarker;
		private System.Windows.Forms.GroupBox groupBoxCamMarker;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageCoords;
		private System.Windows.Forms.TabPage tabPageBendRadius;
		private System.Windows.Forms.TabPage tabPageCamMarker;
		private System.Windows.Forms.TabPage tabPageRefPoint;
		private System.Windows.Forms.TabPage tabPageExtension;
		private System.Windows.Forms.GroupBox groupBoxExtension;
		private System.Windows.Forms.TextBox textBoxExtension;
		private System.Windows.Forms.CheckBox checkBoxUsePolarCoordinates;
		private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxLength;
		private System.Windows.Forms.GroupBox groupBoxPolar;
		private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxInclination;
		private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxAzimuth;
	}
}
