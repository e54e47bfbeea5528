/*
 * Draws one contour item into a scene node. A node keyed by this object holds a child node keyed
 * by the item, and that child gets a bounding box shape, the offset wire and a numbered text
 * label, as far as the item's data allows. Setting Item or DiplayBoxFaces to a different value
 * rebuilds the drawing. ShowTextLabels is only read during a rebuild, so changing it alone shows
 * nothing until the next one.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.Utils;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.CamViewBase {
	public class ContourVisuals : ShapeVisuals 
	{
		private ContourItem item;
		private OCAspect_TypeOfLine lineStyle;
		private double lineWidth;
		private bool diplayBoxFaces = false;

		public bool ShowTextLabels {get; set;}
		
		public ContourVisuals(VisualNode parentNode, Color color, double transparency, OCAspect_TypeOfLine lineStyle, double lineWidth )
		:base(parentNode, color, transparency) {
			this.lineStyle = lineStyle;
			this.lineWidth = lineWidth;
		}
		
		public ContourItem Item {
			get { return this.item; }
			set {
				if (this.item != value) {
					this.item = value;
					this.UpdateVisuals();
				}
			}
		}
		
		public bool DiplayBoxFaces {
			get { return diplayBoxFaces; }
			set {
				if (diplayBoxFaces != value) {
					diplayBoxFaces = value;
					this.UpdateVisuals();
				}
			}
		}

		/// <summary>
		/// Looks up the node this object created under the parent and removes it. A second call
		/// does nothing because the parent is null by then.
		/// </summary>
		internal void Dispose() {
			if (parentNode != null) {
				var node = parentNode.GetNodeBySubject(this);
				if (node != null) {
					node.Remove();
				}
				parentNode = null;
			}
		}
		
		protected override void UpdateVisuals() {
			var node = parentNode.GetOrCreateNodeBySubject(this);
			// Clearing first means each rebuild starts empty, so setting Item to null leaves the
			// node blank.
			node.Clear();
			if (Item != null	) {
				var itemNode = node.GetOrCreateNodeBySubject(Item);
				if (Item.Path != null) {
					// The box spans all path points, enlarged by 5. It is built whenever a path
					// exists but is only added when DiplayBoxFaces is true.
					var bounds = new BoundsXYZ(Item.Path.AllPoints());
					bounds.Enlarge(5);
					var shape = new OCBRepPrimAPI_MakeBox(bounds.Min(), bounds.Max()).Shape();
					if(this.DiplayBoxFaces) itemNode.AddShape(shape, color, 0.9);
				}

				if (Item.Offsets != null && Item.Offsets.OffsetWire3D != null) {
					itemNode.AddWire(Item.Offsets.OffsetWire3D, Color.Cyan, 4.0);
				}
				if (this.ShowTextLabels && Item.Path != null && Item.Path.Points != null && Item.Path.Points.Any()) {
					// The label text is IndexOfMe() plus one, so an index of 0 shows as "1". The
					// label sits 10 along the first point's normal from that point.
					var idx = Item.IndexOfMe()+1;
					var marker = new OCAIS_TextLabel();
					marker.SetText(new OCTCollection_ExtendedString(idx.ToString()));
					var point = Item.Path.Points.First();
					var vec = point.Normal.ToVec(10);//trans so it's shown normal to the tube.
					var offset = point.Point.Translated(vec);
					marker.SetPosition(offset);
					marker.SetHeight(DefaultVisuals.FontSize);
					marker.SetColor(Color.Blue.ToOCCColor());
					itemNode.AddAisShape(marker);
				}
				itemNode.Show();
			}	
		}
	}
}
