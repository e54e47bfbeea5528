/*
 * Lets the user pick a position along the active nested tube and split the tube there, or unsplit
 * a tube that is already split. The position is held in the distance box and mirrored on a slider
 * and on an arrow with a cross in the 3D nest view. Dragging that arrow with the mouse shifts the
 * distance by the world X movement. The update counter brackets each write made by this class so
 * the box, slider and cross-size handlers do not feed back into each other. Activation builds the
 * arrow node and hooks the slider and mouse events, and deactivation unhooks them and removes the
 * node.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.CamView
{
	class CVSplitTubeTool : CamViewTool
	{
		/// <summary>
		/// While BeginUpdate is open, IsInUpdate is true and the value-changed handlers return
		/// early, so writes made by this class do not re-enter them.
		/// </summary>
		UpdateCounter
		    update = new UpdateCounter();
		//controls
		TrackBar TrackBar;
		UnitTextBox DistanceInputBox;
		UnitTextBox CrossSizeInputBox;
		Button ButtonApply;
		Button ButtonMid;

		/// <summary>
		/// Scene node holding the arrow and cross. Its Subject is this tool, which is how the mouse
		/// handlers recognise it as the selected object.
		/// </summary>
		VisualNode
		    arrowNode;

		/// <summary>
		/// World point of the last mouse position while the arrow is being dragged; null when no
		/// drag is active.
		/// </summary>
		BELTETRA.OCDotNet.OCgp_Pnt
		    dragPoint;

		public CVSplitTubeTool(IViewToolContext context) : base(context)
		{
			Name = TR.Translate("Split Tube");
			Id = "SPLITOOL.ID";
			ToolCategory.TabName = Context.DefaultTabName;
			ToolCategory.PanelName = CamBasePanelNames.Tube;
			ToolCategory.ImageIndex = 14;
			ImageIndex = 14;
			MakePanel();
		}

		/// <summary>
		/// The panel is built inside an update bracket, so writing the default cross size of one
		/// inch does not run the cross-size handler before any arrow node exists.
		/// </summary>
		void MakePanel()
		{
			MakeToolPanel(this.AppContext.Images);
			update.BeginUpdate();

			var ui = this.UiBuilder;
			UiVBuilder grp = ui.AddGroupBox("X Location", 160);
			TrackBar = grp.AddControl(new TrackBar(), height: 28);
			this.DistanceInputBox = grp.AddUnitLengthBox(TR.Translate("Distance: "), this.DistanceInputBox_ValueChanged);
			ButtonMid = grp.AddButton("Set At Middle", this.AtMid, ImageIndices.BreakLineTool);

			this.CrossSizeInputBox = ui.AddUnitLengthBox(TR.Translate("Cross Size: "), this.CrossSizeInputBox_ValueChanged);
			this.CrossSizeInputBox.Value = 1d.InchToMM();
			ui.AddSpace(2);

			this.ButtonApply = ui.AddButton("Split The Tube", this.Apply, ImageIndices.Apply);


			update.EndUpdate();
		}

		/// <summary>
		/// The distance range runs from -Offset to Length-Offset, so its midpoint is
		/// 0.5*Length-Offset. With Length 1000 and Offset 100 the range is -100..900 and the result
		/// is 400.
		/// </summary>
		void AtMid()
		{
			if (ActiveNestTube == null) { return; }
			var tube = ActiveNestTube;

			this.DistanceInputBox.Value = 0.5 * tube.Length - tube.Offset;
		}

		/// <summary>
		/// Clamps the typed distance, maps it onto the slider and moves the arrow. For example,
		/// with slider Maximum 10, Offset 100 and Length 1000, a distance of 400 gives
		/// (400+100)/1000*10+0.5 = 5.5, which truncates to 5.
		/// </summary>
		void DistanceInputBox_ValueChanged()
		{
			if (update.IsInUpdate) { return; }
			if (ActiveNestTube == null) { return; }
			update.BeginUpdate();

			double v = GetDistanceFromInput();
			var tube = ActiveNestTube;

			double min = -tube.Offset;
			double max = -tube.Offset + tube.Length;
			// Adding 0.5 before the int cast rounds non-negative values to the nearest tick; the
			// two clamps below keep the result inside 0..Maximum.
			int x = (int)((v - min) / (max - min) * TrackBar.Maximum + .5);
			if (x < 0) { x = 0; }
			if (x > TrackBar.Maximum) { x = TrackBar.Maximum; }
			// The slider's own handler fires here but returns, because the update bracket is still
			// open.
			TrackBar.Value = x;

			this.ShowArrow();
			UpdateEnable();

			update.EndUpdate();
		}

		/// <summary>
		/// Inverse of the mapping in DistanceInputBox_ValueChanged. Slider Value 5 of Maximum 10 on
		/// the range -100..900 gives -100 + 1000*0.5 = 400.
		/// </summary>
		double GetDistanceFromTrackBar()
		{
			if (ActiveNestTube == null) { return 0; }
			var tube = ActiveNestTube;
			double min = -tube.Offset;
			double max = -tube.Offset + tube.Length;
			double d = (double)TrackBar.Value / (double)TrackBar.Maximum;
			return min + (max - min) * d;
		}

		/// <summary>
		/// Writes back to the box when its value lies outside the tube's distance range, so the box
		/// itself is corrected, then returns the clamped value. Returns 0 when no nested tube is
		/// active.
		/// </summary>
		double GetDistanceFromInput()
		{
			if (ActiveNestTube == null) { return 0; }
			var tube = ActiveNestTube;
			double min = -tube.Offset;
			double max = -tube.Offset + tube.Length;
			var off = this.DistanceInputBox.Value;
			if (off < min)
			{
				this.DistanceInputBox.Value = min;
			}
			if (off > max)
			{
				this.DistanceInputBox.Value = max;
			}
			return DistanceInputBox.Value;
		}

		/// <summary>
		/// The arrow is rebuilt rather than only moved, because the cross edges take their length
		/// from this box when the node is created.
		/// </summary>
		void CrossSizeInputBox_ValueChanged()
		{
			if (update.IsInUpdate) { return; }
			SetCrossMaxMin();
			this.CreateArrowNode();
			this.ShowArrow();
		}

		/// <summary>
		/// Keeps the cross size between 0.1 and 2 inches, converted to millimetres. The writes
		/// happen inside an update bracket so the cross-size handler does not run again.
		/// </summary>
		void SetCrossMaxMin()
		{
			if (ActiveNestTube == null) { return; }
			if (update.IsInUpdate) { return; }
			update.BeginUpdate();

			double min = 0.1.InchToMM();
			double max = 2.0.InchToMM();
			var off = this.CrossSizeInputBox.Value;

			if (off < min)
			{
				this.CrossSizeInputBox.Value = min;
			}
			if (off > max)
			{
				this.CrossSizeInputBox.Value = max;
			}

			update.EndUpdate();
		}

		/// <summary>
		/// Toggles the split state. A split tube is unsplit and the panel stays open. Otherwise the
		/// tube is split at the current distance with the current cross size, and the tool closes.
		/// </summary>
		void Apply()
		{
			if (this.ActiveNestTube == null)
			{
				return;
			}

			this.View.BeginUpdate();

			if (ActiveNestTube.IsSPlitTube())
			{
				CamModelView.UnSplitActiveNestTube();
			}
			else
			{
				CamModelView.SplitActiveNestTube(this.DistanceInputBox.Value, this.CrossSizeInputBox.Value);

				this.CloseThis();
			}

			this.View.EndUpdate();
			this.View.ZoomAll();
		}

		/// <summary>
		/// Converts the slider position to a distance and writes it to the distance box; this is
		/// skipped during programmatic updates.
		/// </summary>
		void TrackBar_ValueChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) { return; }
			if (this.CamModel.ActiveTube != null)
			{
				this.DistanceInputBox.Value = GetDistanceFromTrackBar();
			}
		}

		/// <summary>
		/// The split state drives the panel: the button becomes an unsplit action, and the position
		/// and size inputs are locked.
		/// </summary>
		void UpdateEnable()
		{
			var tube = ActiveNestTube;
			if (tube == null)
			{
				return;
			}
			if (!tube.IsSPlitTube())
			{
				ButtonApply.Text = TR.Translate("Split Tube");
			}
			else
			{
				ButtonApply.Text = TR.Translate("Unsplit tube");
			}

			ButtonMid.Enabled = !tube.IsSPlitTube();
			this.DistanceInputBox.Enabled = !tube.IsSPlitTube();
			this.CrossSizeInputBox.Enabled = !tube.IsSPlitTube();
			this.ButtonApply.Enabled = true;
		}

		/// <summary>
		/// Moves the arrow node along its local X by the clamped distance and colours it red for a
		/// split tube, blue otherwise. CreateArrowNode must have run first, because arrowNode is
		/// dereferenced in both branches.
		/// </summary>
		void ShowArrow()
		{
			if (this.ActiveNestTube != null)
			{
				var tube = ActiveNestTube;
				double dx = GetDistanceFromInput();
				OCgp_Trsf deltaAx = new OCgp_Trsf();
				deltaAx.SetTranslation(new OCgp_Vec(dx, 0, 0));

				if (tube.IsSPlitTube())
				{
					arrowNode.SetColor(Color.Red);
				}
				else
				{
					arrowNode.SetColor(Color.Blue);
				}

				this.arrowNode.SetTransformation(deltaAx);
				this.arrowNode.Show();
			}
			else
			{
				this.arrowNode.Hide();
			}
		}

		/// <summary>
		/// A drag starts only when the selected object in the nest visuals is this tool, that is,
		/// the arrow node. Rotation is turned off so the drag does not also spin the view.
		/// </summary>
		protected override void NestView3D_MouseDown(object sender, MouseEventArgs e)
		{
			if (NestVisuals.LookupSelectedObject<CVSplitTubeTool>() != null)
			{
				this.dragPoint = this.NestView3D.ConvertToWorldPoint(e.X, e.Y);
				this.NestView3D.AllowRotating = false;
			}
		}

		protected override void NestView3D_MouseMove(object sender, MouseEventArgs e)
		{
			// dragPoint is replaced on each move, so each event adds only the X change since the
			// previous one. Moving from world X 10 to 13 adds 3 to the distance.
			if (this.dragPoint != null)
			{
				var ap = this.NestView3D.ConvertToWorldPoint(e.X, e.Y);
				var dx = ap.X() - this.dragPoint.X();
				DistanceInputBox.Value = DistanceInputBox.Value + dx;

				this.dragPoint = ap;
			}
			else if (NestVisuals.LookupSelectedObject<CVSplitTubeTool>() != null)
			{
				// Hovering over the arrow shows a horizontal resize cursor.
				NestView3D.Cursor = Cursors.SizeWE;
			}
			else
			{
				NestView3D.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Ends any drag and restores view rotation.
		/// </summary>
		protected override void NestView_MouseUp(object sender, MouseEventArgs e)
		{
			this.NestView3D.AllowRotating = true;
			this.dragPoint = null;
		}

		protected override void OnActiveNestTubeChanged()
		{
			base.OnActiveNestTubeChanged();
			this.ShowArrow();
			this.UpdateEnable();
		}

		/// <summary>
		/// The arrow node is created before ShowArrow uses it. The event handlers are attached only
		/// after the node exists.
		/// </summary>
		public override void OnMouseListenerActivate()
		{
			base.OnMouseListenerActivate();
			this.CamModelView.ShowView(CamModelViewBase.ViewType.Nesting);
			CreateArrowNode();
			ShowArrow();
			SetCrossMaxMin();
			UpdateEnable();
			this.TrackBar.ValueChanged += this.TrackBar_ValueChanged;
			this.NestView3D.MouseDown += this.NestView3D_MouseDown;
			this.NestView3D.MouseMove += this.NestView3D_MouseMove;
			this.NestView3D.MouseUp += this.NestView_MouseUp;
		}

		/// <summary>
		/// Clears the drag state and detaches each handler attached on activation, then removes the
		/// arrow node.
		/// </summary>
		public override void OnMouseListenerDeactivate()
		{
			dragPoint = null;
			this.NestView3D.MouseDown -= this.NestView3D_MouseDown;
			this.NestView3D.MouseMove -= this.NestView3D_MouseMove;
			this.NestView3D.MouseUp -= this.NestView_MouseUp;
			this.TrackBar.ValueChanged -= this.TrackBar_ValueChanged;
			DeleteArrowNode();
			base.OnMouseListenerDeactivate();
		}

		VisualNode GetNode(string name)
		{
			return NestVisuals.RootNode.GetOrCreateNodeByName(name);
		}

		/// <summary>
		/// Rebuilds the arrow under the root child named "Arrow". len is 10% of the nest length, or
		/// 60 with no tube, and each arrow measure is a fixed fraction of len. For a nest length of
		/// 2000, len is 200, giving 20, 100, 50, 40 and 2, with dx 140.
		/// </summary>
		void CreateArrowNode()
		{
			DeleteArrowNode();
			this.arrowNode = GetNode("Arrow");
			this.arrowNode.Subject = this;

			double len = 60;

			OCTopLoc_Location
			    tubeLoc = null;

			if (this.ActiveNestTube != null)
			{
				// The winding location comes from the model tube referenced by the first child of
				// the nested tube.
				var tube = this.CamModel.Tubes.GetFirstById(this.ActiveNestTube.Children.First().RefId);
				tubeLoc = tube.TubeData.CalcWindingLocation(tube.SurfaceCalculator);

				len = this.ActiveNestTube.GetNestLength() * .1;
			}

			double hw = 0.1 * len;
			double L = 0.5 * len;
			double ah = 0.25 * len;
			double aw = 0.2 * len;
			double th = 0.01 * len;
			double dx = L + aw;

			var arrow = FlatArrow.MakeArrow(hw, L, ah, aw, th);
			var face = arrow.Face;
			var wire = arrow.Wire;

			OCgp_Vec
			    vtx = new OCgp_Vec(-dx, 0, 0);
			OCgp_Ax1
			    ax;
			double
			    a = Math.PI * 0.5;

			// Shifting by -dx and then turning 90 degrees about Y moves that offset onto +Z, so
			// the arrow sits dx above the origin. The second turn is about Z, which leaves that
			// offset in place.
			ax = new OCgp_Ax1(OCgp.Origin(), OCgp.DY());
			face = face.Translate(vtx, false).AsFace();
			wire = wire.Translate(vtx, false).AsWire();
			face = face.Rotated(ax, a).AsFace();
			wire = wire.Rotated(ax, a).AsWire();

			ax = new OCgp_Ax1(OCgp.Origin(), OCgp.DZ());
			face = face.Rotated(ax, a).AsFace();
			wire = wire.Rotated(ax, a).AsWire();

			this.arrowNode.AddShape(face, Color.Blue);
			this.arrowNode.AddWire(wire, Color.Black, 2.0);
			this.arrowNode.RemoveMaterial();

			// Two red edges of length CrossSize through the origin, one along X and one along Y,
			// mark the split point.
			var crossHalf = this.CrossSizeInputBox.Value * .5;
			OCgp_Pnt
			    p1 = new OCgp_Pnt(-crossHalf, 0, 0),
			    p2 = new OCgp_Pnt(crossHalf, 0, 0);
			this.arrowNode.AddEdge(p1.MakeEdgeTo(p2), Color.Red, 5d);

			p1 = new OCgp_Pnt(0, -crossHalf, 0);
			p2 = new OCgp_Pnt(0, crossHalf, 0);
			this.arrowNode.AddEdge(p1.MakeEdgeTo(p2), Color.Red, 5d);

			// Applies the inverse of the tube's winding-location transformation to the node's
			// shapes. This step is skipped when no tube is active.
			if (tubeLoc != null)
			{
				this.arrowNode.TransformShapes(tubeLoc.Transformation().Inverted(), true);
			}
		}

		/// <summary>
		/// Removes the node from the scene and clears the field, so a second call does nothing.
		/// </summary>
		void DeleteArrowNode()
		{
			if (this.arrowNode != null)
			{
				this.arrowNode.Remove();
				this.arrowNode = null;
			}
		}
	}
}
