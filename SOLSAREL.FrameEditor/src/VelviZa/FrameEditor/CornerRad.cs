/*
 * Joins two picked edges with a circle edge of a typed radius, previewing before anything is
 * written. The first click stores an edge, its item and the nearest curve parameter. The second
 * click does the same and previews with the current radius. Typing re-previews, and return commits
 * through Apply, which swaps both edges and adds the circle edge, the MidPoint vertex and each
 * edge's end vertices as items. The geometry comes from BendedTubeMaker.MakeCorner.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Algorithms;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.FrameEditor;
using System;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{

	public class CornerRad : FETool
	{
		private OCTopoDS_Edge FirstEdge;
		private double FirstPick;
		private FEItem FirstItem;
		private OCTopoDS_Edge LastEdge;
		private double LastPick;
		private FEItem LastItem;
		/// <summary>
		/// Radius of the last successful preview. It starts at 50 and Reset leaves it alone, so the
		/// next corner opens with the previous value.
		/// </summary>
		private double MyRadius = 50;
		public CornerRad(IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Corner 2 edges with a radius");
			Id = "cr";
			ToolCategory.PanelName = TR.Translate("Lines");
			ToolCategory.ImageIndex = ImageIndices.CategoryLineTools;
			ToolCategory.TabName = CategoryNames.Geometry;
			ImageIndex = ImageIndices.Corner;
		}
		public override bool UseDefaultPanel()
		{
			return true;
		}
		/// <summary>
		/// Hint and input follow the stage: no first item, no second edge, or both picked and
		/// waiting for a radius.
		/// </summary>
		public override string GetHint()
		{
			if (FirstItem == null)
			{
				return TR.Translate("Select first edge");
			}
			if (LastEdge == null)
			{
				return TR.Translate("Select second edge");
			}
			return TR.Translate("Enter radius and hit return");
		}
		/// <summary>
		/// Live preview while typing. It needs both items, ignores a minus sign by taking the
		/// absolute value, and skips zero and text that does not parse.
		/// </summary>
		public override void InputChange(string text)
		{
			if (FirstItem == null || LastItem == null)
			{
				return;
			}
			if (double.TryParse(text, out double radius))
			{
				radius = Math.Abs(radius);
				if (!radius.IsZero())
				{
					UpdateEdges(radius);
				}
			}
		}
		/// <summary>
		/// Return commits. A parsable non-zero radius is previewed and applied if a corner was
		/// built, and true is returned in every case.
		/// </summary>
		public override bool SetInput(string text)
		{
			if (double.TryParse(text, out double radius))
			{
				radius = Math.Abs(radius);
				if (!radius.IsZero())
				{
					var p = UpdateEdges(radius);
					if(p!= null)
					Apply(p);
				}
			}
			return true;
		}
		private void Apply(CornerParams p)
		{
			// All changes go into one batch that runs as a single command. Visuals and selection
			// are cleared only after it executes.
			BatchCommand cmds = new BatchCommand() { Description = "Corner edges with radius" };
			cmds.AddCommand(new ChangeShapeCommand(Document, FirstItem, p.NewEdgeA));
			cmds.AddCommand(MakeAddShapeCmd(p.NewEdgeA.FirstVertex()));
			cmds.AddCommand(MakeAddShapeCmd(p.NewEdgeA.LastVertex()));
			cmds.AddCommand(new ChangeShapeCommand(Document, LastItem, p.NewEdgeB));
			cmds.AddCommand(MakeAddShapeCmd(p.NewEdgeB.FirstVertex()));
			cmds.AddCommand(MakeAddShapeCmd(p.NewEdgeB.LastVertex()));

			cmds.AddCommand(MakeAddShapeCmd( p.CircleEdge));
			cmds.AddCommand(MakeAddShapeCmd( p.MidPoint.ToVertex()));

			CommandManager.ExecuteCommand(cmds, false);
			RemoveAllVisuals();
			Reset();
		}

		public override string GetInput()
		{
			if (FirstItem == null)
			{
				return "";
			}
			if (LastEdge == null)
			{
				return "";
			}
			return MyRadius.ToString();
		}
		private CornerParams UpdateEdges(double radius)
		{
			var pars = MakeCorner(FirstEdge, FirstPick, LastEdge, LastPick, radius);
			// MyRadius changes only when a corner was built, so a failing radius keeps the last
			// working value for GetInput.
			if (pars != null)
			{
				// add new edges and circle for preview
				MyRadius = radius;
				RemoveAllVisuals();
				RootVisuals.AddEdge(pars.NewEdgeA, DefaultAspects.BlueColor, DefaultAspects.SelectLineWidth).SetSelectionMode(-1);
				RootVisuals.AddEdge(pars.NewEdgeB, DefaultAspects.BlueColor, DefaultAspects.SelectLineWidth).SetSelectionMode(-1);
				RootVisuals.AddEdge(pars.CircleEdge, DefaultAspects.BlueColor, DefaultAspects.SelectLineWidth).SetSelectionMode(-1);
				RootVisuals.Show();
			}
			return pars;
		}
		public override void OnViewMouseClick(MouseListenerParams param)
		{

			// Once the first edge is set, each later click replaces the second edge and
			// re-previews, so a wrong second pick can be corrected before committing.
			if (FirstEdge == null)
			{
				FEItem theItem = GetNearDocumentEdge(param);
				if (theItem != null)
				{
					FirstItem = theItem;
					FirstEdge = theItem.Shape.AsEdge();
					FirstPick = GetParam(FirstEdge, param);
					RootVisuals.AddEdge(FirstEdge, DefaultAspects.BlueColor, DefaultAspects.SelectLineWidth).SetSelectionMode(-1);
					RootVisuals.Show();
					RaiseOptionChanged();
				}
			}
			else
			{
				FEItem theItem = GetNearDocumentEdge(param);
				if (theItem != null)
				{
					LastItem = theItem;
					LastEdge = theItem.Shape.AsEdge();
					LastPick = GetParam(LastEdge, param);
					UpdateEdges(MyRadius);
					RaiseOptionChanged();
				}
			}
		}
		public override void OnViewMouseMove(MouseListenerParams param)
		{
			param.Handled = false;
			var node = RootVisuals.GetOrCreateNodeByName("Hover");
			node.Clear();
			// Hover marking stops once both edges are picked, leaving the preview as the only
			// feedback.
			if (FirstEdge == null || LastEdge == null)
			{
				View.Cursor = System.Windows.Forms.Cursors.Default;
				FEItem edge = GetNearDocumentEdge(param);
				if (edge != null)
				{
					View.Cursor = System.Windows.Forms.Cursors.Hand;
					node.AddEdge(edge.Shape.AsEdge(), DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);
					node.Show();
				}
			}

		}
		public override void OnMouseListenerDeactivate()
		{
			Reset();
			base.OnMouseListenerDeactivate();
		}
		private void Reset()
		{
			RemoveAllVisuals();
			FirstEdge = null;
			LastEdge = null;
			FirstItem = null;
			LastItem = null;

		}

		public override void OnMouseListenerClose()
		{
			Reset();
			base.OnMouseListenerClose();
		}
		private static CornerParams MakeCorner(OCTopoDS_Edge firstEdge, double firstPick, OCTopoDS_Edge lastEdge, double lastPick, double radius)
		{
			return BendedTubeMaker.MakeCorner(firstEdge, firstPick, lastEdge, lastPick, radius);
		}
		private double GetParam(OCTopoDS_Edge edge, MouseListenerParams param)
		{
			double paramEdge = double.NaN;
			var viewLine = View.GetViewLine(param.ScreenPoint.X, param.ScreenPoint.Y);
			var extrema = new OCGeomAPI_ExtremaCurveCurve(edge.Curve(), viewLine);
			if (extrema.NbExtrema() > 0)
			{
				double d = 0;

				extrema.LowerDistanceParameters(ref paramEdge, ref d);
			}
			return paramEdge;

		}


	}
}
