/*
 * Dialog for defining a round or rectangular profile, with a live preview. The constructor builds
 * the form, puts a top-down 3D view in the placeholder panel, then fills in default sizes. After
 * that, each field edit or tab switch rebuilds the profile from the selected tab's fields and
 * redraws it. Once the dialog closes, callers read GetProfile and AddToFavorites.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Models;
using GALRERIO.Cad.View;
using SOLSAREL.UI.Utils;
using GALRERIO.Cad.CoreLib;

namespace FrameEditor
{
	public partial class FormAddProfile : Form
	{
		private View3D view;
		private ObjectVisualizer visualizer;
		/// <summary>
		/// Gates UpdateView: while an update is open, preview rebuilds are skipped.
		/// </summary>
		private UpdateCounter update = new UpdateCounter();

		public FormAddProfile()
		{
			InitializeComponent();
			InitView();
			InitUnitTextBoxes();
		}

		private void InitUnitTextBoxes()
		{
			// The defaults are set inside an update block, so change handlers don't rebuild the
			// preview from half-filled fields; a single UpdateView runs after EndUpdate.
			update.BeginUpdate();
			{
				unitTextBoxDiameter.Value = 50;
				unitTextBoxWallthickness.Value = 3;
				unitTextBoxHeight.Value = 50;
				unitTextBoxWidth.Value = 50;
				unitTextBoxWallThicknessRect.Value = 3;
			}
			update.EndUpdate();
			this.UpdateView();
		}

		private void InitView()
		{
			this.SuspendLayout();
			view = new View3D(true, false, false, true);
			view.AllowRotating = false;
			view.TriedronVisible = false;
			view.GridVisible = false;
			view.HasGradientBackGround = true;
			view.Dock = DockStyle.Fill;
			view.ViewTop();
			panelViewPlaceHolder.Controls.Add(view);
			visualizer = new ObjectVisualizer();
			view.AddVisualizer(visualizer);
			view.ZoomAll();
			this.ResumeLayout();
		}

		private Profile2D MakeProfile()
		{
			// Only the selected tab's fields are read; the other tab's values are ignored.
			if (IsRound())
			{
                double d = unitTextBoxDiameter.Value;
                double wt = unitTextBoxWallthickness.Value;
                return ProfileManager.MakeRoundProfile(d, wt);
            }
            else
            {
				double w = unitTextBoxWidth.Value;
				double h = unitTextBoxHeight.Value;
				double wt = unitTextBoxWallThicknessRect.Value;
				return ProfileManager.MakeRectangleProfile(w, h, wt, -1);
			}
		}

		private void unitTextBox_ValueChanged()
		{
			this.UpdateView();
		}

		private bool IsRound()
		{
			// The round page was the first page added, so index 0 means round.
			return this.tabControl1.SelectedTab == this.tabControl1.TabPages[0];
		}

		public Profile2D GetProfile()
		{
			// Builds a new profile from the fields as they are now, not the instance that was
			// previewed.
			return this.MakeProfile();
		}

		public bool AddToFavorites { get { return this.checkBoxAddToFavorites.Checked; } }

		private void ShowProfile(Profile2D p)
		{
			visualizer.RemoveAll();
			// A null profile leaves the preview empty after the clear.
			if (p != null)
			{
				visualizer.RootNode.AddShape(p.Face, Color.Black)
				  .SetMaterial(AisHelpers.NonReflectMaterial());
				visualizer.RootNode.Show();
				view.ZoomAll();
			}
		}

		private void UpdateView()
		{
			if(update.IsInUpdate)
			{
				return;
			}
			ShowProfile(MakeProfile());
		}

		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdateView();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{

		}
	}
}
