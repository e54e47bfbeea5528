using Solsarel.Core.Reactive;
using Solsarel.Core.Units;
using Solsarel.Core.Translation;
using SOLSAREL.PlasmaTech;
using GALRERIO.Cad.Translator;
using Solsarel.Tech.Plasma.Piercing;
using SOLSAREL.Models;

namespace SOLSAREL.CamViewBase
{
	partial class FormPlasmaMat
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
			this.panelMaterialPlaceholder = new System.Windows.Forms.Panel();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelThickDiff = new System.Windows.Forms.Label();
			this.labelGeoThick = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panelMaterialPlaceholder
			// 
			this.panelMaterialPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelMaterialPlaceholder.Location = new System.Drawing.Point(12, 12);
			this.panelMaterialPlaceholder.Name = "panelMaterialPlaceholder";
			this.panelMaterialPlaceholder.Size = new System.Drawing.Size(553, 69);
			this.panelMaterialPlaceholder.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonOK.Location = new System.Drawing.Point(12, 184);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 28);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(490, 184);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 28);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelThickDiff
			// 
			this.labelThickDiff.AutoSize = true;
			this.labelThickDiff.Location = new System.Drawing.Point(12, 142);
			this.labelThickDiff.Name = "labelThickDiff";
			this.labelThickDiff.Size = new System.Drawing.Size(179, 17);
			this.labelThickDiff.TabIndex = 3;
			this.labelThickDiff.Text = "Material differance: 0.5 mm";
			// 
			// labelGeoThick
			// 
			this.labelGeoThick.AutoSize = true;
			this.labelGeoThick.Location = new System.Drawing.Point(12, 107);
			this.labelGeoThick.Name = "labelGeoThick";
			this.labelGeoThick.Size = new System.Drawing.Size(201, 17);
			this.labelGeoThick.TabIndex = 4;
			this.labelGeoThick.Text = "Geometrical thickness: 1.5 mm";
			// 
			// FormPlasmaMat
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(577, 224);
			this.Controls.Add(this.labelGeoThick);
			this.Controls.Add(this.labelThickDiff);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.panelMaterialPlaceholder);
			this.Name = "FormPlasmaMat";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Materrial";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Panel panelMaterialPlaceholder;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelThickDiff;
		private System.Windows.Forms.Label labelGeoThick;
	}
}
