namespace SOLSAREL.CutAnimationView
{
    partial class TubeAnimationView
    {
        /// <summary>
        /// Verplichte ontwerpervariabele.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Gebruikte resources opschonen.
        /// </summary>
        /// <param name="disposing">True als beheerde resources moeten worden verwijderd; anders False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Deze methode mag niet worden gewijzigd. Gebruik de code-editor niet
        /// om de inhoud van deze methode te wijzigen.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TubeAnimationView));
			this.infoText = new System.Windows.Forms.RichTextInfoControl();
			this.listViewGCode = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.panelView3D = new System.Windows.Forms.Panel();
			this.ToolsPanel = new System.Windows.Forms.Panel();
			this.buttonNextContour = new System.Windows.Forms.Button();
			this.buttonPrevContour = new System.Windows.Forms.Button();
			this.buttonGCode = new System.Windows.Forms.Button();
			this.buttonMin = new System.Windows.Forms.Button();
			this.buttonPlus = new System.Windows.Forms.Button();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.buttonAnimate = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.trackBarSpeed = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.ToolsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).BeginInit();
			this.SuspendLayout();
			// 
			// infoText
			// 
			this.infoText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.infoText.Location = new System.Drawing.Point(168, 168);
			this.infoText.Name = "infoText";
			this.infoText.NameLength = 20;
			this.infoText.Size = new System.Drawing.Size(184, 143);
			this.infoText.TabIndex = 2;
			this.infoText.Text = "";
			this.infoText.WordWrap = false;
			// 
			// listViewGCode
			// 
			this.listViewGCode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewGCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewGCode.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listViewGCode.FullRowSelect = true;
			this.listViewGCode.GridLines = true;
			this.listViewGCode.HideSelection = false;
			this.listViewGCode.LabelWrap = false;
			this.listViewGCode.Location = new System.Drawing.Point(41, 184);
			this.listViewGCode.MultiSelect = false;
			this.listViewGCode.Name = "listViewGCode";
			this.listViewGCode.OwnerDraw = true;
			this.listViewGCode.Size = new System.Drawing.Size(261, 86);
			this.listViewGCode.TabIndex = 1;
			this.listViewGCode.UseCompatibleStateImageBehavior = false;
			this.listViewGCode.View = System.Windows.Forms.View.List;
			this.listViewGCode.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewGCode_DrawColumnHeader);
			this.listViewGCode.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.listViewGCode_DrawItem);
			this.listViewGCode.SelectedIndexChanged += new System.EventHandler(this.listViewGCode_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "G-Code";
			this.columnHeader1.Width = 600;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Location = new System.Drawing.Point(401, 142);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(205, 214);
			this.tabControl1.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.panelView3D);
			this.tabPage1.Location = new System.Drawing.Point(4, 26);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(197, 184);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "3D view";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// panelView3D
			// 
			this.panelView3D.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelView3D.Location = new System.Drawing.Point(3, 3);
			this.panelView3D.Name = "panelView3D";
			this.panelView3D.Size = new System.Drawing.Size(191, 178);
			this.panelView3D.TabIndex = 0;
			// 
			// ToolsPanel
			// 
			this.ToolsPanel.Controls.Add(this.label1);
			this.ToolsPanel.Controls.Add(this.trackBarSpeed);
			this.ToolsPanel.Controls.Add(this.buttonNextContour);
			this.ToolsPanel.Controls.Add(this.buttonPrevContour);
			this.ToolsPanel.Controls.Add(this.buttonGCode);
			this.ToolsPanel.Controls.Add(this.buttonMin);
			this.ToolsPanel.Controls.Add(this.buttonPlus);
			this.ToolsPanel.Controls.Add(this.trackBar1);
			this.ToolsPanel.Controls.Add(this.buttonAnimate);
			this.ToolsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.ToolsPanel.Location = new System.Drawing.Point(0, 0);
			this.ToolsPanel.Name = "ToolsPanel";
			this.ToolsPanel.Size = new System.Drawing.Size(889, 101);
			this.ToolsPanel.TabIndex = 1;
			// 
			// buttonNextContour
			// 
			this.buttonNextContour.Location = new System.Drawing.Point(483, 36);
			this.buttonNextContour.Name = "buttonNextContour";
			this.buttonNextContour.Size = new System.Drawing.Size(31, 25);
			this.buttonNextContour.TabIndex = 8;
			this.buttonNextContour.Text = ">";
			this.toolTip1.SetToolTip(this.buttonNextContour, "Next contour");
			this.buttonNextContour.UseVisualStyleBackColor = true;
			this.buttonNextContour.Click += new System.EventHandler(this.buttonNextContour_Click);
			// 
			// buttonPrevContour
			// 
			this.buttonPrevContour.Location = new System.Drawing.Point(156, 36);
			this.buttonPrevContour.Name = "buttonPrevContour";
			this.buttonPrevContour.Size = new System.Drawing.Size(31, 25);
			this.buttonPrevContour.TabIndex = 7;
			this.buttonPrevContour.Text = "<";
			this.toolTip1.SetToolTip(this.buttonPrevContour, "Previous contour");
			this.buttonPrevContour.UseVisualStyleBackColor = true;
			this.buttonPrevContour.Click += new System.EventHandler(this.buttonPrevContour_Click);
			// 
			// buttonGCode
			// 
			this.buttonGCode.Location = new System.Drawing.Point(537, 36);
			this.buttonGCode.Name = "buttonGCode";
			this.buttonGCode.Size = new System.Drawing.Size(87, 25);
			this.buttonGCode.TabIndex = 6;
			this.buttonGCode.Text = "G code";
			this.buttonGCode.UseVisualStyleBackColor = true;
			this.buttonGCode.Click += new System.EventHandler(this.buttonGCode_Click);
			// 
			// buttonMin
			// 
			this.buttonMin.Location = new System.Drawing.Point(193, 36);
			this.buttonMin.Name = "buttonMin";
			this.buttonMin.Size = new System.Drawing.Size(31, 25);
			this.buttonMin.TabIndex = 3;
			this.buttonMin.Text = "-";
			this.buttonMin.UseVisualStyleBackColor = true;
			this.buttonMin.Click += new System.EventHandler(this.buttonMin_Click);
			// 
			// buttonPlus
			// 
			this.buttonPlus.Location = new System.Drawing.Point(446, 36);
			this.buttonPlus.Name = "buttonPlus";
			this.buttonPlus.Size = new System.Drawing.Size(31, 25);
			this.buttonPlus.TabIndex = 2;
			this.buttonPlus.Text = "+";
			this.buttonPlus.UseVisualStyleBackColor = true;
			this.buttonPlus.Click += new System.EventHandler(this.buttonPlus_Click);
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(230, 36);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(200, 56);
			this.trackBar1.SmallChange = 5;
			this.trackBar1.TabIndex = 1;
			this.trackBar1.TickFrequency = 2;
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
			// 
			// buttonAnimate
			// 
			this.buttonAnimate.Location = new System.Drawing.Point(25, 36);
			this.buttonAnimate.Name = "buttonAnimate";
			this.buttonAnimate.Size = new System.Drawing.Size(87, 25);
			this.buttonAnimate.TabIndex = 0;
			this.buttonAnimate.Text = "Animate";
			this.buttonAnimate.UseVisualStyleBackColor = true;
			this.buttonAnimate.Click += new System.EventHandler(this.buttonAnimate_Click);
			// 
			// trackBarSpeed
			// 
			this.trackBarSpeed.Location = new System.Drawing.Point(646, 36);
			this.trackBarSpeed.Maximum = 100;
			this.trackBarSpeed.Name = "trackBarSpeed";
			this.trackBarSpeed.Size = new System.Drawing.Size(162, 56);
			this.trackBarSpeed.TabIndex = 9;
			this.trackBarSpeed.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarSpeed.Scroll += new System.EventHandler(this.trackBarSpeed_Scroll_1);
			this.trackBarSpeed.ValueChanged += new System.EventHandler(this.trackBarSpeed_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(653, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 17);
			this.label1.TabIndex = 10;
			this.label1.Text = "Animation Speed";
			// 
			// TubeAnimationView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(889, 409);
			this.Controls.Add(this.listViewGCode);
			this.Controls.Add(this.infoText);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.ToolsPanel);
			this.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TubeAnimationView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Animate";
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.ToolsPanel.ResumeLayout(false);
			this.ToolsPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel ToolsPanel;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Button buttonAnimate;
        private System.Windows.Forms.Button buttonMin;
        private System.Windows.Forms.Button buttonPlus;
        private System.Windows.Forms.Panel panelView3D;
        private System.Windows.Forms.Button buttonGCode;
        private System.Windows.Forms.ListView listViewGCode;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.RichTextInfoControl infoText;
        private System.Windows.Forms.Button buttonNextContour;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonPrevContour;
        private System.Windows.Forms.TrackBar trackBarSpeed;
        private System.Windows.Forms.Label label1;
    }
}
