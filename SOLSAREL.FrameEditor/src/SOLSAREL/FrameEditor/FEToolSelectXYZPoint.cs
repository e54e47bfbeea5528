/*
 * A view tool that lets other code pick shared XYZ points on frames. Moving the mouse shows a
 * cross cursor while the pointer is over a point that FEXYZShared finds shared among the
 * document's FEFrame items. A mouse up passes that list of points to the callback set through
 * SetSelectionCB. Deactivation clears the callback, so a caller must register it again before the
 * next use. The empty HandleSelection override keeps the base class from changing the selection on
 * clicks.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
	internal class FEToolSelectXYZPoint : FETool
	{
		/// <summary>
		/// Receives the shared points on mouse up; while null, mouse ups select nothing.
		/// </summary>
		private System.Action<List<FEXYZPoint>> onSelect;

		public FEToolSelectXYZPoint(IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Select xyz point");
			Id = "fe_xyzpoinr_select";
			ToolCategory.PanelName = CategoryNames.Geometry;
			ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
			ImageIndex = ImageIndices.CategoryTransform;
		}

		public void SetSelectionCB(System.Action<List<FEXYZPoint>> onSelect)
		{
			this.onSelect = onSelect;
		}

		public override void OnMouseListenerDeactivate()
		{
			View.Cursor = Cursors.Default;
		    // Dropping the callback here means a later activation cannot call back into a caller
		    // that no longer waits for a pick.
		    onSelect = null;
			base.OnMouseListenerDeactivate();
		}

		public override void OnMouseListenerActivate()
		{
			View.Cursor = Cursors.Default;
			base.OnMouseListenerActivate();
		}

		protected override void HandleSelection(MouseListenerParams param)
		{
		}

		public override void OnViewMouseMove(MouseListenerParams param)
		{
			if (GetSharedPoints(param) != null)
			{
				View.Cursor = Cursors.Cross;
			}
			else
			{
				View.Cursor = Cursors.Default;
			}
			base.OnViewMouseMove(param);
		}

		public override void OnViewMouseUp(MouseListenerParams param)
		{
			DoSelect(param);
			base.OnViewMouseUp(param);
		}

		public override void OnViewMouseClick(MouseListenerParams param)
		{
			base.OnViewMouseClick(param);
		}

		/// <summary>
		/// Returns null, never an empty list, when no point is near the pointer or no frame shares
		/// it, so callers test only for null.
		/// </summary>
		private List<FEXYZPoint> GetSharedPoints(MouseListenerParams param)
		{
			OCgp_Pnt nearPoint = GetPoint(param);
			if (nearPoint != null)
			{
				List<FEXYZPoint> sharedPoints = FEXYZShared.GetShared(nearPoint, Document.ItemsOfType<FEFrame>()).ToList();
				if (sharedPoints.Count > 0)
				{
					return sharedPoints;
				}
			}
			return null;
		}

		/// <summary>
		/// Calls back only when a callback is registered and at least one shared point lies under
		/// the pointer.
		/// </summary>
		private void DoSelect(MouseListenerParams param)
		{
			if (onSelect != null)
			{
				List<FEXYZPoint> shared = GetSharedPoints(param);
				if (shared != null)
				{
					onSelect(shared);
				}
			}
		}
	}
}
