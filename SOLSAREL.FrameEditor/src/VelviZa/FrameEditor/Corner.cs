/*
 * Trims or extends two picked edges so each ends where it comes closest to the other, and adds a
 * point item at each of those two spots. The first click stores the edge, its item and the curve
 * parameter nearest the click, and highlights it. The second click does the same for the other
 * edge, builds the corner and clears the state. Deactivating or closing the tool drops a half-made
 * selection.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.FrameEditor;
using GALRERIO.Cad.View;
using System;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
	public class Corner : FETool
	{

		/// <summary>
		/// Selection state. A null FirstEdge means no edge is picked yet, which is how
		/// OnViewMouseClick tells the first click from the second. Pick values are curve
		/// parameters, NaN when the click ray gave no extremum.
		/// </summary>
		private OCTopoDS_Edge FirstEdge;
		private double FirstPick;
		private FEItem FirstItem;
		private OCTopoDS_Edge LastEdge;
		private double LastPick;
		private FEItem LastItem;
		public Corner(IViewToolContext editor) : base(editor)
		{
			Name = TR.Translate("Corner 2 edges");
			Id = "c";
			ToolCategory.PanelName = TR.Translate("Lines");
			ToolCategory.ImageIndex = 1;
			ImageIndex = ImageIndices.Corner;
			ToolCategory.TabName = CategoryNames.Geometry;
		}
		public override void OnViewMouseClick(MouseListenerParams param)
		{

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
				}
			}
			else
			{
				FEItem theItem = GetNearDocumentEdge(param);
				if (theItem != null)
				{
					RemoveAllVisuals();
					LastItem = theItem;
					LastEdge = theItem.Shape.AsEdge();
					LastPick = GetParam(LastEdge, param);
					MakeCorner(FirstEdge, FirstPick, LastEdge, LastPick);
					Reset();
				}
			}
		}
		public override bool UseDefaultPanel()
		{
			return true;
		}
		public override void OnViewMouseMove(MouseListenerParams param)
		{
			param.Handled = false;
			// The hover node is emptied on every move, so only the edge under the cursor stays
			// marked.
			var node= RootVisuals.GetOrCreateNodeByName("Hover");
			node.Clear();
			View.Cursor = System.Windows.Forms.Cursors.Default;
			FEItem edge = GetNearDocumentEdge(param);
			if (edge != null)
			{
				View.Cursor = System.Windows.Forms.Cursors.Hand;
				node.AddEdge(edge.Shape.AsEdge(),DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);
				node.Show();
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
		private void MakeCorner(OCTopoDS_Edge firstEdge, double firstPick, OCTopoDS_Edge lastEdge, double lastPick)
		{

			// The closest pair of points between the two curves fixes where each edge will end.
			// With no extremum nothing changes, though the click handler still resets the
			// selection.
			var extrema = new OCGeomAPI_ExtremaCurveCurve(firstEdge.Curve(), lastEdge.Curve());
			double paramFirstSol = 0;
			double paramLastSol = 0;
			if (extrema.NbExtrema() > 0)
			{
				extrema.LowerDistanceParameters(ref paramFirstSol, ref paramLastSol);
				var projFirst = firstEdge.Curve().Value(paramFirstSol);
				var projLast = lastEdge.Curve().Value(paramLastSol);
				var  newEdgeFirst = MakeNewEdge(firstEdge,firstPick,paramFirstSol);
				var  newEdgeLast = MakeNewEdge(lastEdge, lastPick, paramLastSol );
				if (newEdgeFirst != null && newEdgeLast != null)
				{
					// The batch is built only when both trimmed edges exist. Both shape changes
					// and both new point items then run as a single command.
					var batch = new BatchCommand() { Description = "Corner edegs" };
					batch.AddCommand(new ChangeShapeCommand(Document, FirstItem, newEdgeFirst));
					batch.AddCommand(new ChangeShapeCommand(Document, LastItem, newEdgeLast));
					batch.AddCommand(new AddItemCommand(Document, MakeShapeItem(projFirst.ToVertex())));
					batch.AddCommand(new AddItemCommand(Document, MakeShapeItem( projLast.ToVertex())));
					CommandManager.ExecuteCommand(batch,false);
				}
			}

		}
		/// <summary>
		/// Keeps the part on the clicked side: the new edge runs from the corner parameter to the
		/// curve end on the pick's side. For a curve from 0 to 10 with the corner at 4, a pick at 7
		/// gives 4 to 10 and a pick at 2 gives 4 to 0. A NaN pick fails the comparison and takes
		/// the lower end. Null means the corner sits on that end, so no length remains.
		/// </summary>
		private OCTopoDS_Edge MakeNewEdge(OCTopoDS_Edge edge, double paramaSelect, double paramIntersect)
		{

			var curveEdge = edge.Curve(out double first, out double last);
			double frst = Math.Min(first, last);
			double lst = Math.Max(first, last);
			double end = frst;
			if (paramaSelect > paramIntersect)
			{	// change the last param on the edge
				end = lst;
			}
			if (OCUtils.EqualValue(paramIntersect, end))
			{
				return null;
			}

			var pars = new OCBRepBuilderAPI_MakeEdge(curveEdge, paramIntersect, end);

			return pars.Edge();
		}
		/// <summary>
		/// Finds the edge parameter closest to the view ray through the clicked pixel, and stays
		/// NaN when there is no extremum.
		/// </summary>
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
