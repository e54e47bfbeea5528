/*
 * Reverses the start and end of the active tube, or of every tube when the checkbox is ticked.
 * Each straight tube's part is deep-cloned, reversed and turned into a new cam item. A replace
 * command for each tube goes into one batch command, and the batch is executed together; bend
 * tubes are left out. The button text and enabled state follow the checkbox, the active tube, and
 * undo or redo.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Collections.Generic;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.CamView
{
	class ToolReverseStartEnd : CVToolBase
	{
		CheckBox
		    checkBoxApplyToAll;
		Button
		    buttonApply;

		public ToolReverseStartEnd(IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Reverse start end");
			Id = "ToolReverseStartEnd.ID";
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName = CamBasePanelNames.Tube;
			ToolCategory.ImageIndex = ImageIndices.ReverseTube;
			ImageIndex = ImageIndices.ReverseTube;
			MakePanel();
		}

		void MakePanel()
		{
			MakeToolPanel(this.AppContext.Images);
			this.checkBoxApplyToAll = this.uiBuilder.AddCheckbox("Apply for all tubes", false, this.ApplyToAllChanged);
			this.buttonApply = this.uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
		}

		void ApplyToAllChanged()
		{
			UpdateButtonState();
		}

		public override void OnMouseListenerActivate()
		{
			base.OnMouseListenerActivate();
			UpdateButtonState();
		}

		public override void OnMouseListenerDeactivate()
		{
			base.OnMouseListenerDeactivate();
		}

		void Apply()
		{
			var tubes = this.GetTubesToReverse();
			if(tubes.Count == 0)
			{
				return;
			}
			// The wait cursor stays on through the conversions and the batch execution, and is
			// reset after the nest visuals are refreshed.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			var batchCmd = new BatchCommand(TR.Translate("Reverse tubes"));

			foreach(var tube in tubes)
			{
				var reversedTube = this.GetReversedTube(tube);
				if (reversedTube != null)
				{
					batchCmd.AddCommand(new ReplaceCommand(tube, reversedTube));
				}
			}

			this.Execute(batchCmd);
			this.CamModelView.RefreshNestVisuals();
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Returns null for bend tubes, and Apply then adds no command for them.
		/// </summary>
		TubeCamItem GetReversedTube(TubeCamItem tube)
		{
			if (tube.IsBendTube) return null;
			
			return ModelConvert.MakeCamItemFromStraightPart(this.GetReversedPart(tube.StraightPart));
		}

		/// <summary>
		/// Reversing a deep clone leaves the original part unchanged for the replace command that
		/// swaps it out.
		/// </summary>
		FETubeStraightPart GetReversedPart(FETubeStraightPart orginal)
		{
			var reversed = orginal.DeepClone();
			reversed.Reverse();
			return reversed;
		}

		/// <summary>
		/// The list is empty when the checkbox is clear and no tube is active; Apply then returns
		/// without doing anything.
		/// </summary>
		List<TubeCamItem> GetTubesToReverse()
		{
			var tubes = new List<TubeCamItem>();
			if (this.checkBoxApplyToAll.Checked)
			{
				tubes.AddRange(this.Tubes.Children);
			}
			else
			{
				if(this.ActiveTube != null)
				{ 
					tubes.Add(this.ActiveTube); 
				}
			}
			return tubes;
		}

		protected override void OnActiveTubeChanged()
		{
			base.OnActiveTubeChanged();
			UpdateButtonState();
		}

		protected override void OnCommandManagerUndoRedo()
		{
			base.OnCommandManagerUndoRedo();
			this.UpdateButtonState();
		}

		/// <summary>
		/// In single-tube mode with no active tube, the button is disabled but keeps its previous
		/// text.
		/// </summary>
		void UpdateButtonState()
		{
			if (this.checkBoxApplyToAll.Checked)
			{
				this.buttonApply.Text = $"Reverse all {this.Tubes.Count} tubes.";
				this.buttonApply.Enabled = this.Tubes.Count > 0;
			}
			else
			{
				if (this.ActiveTube != null)
				{ 
					this.buttonApply.Text = $"Reverse tube {this.ActiveTube.Name}"; 
				}
				this.buttonApply.Enabled = this.ActiveTube != null;
			}
		}
	}
}
