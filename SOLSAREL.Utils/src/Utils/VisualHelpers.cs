/*
 * Static drawing helpers that turn CAM model data into display primitives on a VisualNode. Tubes,
 * plates, contour paths, bend sections and normals are drawn in 3D, and winding-view lines and
 * text labels in 2D. Most helpers build a compound of edges or arrows and pass it to AddEdges or
 * AddShape, which return quietly on null input. Label placement and sizing all pass through the
 * low-level AddLabel.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using SOLSAREL.Models;
using SOLSAREL.Model.UI;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Units;

namespace SOLSAREL.Utils
{
	public static class VisualHelpers
	{
		/// <summary>
		/// Caches one random colour per index for the life of the process, so the same item index
		/// keeps its colour across redraws.
		/// </summary>
		static Dictionary<int, System.Drawing.Color> colorMap = new Dictionary<int, Color>();
		/// <summary>
		/// Draws the tube axis as a dot-dash line from the axis location along its direction for
		/// the tube length. It then adds the tube shape in grey at 0.7 transparency and an axis
		/// triad at the global origin.
		/// </summary>
		public static void AddShapeAndProfileAndAxis3D(VisualNode node, TubeCamItem tube)
		{

			if (tube != null)
			{
				var v1 = tube.Axis3.Location();
				var v2 = v1.Translated(tube.Axis3.Direction().ToVec(tube.Length));
				node.AddEdge(v1.MakeEdgeTo(v2), Color.Black, 1d, OCAspect_TypeOfLine.Aspect_TOL_DOTDASH);

				AddShape(node, tube.Shape, Color.Gray,0.7)?.SetSelectionMode(-1);

				// The triad is scaled to the profile: a profile with MaxProfileSize 40 gets axes
				// 10 long.
				double length = tube.Profile.MaxProfileSize * 0.25;
				OCgp_Ax3 ax3 = new OCgp_Ax3();
				node.AddAxis3(ax3, length, 0.5); // Add origin
			}
		}

		/// <summary>
		/// Draws each path point's reversed normal as an edge one plate thickness long, only for
		/// plasma operations on a plate whose model thickness is non-zero.
		/// </summary>
		public static void AddNormalEdges3DPlate(VisualNode node, ContourItem contourItem)
		{

			if (contourItem.Path != null )
			{
				var cutterpath = contourItem.Path;
				var opr = contourItem.GetOperation();
				var plate = contourItem.AncestorOfType<PlateCamItem>();
				if (opr != null && plate != null)
				{
					if (opr.Tool.ToolType == MachineToolType.Plasma)
					{
						var thickness = plate.GetModelThickness();
						// With zero thickness every normal edge would have zero length, so nothing
						// is drawn.
						if (!thickness.IsZero())
						{
							var compound = OCCBuilder.MakeCompound();
							foreach (var item in cutterpath.Points)
							{
								var P = item.Point;
								var edge = MakeEdge(P, item.Normal.Reversed(), thickness);
								OCCBuilder.Add(compound, edge);
							}
							var width = 2;
							node.AddEdgesAsCompound(compound.Edges(), Color.Black, width);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws each path point's reversed normal as an edge one profile thickness long; a zero
		/// profile thickness falls back to 5.
		/// </summary>
		public static void AddNormalEdges3D(VisualNode node, CamPath part, TubeCamItem item)
		{
			if (part == null) return;
			double thickness = 5;
			if (!item.ProfileInfo.Thickness.IsZero())
			{
				thickness = item.ProfileInfo.Thickness;
			}

			var compound = OCCBuilder.MakeCompound();
			foreach (var item1 in part.Points)
			{
				var P = item1.Point;
				var edge = MakeEdge(P, item1.Normal.Reversed(), thickness);
				OCCBuilder.Add(compound, edge);
			}
			var w = 2;
			node.AddEdgesAsCompound(compound.Edges(),Color.Black, w);
		}

		/// <summary>
		/// Adds a random colour for an unseen index on first request; later calls with that index
		/// return the cached colour.
		/// </summary>
		public static Color GetColor(int index)
		{
			if (!colorMap.ContainsKey(index))
			{
				colorMap.Add(index, AisHelpers.GetRandomColor());
			}
			return colorMap[index];
		}


		/// <summary>
		/// Finds the referenced item by RefId inside the nearest CamModelBase. It draws the item's
		/// parent shape in grey and its own shape in its index colour, then draws each contour.
		/// Contours with no operation or a disabled one get only black direction arrows along their
		/// offset wire. Enabled contours get their 3D path plus grey wire arrows.
		/// </summary>
		public static void AddNestRefItems(VisualNode visuals, CamItemRef camrefItem)
		{
			var parent = camrefItem.AncestorOfType<CamModelBase>();
			if (parent != null)
			{
				var child = parent.FirstByIdDeep(camrefItem.RefId) as CamItem;

				if (child != null)
				{
					if (child.ParentShape != null)
					{
						AddShape(visuals, child.ParentShape, Color.Gray, 0.7);
					}
					var c = GetColor(child.IndexOfMe());
					if (child.Shape != null)
					{
						AddShape(visuals, child.Shape, c, 0.7);
					}

					foreach (var contourItem in child.Contours.Children)
					{
						var opr = parent.GetOperationForContour(contourItem);
						if(opr == null || !opr.Enabled)
						{
							var wire = contourItem.BaseWires.WireToOffset2D;
							if (wire != null)
							{
								var compound = DebugShapes.MakeArrows(wire);
								visuals.AddShape(compound, Color.Black);
								visuals.SetLineWidth(1);
							}
							continue;
						}
						if (contourItem.Path != null)
						{
							AddPath3D(visuals, contourItem.Path,true, Color.Black, 2);

						}
						var wire2d = contourItem.BaseWires.WireToOffset2D;
						if (wire2d != null)
						{
							var compound = DebugShapes.MakeArrows(wire2d);
							visuals.AddShape(compound, Color.Gray);
							visuals.SetLineWidth(1);
						}
					}
				}
			}
		}
		/// <summary>
		/// The edge ends at p moved thickness along dir: p (0,0,0), dir (0,0,-1), thickness 3 gives
		/// an edge to (0,0,-3).
		/// </summary>
		public static OCTopoDS_Edge MakeEdge(OCgp_Pnt p, OCgp_Dir dir, double thickness)
		{
			var p2 = p.Translated(dir.ToVec(thickness));
			return new OCBRepBuilderAPI_MakeEdge(p, p2).Edge();
		}
		/// <summary>
		/// For each bend part, builds the lead-in and bend-section shapes in the tube's axis frame
		/// and colours them from DefaultVisuals. Either shape may be null and is then skipped.
		/// </summary>
		public static void AddBendSections3D(VisualNode node3d, TubeCamItem item)
		{

			if(item.BendedTube == null) return;
			OCgp_Ax2 ax = item.Axis3.Ax2();
			foreach (var p in item.BendedTube.BendParts)
			{
				var shape = BendSectioMaker.MakeLeadInShape(ax, p);
				if (shape != null)
				{
					Color color = DefaultVisuals.LeadInColor;
					var node =  node3d.AddShape(shape, color,0.7);
					// A polygon offset shifts the depth of these faces relative to tube faces they
					// lie on.
					node.SetPolygonOffsets(0, 1.5f);
				}

				shape = BendSectioMaker.MakeBendSectionShape(ax, p);
				if (shape != null)
				{
					Color color = DefaultVisuals.BendColor;
					var node = node3d.AddShape(shape, color, 0.7);
					node.SetPolygonOffsets(0, 1.5f);
				}

			}
		}

		public static void AddZeroLines2D(VisualNode node, TubeWindingInfo info)
		{
			AddEdges(node, info.Zero2DLine0, Color.Yellow,4);
			AddEdges(node, info.Zero2DLine1, Color.Red, 4);
		}


		public static void AddNeutralLine(VisualNode node, OCgp_Pnt point, OCgp_Dir dir, double length)
		{

			// The edge runs from the point to the point plus the vector.
			node.AddEdge(point.MakeEdgeTo(dir.ToVec(length)), Color.Yellow, 3);
		}

		/// <summary>
		/// Accepts null so callers can pass optional builders' results straight through.
		/// </summary>
		public static void AddEdges(VisualNode node, OCTopoDS_Shape? edges, Color color, double lineWidth = 1)
		{
			if (edges == null)
				return;
			node.AddEdgesAsCompound(edges.Edges(), color, lineWidth);

		}

		/// <summary>
		/// Two-line red warning placed at the maximum length, rotated 90° and scaled 2, with the
		/// value shown with no decimals in display units.
		/// </summary>
		internal static void AddLengthWarning(VisualNode node, TubeWindingInfo info, double maxLength)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Warning!");
			string part = string.Format("Max tube length = {0} {1}", GlobalUnitSystem.ToDisplayLengthString(maxLength, 0), GlobalUnitSystem.LengthName());
			sb.AppendLine(part);
			AddLabel(node, info, maxLength, sb.ToString(), Color.Red, 0, 90, 2,false);
		}
		/// <summary>
		/// Uses a fixed width of 30, independent of the tube winding length.
		/// </summary>
		public static void AddSplitMarkerLabel2D(VisualNode node, double xpos)
		{
			AddLabel(node, 30, xpos, "Split marker", Color.White, 3, 90, 1.5,false);
		}


		/// <summary>
		/// The label text is the position in display units with one decimal followed by the unit
		/// name.
		/// </summary>
		public static void AddXLabel(VisualNode node, double xPos, TubeWindingInfo info)
		{
			AddLabel(node, info, xPos, string.Format("{0} {1}", GlobalUnitSystem.ToDisplayLengthString(xPos, 1), GlobalUnitSystem.LengthName()), Color.White, 2, 0, 1);

		}
		public static void AddXLabel(VisualNode node, double xPos, string label, TubeWindingInfo info)
		{
			AddLabel(node, info, xPos, string.Format("{0} {1} {2}", GlobalUnitSystem.ToDisplayLengthString(xPos, 1), GlobalUnitSystem.LengthName(), label), Color.LightGray, 2, 0, 1);

		}
		public static void AddLabel(VisualNode node, double xPos, string label, TubeWindingInfo info)
		{
			AddLabel(node, info, xPos, string.Format("{0}", label), Color.LightGray, 2, 0, 1);

		}
		public static void AddStartEndLabels2D(VisualNode node, TubeWindingInfo info)
		{
			AddXLabel(node, info.X0, info);
			AddXLabel(node, info.X1, info);
		}

		/// <summary>
		/// Builds a label frame at (x,0,0) with Z as normal and X as text direction, reversed when
		/// below is set. A non-zero rotation turns the frame about the X axis through that point,
		/// converting degrees to radians. Height is width + heightShift·h with h = width/2 by
		/// integer division. Width 30 and heightShift 3 give h 15, height 75 and frame (int)1.5 =
		/// 1.
		/// </summary>
		public static void AddLabel(VisualNode node, int width, double x, string text, Color backColor, double heightShift, double rotation, double scale, bool below = false)
		{
			var h = width / 2;
			var direction = new OCgp_Dir(0, 0, 1);
			var xDirection = new OCgp_Dir(1, 0, 0);
			if (below)
			{
				xDirection.Reverse();
			}
			var ax2 = new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), direction, xDirection);
			if (!rotation.IsZero())
			{
				var trsf = new OCgp_Trsf();
				trsf.SetRotation(new OCgp_Ax1(ax2.Location(), new OCgp_Dir(1, 0, 0)), Math.PI * rotation / 180);
				ax2.Transform(trsf);
			}
			var height = (int)(width + heightShift * h);

			var backColor1 = Color.Black;
			var frameColor = Color.Black;
			var frame = (int)(0.05 * width);
			TextureLabel.AddTextureLabel(node,
				text,
				ax2,
				height,
				width,
				h,
				frame,
				backColor,
				frameColor,
				backColor1
				);
		}
		/// <summary>
		/// Sizes the label from the tube: width = (int)(scale·TubeWindingLength·0.3), and
		/// heightShift is always replaced by 5.5. Length 100 and scale 1 give width 30, h 15,
		/// height (int)112.5 = 112.
		/// </summary>
		public static void AddLabel(VisualNode node,TubeWindingInfo info, double x, string text, Color backColor, double heightShift, double rotation, double scale, bool below = false)

		{
			var h1 = (int)(scale * info.TubeWindingLength * 0.3);
			heightShift = 5.5;

			AddLabel(node, h1, x, text, backColor, heightShift, rotation, scale, below);
		}
		/// <summary>
		/// One light-grey line per 2D profile point, spanning X0 to X1 at that point's Y.
		/// </summary>
		public static void AddHorizonalLines2D(VisualNode node, TubeWindingInfo info)
		{
			var x0 = info.X0;
			var x1 = info.X1;
			var compound = OCCBuilder.MakeCompound();
			foreach (var p in info.ProfilePoints2D)
			{
				var p1 = new OCgp_Pnt2d(x0, p.Y());
				var p2 = new OCgp_Pnt2d(x1, p.Y());
				var edge = p1.To3D().MakeEdgeTo(p2.To3D());
				OCCBuilder.Add(compound, edge);
			}

			node.AddEdgesAsCompound(compound.Edges(), Color.LightGray, 1);
		}
		public static void AddPart2D(VisualNode node, CamPath part, Color color)
		{
			var points = part.GetPoints2D();
			AddEdges(node, points.To3D().EdgesFromPoints().ToCompound(), color, 1);
		}

		/// <summary>
		/// Only feed points are joined into one wire; lead-in, overcut and lead-out points are left
		/// out.
		/// </summary>
		public static void AddFeed(VisualNode node, CamPath part)
		{
			if (part == null) return;
			var points = part.PointsByMotionType(MotionType.Feed);
			AddEdges(node, points.WireFromPoints(), Color.Black, 2);
		}
		/// <summary>
		/// Feed moves are drawn in the given colour and width, as arrows or plain edges. Lead-in,
		/// overcut and lead-out are drawn as red, blue and green arrows. A missing lead-in or
		/// lead-out is marked instead by a red ring at the first point or a green ring at the last.
		/// </summary>
		public static void AddPath3D(VisualNode node, CamPath path, bool arrows, Color color, double lineWidth)
		{
			if (path == null) return;

			var points = path.PointsByMotionType(MotionType.Feed);
			if (arrows)
			{
				AddEdges(node, MakeArrows(points), color, lineWidth);
			}
			else
			{
				AddEdges(node, DebugShapes.MakeEdges(points), color, lineWidth);

			}
			if (path.HasLeadIn)
			{
				points = path.PointsByMotionType(MotionType.LeadIn);
				AddEdges(node, MakeArrows(points), Color.Red, 5);
			}
			else
			{
				// Points must be non-empty here, since First() throws on an empty sequence.
				var p = path.Points.First();
				node.AddPoint(p.Point, Color.Red, 3, OCAspect_TypeOfMarker.Aspect_TOM_RING1);
			}

			if (path.HasOvercut)
			{
				points = path.PointsByMotionType(MotionType.Overcut);
				AddEdges(node, MakeArrows(points), Color.Blue, 5);
			}

			if (path.HasLeadOut)
			{
				points = path.PointsByMotionType(MotionType.LeadOut);
				AddEdges(node, MakeArrows(points), Color.Green, 5);
			}
			else
			{
				var p = path.Points.Last();
				node.AddPoint(p.Point, Color.Green, 2, OCAspect_TypeOfMarker.Aspect_TOM_RING1);
			}
			if (path.CenterPoint != null)
			{
				node.AddPoint(path.CenterPoint.Point, Color.Purple, 2, OCAspect_TypeOfMarker.Aspect_TOM_RING1);
			}
		}
		static OCTopoDS_Shape MakeArrow(OCgp_Pnt p1, OCgp_Pnt p2)
		{
			return DebugShapes.MakeSimpleAxis(p1, p2);
		}

		/// <summary>
		/// Returns null for a null shape so callers can chain ?. calls such as SetSelectionMode.
		/// </summary>
		static OCAIS_Shape? AddShape(VisualNode node, OCTopoDS_Shape? shape, Color color, double transparancy)
		{
			if (shape == null)
				return null;
			return node.AddShape(shape, color, transparancy);
		}
		/// <summary>
		/// 2D points are lifted to 3D before arrows are built.
		/// </summary>
		static OCTopoDS_Compound? MakeArrows(IEnumerable<OCgp_Pnt2d>? points)
		{
			if (points == null) return null;
			return MakeArrows(points.To3D());
		}
		static OCTopoDS_Compound? MakeArrows(IEnumerable<OCgp_Pnt>? points)
		{
			return DebugShapes.MakeArrows(points);
		}
		static OCTopoDS_Compound? MakeArrows(OCTopoDS_Wire? wire)
		{
			return DebugShapes.MakeArrows(wire);
		}


	}
}
