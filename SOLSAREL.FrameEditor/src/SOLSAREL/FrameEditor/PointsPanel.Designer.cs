namespace SOLSAREL.FrameEditor
{
    partial class PointsPanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.unitX = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitY = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitZ = new SOLSAREL.UI.Utils.UnitTextBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // unitX
            // 
            this.unitX.AllowEmpty = false;
            this.unitX.FixedLeft = -1;
            this.unitX.HasUnits = true;
            this.unitX.LabelText = "X:";
            this.unitX.Location = new System.Drawing.Point(3, 12);
            this.unitX.Name = "unitX";
            this.unitX.ShowUnit = true;
            this.unitX.Size = new System.Drawing.Size(134, 28);
            this.unitX.TabIndex = 0;
            this.unitX.Value = double.NaN;
            this.unitX.ValueChanged += new System.Action(this.unit_ValueChanged);
            // 
            // unitY
            // 
            this.unitY.AllowEmpty = false;
            this.unitY.FixedLeft = -1;
            this.unitY.HasUnits = true;
            this.unitY.LabelText = "Y:";
            this.unitY.Location = new System.Drawing.Point(3, 36);
            this.unitY.Name = "unitY";
            this.unitY.ShowUnit = true;
            this.unitY.Size = new System.Drawing.Size(134, 28);
            this.unitY.TabIndex = 1;
            this.unitY.Value = double.NaN;
            this.unitY.ValueChanged += new System.Action(this.unit_ValueChanged);
            // 
            // unitZ
            // 
            this.unitZ.AllowEmpty = false;
            this.unitZ.FixedLeft = -1;
            this.unitZ.HasUnits = true;
            this.unitZ.LabelText = "Z:";
            this.unitZ.Location = new System.Drawing.Point(3, 60);
            this.unitZ.Name = "unitZ";
            this.unitZ.ShowUnit = true;
            this.unitZ.Size = new System.Drawing.Size(134, 28);
            this.unitZ.TabIndex = 2;
            this.unitZ.Value = double.NaN;
            this.unitZ.ValueChanged += new System.Action(this.unit_ValueChanged);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(4, 95);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(110, 23);
            this.buttonAdd.TabIndex = 3;
            this.buttonAdd.Text = "Add point";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // PointsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.unitZ);
            this.Controls.Add(this.unitY);
            this.Controls.Add(this.unitX);
            this.Name = "PointsPanel";
            this.Size = new System.Drawing.Size(316, 149);
            this.ResumeLayout(false);

        }

        #endregion

        private SOLSAREL.UI.Utils.UnitTextBox unitX;
        private SOLSAREL.UI.Utils.UnitTextBox unitY;
        private SOLSAREL.UI.Utils.UnitTextBox unitZ;
        private System.Windows.Forms.Button buttonAdd;
    }
}
