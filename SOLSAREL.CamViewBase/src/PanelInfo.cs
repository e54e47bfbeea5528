/*
 * Keeps a read-only text box in step with the model's life cycle. Attaching to a model writes the
 * summary, each descendant or selection change rebuilds it in full, and detaching empties the box.
 */
using System.Text;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.CamViewBase
{
	/// <summary>
	/// The "Info" panel: a read-only summary of the CAM model (material, items, contours, nestings,
	/// operations), refreshed on model and selection changes.
	/// </summary>
	public class PanelInfo : ModelPanel
	{
		private readonly TextBox textBox = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

		public PanelInfo()
		{
			Controls.Add(textBox);
		}

		protected override void AttachToToModel()
		{
			base.AttachToToModel();
			UpdateInfo();
		}

		protected override void DetachFromModel()
		{
			base.DetachFromModel();
			textBox.Clear();
		}

		protected override void Model_DescendentChanged(ItemEventArgs obj) => UpdateInfo();

		protected override void SelectionMgr_SelectionChanged() => UpdateInfo();

		private void UpdateInfo()
		{
			// With no model attached nothing is written, and the box keeps its previous text.
			if (Model == null) return;
			var sb = new StringBuilder();
			var mat = Model.Material;
			// A model without material shows a dash in place of the material name and thickness.
			sb.AppendLine($"{"Material".Translate()}: {(mat == null ? "-" : $"{mat.Material.Name} {mat.Thickness.FriendlyName}")}");
			sb.AppendLine($"{"Items".Translate()}: {System.Linq.Enumerable.Count(Model.CamItems())}");
			sb.AppendLine($"{"Contours".Translate()}: {Model.GetContoursCount()} ({Model.GetSelectedContoursCount()} {"selected".Translate()})");
			sb.AppendLine($"{"Nestings".Translate()}: {Model.Nestings().Count}");
			sb.AppendLine($"{"Operations".Translate()}: {Model.Operations.Count}");
			// The whole text is replaced on each update, not appended to.
			textBox.Text = sb.ToString();
		}
	}
}
