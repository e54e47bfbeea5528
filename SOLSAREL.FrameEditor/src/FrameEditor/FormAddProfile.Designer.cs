namespace FrameEditor {
    partial class FormAddProfile {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageRound = new System.Windows.Forms.TabPage();
            this.unitTextBoxWallthickness = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxDiameter = new SOLSAREL.UI.Utils.UnitTextBox();
            this.tabPageRectangle = new System.Windows.Forms.TabPage();
            this.unitTextBoxWallThicknessRect = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxHeight = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxWidth = new SOLSAREL.UI.Utils.UnitTextBox();
            this.panelViewPlaceHolder = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxAddToFavorites = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageRound.SuspendLayout();
            this.tabPageRectangle.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(12, 8);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.checkBoxAddToFavorites);
            this.splitContainer1.Panel2.Controls.Add(this.panelViewPlaceHolder);
            this.splitContainer1.Size = new System.Drawing.Size(410, 188);
            this.splitContainer1.SplitterDistance = 244;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageRound);
            this.tabControl1.Controls.Add(this.tabPageRectangle);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(244, 188);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageRound
            // 
            this.tabPageRound.Controls.Add(this.unitTextBoxWallthickness);
            this.tabPageRound.Controls.Add(this.unitTextBoxDiameter);
            this.tabPageRound.Location = new System.Drawing.Point(4, 22);
            this.tabPageRound.Name = "tabPageRound";
            this.tabPageRound.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRound.Size = new System.Drawing.Size(236, 162);
            this.tabPageRound.TabIndex = 0;
            this.tabPageRound.Text = "Round";
            this.tabPageRound.UseVisualStyleBackColor = true;
            // 
            // unitTextBoxWallthickness
            // 
            this.unitTextBoxWallthickness.LabelText = "Thickness";
            this.unitTextBoxWallthickness.Location = new System.Drawing.Point(6, 49);
            this.unitTextBoxWallthickness.Name = "unitTextBoxWallthickness";
            this.unitTextBoxWallthickness.Size = new System.Drawing.Size(222, 28);
            this.unitTextBoxWallthickness.TabIndex = 1;
            this.unitTextBoxWallthickness.Value = double.NaN;
            this.unitTextBoxWallthickness.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            // 
            // unitTextBoxDiameter
            // 
            this.unitTextBoxDiameter.LabelText = "Diameter";
            this.unitTextBoxDiameter.Location = new System.Drawing.Point(6, 15);
            this.unitTextBoxDiameter.Name = "unitTextBoxDiameter";
            this.unitTextBoxDiameter.Size = new System.Drawing.Size(222, 28);
            this.unitTextBoxDiameter.TabIndex = 0;
            this.unitTextBoxDiameter.Value = double.NaN;
            this.unitTextBoxDiameter.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            // 
            // tabPageRectangle
            // 
            this.tabPageRectangle.Controls.Add(this.unitTextBoxWallThicknessRect);
            this.tabPageRectangle.Controls.Add(this.unitTextBoxHeight);
            this.tabPageRectangle.Controls.Add(this.unitTextBoxWidth);
            this.tabPageRectangle.Location = new System.Drawing.Point(4, 22);
            this.tabPageRectangle.Name = "tabPageRectangle";
            this.tabPageRectangle.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRectangle.Size = new System.Drawing.Size(223, 130);
            this.tabPageRectangle.TabIndex = 1;
            this.tabPageRectangle.Text = "Rectangular";
            this.tabPageRectangle.UseVisualStyleBackColor = true;
            // 
            // unitTextBoxWallThicknessRect
            // 
            this.unitTextBoxWallThicknessRect.LabelText = "Wallthickness";
            this.unitTextBoxWallThicknessRect.Location = new System.Drawing.Point(6, 83);
            this.unitTextBoxWallThicknessRect.Name = "unitTextBoxWallThicknessRect";
            this.unitTextBoxWallThicknessRect.Size = new System.Drawing.Size(216, 28);
            this.unitTextBoxWallThicknessRect.TabIndex = 2;
            this.unitTextBoxWallThicknessRect.Value = double.NaN;
            this.unitTextBoxWallThicknessRect.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            // 
            // unitTextBoxHeight
            // 
            this.unitTextBoxHeight.LabelText = "Height";
            this.unitTextBoxHeight.Location = new System.Drawing.Point(6, 49);
            this.unitTextBoxHeight.Name = "unitTextBoxHeight";
            this.unitTextBoxHeight.Size = new System.Drawing.Size(216, 28);
            this.unitTextBoxHeight.TabIndex = 1;
            this.unitTextBoxHeight.Value = double.NaN;
            this.unitTextBoxHeight.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            // 
            // unitTextBoxWidth
            // 
            this.unitTextBoxWidth.LabelText = "Width";
            this.unitTextBoxWidth.Location = new System.Drawing.Point(6, 15);
            this.unitTextBoxWidth.Name = "unitTextBoxWidth";
            this.unitTextBoxWidth.Size = new System.Drawing.Size(216, 28);
            this.unitTextBoxWidth.TabIndex = 0;
            this.unitTextBoxWidth.Value = double.NaN;
            this.unitTextBoxWidth.ValueChanged += new System.Action(this.unitTextBox_ValueChanged);
            // 
            // panelViewPlaceHolder
            // 
            this.panelViewPlaceHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelViewPlaceHolder.Location = new System.Drawing.Point(0, 0);
            this.panelViewPlaceHolder.Name = "panelViewPlaceHolder";
            this.panelViewPlaceHolder.Size = new System.Drawing.Size(159, 152);
            this.panelViewPlaceHolder.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.Location = new System.Drawing.Point(13, 202);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(347, 202);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxAddToFavorites
            // 
            this.checkBoxAddToFavorites.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxAddToFavorites.AutoSize = true;
            this.checkBoxAddToFavorites.Checked = true;
            this.checkBoxAddToFavorites.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAddToFavorites.Location = new System.Drawing.Point(12, 158);
            this.checkBoxAddToFavorites.Name = "checkBoxAddToFavorites";
            this.checkBoxAddToFavorites.Size = new System.Drawing.Size(100, 17);
            this.checkBoxAddToFavorites.TabIndex = 1;
            this.checkBoxAddToFavorites.Text = "Add to favorites";
            this.checkBoxAddToFavorites.UseVisualStyleBackColor = true;
            // 
            // FormAddProfile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 237);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormAddProfile";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Profile";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageRound.ResumeLayout(false);
            this.tabPageRectangle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageRound;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxWallthickness;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxDiameter;
        private System.Windows.Forms.TabPage tabPageRectangle;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxWallThicknessRect;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxHeight;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxWidth;
        private System.Windows.Forms.Panel panelViewPlaceHolder;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.CheckBox checkBoxAddToFavorites;
    }
}
