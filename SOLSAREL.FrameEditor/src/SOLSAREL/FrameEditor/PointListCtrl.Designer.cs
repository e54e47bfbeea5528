using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
	public partial class PointListCtrl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonApply = new System.Windows.Forms.Button();
			this.pointsGrid = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.X = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Y = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Z = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.pointsGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonApply
			// 
			this.buttonApply.Location = new System.Drawing.Point(3, 21);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(318, 36);
			this.buttonApply.TabIndex = 3;
			this.buttonApply.Text = "Apply";
			this.buttonApply.UseVisualStyleBackColor = true;
			// 
			// pointsGrid
			// 
			this.pointsGrid.AllowUserToAddRows = false;
			this.pointsGrid.AllowUserToDeleteRows = false;
			this.pointsGrid.AllowUserToResizeColumns = false;
			this.pointsGrid.AllowUserToResizeRows = false;
			this.pointsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pointsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.pointsGrid.BackgroundColor = System.Drawing.SystemColors.Control;
			this.pointsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pointsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.pointsGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.pointsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.pointsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.X,
            this.Y,
            this.Z});
			this.pointsGrid.GridColor = System.Drawing.SystemColors.Control;
			this.pointsGrid.Location = new System.Drawing.Point(3, 63);
			this.pointsGrid.MultiSelect = false;
			this.pointsGrid.Name = "pointsGrid";
			this.pointsGrid.RowTemplate.Height = 24;
			this.pointsGrid.ShowEditingIcon = false;
			this.pointsGrid.Size = new System.Drawing.Size(806, 398);
			this.pointsGrid.TabIndex = 4;
			this.pointsGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.pointsGrid_CellContentClick);
			this.pointsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
			this.pointsGrid.CurrentCellChanged += new System.EventHandler(this.dataGridView1_CurrentCellChanged);
			this.pointsGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.pointsGrid_RowsAdded);
			// 
			// Column1
			// 
			this.Column1.HeaderText = "Relative";
			this.Column1.Name = "Column1";
			// 
			// X
			// 
			this.X.HeaderText = "X";
			this.X.Name = "X";
			this.X.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// Y
			// 
			this.Y.HeaderText = "Y";
			this.Y.Name = "Y";
			this.Y.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// Z
			// 
			this.Z.HeaderText = "Z";
			this.Z.Name = "Z";
			this.Z.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// PointListCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pointsGrid);
			this.Controls.Add(this.buttonApply);
			this.Name = "PointListCtrl";
			this.Size = new System.Drawing.Size(822, 481);
			((System.ComponentModel.ISupportInitialize)(this.pointsGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public Button buttonApply;
		private DataGridView pointsGrid;
		private DataGridViewCheckBoxColumn Column1;
		private DataGridViewTextBoxColumn X;
		private DataGridViewTextBoxColumn Y;
		private DataGridViewTextBoxColumn Z;
	}
}
