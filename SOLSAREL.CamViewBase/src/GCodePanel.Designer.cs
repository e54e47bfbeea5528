using GALRERIO.Cad.Translator;

namespace SOLSAREL.CamViewBase
{
	partial class GCodePanel
	{
		System.ComponentModel.IContainer components;
		System.Windows.Forms.ToolStrip toolStrip1;
		System.Windows.Forms.TextBox textBoxGCode;
		System.Windows.Forms.ErrorProvider errorProvider1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.textBoxGCode = new System.Windows.Forms.TextBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			//
			// toolStrip1
			//
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(456, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			//
			// textBoxGCode
			//
			this.textBoxGCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxGCode.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxGCode.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBoxGCode.Location = new System.Drawing.Point(0, 25);
			this.textBoxGCode.Multiline = true;
			this.textBoxGCode.Name = "textBoxGCode";
			this.textBoxGCode.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxGCode.Size = new System.Drawing.Size(456, 321);
			this.textBoxGCode.TabIndex = 1;
			this.textBoxGCode.WordWrap = false;
			//
			// errorProvider1
			//
			this.errorProvider1.ContainerControl = this;
			//
			// GCodePanel
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxGCode);
			this.Controls.Add(this.toolStrip1);
			this.Name = "GCodePanel";
			this.Size = new System.Drawing.Size(456, 346);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
