/*
 * Implements an interactive tool for drawing a new tube frame point by point in the CAD view.
 * Activation creates an empty frame with one point at the origin, and the tool then works on a
 * deep clone of that frame's points, which the list view and point editor display. The Add Point
 * button appends a point at the last point's position. The editor's select request sets pickPoint,
 * so mouse moves draw a hover marker and drag line, and the next click writes the picked
 * coordinates into the current point. Once the clone holds more than one point, OnPointChanged
 * solves it, adds the built frame to the document through a command and hands over to the frame
 * edit tool.
 */
using System;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor.Tools.Tubes;
using SOLSAREL.Model.UI;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using VelviZa.FrameEditor.Tools;

namespace SOLSAREL.FrameEditor
{
    class FEToolFrameAddEx : FETool
    {
        protected PointsListView listView;
        protected PointEditCtrlEx pointEditCtrl;
        protected FEFrame currentFrame;
        /// <summary>
        /// Always taken from clonedPoints, because SetCurrentPoint resolves it by ID, so edits made
        /// through it change the working copy and not currentFrame's own points.
        /// </summary>
        protected FEXYZPoint currentPoint;
        /// <summary>
        /// Working copy of currentFrame's points, where all editing and solving happens; it is
        /// replaced only when SetCurrentFrame receives a different frame.
        /// </summary>
        protected FEXYZPoints clonedPoints;
        /// <summary>
        /// Set by the point editor's select request and cleared by the next click that yields a
        /// view point; while it is set, mouse moves show a hover preview.
        /// </summary>
        protected bool pickPoint;
        protected FrameVisualizer frameVisualizer;
        private DragLineVisuals linevisuals;
        /// <summary>
        /// Held open while SetCurrentPoint runs so that ListView_SelectedChanged can tell the
        /// tool's own selection updates from the user's.
        /// </summary>
        protected UpdateCounter update = new UpdateCounter();

        public FEToolFrameAddEx(IViewToolContext context) : base(context)
        {
            this.Name = "Add new Tube";
            this.Id = "FEToolFrameAdd";
            this.ToolCategory.TabName = CategoryNames.Tube;
            this.ToolCategory.PanelName = CategoryNames.ModifyTube;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            this.ImageIndex = ImageIndices.TubeWitGridTool;
            this.MakeUiPanel();
            linevisuals = new DragLineVisuals(RootVisuals);
            frameVisualizer = new FrameVisualizer(RootVisuals);
        }

        protected void MakeUiPanel()
        {
            MakeToolPanel(AppContext.Images);
            this.UiBuilder.AddButton("Add Point", AddPoint, ImageIndices.Apply, 26);
            listView = this.UiBuilder.AddControl<PointsListView>(new PointsListView(), 100);
            pointEditCtrl = this.UiBuilder.AddControl<PointEditCtrlEx>(new PointEditCtrlEx(AppContext.Images), 250);
        }

        /// <summary>
        /// Handlers are attached before MakeNewFrame so the fresh frame is shown through the same
        /// wiring; OnMouseListenerDeactivate removes each one, so repeated activations do not stack
        /// subscriptions.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            listView.SelectedChanged += ListView_SelectedChanged;
            pointEditCtrl.PointChanged += PointEditCtrl_PointChanged;
            pointEditCtrl.SelectPoint += PointEditCtrl_SelectPoint;
            pickPoint = false;
            base.OnMouseListenerActivate();
            MakeNewFrame();
            linevisuals.Reset();
        }

        public override void OnMouseListenerDeactivate()
        {
            listView.SelectedChanged -= ListView_SelectedChanged;
            pointEditCtrl.PointChanged -= PointEditCtrl_PointChanged;
            pointEditCtrl.SelectPoint -= PointEditCtrl_SelectPoint;
            frameVisualizer.Reset();
            base.OnMouseListenerDeactivate();
        }

        /// <summary>
        /// SetCurrentFrame must run before SetCurrentPoint, because SetCurrentPoint looks the point
        /// up by ID in clonedPoints, which exists only once the frame's points have been cloned;
        /// the origin point passed in belongs to the frame, not the clone.
        /// </summary>
        private void MakeNewFrame()
        {
            listView.Items.Clear();
            FEFrame frame = FEFrame.NewEmptyFrame(BendToolsLibrary.Instance.Selected);
            var p = frame.XyzPoints.AddPoint(0, 0, 0, ConnectionType.None);
            p.InitialPoint = false;
            frame.XyzPoints.MakeAbsoluteAll();
            SetCurrentFrame(frame);
            SetCurrentPoint(frame.XyzPoints[0]);
        }

        /// <summary>
        /// With PointCount 1, the drag line is anchored at the point for the next pick. With Count
        /// above 1, flags are cleared, mitred corners are set only for non-round profiles, and the
        /// points are solved and turned into a frame; a null result leaves the tool as it is.
        /// </summary>
        private void OnPointChanged(FEXYZPoint pnt)
        {
            frameVisualizer.ShowHoverPoint(pnt.GetPoint());
            if (clonedPoints.PointCount == 1)
            {
                linevisuals.P1 = pnt.GetPoint();
            }

            if (clonedPoints.Count > 1)
            {
                this.clonedPoints.UnInitAll();
                if (!BendToolsLibrary.Instance.Selected.IsRoundProfile())
                {
                    this.clonedPoints.SetMitterAll();
                }
                this.clonedPoints.SolvePoints();
                var frame = FEFrameMaker.MakeFrame(clonedPoints);
                if (frame != null)
                {
                    ExecuteCommand(new AddCommand(Document, frame), false);
                    var tool = SetActiveToolByType<FEToolFrameEditEx>();
                    // Selection is first cleared and then set to the new frame, so it is assigned
                    // afresh instead of being left as it was.
                    this.SelectionMgr.SingleSelected = null;
                    this.SelectionMgr.SingleSelected = frame;
                    tool.SetCurrentPoint(pnt);
                }
            }
        }

        /// <summary>
        /// A click with no resolvable view point returns before the base handler runs. When
        /// picking, the point is detached from its master and marked as no longer initial before
        /// its coordinates change.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            OCgp_Pnt c = GetPoint(param);
            if (c == null) return;
            if (pickPoint)
            {
                pickPoint = false;
                currentPoint.MasterID = null;
                currentPoint.InitialPoint = false;
                this.clonedPoints.ChangePoint(currentPoint, c, true);
                OnPointChanged(currentPoint);
                ShowCurrentPoint(currentPoint);
            }
            base.OnViewMouseClick(param);
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            if (pickPoint)
            {
                var point = GetPoint(param);
                linevisuals.Hover = point;
                frameVisualizer.ShowHoverPoint(point);
            }
            base.OnViewMouseMove(param);
        }

        private void PointEditCtrl_SelectPoint(PointEditCtrlEx arg1, EditorSelectionMode arg2)
        {
            this.pickPoint = true;
        }

        /// <summary>
        /// Any undo or redo closes the tool after the base handling, and the uncommitted working
        /// points go with it.
        /// </summary>
        protected override void OnCommandManagerUndoRedo()
        {
            base.OnCommandManagerUndoRedo();
            this.CloseThis();
        }

        private void ListView_SelectedChanged()
        {
            if (update.IsInUpdate)
            {
                return;
            }
        }

        private void PointEditCtrl_PointChanged(PointEditCtrlEx obj)
        {
            OnPointChanged(pointEditCtrl.Point);
        }

        /// <summary>
        /// Does nothing before a frame is set. The new point copies the last point's position, or
        /// uses a default-constructed point when the list is empty, and stays flagged InitialPoint
        /// until a click places it.
        /// </summary>
        private void AddPoint()
        {
            if (this.clonedPoints != null)
            {
                OCgp_Pnt pnt = new OCgp_Pnt();
                var last = clonedPoints.Points.LastOrDefault();
                if (last != null)
                {
                    pnt = last.GetPoint();
                }
                var p = this.clonedPoints.AddPoint(pnt, ConnectionType.None);
                p.InitialPoint = true;
                this.listView.SetPoints(this.clonedPoints);
                SetCurrentPoint(p);
            }
        }

        /// <summary>
        /// Empty override: the base selection handling does not run while this tool is active.
        /// </summary>
        protected override void OnSelectionManagerChanged()
        {
        }

        /// <summary>
        /// Maps the given point to its counterpart in clonedPoints by ID, so points from the frame
        /// or from another tool work. An unknown ID, or the point that is already current, leaves
        /// the display untouched.
        /// </summary>
        internal void SetCurrentPoint(FEXYZPoint point)
        {
            if (point == null) return;
            update.BeginUpdate();
            var newPoint = clonedPoints.PointList.GetFirstById(point.ID);
            if (newPoint != null && !ReferenceEquals(currentPoint, newPoint))
            {
                currentPoint = newPoint;
                ShowCurrentPoint(newPoint);
            }
            update.EndUpdate();
        }

        /// <summary>
        /// Re-resolves the point by ID and gives the editor its previous defining point and its
        /// successor in the owning collection, then shows the editor and selects the point in the
        /// list.
        /// </summary>
        private void ShowCurrentPoint(FEXYZPoint point)
        {
            FEXYZPoint pnt = clonedPoints.PointList.GetFirstById(point.ID);
            FEXYZPoints points = pnt.AncestorOfType<FEXYZPoints>();
            FEXYZPoint prev = points.GetPreviousDefPoint(pnt);
            FEXYZPoint next = points.Next(pnt);
            pointEditCtrl.Visible = true;
            pointEditCtrl.SetPoint(pnt, prev, next);
            listView.SelectedPoint = pnt;
        }

        /// <summary>
        /// Returns the counterpart in the live frame rather than in the working clone; the result
        /// is null when no frame is set or the point is null.
        /// </summary>
        internal FEXYZPoint GetFramePoint(FEXYZPoint point)
        {
            if (currentFrame == null || point == null)
            {
                return null;
            }
            return currentFrame.XyzPoints.PointList.GetFirstById(point.ID);
        }

        /// <summary>
        /// Passing the same frame again does nothing, so clonedPoints is not re-cloned and pending
        /// edits survive. A null frame hides the editor and clears the list and the visualizer.
        /// </summary>
        internal void SetCurrentFrame(FEFrame frame)
        {
            if (!ReferenceEquals(frame, currentFrame))
            {
                currentFrame = frame;
                if (currentFrame != null)
                {
                    frameVisualizer.Frame = currentFrame;
                    clonedPoints = currentFrame.XyzPoints.DeepClone();
                    this.listView.SetPoints(clonedPoints);
                }
                else
                {
                    frameVisualizer.Reset();
                    listView.Items.Clear();
                    pointEditCtrl.Visible = false;
                }
            }
        }
    }
}
