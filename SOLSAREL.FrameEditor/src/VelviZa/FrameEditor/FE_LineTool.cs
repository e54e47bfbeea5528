/*
 * Draws a straight line along the grid's X direction or, for the vertical variant, its Y
 * direction. The first click snaps a start point on the work plane. Later cursor positions are
 * projected onto the line through it along that direction, and a click fixes the second point. The
 * signed length then becomes editable: typing previews a new end point, and return adds the edge
 * to the document and starts over. HLineTool and VLineTool only set orientation, name and id.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor;
using System;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
	public class HLineTool : LineTool
	{
		public HLineTool(IViewToolContext editor) : base(editor)
		{
			MyOrientation = Orientation.Horizontal;
			Name = "Horizontal Line";
			Id = "lh";
		}
	}
	public class VLineTool : LineTool
	{
		public VLineTool(IViewToolContext editor) : base(editor)
		{
			MyOrientation = Orientation.Vertical;
			Name = "Vertical Line";
			Id = "lv";
		}
	}
	public class LineTool : FETool
	{
		public enum Orientation
		{
			Horizontal,
			Vertical
		}
		/// <summary>
		/// Horizontal works along the grid X direction and Vertical along Y. GetDir and
		/// GetSignedLength both switch on this value.
		/// </summary>
		protected Orientation MyOrientation = Orientation.Horizontal;
		/// <summary>
		/// Null points mark the stage: no first point, no second point, or both set and waiting for
		/// a length.
		/// </summary>
		private OCgp_Pnt FirstPoint;
		private OCgp_Pnt SecondPoint;
		private double Length;
		public LineTool(IViewToolContext editor) : base(editor)
		{
			Name = "Horizontal Line";
			Id = "ll";
			ImageIndex = ImageIndices.HLineToolU;
			ToolCategory.PanelName = "Lines";
			ToolCategory.TabName = CategoryNames.Geometry;
			ToolCategory.ImageIndex = ImageIndices.CategoryLineTools;
		}
		public override string GetHint()
		{
			if (FirstPoint == null)
			{
				return ("Select first point");
			}
			if (SecondPoint == null)
			{
				return ("Select second point");
			}
			return ("Edit length and press enter");
		}
		public override bool UseDefaultPanel()
		{
			return true;
		}
		public override string GetInput()
		{
			if (FirstPoint == null)
			{
				return "";
			}
			if (SecondPoint == null)
			{
				return "";
			}
			return Math.Round(GetSignedLength(), 2).ToString();
		}
		/// <summary>
		/// Gives the signed distance from the first to the second point along the orientation axis,
		/// in grid local coordinates. With local X values of 10 and 4.5, a horizontal line gives
		/// -5.5, which GetInput shows rounded to two places.
		/// </summary>
		private double GetSignedLength()
		{
			var pointOne = Grid.ToLocal(FirstPoint);
			var pointTwo = Grid.ToLocal(SecondPoint);
			double paramaterSigned = pointTwo.X() - pointOne.X();

			if (MyOrientation == Orientation.Vertical)
			{
				paramaterSigned = pointTwo.Y() - pointOne.Y();
			}
			return paramaterSigned;
		}
		public override void InputChange(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			if (FirstPoint == null)
			{
				return;
			}
			if (SecondPoint == null)
			{
				return;
			}
			// Moves the end point to the typed length from the first point along GetDir and
			// previews it. The document stays unchanged until SetInput.
			if (double.TryParse(text, out double value))
			{
				Length = value;
				MakeSecondPoint(Length);
				var edge = MakeEdge(FirstPoint, SecondPoint);
				if (edge != null)
				{
					RootVisuals.Clear();
					RootVisuals.AddPoint(FirstPoint, DefaultAspects.RedAspect).SetSelectionMode(-1);
					RootVisuals.AddPoint(SecondPoint, DefaultAspects.RedAspect).SetSelectionMode(-1);
					RootVisuals.AddEdge(edge, DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);
					RootVisuals.Show();
				}
			}
		}
		public override void OnMouseListenerDeactivate()
		{
			Reset();
			base.OnMouseListenerDeactivate();
		}

		public override void OnMouseListenerClose()
		{
			Reset();
			base.OnMouseListenerClose();
		}
		public override bool SetInput(string text)
		{
			if (FirstPoint == null)
			{
				return true;
			}
			if (SecondPoint == null)
			{
				return true;
			}
			if (double.TryParse(text, out double value))
			{
				// A negative value places the end point on the opposite side of the first point
				// along GetDir.
				Length = value;
				MakeSecondPoint(Length);
				OCTopoDS_Edge theEdge = MakeEdge(FirstPoint, SecondPoint);
				if (theEdge != null)
				{
					AddEdgeToDoc(theEdge);
					Reset();
					RaiseOptionChanged();
				}
			}
			return true;
		}
		private void Reset()
		{
			FirstPoint = null;
			SecondPoint = null;
			RemoveAllVisuals();

		}
		public override void OnViewMouseMove(MouseListenerParams param)
		{
			base.OnViewMouseMove(param);
			if (FirstPoint == null)
			{
				var prtFirst = GetNearPointOnWorkPlane(param);
				if (prtFirst != null)
				{
					RootVisuals.Clear();
					RootVisuals.AddPoint(prtFirst, DefaultAspects.RedAspect).SetSelectionMode(-1);
					RootVisuals.Show();
				}
			}
			else if (SecondPoint == null)
			{
				var pnt = GetSecondPoint(param);
				if (pnt != null)
				{
					var edg = MakeEdge(FirstPoint, pnt);
					if (edg != null)
					{
						RootVisuals.Clear();
						RootVisuals.AddPoint(FirstPoint, DefaultAspects.RedAspect).SetSelectionMode(-1);
						RootVisuals.AddPoint(pnt, DefaultAspects.RedAspect).SetSelectionMode(-1);

						RootVisuals.AddEdge(edg, DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);
						RootVisuals.Show();
						RaiseOptionChanged();
					}
				}
			}

		}
		public override void OnViewMouseClick(MouseListenerParams param)
		{
			base.OnViewMouseClick(param);
			if (FirstPoint == null)
			{
				// A null result leaves FirstPoint unset, so the next click tries again.
				FirstPoint = GetNearPointOnWorkPlane(param);
				RaiseOptionChanged();
				return;
			}
			if (SecondPoint == null)
			{
				// The second point is accepted only when MakeEdge returns an edge for it.
				var pt = GetSecondPoint(param);
				if (pt != null)
				{
					var e = MakeEdge(FirstPoint, pt);
					if (e != null)
					{
						SecondPoint = pt;
						RaiseOptionChanged();
					}
				}

			}
		}
		private OCgp_Dir GetDir()
		{
			var dir = Grid.Axis.XDirection();
			if (MyOrientation == Orientation.Vertical)
			{
				dir = Grid.Axis.YDirection();
			}
			return dir;
		}
		private void MakeSecondPoint(double length)
		{
			var vec = GetDir().ToVec(length);
			SecondPoint = FirstPoint.Translated(vec);
		}
		/// <summary>
		/// Projects the work-plane point under the cursor onto the line through FirstPoint along
		/// GetDir. The end point therefore always lies on that horizontal or vertical line through
		/// the start.
		/// </summary>
		private OCgp_Pnt GetSecondPoint(MouseListenerParams param)
		{
			if (FirstPoint == null)
			{
				return null;
			}

			var ppp = GetNearPointOnWorkPlane(param);
			var dir = GetDir();
			var theLine = new OCgp_Lin(FirstPoint, dir);
			return OCUtils.ProjectPointOnLine(ppp, theLine);
		}



	}
}
