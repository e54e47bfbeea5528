using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View.Visualizers;

namespace GALRERIO.Cad.View
{
    /// <summary>
    /// The 3D view control. Visualizers put their nodes into its context; the mouse rotates (right
    /// button), pans (middle button) and zooms (wheel) the view, and a left click picks: the
    /// objects then selected in the context go to the current mouse listener and to every
    /// visualizer as ObjectsSelected. Mouse listeners are kept as a stack; only the top one gets
    /// the mouse.
    /// </summary>
    public class View3D : OCViewBase
    {
        private readonly List<ObjectVisualizer> visualizers = new List<ObjectVisualizer>();
        private readonly List<IMouseListener> mouseListeners = new List<IMouseListener>();
        private int updateCount;
        private bool gridVisible;
        private GridDescription gridDescription;
        private Point downPoint;
        private MouseButtons downButton = MouseButtons.None;

        public View3D() : this(true, true, true, true)
        {
        }

        public View3D(bool enableAutoSelection, bool enableAutoHighLight, bool enableTexture, bool allowRotating)
        {
            Context.SetAutoActivateSelection(enableAutoSelection);
            Context.SetAutomaticHilight(enableAutoHighLight);
            AllowRotating = allowRotating;
            OCView.SetProj(IsoMetric);
            GridDescription = new GridDescription();
        }

        /// <summary>Raised whenever GridDescription is set, also to the grid it has.</summary>
        public event Action GridChanged;

        #region Settings

        public bool AllowRotating { get; set; }

        /// <summary>The orientation SetIsometricView turns the view to.</summary>
        public OCV3d_TypeOfOrientation IsoMetric { get; set; } = OCV3d_TypeOfOrientation.V3d_XposYposZpos;

        /// <summary>Shown while GridVisible and its own Visible are set.</summary>
        public bool GridVisible
        {
            get { return gridVisible; }
            set { gridVisible = value; Invalidate(); }
        }

        /// <summary>
        /// The grid (work plane) points are snapped to and the view shows. Setting it, even to
        /// the grid the view has (after changing its plane directly), raises GridChanged; changes
        /// the grid reports itself redraw the view.
        /// </summary>
        public GridDescription GridDescription
        {
            get { return gridDescription; }
            set
            {
                if (gridDescription != null)
                    gridDescription.GridChanged -= Grid_GridChanged;
                gridDescription = value;
                if (gridDescription != null)
                    gridDescription.GridChanged += Grid_GridChanged;
                Invalidate();
                GridChanged?.Invoke();
            }
        }

        private void Grid_GridChanged(object sender, EventArgs e) => Invalidate();

        public bool IsWireView { get; set; }
        public bool PerspectiveView { get; set; }
        public bool ShowCoordinates { get; set; }
        public bool ShowVertices { get; set; }

        /// <summary>The factor one wheel step zooms by.</summary>
        public double ZoomFactor { get; set; } = 1.2;

        public bool Ctrl => (ModifierKeys & Keys.Control) == Keys.Control;
        public bool Shift => (ModifierKeys & Keys.Shift) == Keys.Shift;

        /// <summary>True while the right button drags the view round.</summary>
        public bool IsRotating { get; private set; }

        /// <summary>True while the middle button drags the view along.</summary>
        public bool IsPanning { get; private set; }

        private Rectangle? selectionWindow;

        /// <summary>The rubber-band window shown over the view while one is dragged; null for none.</summary>
        internal Rectangle? SelectionWindow
        {
            get { return selectionWindow; }
            set { selectionWindow = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintGrid(e.Graphics);
            if (selectionWindow != null)
                using (var pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                    e.Graphics.DrawRectangle(pen, selectionWindow.Value);
        }

        /// <summary>
        /// The grid lines, every step from -size to +size in both directions of the grid plane (a
        /// grid of more than 1000 lines a direction is left out); the renderer draws nothing, so
        /// the control paints them.
        /// </summary>
        private void PaintGrid(Graphics g)
        {
            var grid = gridDescription;
            if (!gridVisible || grid == null || !grid.Visible || !grid.ShowLines)
                return;
            int nx = (int)(grid.XSize / grid.XStep), ny = (int)(grid.YSize / grid.YStep);
            if (nx > 500 || ny > 500)
                return;
            using (var pen = new Pen(Color.DarkGray))
            {
                for (int i = -nx; i <= nx; i++)
                    g.DrawLine(pen, ConvertToScreenPoint(grid.ToGlobal(i * grid.XStep, -grid.YSize)), ConvertToScreenPoint(grid.ToGlobal(i * grid.XStep, grid.YSize)));
                for (int j = -ny; j <= ny; j++)
                    g.DrawLine(pen, ConvertToScreenPoint(grid.ToGlobal(-grid.XSize, j * grid.YStep)), ConvertToScreenPoint(grid.ToGlobal(grid.XSize, j * grid.YStep)));
            }
        }

        public ViewSettings GetViewSettings()
        {
            double vx = 0, vy = 0, vz = 0, x = 0, y = 0, z = 0;
            OCView.Proj(ref vx, ref vy, ref vz);
            OCView.At(ref x, ref y, ref z);
            return new ViewSettings
            {
                BackColor = BackColor,
                HasGradientBackGround = HasGradientBackGround,
                GradientBackTopColor = GradientBackTopColor,
                GradientBackBottomColor = GradientBackBottomColor,
                TriedronVisible = TriedronVisible,
                GridVisible = GridVisible,
                Proj = new[] { vx, vy, vz },
                At = new[] { x, y, z },
                Scale = OCView.Scale()
            };
        }

        public void SetViewSettings(ViewSettings settings)
        {
            BackColor = settings.BackColor;
            HasGradientBackGround = settings.HasGradientBackGround;
            GradientBackTopColor = settings.GradientBackTopColor;
            GradientBackBottomColor = settings.GradientBackBottomColor;
            TriedronVisible = settings.TriedronVisible;
            GridVisible = settings.GridVisible;
            OCView.SetProj(settings.Proj[0], settings.Proj[1], settings.Proj[2]);
            OCView.SetAt(settings.At[0], settings.At[1], settings.At[2]);
            OCView.SetScale(settings.Scale);
            UpdateView();
        }

        #endregion

        #region Visualizers and updates

        public void AddVisualizer(ObjectVisualizer visualizer)
        {
            if (!visualizers.Contains(visualizer))
            {
                visualizers.Add(visualizer);
                visualizer.View = this;
                visualizer.RootNode.DisplayShown();
            }
        }

        /// <summary>Removes every visualizer's nodes and shapes; the visualizers stay in the view.</summary>
        public void RemoveAll()
        {
            BeginUpdate();
            foreach (var visualizer in visualizers.ToList())
                visualizer.RemoveAll();
            EndUpdate();
        }

        /// <summary>The visualizer's nodes leave the view with it.</summary>
        public void RemoveVisualizer(ObjectVisualizer visualizer)
        {
            if (visualizers.Remove(visualizer))
            {
                visualizer.RemoveAll();
                visualizer.View = null;
            }
        }

        /// <summary>Begin/EndUpdate nest; the view is redrawn once, when the outermost EndUpdate runs.</summary>
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
                updateCount--;
            if (updateCount == 0)
                UpdateView();
        }

        internal bool IsInUpdate => updateCount > 0;

        public void UpdateView(bool zoomAll = false)
        {
            if (zoomAll)
                ZoomAll();
            if (IsInUpdate)
                return;
            Context.UpdateCurrentViewer();
            OCView.Redraw();
            Invalidate();
        }

        /// <summary>Redraws from any thread.</summary>
        public void RedrawViewSafe()
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => UpdateView()));
            else
                UpdateView();
        }

        public void ZoomAll()
        {
            OCView.FitAll(0.05, false);
            UpdateView();
        }

        public void SetProjection(OCV3d_TypeOfOrientation orientation)
        {
            OCView.SetProj(orientation);
            UpdateView();
        }

        public void SetIsometricView()
        {
            OCView.SetProj(IsoMetric);
            ZoomAll();
        }

        /// <summary>Looks onto the grid plane along its normal.</summary>
        internal void ViewToGrid()
        {
            if (gridDescription == null)
                return;
            var normal = gridDescription.Axis.Direction();
            OCView.SetProj(normal.X(), normal.Y(), normal.Z());
            ZoomAll();
        }

        public void ViewTop()
        {
            OCView.SetProj(OCV3d_TypeOfOrientation.V3d_Zpos);
            ZoomAll();
        }

        /// <summary>
        /// An image of the view at the given size. The stand-in renderer draws no geometry, so the
        /// image holds the background only.
        /// </summary>
        public Image ScreenCopy(int width, int height, bool offscreen)
        {
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (var g = Graphics.FromImage(bitmap))
                PaintBackground(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        #endregion

        #region Conversions

        public Point ConvertToScreenPoint(OCgp_Pnt point)
        {
            int x = 0, y = 0;
            OCView.Convert(point.X(), point.Y(), point.Z(), ref x, ref y);
            return new Point(x, y);
        }

        /// <summary>The model point under the pixel, on the plane through the centre of the view.</summary>
        public OCgp_Pnt ConvertToWorldPoint(int x, int y)
        {
            double X = 0, Y = 0, Z = 0;
            OCView.Convert(x, y, ref X, ref Y, ref Z);
            return new OCgp_Pnt(X, Y, Z);
        }

        /// <summary>The line of sight through the pixel, pointing into the view.</summary>
        public OCGeom_Line GetViewLine(int x, int y)
        {
            double X = 0, Y = 0, Z = 0, vx = 0, vy = 0, vz = 0;
            OCView.ConvertWithProj(x, y, ref X, ref Y, ref Z, ref vx, ref vy, ref vz);
            return new OCGeom_Line(new OCgp_Pnt(X, Y, Z), new OCgp_Dir(-vx, -vy, -vz));
        }

        /// <summary>
        /// The point of the grid plane under the pixel, snapped to the nearest step of the grid
        /// in both directions of the plane; null without a grid or when the line of sight runs
        /// along the plane.
        /// </summary>
        public OCgp_Pnt GetGridPoint(int x, int y)
        {
            var grid = gridDescription;
            if (grid == null)
                return null;
            var line = GetViewLine(x, y).Position();
            var plane = grid.Axis;
            var along = plane.Direction().Dot(line.Direction());
            if (Math.Abs(along) < 1e-9)
                return null;
            var t = new OCgp_Vec(plane.Direction()).Dot(new OCgp_Vec(line.Location(), plane.Location())) / along;
            var local = grid.ToLocal(line.Location().Translated(new OCgp_Vec(line.Direction()).Multiplied(t)));
            return grid.ToGlobal(Math.Round(local.X() / grid.XStep) * grid.XStep, Math.Round(local.Y() / grid.YStep) * grid.YStep);
        }

        /// <summary>
        /// The displayed point (a vertex shape of any visualizer) whose screen position is nearest
        /// to the given one, if it lies within the given distance in pixels; otherwise null.
        /// </summary>
        public OCgp_Pnt NearAisPoint(Point screenPoint, double pixelDistance)
        {
            OCgp_Pnt best = null;
            double bestDistance = pixelDistance;
            foreach (var visualizer in visualizers)
                foreach (var ais in visualizer.DisplayedAisObjects().OfType<OCAIS_Shape>())
                {
                    var shape = ais.Shape();
                    if (shape == null || shape.IsNull() || shape.ShapeType() != OCTopAbs_ShapeEnum.TopAbs_VERTEX)
                        continue;
                    var p = OCBRep_Tool.Pnt(OCTopoDS.Vertex(shape));
                    if (ais.HasTransformation())
                        p = p.Transformed(ais.LocalTransformation());
                    var s = ConvertToScreenPoint(p);
                    double d = Math.Sqrt(Math.Pow(s.X - screenPoint.X, 2) + Math.Pow(s.Y - screenPoint.Y, 2));
                    if (d <= bestDistance)
                    {
                        bestDistance = d;
                        best = p;
                    }
                }
            return best;
        }

        #endregion

        #region Selection

        /// <summary>The object under the mouse, else the selected objects of the context.</summary>
        private IEnumerable<OCAIS_InteractiveObject> PickedAisObjects()
        {
            if (Context.HasDetected())
            {
                yield return Context.DetectedInteractive();
                yield break;
            }
            foreach (var ais in SelectedAisObjects())
                yield return ais;
        }

        internal OCAIS_InteractiveObject[] SelectedAisObjects()
        {
            var list = new List<OCAIS_InteractiveObject>();
            for (Context.InitSelected(); Context.MoreSelected(); Context.NextSelected())
                list.Add(Context.SelectedInteractive());
            return list.ToArray();
        }

        private IEnumerable<OCTopoDS_Shape> PickedShapes()
        {
            if (Context.HasDetected())
            {
                if (Context.HasDetectedShape())
                    yield return Context.DetectedShape();
                yield break;
            }
            var shapes = new List<OCTopoDS_Shape>();
            for (Context.InitSelected(); Context.MoreSelected(); Context.NextSelected())
                if (Context.HasSelectedShape())
                    shapes.Add(Context.SelectedShape());
            foreach (var shape in shapes)
                yield return shape;
        }

        private VisualNode FindNode(OCAIS_InteractiveObject ais)
        {
            foreach (var visualizer in visualizers)
            {
                var node = visualizer.FindNode(ais);
                if (node != null)
                    return node;
            }
            return null;
        }

        private List<T> SubjectsOf<T>(IEnumerable<OCAIS_InteractiveObject> aisObjects)
        {
            var result = new List<T>();
            foreach (var ais in aisObjects)
            {
                var node = FindNode(ais);
                if (node == null)
                    continue;
                var subject = node.LookupSubject<T>();
                if (subject != null && !result.Contains(subject))
                    result.Add(subject);
            }
            return result;
        }

        /// <summary>The first subject of type T up the node tree from the picked object; default if none.</summary>
        public T LookupSelectedObject<T>()
        {
            return SubjectsOf<T>(PickedAisObjects()).FirstOrDefault();
        }

        public List<T> LookupSelectedObjects<T>()
        {
            return SubjectsOf<T>(SelectedAisObjects());
        }

        /// <summary>Picks in the window between the two screen points and returns the subjects of type T.</summary>
        public List<T> LookupSelectedObjects<T>(Point start, Point end)
        {
            SelectInWindow(start, end);
            return LookupSelectedObjects<T>();
        }

        /// <summary>Picks inside the screen polygon and returns the subjects of type T.</summary>
        public List<T> LookupSelectedObjects<T>(OCTColgp_Array1OfPnt2d polygon)
        {
            Context.Select(polygon, OCView, false);
            return LookupSelectedObjects<T>();
        }

        private void SelectInWindow(Point start, Point end)
        {
            Context.Select(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X), Math.Max(start.Y, end.Y), OCView, false);
        }

        public OCTopoDS_Face GetSelectedFace() => PickedShapes().Where(s => s.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_FACE).Select(OCTopoDS.Face).FirstOrDefault();
        public OCTopoDS_Edge GetSelectedEdge() => PickedShapes().Where(s => s.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_EDGE).Select(OCTopoDS.Edge).FirstOrDefault();
        public OCTopoDS_Wire GetSelectedWire() => PickedShapes().Where(s => s.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_WIRE).Select(OCTopoDS.Wire).FirstOrDefault();

        /// <summary>Picks in the window between the two screen points and returns the picked shapes of type T.</summary>
        public IEnumerable<T> GetselectedShapes<T>(Point start, Point end) where T : OCTopoDS_Shape
        {
            SelectInWindow(start, end);
            return ShapeCasts.OfType<T>(PickedShapes());
        }

        /// <summary>The selected AIS shapes whose shape is of the given type.</summary>
        public IEnumerable<OCAIS_Shape> GetSelectedAisOfType(OCTopAbs_ShapeEnum type)
        {
            return SelectedAisObjects().OfType<OCAIS_Shape>().Where(a => a.Shape() != null && a.Shape().ShapeType() == type).ToList();
        }

        #endregion

        #region Mouse listeners

        public IMouseListener CurrentMouseListener()
        {
            return mouseListeners.LastOrDefault();
        }

        /// <summary>The current listener is deactivated while the new one is on top.</summary>
        public void PushMouseListener(IMouseListener listener)
        {
            CurrentMouseListener()?.OnMouseListenerDeactivate();
            mouseListeners.Add(listener);
            listener.OnMouseListenerActivate();
        }

        /// <summary>Closes the top listener and activates the one below it again.</summary>
        public void PopMouseListener()
        {
            var listener = CurrentMouseListener();
            if (listener == null)
                return;
            mouseListeners.RemoveAt(mouseListeners.Count - 1);
            listener.OnMouseListenerDeactivate();
            listener.OnMouseListenerClose();
            CurrentMouseListener()?.OnMouseListenerActivate();
        }

        public void ClearAllMouseListeners()
        {
            var top = CurrentMouseListener();
            top?.OnMouseListenerDeactivate();
            for (int i = mouseListeners.Count - 1; i >= 0; i--)
                mouseListeners[i].OnMouseListenerClose();
            mouseListeners.Clear();
        }

        private MouseListenerParams MakeParams(MouseEventArgs e)
        {
            return new MouseListenerParams(e, Ctrl, Shift, SelectedAisObjects());
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            downPoint = e.Location;
            downButton = e.Button;
            if (e.Button == MouseButtons.Right && AllowRotating)
                OCView.StartRotation(e.X, e.Y);
            CurrentMouseListener()?.OnViewMouseDown(MakeParams(e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (downButton == MouseButtons.Right && AllowRotating && e.Button == MouseButtons.Right)
            {
                if (IsRotating || e.Location != downPoint)
                {
                    IsRotating = true;
                    OCView.Rotation(e.X, e.Y);
                    UpdateView();
                }
            }
            else if (downButton == MouseButtons.Middle && e.Button == MouseButtons.Middle)
            {
                IsPanning = true;
                OCView.Pan(e.X - downPoint.X, e.Y - downPoint.Y);
                downPoint = e.Location;
                UpdateView();
            }
            else
            {
                Context.MoveTo(e.X, e.Y, OCView);
            }
            CurrentMouseListener()?.OnViewMouseMove(MakeParams(e));
        }

        /// <summary>
        /// A left click picks (adding to the selection with Shift or Ctrl); the listener and the
        /// visualizers then get the selection. A release that ends a rotation or pan picks
        /// nothing; IsRotating / IsPanning stay set while the listener gets the release.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool dragged = IsRotating || IsPanning;
            if (e.Button == MouseButtons.Left && !dragged)
            {
                if (Shift || Ctrl)
                    Context.ShiftSelect(false);
                else
                    Context.Select(false);
            }
            CurrentMouseListener()?.OnViewMouseUp(MakeParams(e));
            if (e.Button == MouseButtons.Left && !dragged)
            {
                foreach (var visualizer in visualizers.ToList())
                    visualizer.RaiseObjectsSelected(e);
            }
            IsRotating = false;
            IsPanning = false;
            downButton = MouseButtons.None;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            CurrentMouseListener()?.OnViewMouseClick(MakeParams(e));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            CurrentMouseListener()?.OnViewMouseDoubleClick(MakeParams(e));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta != 0 && ZoomFactor > 0)
            {
                OCView.SetZoom(e.Delta > 0 ? ZoomFactor : 1 / ZoomFactor);
                UpdateView();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var listener = CurrentMouseListener();
            if (listener != null && listener.HandleKeyDown(e))
                e.Handled = true;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mouseListeners.Clear();
                foreach (var visualizer in visualizers.ToList())
                    RemoveVisualizer(visualizer);
                if (gridDescription != null)
                    gridDescription.GridChanged -= Grid_GridChanged;
            }
            base.Dispose(disposing);
        }
    }
}
