/*
 * A SplitMarker holds a point, a direction and a contour, all fixed at construction.
 * SplitMarkerVisuals draws a marker as a straight edge that starts at the point and runs
 * markerSize along the direction, in one node keyed by itself. Assigning a different marker
 * redraws it, and assigning null, as Clear does, leaves the node empty.
 */
using System.Drawing;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.CoreLib;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Models;

namespace SOLSAREL.CamViewBase {
	public class SplitMarker {
		public OCgp_Pnt Point {get; private set;}
		public OCgp_Dir Normal {get; private set;}
		public ContourItem Contour {get; private set;}
		
		public SplitMarker(OCgp_Pnt point, OCgp_Dir normal, ContourItem contour) {
			this.Point = point;
			this.Normal = normal;
			this.Contour = contour;
		}
	}

	
	public class SplitMarkerVisuals {
		private VisualNode parentNode;
		private SplitMarker splitMarker;
		
		private Color color = Color.Red;
		private double markerSize = 50;
		
		public SplitMarkerVisuals(VisualNode parentNode, Color color, double markerSize) {
			this.parentNode = parentNode;
			this.color = color;
			this.markerSize = markerSize;
		}

		public SplitMarker SplitMarker {
			get {return splitMarker; }
			set {
				if (this.splitMarker != value) {
					this.splitMarker = value;
					this.UpdateVisuals();
				}
			}
		}
		
		private void UpdateVisuals() {
			var node = parentNode.GetOrCreateNodeBySubject(this);
			// The clear and the redraw are wrapped in one view update.
			node.View.BeginUpdate();
			node.Clear();
			if (splitMarker != null) {
				var p1 = splitMarker.Point;
				// With markerSize 50 and a normal of (0,0,1), a point at (10,0,0) gives an edge to
				// (10,0,50).
				var p2 = p1.Translated(splitMarker.Normal.ToVec(markerSize));
				var edge = p1.MakeEdgeTo(p2);
				node.AddEdge(edge, color,4);
				// Selection is turned off on this node, so the marker cannot be selected in the
				// view.
				node.SetSelectionMode(OCSelectionMode.None, true);
				node.Show();
			}
			node.View.EndUpdate();
		}


		
		public void Clear() {
			this.SplitMarker = null;
		}
	}
}
