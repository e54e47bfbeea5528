using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FrameEditor
{
   partial class ControlGridDescription
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;


      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if( disposing && ( components != null ) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }


      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlGridDescription));
         buttonSetNullOffset = new Button();
         toolStrip1 = new ToolStrip();
         toolStripButtonSelectOrigin = new ToolStripButton();
         toolStripButtonXY = new ToolStripButton();
         toolStripButtonYZ = new ToolStripButton();
         toolStripButtonZX = new ToolStripButton();
         checkBoxVisible = new CheckBox();
         radioButtonLines = new RadioButton();
         radioButtonPoints = new RadioButton();
         unitTextBoxRotation = new SOLSAREL.UI.Utils.UnitTextBox();
         unitTextBoxOffset = new SOLSAREL.UI.Utils.UnitTextBox();
         unitTextBoxYStep = new SOLSAREL.UI.Utils.UnitTextBox();
         unitTextBoxXStep = new SOLSAREL.UI.Utils.UnitTextBox();
         unitTextBoxYSize = new SOLSAREL.UI.Utils.UnitTextBox();
         unitTextBoxXSize = new SOLSAREL.UI.Utils.UnitTextBox();
         toolStripButton1 = new ToolStripButton();
         toolStrip1.SuspendLayout();
         SuspendLayout();
         // 
         // buttonSetNullOffset
         // 
         buttonSetNullOffset.Location = new Point(4, 183);
         buttonSetNullOffset.Margin = new Padding(4);
         buttonSetNullOffset.Name = "buttonSetNullOffset";
         buttonSetNullOffset.Size = new Size(176, 28);
         buttonSetNullOffset.TabIndex = 14;
         buttonSetNullOffset.Text = "Set offset to 0";
         buttonSetNullOffset.UseVisualStyleBackColor = true;
         buttonSetNullOffset.Click += buttonSetNullOffset_Click;
         // 
         // toolStrip1
         // 
         toolStrip1.ImageScalingSize = new Size(20, 20);
         toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonSelectOrigin, toolStripButtonXY, toolStripButtonYZ, toolStripButtonZX, toolStripButton1 });
         toolStrip1.Location = new Point(0, 0);
         toolStrip1.Name = "toolStrip1";
         toolStrip1.Size = new Size(336, 27);
         toolStrip1.TabIndex = 15;
         toolStrip1.Text = "toolStrip1";
         // 
         // toolStripButtonSelectOrigin
         // 
         toolStripButtonSelectOrigin.DisplayStyle = ToolStripItemDisplayStyle.Text;
         toolStripButtonSelectOrigin.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing toolStripButtonSelectOrigin.Image resource
         toolStripButtonSelectOrigin.ImageTransparentColor = Color.Magenta;
         toolStripButtonSelectOrigin.Name = "toolStripButtonSelectOrigin";
         toolStripButtonSelectOrigin.Size = new Size(96, 24);
         toolStripButtonSelectOrigin.Text = "Select origin";
         toolStripButtonSelectOrigin.Click += buttonSelectOrigin_Click;
         // 
         // toolStripButtonXY
         // 
         toolStripButtonXY.DisplayStyle = ToolStripItemDisplayStyle.Text;
         toolStripButtonXY.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing toolStripButtonXY.Image resource
         toolStripButtonXY.ImageTransparentColor = Color.Magenta;
         toolStripButtonXY.Name = "toolStripButtonXY";
         toolStripButtonXY.Size = new Size(30, 24);
         toolStripButtonXY.Text = "XY";
         toolStripButtonXY.Click += buttonSetXY_Click;
         // 
         // toolStripButtonYZ
         // 
         toolStripButtonYZ.DisplayStyle = ToolStripItemDisplayStyle.Text;
         toolStripButtonYZ.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing toolStripButtonYZ.Image resource
         toolStripButtonYZ.ImageTransparentColor = Color.Magenta;
         toolStripButtonYZ.Name = "toolStripButtonYZ";
         toolStripButtonYZ.Size = new Size(30, 24);
         toolStripButtonYZ.Text = "YZ";
         toolStripButtonYZ.Click += buttonYZPLane_Click;
         // 
         // toolStripButtonZX
         // 
         toolStripButtonZX.DisplayStyle = ToolStripItemDisplayStyle.Text;
         toolStripButtonZX.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing toolStripButtonZX.Image resource
         toolStripButtonZX.ImageTransparentColor = Color.Magenta;
         toolStripButtonZX.Name = "toolStripButtonZX";
         toolStripButtonZX.Size = new Size(31, 24);
         toolStripButtonZX.Text = "ZX";
         toolStripButtonZX.Click += buttonZXPLane_Click;
         // 
         // checkBoxVisible
         // 
         checkBoxVisible.AutoSize = true;
         checkBoxVisible.Checked = true;
         checkBoxVisible.CheckState = CheckState.Checked;
         checkBoxVisible.Location = new Point(17, 272);
         checkBoxVisible.Margin = new Padding(4);
         checkBoxVisible.Name = "checkBoxVisible";
         checkBoxVisible.Size = new Size(71, 21);
         checkBoxVisible.TabIndex = 16;
         checkBoxVisible.Text = "Visible";
         checkBoxVisible.UseVisualStyleBackColor = true;
         checkBoxVisible.CheckedChanged += checkBoxVisible_CheckedChanged;
         // 
         // radioButtonLines
         // 
         radioButtonLines.AutoSize = true;
         radioButtonLines.Location = new Point(17, 302);
         radioButtonLines.Margin = new Padding(4);
         radioButtonLines.Name = "radioButtonLines";
         radioButtonLines.Size = new Size(63, 21);
         radioButtonLines.TabIndex = 22;
         radioButtonLines.Text = "Lines";
         radioButtonLines.UseVisualStyleBackColor = true;
         radioButtonLines.CheckedChanged += radioButtonLines_CheckedChanged;
         // 
         // radioButtonPoints
         // 
         radioButtonPoints.AutoSize = true;
         radioButtonPoints.Checked = true;
         radioButtonPoints.Location = new Point(17, 330);
         radioButtonPoints.Margin = new Padding(4);
         radioButtonPoints.Name = "radioButtonPoints";
         radioButtonPoints.Size = new Size(68, 21);
         radioButtonPoints.TabIndex = 23;
         radioButtonPoints.TabStop = true;
         radioButtonPoints.Text = "Points";
         radioButtonPoints.UseVisualStyleBackColor = true;
         radioButtonPoints.CheckedChanged += radioButtonLines_CheckedChanged;
         // 
         // unitTextBoxRotation
         // 
         unitTextBoxRotation.AllowEmpty = false;
         unitTextBoxRotation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         unitTextBoxRotation.FixedLeft = 80;
         unitTextBoxRotation.HasUnits = false;
         unitTextBoxRotation.LabelText = "Rotation";
         unitTextBoxRotation.Location = new Point(4, 229);
         unitTextBoxRotation.Margin = new Padding(5);
         unitTextBoxRotation.Name = "unitTextBoxRotation";
         unitTextBoxRotation.ShowUnit = false;
         unitTextBoxRotation.Size = new Size(176, 34);
         unitTextBoxRotation.TabIndex = 24;
         unitTextBoxRotation.Value = 0D;
         unitTextBoxRotation.ValueChanged += unitTextBox_ValueChanged;
         // 
         // unitTextBoxOffset
         // 
         unitTextBoxOffset.AllowEmpty = false;
         unitTextBoxOffset.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         unitTextBoxOffset.FixedLeft = 60;
         unitTextBoxOffset.HasUnits = true;
         unitTextBoxOffset.LabelText = "Offset";
         unitTextBoxOffset.Location = new Point(4, 149);
         unitTextBoxOffset.Margin = new Padding(5);
         unitTextBoxOffset.Name = "unitTextBoxOffset";
         unitTextBoxOffset.ShowUnit = true;
         unitTextBoxOffset.Size = new Size(202, 34);
         unitTextBoxOffset.TabIndex = 21;
         unitTextBoxOffset.Value = 0D;
         unitTextBoxOffset.ValueChanged += unitTextBox_ValueChanged;
         // 
         // unitTextBoxYStep
         // 
         unitTextBoxYStep.AllowEmpty = false;
         unitTextBoxYStep.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         unitTextBoxYStep.FixedLeft = 60;
         unitTextBoxYStep.HasUnits = true;
         unitTextBoxYStep.LabelText = "YStep";
         unitTextBoxYStep.Location = new Point(4, 121);
         unitTextBoxYStep.Margin = new Padding(5);
         unitTextBoxYStep.Name = "unitTextBoxYStep";
         unitTextBoxYStep.ShowUnit = true;
         unitTextBoxYStep.Size = new Size(202, 34);
         unitTextBoxYStep.TabIndex = 20;
         unitTextBoxYStep.Value = 0D;
         unitTextBoxYStep.ValueChanged += unitTextBox_ValueChanged;
         unitTextBoxYStep.Load += unitTextBoxYStep_Load;
         // 
         // unitTextBoxXStep
         // 
         unitTextBoxXStep.AllowEmpty = false;
         unitTextBoxXStep.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         unitTextBoxXStep.FixedLeft = 60;
         unitTextBoxXStep.HasUnits = true;
         unitTextBoxXStep.LabelText = "XStep";
         unitTextBoxXStep.Location = new Point(4, 92);
         unitTextBoxXStep.Margin = new Padding(5);
         unitTextBoxXStep.Name = "unitTextBoxXStep";
         unitTextBoxXStep.ShowUnit = true;
         unitTextBoxXStep.Size = new Size(202, 34);
         unitTextBoxXStep.TabIndex = 19;
         unitTextBoxXStep.Value = 0D;
         unitTextBoxXStep.ValueChanged += unitTextBox_ValueChanged;
         // 
         // unitTextBoxYSize
         // 
         unitTextBoxYSize.AllowEmpty = false;
         unitTextBoxYSize.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         unitTextBoxYSize.FixedLeft = 60;
         unitTextBoxYSize.HasUnits = true;
         unitTextBoxYSize.LabelText = "YSize";
         unitTextBoxYSize.Location = new Point(4, 64);
         unitTextBoxYSize.Margin = new Padding(5);
         unitTextBoxYSize.Name = "unitTextBoxYSize";
         unitTextBoxYSize.ShowUnit = true;
         unitTextBoxYSize.Size = new Size(202, 34);
         unitTextBoxYSize.TabIndex = 18;
         unitTextBoxYSize.Value = 0D;
         unitTextBoxYSize.ValueChanged += unitTextBox_ValueChanged;
         // 
         // unitTextBoxXSize
         // 
         unitTextBoxXSize.AllowEmpty = false;
         unitTextBoxXSize.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         unitTextBoxXSize.FixedLeft = 60;
         unitTextBoxXSize.HasUnits = true;
         unitTextBoxXSize.LabelText = "XSize";
         unitTextBoxXSize.Location = new Point(4, 34);
         unitTextBoxXSize.Margin = new Padding(5);
         unitTextBoxXSize.Name = "unitTextBoxXSize";
         unitTextBoxXSize.ShowUnit = true;
         unitTextBoxXSize.Size = new Size(202, 34);
         unitTextBoxXSize.TabIndex = 17;
         unitTextBoxXSize.Value = 0D;
         unitTextBoxXSize.ValueChanged += unitTextBox_ValueChanged;
         unitTextBoxXSize.Load += unitTextBoxXSize_Load;
         // 
         // toolStripButton1
         // 
         toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
         toolStripButton1.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing toolStripButton1.Image resource
         toolStripButton1.ImageTransparentColor = Color.Magenta;
         toolStripButton1.Name = "toolStripButton1";
         toolStripButton1.Size = new Size(94, 24);
         toolStripButton1.Text = "Reset Origin";
         toolStripButton1.Click += toolStripButton1_Click;
         // 
         // ControlGridDescription
         // 
         AutoScaleDimensions = new SizeF(8F, 16F);
         AutoScaleMode = AutoScaleMode.Font;
         Controls.Add(unitTextBoxRotation);
         Controls.Add(radioButtonPoints);
         Controls.Add(radioButtonLines);
         Controls.Add(unitTextBoxOffset);
         Controls.Add(unitTextBoxYStep);
         Controls.Add(unitTextBoxXStep);
         Controls.Add(unitTextBoxYSize);
         Controls.Add(unitTextBoxXSize);
         Controls.Add(checkBoxVisible);
         Controls.Add(toolStrip1);
         Controls.Add(buttonSetNullOffset);
         Margin = new Padding(4);
         Name = "ControlGridDescription";
         Size = new Size(336, 362);
         toolStrip1.ResumeLayout(false);
         toolStrip1.PerformLayout();
         ResumeLayout(false);
         PerformLayout();
      }

      #endregion

      private Button buttonSetNullOffset;
      private ToolStrip toolStrip1;
      private ToolStripButton toolStripButtonSelectOrigin;
      private ToolStripButton toolStripButtonXY;
      private ToolStripButton toolStripButtonYZ;
      private ToolStripButton toolStripButtonZX;
      private CheckBox checkBoxVisible;
      private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxXSize;
      private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxYSize;
      private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxXStep;
      private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxYStep;
      private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxOffset;
      private RadioButton radioButtonLines;
      private RadioButton radioButtonPoints;
      private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxRotation;
      private ToolStripButton toolStripButton1;
   }
}
