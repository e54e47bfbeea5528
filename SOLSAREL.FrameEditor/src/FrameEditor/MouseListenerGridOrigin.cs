/*
 * Tool that lets the user pick a point to move the working grid. As the mouse moves, it draws a
 * red ring marker at the point under the cursor. A click either moves the grid origin to that
 * point or, in Offset mode, shifts the grid by the point's signed distance from the grid plane.
 * Either way the tool ends and PointSelected is raised.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using System;
using System.Drawing;
using VelviZa.FrameEditor.Tools;


namespace FrameEditor
{
	public class MouseListenerGridOrigin : FETool
	{
		private const string GRIDPOINT_VISUALIZERS = "HOVER_SEL_POINT";
		private OCgp_Pnt lastPointOnGrid;

		public Action PointSelected;
		public SelectionType SelectionMethod;

		public MouseListenerGridOrigin(IViewToolContext editor) : base(editor)
		{
		}

		public override void OnViewMouseClick(MouseListenerParams param)
		{
			var lastPoint = GetPoint(param);
			if (lastPoint != null)
			{
				if(SelectionMethod == SelectionType.Origin)
				{
					// Offset is reset to 0, so no earlier shift is applied on top of the new
					// origin.
					this.Grid.Origin3d = lastPoint;
					this.Grid.Offset = 0.0;
					this.Visualizer.RemoveAll();
					View.PopMouseListener();
				}
				else
				{
					OCgp_Pln gridPlane = new OCgp_Pln(Grid.Plane);
					OCUtils.SignedDistance(lastPoint, gridPlane);
					// For example, a point 5 units from the plane on the normal's side gives
					// Offset 5; on the other side it gives -5.
					this.Grid.Offset = OCUtils.SignedDistance(lastPoint, gridPlane);
					this.Grid.ResetRotation();
					this.Visualizer.RemoveAll();
					View.PopMouseListener();
				}
				PointSelected?.Invoke();
			}
			base.OnViewMouseClick(param);
		}

        public override void OnMouseListenerDeactivate()
        {
			// Clears the hover marker so it does not stay visible after the tool ends.
			this.Visualizer.RemoveAll();
        }

        private bool IsValid(OCgp_Pnt pNew)
		{
			if (pNew == null) return false;
			if (lastPointOnGrid == null) return true;
			return pNew.EqualPoint(lastPointOnGrid) == false;
		}

		public override void OnViewMouseMove(MouseListenerParams param)
		{
			base.OnViewMouseMove(param);
			OCgp_Pnt snapP = GetPoint(param);
            // Skips the redraw when nothing is under the cursor or the point equals the one
            // already drawn.
            if (IsValid(snapP))
			{
				VisualNode visual = GetOrCreateVisuals(GRIDPOINT_VISUALIZERS);
				View.BeginUpdate();
				visual.Clear();
				visual.AddPoint(snapP, pointAspect);
				visual.SetSelectionMode(OCSelectionMode.Edges, check: true);
				visual.Show();
				View.EndUpdate();
				lastPointOnGrid = snapP;
			}
		}

		private static OCPrs3d_PointAspect pointAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1
			, OCColors.ToOCCColor(Color.Red), 3);

        public enum SelectionType
		{
			Origin, Offset
		}
	}
}
