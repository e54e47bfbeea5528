/*
 * Shows the NC code of a nesting and keeps it in step with model events. AttachToToModel
 * subscribes to nesting, model and operation changes and shows the active nesting; DetachFromModel
 * removes the same three handlers. Operation changes invalidate the model's G-code and blank the
 * text. Activation and "GCode" events re-render through ShowGCode, which shows the code, the post
 * error chain or a red placeholder. ProcessCmdKey adds Ctrl+C copy and Ctrl+A select-all.
 */
using System;
using System.Text;
using System.Windows.Forms;
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.CamViewBase
{
	public partial class GCodePanel : ModelPanel
	{
		public GCodePanel()
		{
			InitializeComponent();
			// Replaces the designer's 8pt font with a 9pt one.
			textBoxGCode.Font = new System.Drawing.Font("Courier New", 9);
		}

		/// <summary>
		/// Must remove exactly the handlers AttachToToModel adds, or the old model keeps calling
		/// this panel.
		/// </summary>
		protected override void DetachFromModel()
		{
			if (Model != null) {
				Model.Nestings().ChildChanged -= Nesting_ItemChanged;
				Model.Changed -= Model_Changed;
				Model.Operations.ChildChanged -= Operations_ItemChanged;
			}
			base.DetachFromModel();
		}

		protected override void AttachToToModel()
		{
			// Model is read only after the base call has run.
			base.AttachToToModel();
			if (Model != null) {
				
				NestingCollection nestColl = Model.Nestings();
				
				nestColl.ChildChanged += Nesting_ItemChanged;
				Model.Changed += Model_Changed;
				Model.Operations.ChildChanged += Operations_ItemChanged;

				CamNesting activeNest = nestColl.ActiveNest;
				ShowGCode(activeNest);
			}
		}

		/// <summary>
		/// Any operation change makes the stored code stale, so it is invalidated and the text
		/// blanked instead of showing outdated code.
		/// </summary>
		void Operations_ItemChanged(ItemEventArgs obj)
		{
			Model.InvalidateGCode();
			ClearText();
		}

		/// <summary>
		/// The three checks are independent ifs, so an event matching more than one re-renders once
		/// per match.
		/// </summary>
		void Model_Changed(ItemEventArgs obj)
		{
			NestingCollection nestColl = Model.Nestings();
			if (obj.EventType == CamModelBase.EventTypes.ActiveItem ) {
				ShowGCode(nestColl.ActiveNest);
			}
			if (obj.EventType == "Activate") {
				CamNesting item = obj.Subject as CamNesting;
				if (item != null) {
					ShowGCode(item);
				}
			}
			if (obj.EventType == NestingCollection.EventTypes.ActiveNest) {
				ShowGCode(nestColl.ActiveNest);
			}
		}

		/// <summary>
		/// A subject that is not a CamNesting reaches ShowGCode as null and is shown as "No NC code
		/// generated".
		/// </summary>
		void Nesting_ItemChanged(ItemEventArgs obj)
		{
			if (obj.EventType == "GCode") {
				CamNesting item = obj.Subject as CamNesting;
				ShowGCode(item);
			}
		}

		public void ClearText()
		{
			textBoxGCode.ForeColor = System.Drawing.Color.Black;
			textBoxGCode.Text = "";
		}

		public void SetText(string txt)
		{
			ClearError();

			textBoxGCode.ForeColor = System.Drawing.Color.Black;
			textBoxGCode.Text = txt;
			// Moving the caret to the end and scrolling leaves the last lines in view.
			textBoxGCode.SelectionStart = textBoxGCode.Text.Length;
			textBoxGCode.ScrollToCaret();
		}

		public void ShowGCode(CamNesting nesting)
		{
			textBoxGCode.ForeColor = System.Drawing.Color.Black;
			ClearError();

			// The null path returns early, so the panel caption is not updated.
			if (nesting == null) {
				textBoxGCode.ForeColor = System.Drawing.Color.Red;
				textBoxGCode.Text = TR.Translate("No NC code generated");
				return;
			} else {
				if (nesting.HasValidGCode()) {
					textBoxGCode.ForeColor = System.Drawing.Color.Black;
					textBoxGCode.Text = nesting.PostResult.GCode;
				} else if (nesting.HasPostError()) {
					textBoxGCode.ForeColor = System.Drawing.Color.Red;
					textBoxGCode.Text = "";
					AddError(nesting.PostResult.Error);
				} else {
					textBoxGCode.ForeColor = System.Drawing.Color.Red;
					textBoxGCode.Text = TR.Translate("No NC code generated");
				}
			}
			UpdatePanelName(nesting);
		}

		/// <summary>
		/// Setting an empty error string removes the error icon.
		/// </summary>
		void ClearError()
		{
			errorProvider1.SetIconAlignment(textBoxGCode, ErrorIconAlignment.MiddleLeft);
			errorProvider1.SetError(textBoxGCode, "");
		}

		/// <summary>
		/// Appends the message and stack trace, then recurses into InnerException; a chain of three
		/// exceptions gives three blocks, outermost first.
		/// </summary>
		void AddError(Exception error)
		{
			errorProvider1.SetError(textBoxGCode, "Error");
			textBoxGCode.ForeColor = System.Drawing.Color.Red;
			StringBuilder buf = new StringBuilder(textBoxGCode.Text);
			buf.AppendLine("Error: " + error.Message);
			buf.AppendLine(error.StackTrace);
			textBoxGCode.Text = buf.ToString();

			if (error.InnerException != null) {
				AddError(error.InnerException);
			}
		}

		void UpdatePanelName(JD2Node item)
		{
			if (item != null) {
				ModelView.SetPanelCaption(this, TR.Translate("GCode for: ") + item.Name);
			} else {
				ModelView.SetPanelCaption(this, TR.Translate("GCode") + item.Name);
			}
		}

		/// <summary>
		/// Ctrl+C copies only a non-empty selection; both shortcuts still pass to the base handler
		/// afterwards.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			if (keyData == (Keys.C | Keys.Control)) {
				if (!string.IsNullOrEmpty(this.textBoxGCode.SelectedText)) {
					Clipboard.SetText(this.textBoxGCode.SelectedText);
				}
			}
			if (keyData == (Keys.A | Keys.Control)) { 
				this.textBoxGCode.SelectAll();
			}
			return base.ProcessCmdKey(ref m, keyData);
		}
	}
}
