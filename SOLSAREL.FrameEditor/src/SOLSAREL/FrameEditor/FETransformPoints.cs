/*
 * Moves selected XYZ points of frames by the displacement entered in the tool's panel. Points are
 * selected by clicking (Ctrl adds to the selection), by window, or by a polygon drawn in the view
 * and finished with Enter. Every selection or panel change recomputes the result through
 * FEDisplacePoints and shows the new frames as green ghosts. Apply is enabled only while a result
 * exists. Apply sends the new frames to FrameUpdater.UpdateCuts, whose callback clears the result
 * and resets the panel. Panel handlers are attached on activation and detached on deactivation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.View.MouseListeners;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using System;

namespace SOLSAREL.FrameEditor
{
	internal class FETransformPoints : VelviZa.FrameEditor.Tools.FETool
	{
		private FETransformPointsUI panel;
		/// <summary>
		/// Null whenever the displacement is missing or invalid, no point is selected, or
		/// FEDisplacePoints gives nothing; Apply is enabled only while this is set.
		/// </summary>
		private FEXYZItemUpdateResult result;
		/// <summary>
		/// Set while polygon selection is active; mouse moves and mouse ups are then routed to it.
		/// </summary>
		PolygonSelection polygonSelection;


		public FETransformPoints(IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Translate points");
			Id = "FETransformPoints";
			ToolCategory.TabName = CategoryNames.Tube;
			ToolCategory.PanelName = CategoryNames.CategoryTransform;
			ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
			ImageIndex = ImageIndices.RotateTool;
			panel = new FETransformPointsUI();
		}

		protected override void HandleSelection(MouseListenerParams param)
		{

		}

		public override Control GetPanel()
		{
			return panel;
		}

		protected override void OnWindowSelect(WindowSelectEventArgs args)
		{
			ToggleSelectionInWindow<FEXYZPoint>(args);
		}

		internal override void OnPolygonSelection(IEnumerable<OCgp_Pnt2d> polygonPoints)
		{
			// Closes the polygon mode first, then replaces the whole selection with the points
			// inside the polygon. Window selection instead toggles points.
			ClosePolygonSelection();
			OCTColgp_Array1OfPnt2d polygon = TopoCast.ToArray1OfPnt2d(polygonPoints);
			List<FEXYZPoint> selectedNodes = View.LookupSelectedObjects<FEXYZPoint>(polygon);
			SelectionMgr.SetSelected(selectedNodes.ToList<JD2Node>());
		}

		private void ClosePolygonSelection()
		{
			if(polygonSelection != null)
			{
				polygonSelection.Close();
                polygonSelection = null;
			}
		}

		public override void OnToolClose()
		{
			base.OnToolClose();
			SelectionMgr.UnSelectAll();
		}



		protected override void OnSelectionManagerChanged()
		{
			base.OnSelectionManagerChanged();
			UpdateResult();
		}

		public override void OnMouseListenerActivate()
		{
			base.OnMouseListenerActivate();
			ClosePolygonSelection();
			panel.Reset();
			// Paired with the removals in OnMouseListenerDeactivate, so the panel calls this tool
			// only while it is active.
			panel.Changed += Panel_Changed;
			panel.buttonApply.Click += ButtonApply_Click;
			panel.buttonSelectPolygon.Click += ButtonSelectPolygon_Click;
			UpdateResult();
		}

        public override bool HandleKeyDown(KeyEventArgs e)
        {
			// Enter finishes a polygon in progress; the key is still passed on to the base class.
			if(e.KeyCode == Keys.Enter && polygonSelection != null)
			{
				polygonSelection.FinishPolygon();
			}
			return base.HandleKeyDown(e);
        }

        /// <summary>
        /// The same button starts polygon selection or cancels one already in progress.
        /// </summary>
        private void ButtonSelectPolygon_Click(object sender, System.EventArgs e)
		{
			if(polygonSelection == null)
			{
				polygonSelection = new PolygonSelection(this);
			}
			else
			{
				ClosePolygonSelection();
			}
		}

		public override void OnMouseListenerDeactivate()
		{
			base.OnMouseListenerDeactivate();
			ClosePolygonSelection();
			panel.Changed -= Panel_Changed;
			panel.buttonApply.Click -= ButtonApply_Click;
			panel.buttonSelectPolygon.Click -= ButtonSelectPolygon_Click;
			panel.Reset();
		}

		private void ButtonApply_Click(object sender, System.EventArgs e)
		{
			if (result != null)
			{
				// Once the update reports back, the result and the panel are cleared and the
				// preview is rebuilt.
				FrameUpdater.UpdateCuts(Document, result.NewFrames(), (r) =>
				{
					result = null;
					panel.Reset();
					UpdateResult();
				});
			}
		}

		private void Panel_Changed()
		{
			UpdateResult();
		}

		/// <summary>
		/// The result and the ghosts are always cleared first, so a preview from an earlier
		/// selection or displacement cannot be applied.
		/// </summary>
		void UpdateResult()
		{
			VisualNode visuals = GetOrCreateVisuals("GHOSt_SHAPES");
			View.BeginUpdate();
			result = null;
			visuals.Clear();
			FEXYZDisplacementInfo displacement = panel.GetDisplacement();
			if (displacement != null && displacement.IsValid())
			{
				List<FEXYZPoint> selectedPoints = SelectionMgr.ItemsOfType<FEXYZPoint>().ToList();
				if (selectedPoints.Count > 0)
				{
					result = FEDisplacePoints.Apply(selectedPoints, displacement);
					if (result != null)
					{
						foreach(var frame in result.NewFrames())
						{
							visuals.AddShape(frame.Shape, System.Drawing.Color.Green, 0.9);
						}
						visuals.Show();
					}
				}
			}
			panel.buttonApply.Enabled = result != null;
			View.EndUpdate();
	
		}


        public override void OnMouseListenerClose()
        {
            base.OnMouseListenerClose();
        }

        


        public override void OnViewMouseMove(MouseListenerParams param)
		{
			base.OnViewMouseMove(param);
			if (polygonSelection != null)
			{
				polygonSelection.OnViewMouseMove(param);
				
			}
		}

		public override void OnViewMouseUp(MouseListenerParams param)
		{
			// While a polygon is being drawn, the mouse up goes only to it and the base class is
			// skipped.
			if (polygonSelection != null)
			{
				polygonSelection.OnViewMouseUp(param);
				return;
			}
			else
			{
				// Skipped while the view rotates, so a rotate drag leaves the selection unchanged.
				// Without Ctrl the selection is cleared before the nearest point is toggled.
				if (!View.IsRotating)
				{
					if (!param.Ctrl)
					{
						SelectionMgr.UnSelectAll();
					}
					FEXYZPoint point = this.GetNearVertexOfType<FEXYZPoint>(param);
					if (point != null)
					{
						this.SelectionMgr.ToggelSelection(point);
						param.Handled = true;
					}
				}
			}
			base.OnViewMouseUp(param);
		}

	
	}

	
}
