/*
 * Draws a two-point measuring or drag line in a child node that the parent keys by this object. It
 * shows ring markers for the first point, the second point and the hover point, and a dashed line
 * from the first point to the second point or, until that is set, to the hover point. Each point
 * setter redraws the whole node only when the point really changes. Reset clears the points and
 * the drawing together.
 */
using GALRERIO.Cad.View.Visualizers;
using BELTETRA.OCDotNet;
using System.Drawing;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Model.UI
{
	public class DragLineVisuals
	{
		/// <summary>
		/// Shared by all instances: red marks the first point, and blue marks the second point or a
		/// hover once a first point exists.
		/// </summary>
		private static OCPrs3d_PointAspect ASPECT_RING_RED
		= new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(System.Drawing.Color.Red), 2);
		private static OCPrs3d_PointAspect ASPECT_RING_BLUE
			= new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(System.Drawing.Color.Blue), 2);
		private VisualNode parent;
		private OCgp_Pnt p1;
		private OCgp_Pnt p2;
		private OCgp_Pnt hover;

		public DragLineVisuals(VisualNode parent)
		{
			this.parent = parent;
		}

		public OCgp_Pnt Hover
		{
			get => hover;
			set
			{
				// Skipping equal points avoids clearing and rebuilding the node on every mouse
				// move that lands on the same spot.
				if (!EqualPoint(hover , value))
				{
					hover = value;
					UpdateVisuals();
				}
			}
		}

		public OCgp_Pnt P1
		{
			get => p1;
			set
			{
				if (!EqualPoint(p1,value))
				{
					p1 = value;
					UpdateVisuals();
				}
			}
		}

		public OCgp_Pnt P2
		{
			get => p2;
			set
			{
				if (!EqualPoint(p2, value))
				{
					p2 = value;
					UpdateVisuals();
				}
			}
		}

		/// <summary>
		/// Reference equality covers two nulls; exactly one null counts as different, and two
		/// points are otherwise compared by CompareExtensions.EqualPoint.
		/// </summary>
		bool EqualPoint(OCgp_Pnt pa, OCgp_Pnt pb)
		{
			if (pa == pb)
				return true;
			if (pa == null || pb == null)
				return false;
			return CompareExtensions.EqualPoint(pa, pb);


		}
		public void Reset()
		{
			parent.View.BeginUpdate();
			// Fields are cleared directly rather than through the setters, so no intermediate
			// redraws happen inside the update batch.
			p1 = p2 = hover = null;
			parent.GetOrCreateNodeBySubject(this).Clear();
			parent.View.EndUpdate();
		}
		private void UpdateVisuals()
		{
			var node = parent.GetOrCreateNodeBySubject(this);
			parent.View.BeginUpdate();
			node.Clear();


			// The hover ring is red while no first point is picked and blue once P1 exists,
			// matching the colour the picked point will get.
			if (hover != null)
			{
				var aspect = ASPECT_RING_BLUE;
				if (P1 == null)
				{
					aspect = ASPECT_RING_RED;
				}
				var node1 = node.AddPoint(hover, aspect);
				node1.SetSelectionMode(-1);
			}
			if (P1 != null)
			{
				var node1 = node.AddPoint(P1, ASPECT_RING_RED);
				node1.SetSelectionMode(-1);
			}
			if (P2 != null)
			{
				var node1 = node.AddPoint(P2, ASPECT_RING_BLUE);
				node1.SetSelectionMode(-1);
			}
			// This local shadows the p2 field: the line ends at P2 when set, otherwise it follows
			// the hover point.
			var p2 = P2 == null ? Hover : P2;
			if (P1 != null && p2 != null)
			{
				var edge = P1.MakeEdgeTo(p2);
				if (edge != null)
				{
					var dash = node.AddEdge(edge, Color.Black, 2, OCAspect_TypeOfLine.Aspect_TOL_DASH);
					dash.SetSelectionMode(-1);
				}
			}
			node.Show();
			parent.View.EndUpdate();
		}


		/// <summary>
		/// True only when both points are set and not equal, so a click on the same spot twice
		/// gives no line.
		/// </summary>
		public bool HasLine()
		{
			if (P1 == null || P2 == null)
				return false;
			return !P1.EqualPoint(P2);
		}
	}
}
