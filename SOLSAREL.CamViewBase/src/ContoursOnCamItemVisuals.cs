using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.CamViewBase
{
	/// <summary>
	/// Preview of 2D wires (text or a drawing) placed on a cam item: the wires are scaled by Scale
	/// and moved to Location (WiresOnTubeCalculator), then wound onto the item's surface and shown.
	/// </summary>
	public class ContoursOnCamItemVisuals : ShapeVisuals
	{
		/// <summary>
		/// Placement of the wires in the item's 2D coordinates; the default is the origin at scale 1.
		/// </summary>
		public class Postion
		{
			public OCgp_Pnt2d Location { get; set; } = new OCgp_Pnt2d(0, 0);
			public double Scale { get; set; } = 1;
		}

		private CamItem camItem;
		private OCTopoDS_Shape wiresShape2D;
		private OCgp_Pnt2d location = new OCgp_Pnt2d(0, 0);
		private double scale = 1;

		public ContoursOnCamItemVisuals(VisualNode parentNode) : base(parentNode, Color.Yellow)
		{
		}

		public CamItem CamItem { get => camItem; set { camItem = value; UpdateShape(); } }
		public OCTopoDS_Shape WiresShape2D { get => wiresShape2D; set { wiresShape2D = value; UpdateShape(); } }
		public OCgp_Pnt2d Location { get => location; set { location = value; UpdateShape(); } }
		public double Scale { get => scale; set { scale = value; UpdateShape(); } }

		public bool HasValidData() => CamItem != null && WiresShape2D != null;

		public void SetPostion(Postion pos)
		{
			location = pos.Location;
			scale = pos.Scale;
			UpdateShape();
		}

		/// <summary>
		/// The placed 2D wires, in the item's 2D coordinates.
		/// </summary>
		public IEnumerable<OCTopoDS_Wire> Wires()
		{
			if (WiresShape2D == null) return Enumerable.Empty<OCTopoDS_Wire>();
			return OCIt.Wires(WiresOnTubeCalculator.GetTransformedShape(WiresShape2D, Scale, Location));
		}

		/// <summary>
		/// The location that puts the middle of the wires (at the current scale) on the middle of the
		/// item; null without valid data.
		/// </summary>
		public OCgp_Pnt2d GetCenterLocation() => GetCenterLocation(Scale);

		/// <summary>
		/// The largest scale at which the wires fit the item; null without valid data.
		/// </summary>
		public double? GetScaleToFitItem()
		{
			var item = ItemBounds();
			var wires = WiresBounds();
			if (item == null || wires == null) return null;
			var sx = wires.Width > 0 ? item.Width / wires.Width : double.MaxValue;
			var sy = wires.Height > 0 ? item.Height / wires.Height : double.MaxValue;
			var s = System.Math.Min(sx, sy);
			return s == double.MaxValue ? (double?)null : s;
		}

		/// <summary>
		/// Scaled to fit and centred on the item; null without valid data.
		/// </summary>
		public Postion GetPosToFitTube()
		{
			var s = GetScaleToFitItem();
			if (s == null) return null;
			return new Postion { Scale = s.Value, Location = GetCenterLocation(s.Value) };
		}

		private OCgp_Pnt2d GetCenterLocation(double s)
		{
			var item = ItemBounds();
			var wires = WiresBounds();
			if (item == null || wires == null) return null;
			return new OCgp_Pnt2d(item.X.Mid - s * wires.X.Mid, item.Y.Mid - s * wires.Y.Mid);
		}

		private BoundsXYZ WiresBounds()
		{
			if (!HasValidData()) return null;
			var box = new OCBnd_Box();
			OCBRepBndLib.Add(WiresShape2D, box, true);
			return new BoundsXYZ(box);
		}

		/// <summary>
		/// The item's 2D area: a tube unrolls to its length by its winding length, a plate keeps its
		/// outline's bounds.
		/// </summary>
		private BoundsXYZ ItemBounds()
		{
			if (!HasValidData()) return null;
			if (CamItem is TubeCamItem tube)
			{
				var b = new BoundsXYZ();
				b.Join(0, 0, 0);
				b.Join(tube.Length, tube.WindingLength(), 0);
				return b;
			}
			return (CamItem as PlateCamItem)?.GetBounds();
		}

		private void UpdateShape()
		{
			OCTopoDS_Shape shape = null;
			if (HasValidData())
			{
				var sketches = SketchMaker.MakeSketchesFromWires(Wires(), CamItem.SurfaceCalculator);
				shape = OCIt.ToCompound(sketches.AllEdges());
			}
			Shape = shape;
		}
	}
}
