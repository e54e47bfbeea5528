namespace VelviZa.Unbending
{
    partial class BentView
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BentView));
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            buttonReverse = new System.Windows.Forms.Button();
            comboBoxDieType = new System.Windows.Forms.ComboBox();
            trackBar1 = new System.Windows.Forms.TrackBar();
            buttonPrev = new System.Windows.Forms.Button();
            buttonNext = new System.Windows.Forms.Button();
            buttonAnimate = new System.Windows.Forms.Button();
            panelBendItems = new System.Windows.Forms.Panel();
            panelBendInfoPlaceholder = new System.Windows.Forms.Panel();
            panelAnimationInfo = new System.Windows.Forms.Panel();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPageAnimationView = new System.Windows.Forms.TabPage();
            splitContainer6 = new System.Windows.Forms.SplitContainer();
            panelBendTable = new System.Windows.Forms.Panel();
            panelView = new System.Windows.Forms.Panel();
            tabPageDimensionView = new System.Windows.Forms.TabPage();
            panelDimensionView = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            buttonPrint = new System.Windows.Forms.Button();
            imageListButtons = new System.Windows.Forms.ImageList(components);
            ((System.ComponentModel.ISupportInitialize)trackBar1).BeginInit();
            tabControl1.SuspendLayout();
            tabPageAnimationView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer6).BeginInit();
            splitContainer6.Panel1.SuspendLayout();
            splitContainer6.Panel2.SuspendLayout();
            splitContainer6.SuspendLayout();
            tabPageDimensionView.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // buttonReverse
            // 
            buttonReverse.Location = new System.Drawing.Point(622, 28);
            buttonReverse.Name = "buttonReverse";
            buttonReverse.Size = new System.Drawing.Size(134, 28);
            buttonReverse.TabIndex = 15;
            buttonReverse.Text = "Reverese Tube";
            buttonReverse.UseVisualStyleBackColor = true;
            buttonReverse.Click += buttonReverse_Click;
            // 
            // comboBoxDieType
            // 
            comboBoxDieType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxDieType.FormattingEnabled = true;
            comboBoxDieType.Items.AddRange(new object[] { "Static Die", "Rotating Die" });
            comboBoxDieType.Location = new System.Drawing.Point(455, 28);
            comboBoxDieType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            comboBoxDieType.Name = "comboBox1";
            comboBoxDieType.Size = new System.Drawing.Size(160, 24);
            comboBoxDieType.TabIndex = 4;
            comboBoxDieType.SelectedIndexChanged += comboBoxDieType_SelectedIndexChanged;
            // 
            // trackBar1
            // 
            trackBar1.AutoSize = false;
            trackBar1.Location = new System.Drawing.Point(166, 27);
            trackBar1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            trackBar1.Maximum = 100;
            trackBar1.Name = "trackBar1";
            trackBar1.Size = new System.Drawing.Size(200, 28);
            trackBar1.TabIndex = 3;
            trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            trackBar1.Value = 1;
            trackBar1.Scroll += trackBar1_Scroll;
            // 
            // buttonPrev
            // 
            buttonPrev.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonPrev.Image resource
            buttonPrev.Location = new System.Drawing.Point(142, 27);
            buttonPrev.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            buttonPrev.Name = "buttonPrev";
            buttonPrev.Size = new System.Drawing.Size(28, 28);
            buttonPrev.TabIndex = 2;
            buttonPrev.Text = "-";
            buttonPrev.UseVisualStyleBackColor = true;
            buttonPrev.Click += buttonPrev_Click;
            // 
            // buttonNext
            // 
            buttonNext.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonNext.Image resource
            buttonNext.Location = new System.Drawing.Point(374, 27);
            buttonNext.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new System.Drawing.Size(31, 28);
            buttonNext.TabIndex = 1;
            buttonNext.Text = "+";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += buttonNext_Click;
            // 
            // buttonAnimate
            // 
            buttonAnimate.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonAnimate.Image resource
            buttonAnimate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonAnimate.Location = new System.Drawing.Point(19, 27);
            buttonAnimate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            buttonAnimate.Name = "buttonAnimate";
            buttonAnimate.Size = new System.Drawing.Size(100, 28);
            buttonAnimate.TabIndex = 0;
            buttonAnimate.Text = "Start";
            buttonAnimate.UseVisualStyleBackColor = true;
            buttonAnimate.Click += buttonAnimate_Click;
            // 
            // panelBendItems
            // 
            panelBendItems.BackColor = System.Drawing.Color.White;
            panelBendItems.Location = new System.Drawing.Point(19, 109);
            panelBendItems.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            panelBendItems.Name = "panelBendItems";
            panelBendItems.Size = new System.Drawing.Size(127, 134);
            panelBendItems.TabIndex = 1;
            // 
            // panelBendInfoPlaceholder
            // 
            panelBendInfoPlaceholder.Location = new System.Drawing.Point(555, 130);
            panelBendInfoPlaceholder.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            panelBendInfoPlaceholder.Name = "panelBendInfo";
            panelBendInfoPlaceholder.Size = new System.Drawing.Size(116, 53);
            panelBendInfoPlaceholder.TabIndex = 0;
            // 
            // panelAnimationInfo
            // 
            panelAnimationInfo.Location = new System.Drawing.Point(555, 201);
            panelAnimationInfo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            panelAnimationInfo.Name = "panelAnimationInfo";
            panelAnimationInfo.Size = new System.Drawing.Size(123, 42);
            panelAnimationInfo.TabIndex = 1;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPageAnimationView);
            tabControl1.Controls.Add(tabPageDimensionView);
            tabControl1.Location = new System.Drawing.Point(173, 119);
            tabControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(323, 232);
            tabControl1.TabIndex = 1;
            // 
            // tabPageAnimationView
            // 
            tabPageAnimationView.Controls.Add(splitContainer6);
            tabPageAnimationView.Location = new System.Drawing.Point(4, 25);
            tabPageAnimationView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            tabPageAnimationView.Name = "tabPageAnimationView";
            tabPageAnimationView.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            tabPageAnimationView.Size = new System.Drawing.Size(315, 203);
            tabPageAnimationView.TabIndex = 0;
            tabPageAnimationView.Text = "Animation view";
            tabPageAnimationView.UseVisualStyleBackColor = true;
            // 
            // splitContainer6
            // 
            splitContainer6.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer6.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer6.Location = new System.Drawing.Point(4, 4);
            splitContainer6.Name = "splitContainer6";
            splitContainer6.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer6.Panel1
            // 
            splitContainer6.Panel1.Controls.Add(panelBendTable);
            // 
            // splitContainer6.Panel2
            // 
            splitContainer6.Panel2.Controls.Add(panelView);
            splitContainer6.Size = new System.Drawing.Size(307, 195);
            splitContainer6.SplitterDistance = 119;
            splitContainer6.TabIndex = 1;
            // 
            // panelBendTable
            // 
            panelBendTable.Dock = System.Windows.Forms.DockStyle.Fill;
            panelBendTable.Location = new System.Drawing.Point(0, 0);
            panelBendTable.Name = "panelBendTable";
            panelBendTable.Size = new System.Drawing.Size(307, 119);
            panelBendTable.TabIndex = 2;
            // 
            // panelView
            // 
            panelView.Dock = System.Windows.Forms.DockStyle.Fill;
            panelView.Location = new System.Drawing.Point(0, 0);
            panelView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            panelView.Name = "panelView";
            panelView.Size = new System.Drawing.Size(307, 72);
            panelView.TabIndex = 0;
            // 
            // tabPageDimensionView
            // 
            tabPageDimensionView.Controls.Add(panelDimensionView);
            tabPageDimensionView.Location = new System.Drawing.Point(4, 25);
            tabPageDimensionView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            tabPageDimensionView.Name = "tabPageDimensionView";
            tabPageDimensionView.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            tabPageDimensionView.Size = new System.Drawing.Size(315, 203);
            tabPageDimensionView.TabIndex = 1;
            tabPageDimensionView.Text = "Dimensions";
            tabPageDimensionView.UseVisualStyleBackColor = true;
            // 
            // panelDimensionView
            // 
            panelDimensionView.Dock = System.Windows.Forms.DockStyle.Fill;
            panelDimensionView.Location = new System.Drawing.Point(4, 4);
            panelDimensionView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            panelDimensionView.Name = "panelDimensionView";
            panelDimensionView.Size = new System.Drawing.Size(307, 195);
            panelDimensionView.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.Controls.Add(buttonPrint);
            panel2.Controls.Add(buttonReverse);
            panel2.Controls.Add(buttonAnimate);
            panel2.Controls.Add(buttonNext);
            panel2.Controls.Add(comboBoxDieType);
            panel2.Controls.Add(buttonPrev);
            panel2.Controls.Add(trackBar1);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(1012, 86);
            panel2.TabIndex = 4;
            // 
            // buttonPrint
            // 
            buttonPrint.Location = new System.Drawing.Point(762, 28);
            buttonPrint.Name = "buttonPrint";
            buttonPrint.Size = new System.Drawing.Size(206, 28);
            buttonPrint.TabIndex = 16;
            buttonPrint.Text = "Print out cutting template drawings";
            buttonPrint.UseVisualStyleBackColor = true;
            buttonPrint.Click += buttonPrint_Click;
            // 
            // imageListButtons
            // 
            for (int i = 0; i < 40; i++) imageListButtons.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageListButtons.ImageStream resource
            imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            imageListButtons.Images.SetKeyName(0, "center-alignment.png");
            imageListButtons.Images.SetKeyName(1, "circle.png");
            imageListButtons.Images.SetKeyName(2, "circle-1.png");
            imageListButtons.Images.SetKeyName(3, "circle-2.png");
            imageListButtons.Images.SetKeyName(4, "cone.png");
            imageListButtons.Images.SetKeyName(5, "corner.png");
            imageListButtons.Images.SetKeyName(6, "cube.png");
            imageListButtons.Images.SetKeyName(7, "cube-1.png");
            imageListButtons.Images.SetKeyName(8, "cube-2.png");
            imageListButtons.Images.SetKeyName(9, "cube-3.png");
            imageListButtons.Images.SetKeyName(10, "cylinder.png");
            imageListButtons.Images.SetKeyName(11, "dimensions.png");
            imageListButtons.Images.SetKeyName(12, "exclude.png");
            imageListButtons.Images.SetKeyName(13, "fit.png");
            imageListButtons.Images.SetKeyName(14, "fullscreen.png");
            imageListButtons.Images.SetKeyName(15, "hexagon.png");
            imageListButtons.Images.SetKeyName(16, "interface.png");
            imageListButtons.Images.SetKeyName(17, "intersection.png");
            imageListButtons.Images.SetKeyName(18, "layer.png");
            imageListButtons.Images.SetKeyName(19, "layer-1.png");
            imageListButtons.Images.SetKeyName(20, "left-alignment.png");
            imageListButtons.Images.SetKeyName(21, "move.png");
            imageListButtons.Images.SetKeyName(22, "move-1.png");
            imageListButtons.Images.SetKeyName(23, "reflection.png");
            imageListButtons.Images.SetKeyName(24, "resize.png");
            imageListButtons.Images.SetKeyName(25, "right-alignment.png");
            imageListButtons.Images.SetKeyName(26, "ring.png");
            imageListButtons.Images.SetKeyName(27, "rotate.png");
            imageListButtons.Images.SetKeyName(28, "rotate-1.png");
            imageListButtons.Images.SetKeyName(29, "scale.png");
            imageListButtons.Images.SetKeyName(30, "square.png");
            imageListButtons.Images.SetKeyName(31, "square-1.png");
            imageListButtons.Images.SetKeyName(32, "squares.png");
            imageListButtons.Images.SetKeyName(33, "star.png");
            imageListButtons.Images.SetKeyName(34, "surface.png");
            imageListButtons.Images.SetKeyName(35, "transform.png");
            imageListButtons.Images.SetKeyName(36, "trim.png");
            imageListButtons.Images.SetKeyName(37, "unite.png");
            imageListButtons.Images.SetKeyName(38, "vertical-alignment.png");
            imageListButtons.Images.SetKeyName(39, "vertical-alignment-1.png");
            // 
            // BentView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1012, 452);
            Controls.Add(panelAnimationInfo);
            Controls.Add(panelBendInfoPlaceholder);
            Controls.Add(tabControl1);
            Controls.Add(panelBendItems);
            Controls.Add(panel2);
            // The $this.Icon resource is missing: the form keeps the default icon.
            Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Name = "FormUnbending";
            Text = "Bending tube";
            ((System.ComponentModel.ISupportInitialize)trackBar1).EndInit();
            tabControl1.ResumeLayout(false);
            tabPageAnimationView.ResumeLayout(false);
            splitContainer6.Panel1.ResumeLayout(false);
            splitContainer6.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer6).EndInit();
            splitContainer6.ResumeLayout(false);
            tabPageDimensionView.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelView;
        private System.Windows.Forms.Panel panelBendItems;
        private System.Windows.Forms.Button buttonAnimate;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.ComboBox comboBoxDieType;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageAnimationView;
        private System.Windows.Forms.TabPage tabPageDimensionView;
        private System.Windows.Forms.Panel panelDimensionView;
        private System.Windows.Forms.Panel panelAnimationInfo;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panelBendInfoPlaceholder;
        private System.Windows.Forms.SplitContainer splitContainer6;
        private System.Windows.Forms.Panel panelBendTable;
        private System.Windows.Forms.Button buttonReverse;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.Button buttonPrint;
    }
}
