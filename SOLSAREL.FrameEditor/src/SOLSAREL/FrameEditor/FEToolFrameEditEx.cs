/*
 * Provides a tool panel for editing the points of one frame: a list of points, a point editor,
 * buttons and a context menu for adding, inserting, deleting, reversing and converting points.
 * Edits go to a deep clone of the current frame's XYZ points. The frame is then rebuilt, either
 * alone through a ReplaceCommand or, when the point really moved, through FrameUpdater across the
 * document. The UpdateCounter guards the list view, the selection manager and SetCurrentPoint
 * against re-entering each other while one of them changes the selection. With pick mode armed,
 * the next view click either attaches picked points to the current point's master or moves the
 * current point.
 */
using BELTETRA.OCDotNet;

using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;

using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor.Tools.Tubes;
using SOLSAREL.ModelBase;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.Units;
using SOLSAREL.UI.Utils;

using System;


using System.Linq;

using System.Windows.Forms;

namespace SOLSAREL.FrameEditor {
    /// <summary>
    /// edit Frame Points
    /// </summary>
    internal class FEToolFrameEditEx : VelviZa.FrameEditor.Tools.FETool
    {
        /// <summary>
        /// Held open by OnSelectionManagerChanged and SetCurrentPoint; ListView_SelectedChanged and
        /// OnSelectionManagerChanged return at once while it is in update.
        /// </summary>
        protected UpdateCounter update = new UpdateCounter();
        private Button buttonAddPoint;
        private Button buttonAddRefPoint;
        private Button buttonAddRefPointOnBent;
        protected PointsListView listView;
        protected PointEditCtrlEx pointEditCtrl;

        protected FEFrame currentFrame;
        protected FEXYZPoint currentPoint;
        /// <summary>
        /// Working copy of the current frame's points, replaced on every frame change; all edits
        /// act on it, and the frame is rebuilt from it.
        /// </summary>
        protected FEXYZPoints clonedPoints;
        /// <summary>
        /// Set when the editor asks to pick a point; the next view click is used as that point and
        /// clears it.
        /// </summary>
        protected bool pickPoint;

        protected FrameVisualizer frameVisualizer;

        #region Constructors

        /// <summary>
        /// Builds the panel before subscribing, because listView and pointEditCtrl only exist after
        /// MakeUiPanel.
        /// </summary>
        public FEToolFrameEditEx(SOLSAREL.ModelView.IViewToolContext context) : base(context)
        {
            Name = "Edit Frame";
            Id = nameof(FEToolFrameEditEx);
            ToolCategory.TabName = CategoryNames.Tube;
            ToolCategory.PanelName = CategoryNames.ModifyTube;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.TubeWitGridTool;
            MakeUiPanel();
            listView.SelectedChanged += ListView_SelectedChanged;
            pointEditCtrl.PointChanged += PointEditCtrl_PointChanged;
            pointEditCtrl.SelectPoint += PointEditCtrl_SelectPoint;
            frameVisualizer = new FrameVisualizer(RootVisuals);
        }
        #endregion
        #region UI

        /// <summary>
        /// Controls are stacked vertically in a scrollable panel that fills the tool panel.
        /// </summary>
        protected void MakeUiPanel()
        {
            MakeToolPanel(AppContext.Images);
            var builder = this.UiBuilder;
            var panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;
            toolPanel.Controls.Add(panel);
            // Moving the fill-docked panel to child index 0 makes WinForms dock it last, so it
            // takes only the space the other docked controls leave.
            toolPanel.Controls.SetChildIndex(panel, 0);
            builder = new UiVBuilder(panel, AppContext.Images, 2, 2);
            buttonAddPoint = builder.AddButton("Add Point at end", AddPoint, ImageIndices.Apply, 26);
            buttonAddRefPoint = builder.AddButton("Add Ref Point on part", AddRefPointOnPart, ImageIndices.Back, 26);
            buttonAddRefPointOnBent = builder.AddButton("Add Ref Point on bent", AddRefPointOnBent, ImageIndices.Forward, 26);
            listView = builder.AddControl<PointsListView>(new PointsListView(), 130);
            pointEditCtrl = builder.AddControl<PointEditCtrlEx>(new PointEditCtrlEx(AppContext.Images), 250);
            builder.SetToolTip(listView, "Right click for menu");
            listView.ContextMenuStrip = MakeListContextMenu();
        }

        private ContextMenuStrip MakeListContextMenu()
        {
            var menu = new ContextMenuStrip();
            AddMenuItem(menu, "Delete point", ImageIndices.Delete, DeletePoint);
            this.AddSeperator(menu);
            AddMenuItem(menu, "Insert point after", ImageIndices.InsertBend, InsertPointAfter);
            AddMenuItem(menu, "Insert point before", ImageIndices.JoinTubes, InsertPointBefore);
            AddMenuItem(menu, "Add Point at end", ImageIndices.Apply, AddPoint);
            AddMenuItem(menu, "Add Point at start", ImageIndices.Apply, AddPointAtStart);
            this.AddSeperator(menu);
            AddMenuItem(menu, "Add Ref Point on part", ImageIndices.Back, AddRefPointOnPart);
            AddMenuItem(menu, "Add Ref Point on bent", ImageIndices.Forward, AddRefPointOnBent);
            AddMenuItem(menu, "Replace with ref point", ImageIndices.ReplacePoint, MakeRefPoint);
            this.AddSeperator(menu);
            AddMenuItem(menu, "Make all points absolute", 3, MakeAbsoluteAll);
            AddMenuItem(menu, "Make all points relative", 12, MakeRelativeAll);
            AddMenuItem(menu, "Reverse start and end", 14, ReversePoints);
            return menu;
        }

        /// <summary>
        /// The click handler wraps the parameterless action, so any private edit method can serve
        /// as a menu command.
        /// </summary>
        private ToolStripItem AddMenuItem(ContextMenuStrip menu, string text, int imageIndex, Action action)
        {
            var item = menu.Items.Add(text);
            item.Click += (s, e) => action.Invoke();
            item.Image = GetAppImage(imageIndex);
            return item;
        }

        private void AddSeperator(ContextMenuStrip menu)
        {
            var seperator = new ToolStripSeparator();
            menu.Items.Add(seperator);
        }

        /// <summary>
        /// Inserts a new point before the current one and selects it; only the clone and the list
        /// change, and the frame is rebuilt once the new point is edited.
        /// </summary>
        private void InsertPointBefore()
        {
            if (clonedPoints != null && currentPoint != null)
            {
                clonedPoints.MakeAbsoluteAll();
                var idx = currentPoint.IndexOfMe();
                var pnt = clonedPoints.AddPointBefore(idx);
                pnt.ConnectionType = GetConnectionType();
                listView.SetPoints(clonedPoints);
                this.SetCurrentPoint(pnt);
            }
        }

        /// <summary>
        /// Supplies the connection type given to newly added or inserted points; with no current
        /// frame it gives Bend.
        /// </summary>
        public ConnectionType GetConnectionType()
        {
            if (currentFrame == null) return ConnectionType.Bend;
            if (currentFrame.GetProfile().ProfileInfo.ProfileType == default(ProfileType))
            {
                return ConnectionType.Bend;
            }
            return ConnectionType.Bend;
        }

        /// <summary>
        /// Turns the current point into a reference point in the clone by its index, then rebuilds
        /// through UpdateFrames.
        /// </summary>
        private void MakeRefPoint()
        {
            if (clonedPoints != null && currentPoint != null)
            {
                clonedPoints.MakeAbsoluteAll();
                clonedPoints.MakeRefPoint(currentPoint.IndexOfMe());
                listView.SetPoints(clonedPoints);
                this.SetCurrentPoint(currentPoint);
                this.UpdateFrames(currentPoint);
            }
        }

        /// <summary>
        /// Same as InsertPointBefore, but the new point goes after the current one.
        /// </summary>
        private void InsertPointAfter()
        {
            if (clonedPoints != null && currentPoint != null)
            {
                clonedPoints.MakeAbsoluteAll();
                var idx = currentPoint.IndexOfMe();
                var pnt = clonedPoints.AddPointAfter(idx);
                pnt.ConnectionType = GetConnectionType();
                listView.SetPoints(clonedPoints);
                this.SetCurrentPoint(pnt);
            }
        }

        /// <summary>
        /// Converts through UpdateFrames, which rebuilds only the current frame if the edited point
        /// still matches the editor's original, and otherwise updates dependent frames.
        /// </summary>
        private void MakeAbsoluteAll()
        {
            if (clonedPoints != null && currentPoint != null)
            {
                clonedPoints.MakeAbsoluteAll();
                UpdateFrames(currentPoint);
            }
        }
        /// <summary>
        /// Unlike MakeAbsoluteAll, rebuilds only the current frame and never updates dependent
        /// frames.
        /// </summary>
        private void MakeRelativeAll()
        {
            if (clonedPoints != null && currentPoint != null)
            {
                clonedPoints.MakeRelativeAll();
                UpdateSingleFrame(currentPoint);
            }
        }
        /// <summary>
        /// The reversed clone rebuilds only the current frame; the current point keeps its ID, so
        /// SetCurrentPoint finds it again in the new order.
        /// </summary>
        private void ReversePoints()
        {
            if (clonedPoints != null && currentPoint != null)
            {
                clonedPoints.Reverse();
                UpdateSingleFrame(currentPoint);
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Pick mode starts off and the tool syncs to the current selection. If nothing is
        /// selected, it falls back to the first frame in the document, if any.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            pickPoint = false;
            OnSelectionManagerChanged();
            if (currentFrame == null)
            {
                var frame = Document.ItemsOfType<FEFrame>().FirstOrDefault();
                SelectionMgr.SingleSelected = frame;
                SetCurrentFrame(frame);
            }
            base.OnMouseListenerActivate();
        }

        /// <summary>
        /// The cloned points stay, but with no current frame SetCurrentFrame will make a fresh
        /// clone on the next activation.
        /// </summary>
        public override void OnMouseListenerDeactivate()
        {
            frameVisualizer.Reset();
            currentFrame = null;
            currentPoint = null;
            base.OnMouseListenerDeactivate();
        }

        /// <summary>
        /// Does nothing when the click gives no point. Otherwise, in pick mode, uses the clicked
        /// position for the current point.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            var point = GetPoint(param);
            if (point == null) return;
            if (pickPoint)
            {
                pickPoint = false;
                var points = Document.GetXYZPoints(point).ToList();
                // If document points lie at the click and the current point exists in the real
                // frame, they are handed to FrameUpdater.SetMaster with that frame point;
                // ShowInEditor is its callback.
                if (points.Count > 0 && currentFrame != null)
                {
                    var masterPoint = currentFrame.XyzPoints.GetPointById(currentPoint.ID);
                    if (masterPoint != null)
                    {
                        FrameUpdater.SetMaster(Document, points, masterPoint, ShowInEditor);
                    }
                    else
                    {
                        currentPoint.MasterID = null;
                        clonedPoints.ChangePoint(currentPoint, point, true);
                        UpdateFrames(currentPoint);
                    }
                }
                else
                {
                    currentPoint.MasterID = null;
                    clonedPoints.ChangePoint(currentPoint, point, true);
                    UpdateFrames(currentPoint);
                }
            }
            base.OnViewMouseClick(param);
        }

        /// <summary>
        /// Switches the tool to the frame holding the given point, looked up by the point's ID, and
        /// selects the matching frame point.
        /// </summary>
        private void ShowInEditor(SOLSAREL.Models.FEXYZPoint obj)
        {
            var newSlaveFrame = Document.LookupFrameByPointsId(obj.ID);
            SetCurrentFrame(newSlaveFrame);
            SelectionMgr.SingleSelected = GetFramePoint(obj);
        }

        /// <summary>
        /// While picking, shows the point under the cursor as a hover preview.
        /// </summary>
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            if (pickPoint)
            {
                frameVisualizer.ShowHoverPoint(GetPoint(param));
            }
            base.OnViewMouseMove(param);
        }
        #endregion
        /// <summary>
        /// The editor's select button toggles: a slave point is detached from its master and
        /// rebuilt, any other point arms pick mode for the next view click.
        /// </summary>
        private void PointEditCtrl_SelectPoint(PointEditCtrlEx arg1, EditorSelectionMode arg2)
        {
            if(currentPoint.IsSlave())
            {
                //detach
                currentPoint.MasterID = null;
                UpdateFrames(currentPoint);
            }
            else
            {
                pickPoint = true;
            }
        }

        /// <summary>
        /// After undo or redo the frame object may have been replaced. It is fetched again from the
        /// document by ID and the previously edited point is restored by ID.
        /// </summary>
        protected override void OnCommandManagerUndoRedo()
        {
            base.OnCommandManagerUndoRedo();
            if (currentFrame != null)
            {
                var editedPoint = currentPoint;
                SelectionMgr.SingleSelected = Document.GetFirstById(currentFrame.ID);
                this.SetCurrentPoint(editedPoint);
            }
        }

        /// <summary>
        /// If the listed point exists in the real frame, selecting it goes through the selection
        /// manager; a point that exists only in the clone is set directly.
        /// </summary>
        private void ListView_SelectedChanged()
        {
            if (update.IsInUpdate) return;
            var framePoint = GetFramePoint(listView.SelectedPoint);
            if (framePoint == null) this.SetCurrentPoint(listView.SelectedPoint);
            else SelectionMgr.SingleSelected = framePoint;
        }

        /// <summary>
        /// Clears the new-point mark and solves the clone. If position and connection type still
        /// equal the editor's original point, only this frame is rebuilt; otherwise every dependent
        /// frame in the document is updated.
        /// </summary>
        private void UpdateFrames(FEXYZPoint pnt)
        {
            pnt.InitialPoint = false;
            clonedPoints.SolvePoints();

            var orginalPoint = pointEditCtrl.OrginalPoint;
            if (orginalPoint.EqualPoint(pnt) && orginalPoint.ConnectionType==pnt.ConnectionType)
            {
                UpdateSingleFrame(pnt);
                return;
            }
            this.UpdateAllDependFramesInDocument(pnt);
        }

        /// <summary>
        /// Makes a new frame from the clone with the current frame's profile and bend tool and
        /// swaps it in with an undoable ReplaceCommand. SetCurrentFrame then re-clones the points
        /// of the new frame, and SetCurrentPoint finds the point again by ID.
        /// </summary>
        private void UpdateSingleFrame(FEXYZPoint pnt)
        {
            if (currentFrame == null || clonedPoints == null)
            {
                return;
            }
            var bendTool = currentFrame.GetBendTool();
            var profile = currentFrame.GetProfile();
            // If MakeFrame returns null, nothing is replaced and the clone keeps the edit.
            var newFrame = FEFrameMaker.MakeFrame(clonedPoints, profile, bendTool, false, currentFrame, null);
            if (newFrame != null)
            {
                var cmd = new ReplaceCommand(currentFrame, newFrame, "Frame changed");
                ExecuteCommand(cmd, false);
                this.SetCurrentFrame(newFrame);
                this.SetCurrentPoint(pnt);
            }
        }

        private void UpdateAllDependFramesInDocument(FEXYZPoint pnt)
        {
            // The callback looks up the frame again through currentPoint's ID, because the update
            // may have replaced the frame the tool held.
            Action<FEXYZItemUpdateResult> callback = r =>
             {
                 var frame = Document.LookupFrameByPointsId(currentPoint.ID);
                 if (frame != null)
                 {
                     this.SetCurrentFrame(frame);
                     this.SetCurrentPoint(pnt);
                 }
             };

            // The frame's own points serve as the before state and the clone as the after state;
            // the cast requires the frame to derive from FETubeBase.
            var initialPoints = ((FETubeBase)currentFrame).XyzPoints;
            FEXYZPoints currentPoints = this.clonedPoints;
            FrameUpdater.Update(Document, initialPoints, currentPoints, callback);
        }

        /// <summary>
        /// Each change in the point editor is pushed straight into a rebuild.
        /// </summary>
        private void PointEditCtrl_PointChanged(PointEditCtrlEx obj)
        {
            this.UpdateFrames(pointEditCtrl.Point);
        }

        /// <summary>
        /// Appends a point at the position of the last point, or at the default OCgp_Pnt if the
        /// list is empty. It is marked as initial until UpdateFrames clears the mark.
        /// </summary>
        private void AddPoint()
        {
            if (clonedPoints != null)
            {
                OCgp_Pnt pnt = new OCgp_Pnt();
                var last = clonedPoints.Points.LastOrDefault();
                if (last != null)
                {
                    pnt = last.GetPoint();
                }
                var vrt = clonedPoints.AddPoint(pnt, ConnectionType.Bend);
                vrt.InitialPoint = true;
                vrt.ConnectionType = GetConnectionType();
                listView.SetPoints(clonedPoints);
                this.SetCurrentPoint(vrt);
            }
        }

        /// <summary>
        /// Inserts a new point at index 0, converts all points to absolute, solves them, then
        /// selects the new point; the frame is not rebuilt here.
        /// </summary>
        private void AddPointAtStart()
        {
            if (clonedPoints != null)
            {
                OCgp_Pnt pnt = new OCgp_Pnt();
                var last = clonedPoints.Points.LastOrDefault();
                if (last != null)
                {
                    pnt = last.GetPoint();
                }
                var vrt = clonedPoints.AddPointBefore(0);
                vrt.ConnectionType = this.GetConnectionType();
                vrt.InitialPoint = true;
                clonedPoints.MakeAbsoluteAll();
                clonedPoints.SolvePoints();
                listView.SetPoints(clonedPoints);
                this.SetCurrentPoint(vrt);
            }
        }

        private void DeletePoint()
        {
            // The removal is done on a fresh copy of the edited points, so the clone
            // being shown is not changed until the update is done.
            var _points = clonedPoints.DeepClone();
            // Unlike the insert commands, deletion pushes the change to the document at once, with
            // clonedPoints as the before state and the copy as the after state.
            _points.MakeAbsoluteAll();
            _points.RemovePointAt(currentPoint.IndexOfMe());
            _points.SolvePoints();
            FrameUpdater.Update(Document, clonedPoints, _points, this.OnUpdateFinish);
            listView.SetPoints(_points);
            // After the delete, the last point of the copy becomes current.
            this.SetCurrentPoint(_points.LastPoint());
        }

        private void AddRefPointOnPart()
        {
            AddRefPoint(false);
        }

        private void AddRefPointOnBent()
        {
            AddRefPoint(true);
        }

        /// <summary>
        /// Needs a frame, a current point and a clone. When the current point is the last one, the
        /// index is moved back one, so with four points index 3 becomes 2.
        /// </summary>
        private void AddRefPoint(bool onBent)
        {
            if (currentFrame == null || currentPoint == null || clonedPoints == null) return;
            var idx = currentPoint.IndexOfMe();
            if (idx == clonedPoints.PointCount - 1)
            {
                idx -= 1;
            }
            var initialPoints = ((FETubeBase)currentFrame).XyzPoints;
            var newPoint = clonedPoints.AddRefPoint(idx);
            if (onBent)
            {
                newPoint.RefPointData.OnBend = true;
            }
            else
            {
                newPoint.RefPointData.OnBend = false;
            }
            clonedPoints.SolvePoints();
            // The change is pushed to the document at once, and OnUpdateFinish reattaches the tool
            // to the first new frame.
            FrameUpdater.Update(Document, initialPoints, clonedPoints, this.OnUpdateFinish);
            listView.SetPoints(clonedPoints);
            this.SetCurrentPoint(newPoint);
        }

        /// <summary>
        /// Takes the first frame the update produced (null if none, which clears the tool) and
        /// restores the current point by ID in the new clone.
        /// </summary>
        private void OnUpdateFinish(FEXYZItemUpdateResult obj)
        {
            this.SetCurrentFrame(obj.NewFrames().FirstOrDefault());
            this.SetCurrentPoint(currentPoint);
        }

        #region SelectionMgr
        /// <summary>
        /// A selected frame wins and its first point becomes current. Otherwise a selected point
        /// becomes current, switching frames when it belongs to another one. With neither, the tool
        /// is cleared.
        /// </summary>
        protected override void OnSelectionManagerChanged()
        {
            if (update.IsInUpdate) return;
            update.BeginUpdate();
            var frame = SelectionMgr.ItemsOfType<FEFrame>().FirstOrDefault();
            if (frame != null)
            {
                this.SetCurrentFrame(frame);
                this.SetCurrentPoint(frame.XyzPoints.FirstPoint());
            }
            else
            {
                var point = SelectionMgr.ItemsOfType<FEXYZPoint>().FirstOrDefault();
                if (point != null)
                {
                    if (point.AncestorOfType<FEFrame>() != currentFrame)
                    {
                        this.SetCurrentFrame(point.AncestorOfType<FEFrame>());
                    }
                    this.SetCurrentPoint(point);
                }
                else
                {
                    this.SetCurrentFrame(null);
                }
            }
            update.EndUpdate();
        }

        /// <summary>
        /// Maps the given point to its clone by ID, so frame points and list points both work; an
        /// ID not in the clone leaves the current point unchanged. The editor and the list are
        /// refreshed only when the point changes, but the matching frame point is always selected.
        /// </summary>
        internal void SetCurrentPoint(FEXYZPoint point)
        {
            if (point == null) return;
            update.BeginUpdate();
            var pnt = clonedPoints.PointList.GetFirstById(point.ID);
            if (pnt != null && currentPoint != pnt)
            {
                currentPoint = pnt;
                // The editor also gets the previous defining point and the next point, taken from
                // the clone that owns the point.
                var pnts = pnt.AncestorOfType<FEXYZPoints>();
                var prev = pnts.GetPreviousDefPoint(pnt);
                var next = pnts.Next(pnt);
                pointEditCtrl.Visible=true;
                pointEditCtrl.SetPoint(pnt, prev, next);
                listView.SelectedPoint = pnt;
            }
            SelectionMgr.SingleSelected = GetFramePoint(currentPoint);
            update.EndUpdate();
            UpdateUiState();
        }

        /// <summary>
        /// Maps a point to the real frame's point with the same ID; returns null with no frame, a
        /// null point, or an ID that exists only in the clone.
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
        /// Every command in the panel needs a frame, so the whole panel is disabled when there is
        /// none.
        /// </summary>
        private void UpdateUiState()
        {
            toolPanel.Enabled = currentFrame != null;
        }

        /// <summary>
        /// Re-clones the points only when the frame actually changes, so passing the same frame
        /// again keeps unsaved edits in the clone. A null frame clears the visualizer and the list
        /// and hides the editor.
        /// </summary>
        internal void SetCurrentFrame(FEFrame frame)
        {
            if (frame != currentFrame)
            {
                currentFrame = frame;
                if (currentFrame != null)
                {
                    frameVisualizer.Frame = currentFrame;
                    clonedPoints = ((FETubeBase)currentFrame).XyzPoints.DeepClone();
                    listView.SetPoints(clonedPoints);
                }
                else
                {
                    frameVisualizer.Reset();
                    listView.Items.Clear();
                    pointEditCtrl.Visible = false;
                }
            }
            UpdateUiState();
        }

        #endregion
    }
}
