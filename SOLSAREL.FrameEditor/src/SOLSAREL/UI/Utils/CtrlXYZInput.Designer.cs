namespace SOLSAREL.UI.Utils {
    partial class CtrlXYZInput {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.unitX = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitY = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitZ = new SOLSAREL.UI.Utils.UnitTextBox();
            this.SuspendLayout();
            // 
            // unitX
            // 
            this.unitX.AllowEmpty = false;
            this.unitX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitX.FixedLeft = -1;
            this.unitX.HasUnits = true;
            this.unitX.LabelText = "X:";
            this.unitX.Location = new System.Drawing.Point(5, 6);
            this.unitX.Margin = new System.Windows.Forms.Padding(5);
            this.unitX.Name = "unitX";
            this.unitX.ShowUnit = false;
            this.unitX.Size = new System.Drawing.Size(107, 28);
            this.unitX.TabIndex = 1;
            this.unitX.Value = double.NaN;
            this.unitX.ValueChanged += new System.Action(this.unit_ValueChanged);
            // 
            // unitY
            // 
            this.unitY.AllowEmpty = false;
            this.unitY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitY.FixedLeft = -1;
            this.unitY.HasUnits = true;
            this.unitY.LabelText = "Y:";
            this.unitY.Location = new System.Drawing.Point(139, 5);
            this.unitY.Margin = new System.Windows.Forms.Padding(5);
            this.unitY.Name = "unitY";
            this.unitY.ShowUnit = false;
            this.unitY.Size = new System.Drawing.Size(107, 28);
            this.unitY.TabIndex = 0;
            this.unitY.Value = double.NaN;
            this.unitY.ValueChanged += new System.Action(this.unit_ValueChanged);
            // 
            // unitZ
            // 
            this.unitZ.AllowEmpty = false;
            this.unitZ.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitZ.FixedLeft = -1;
            this.unitZ.HasUnits = true;
            this.unitZ.LabelText = "Z:";
            this.unitZ.Location = new System.Drawing.Point(266, 6);
            this.unitZ.Margin = new System.Windows.Forms.Padding(5);
            this.unitZ.Name = "unitZ";
            this.unitZ.ShowUnit = false;
            this.unitZ.Size = new System.Drawing.Size(107, 28);
            this.unitZ.TabIndex = 2;
            this.unitZ.Value = double.NaN;
            this.unitZ.ValueChanged += new System.Action(this.unit_ValueChanged);
            // 
            // CtrlXYZInput
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.unitZ);
            this.Controls.Add(this.unitY);
            this.Controls.Add(this.unitX);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CtrlXYZInput";
            this.Size = new System.Drawing.Size(394, 43);
            this.ResumeLayout(false);

        }

        private UnitTextBox unitY;
        private UnitTextBox unitX;
        private UnitTextBox unitZ;
    }
}
