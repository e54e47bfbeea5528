/*
 * Base class for interactive 3D view tools: it reads shared services through an IViewToolContext,
 * draws temporary graphics through its own visualizer, and acts as the view's mouse listener while
 * active. On activation it subscribes to selection and command events, and on deactivation it
 * unsubscribes; both steps clear its tool-local undo history. Shift-drag runs a window selection
 * through a WindowSelectListener, while a left click goes through HandleSelection and
 * LookupInView. Undo and redo try the local history first, and a hosting view consults it before
 * its own command manager.
 */
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using SOLSAREL.AppFrameWork;
using SOLSAREL.UI.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.ModelView
{
    public class ViewTool:ToolBase,IMouseListener
    {
        /// <summary>
        /// Tool-local undo history, separate from the shared CommandManager; it is cleared whenever
        /// the tool is activated, deactivated or closed as a listener.
        /// </summary>
        protected CommandManager LocalCommandManager = new CommandManager();

        protected ObjectVisualizer Visualizer;
        protected IViewToolContext ToolContext;
        protected UserControl toolPanel;
        protected UiVBuilder uiBuilder;
        private WindowSelectListener windowDragger;
        public event Action OptionsChanged;


        #region Public Accessors

        /// <summary>
        /// These forward to the context at each access, so they follow its current values, such as
        /// a model set after the tool was built.
        /// </summary>
        public JD2Model Model { get { return ToolContext.Model; } }
        public IJD2AppContext AppContext { get { return ToolContext.AppContext; } }
        public SelectionMgr SelectionMgr { get { return ToolContext.SelectionMgr; } }
        protected GALRERIO.Cad.CoreLib.GridDescription Grid { get { return ToolContext.Grid; } }
        public UiVBuilder UiBuilder => uiBuilder;

        #endregion


        #region Constructor



        /// <summary>
        /// The context must already have its View, because the visualizer is registered on it here;
        /// Dispose removes it again.
        /// </summary>
        public ViewTool(IViewToolContext context)
        {
            this.ToolContext = context;
            Visualizer = new ObjectVisualizer();
            View.AddVisualizer(Visualizer);
        }

        #endregion


        #region Tool Panel


        /// <summary>
        /// Creates the panel that GetPanel returns; until this is called, both GetPanel and
        /// UiBuilder return null.
        /// </summary>
        protected void MakeToolPanel(ImageList images)
        {
            toolPanel = new UserControl();
            toolPanel.Width = 350;
            uiBuilder = new UiVBuilder(this.toolPanel, images, 3, 5);
        }

        #endregion


        #region Tool Methodes


        /// <summary>
        /// Clears this tool's temporary graphics when it stops being the active tool; the
        /// visualizer itself stays registered with the view.
        /// </summary>
        public override void OnToolClose()
        {
            Visualizer.RemoveAll();
            base.OnToolClose();
        }

        public virtual string ListenerHint
        {
            get { return ""; }
        }

        protected void SetCursor(Cursor c)
        {
            View.Cursor = c;
        }



        #endregion


        #region IMouseListener Methods


        /// <summary>
        /// Ends any window drag and any local context, and clears the local history, when the view
        /// drops this listener.
        /// </summary>
        public virtual void OnMouseListenerClose()
        {
            DetachFromWindowDragger();
            CloseLocalContext();
            LocalCommandManager.Clear();
        }

       

        /// <summary>
        /// Must be paired with OnMouseListenerDeactivate: each activation adds the handlers again,
        /// so without a deactivate in between they would fire twice.
        /// </summary>
        public virtual void OnMouseListenerActivate()
        {
            DetachFromWindowDragger();
            SelectionMgr.SelectionChanged += OnSelectionManagerChanged;
            CommandManager.OnRedo += OnCommandManagerUndoRedo;
            CommandManager.OnUndo += OnCommandManagerUndoRedo;
            CommandManager.AfterExecute += CommandManager_AfterExecute;
            LocalCommandManager.Clear();
        }

        

        /// <summary>
        /// Mirrors OnMouseListenerActivate and removes the same handlers.
        /// </summary>
        public virtual void OnMouseListenerDeactivate()
        {
            CloseLocalContext();
            DetachFromWindowDragger();
            SelectionMgr.SelectionChanged -= OnSelectionManagerChanged;
            CommandManager.OnRedo -= OnCommandManagerUndoRedo;
            CommandManager.OnUndo -= OnCommandManagerUndoRedo;
            CommandManager.AfterExecute -= CommandManager_AfterExecute;
            LocalCommandManager.Clear();
        }

        protected Image GetAppImage(int index)
        {
            return AppContext.Images.Images[index];
        }

        /// <summary>
        /// Holds the handle returned by View.Context.OpenLocalContext; -1 means no local context is
        /// open.
        /// </summary>
        private int localContext = -1;
        /// <summary>
        /// Closes any open local context first, so at most one is open per tool. It then turns off
        /// automatic highlighting and turns on automatic selection activation.
        /// </summary>
        protected virtual void OpenLocalContext(bool useDisplayedObjects = false, bool allowShapeDecomposition = false, bool acceptEraseOfObjects = false)
        {
            CloseLocalContext();
            localContext = View.Context.OpenLocalContext(useDisplayedObjects, allowShapeDecomposition, acceptEraseOfObjects);
            View.Context.SetAutomaticHilight(false);
            View.Context.SetAutoActivateSelection(true);
        }

        protected virtual void CloseLocalContext()
        {
            if (HasLocalContext())
            {
                View.Context.CloseLocalContext();
                localContext = -1;
            }
        }

        protected bool HasLocalContext()
        {
            return localContext != -1;
        }

        protected virtual void OnCommandManagerUndoRedo()
        {

        }

        protected virtual void CommandManager_AfterExecute()
        {
        }

        /// <summary>
        /// Keeps a drag that is already running; a new dragger is created only when none exists.
        /// </summary>
        private void AttachToWindowDragger(Point startPoint)
        {
            if (windowDragger == null)
            {
                windowDragger = new WindowSelectListener(View, startPoint);
            }
        }

        private void DetachFromWindowDragger()
        {
            if (windowDragger != null)
            {
                windowDragger.CloseDragger();
                windowDragger = null;
            }
        }

        protected virtual void OnWindowSelect(WindowSelectEventArgs args)
        {
        }


        /// <summary>
        /// Toggles each object of type T found in the window between the two points, all within one
        /// view update.
        /// </summary>
        protected void ToggleSelectionInWindow< T>(WindowSelectEventArgs args) where T: JD2Node
        {
            View.BeginUpdate();
            var selected = View.LookupSelectedObjects<T>(args.StartPoint, args.EndPoint);
            SelectionMgr.ToggelSelection(selected);
            View.EndUpdate();
        }

        protected virtual void OnSelectionManagerChanged()
        {

        }

        public virtual void OnViewMouseClick(MouseListenerParams param)
        {
            param.Handled = false;
        }

        public virtual void OnViewMouseDoubleClick(MouseListenerParams param)
        {
            param.Handled = false;
        }

        /// <summary>
        /// Shift pressed while no drag is running starts a window selection at the press point.
        /// </summary>
        public virtual void OnViewMouseDown(MouseListenerParams param)
        {
            if (param.Shift && windowDragger == null)
            {
                AttachToWindowDragger(param.ScreenPoint);
                param.Handled = true;
            }
            param.Handled = false;
        }

        /// <summary>
        /// While a window drag runs, moves are forwarded to the dragger and marked handled;
        /// otherwise they pass on to other listeners.
        /// </summary>
        public virtual void OnViewMouseMove(MouseListenerParams param)
        {
            if (windowDragger != null)
            {
                windowDragger.OnViewMouseMove(param.ScreenPoint);
                param.Handled = true;
            }
            else
            {
                param.Handled = false;
            }
        }

        /// <summary>
        /// Ignored while the view is rotating. A running drag builds the selection rectangle from
        /// its start point and this point. The dragger is detached before OnWindowSelect runs, so
        /// the override sees no drag in progress. Any other release is treated as a click
        /// selection.
        /// </summary>
        public virtual void OnViewMouseUp(MouseListenerParams param)
        {
            if (View.IsRotating)
            {
                return;
            }
            if (windowDragger != null)
            {
                var args = new WindowSelectEventArgs(windowDragger.StartPoint, param.ScreenPoint);
                DetachFromWindowDragger();
                OnWindowSelect(args);
                param.Handled = true;
            }
            else
            {
                HandleSelection(param);
                param.Handled = false;
            }
        }

        /// <summary>
        /// Acts on the left button only. Without Ctrl, the selection is cleared and the hit node
        /// toggled, so that node ends up as the only selection. With Ctrl, the hit node is toggled
        /// and the rest are kept. A miss clears the selection unless Ctrl is held.
        /// </summary>
        protected virtual void HandleSelection(MouseListenerParams param)
        {
            if (param.MouseButton == MouseButtons.Left)
            {
                View.BeginUpdate();
                var ctrlKey = View.Ctrl;
                var selected = LookupInView(param);
                if (selected != null)
                {
                    if (!ctrlKey)
                        SelectionMgr.UnSelectAll();
                    SelectionMgr.ToggelSelection(selected);
                }
                else
                {
                    if (!ctrlKey)
                        SelectionMgr.UnSelectAll();
                }
                View.EndUpdate();
            }
        }

        /// <summary>
        /// Returns no hit by default, so the base tool's left click only clears the selection, and
        /// does nothing when Ctrl is held.
        /// </summary>
        protected virtual JD2Node LookupInView(MouseListenerParams param)
        {
            return null;
        }

        /// <summary>
        /// False when the tool has no context.
        /// </summary>
        public bool IsActive => ToolContext == null ? false : ToolContext.IsActive(this);

        public virtual bool HandleKeyDown(KeyEventArgs e)
        {
            

            return false;
        }
   

        #endregion

        public virtual bool UseDefaultPanel()
        {
            return false;
        }

        public override Control GetPanel()
        {
            return this.toolPanel;
        }

        #region options

        protected void RaiseOptionChanged()
        {
            OptionsChanged?.Invoke();
        }

        /// <summary>
        /// Deactivates only when this tool is the active one, so a different active tool is left
        /// alone.
        /// </summary>
        protected void CloseThis()
        {
            if (this.IsActive)
                ToolContext.SetActiveTool(null);
        }

        public virtual void OnGridChanged(GALRERIO.Cad.CoreLib.GridDescription grid)
        {

        }
        #endregion

        public View3D View { get { return this.ToolContext.View; } }
        /// <summary>
        /// Runs the command on the shared CommandManager, so it lands in the view's history rather
        /// than the local one, all within one view update.
        /// </summary>
        protected virtual void Execute(UndoCommand cmd)
        {
            View.BeginUpdate();
            CommandManager.ExecuteCommand(cmd, false);
            View.EndUpdate();
        }

        protected CommandManager CommandManager { get { return ToolContext.CommandManager; } }
        protected ToolsManager ToolsManager { get => ToolContext.ToolsManager; }


        #region Visuals

        /// <summary>
        /// Null once Dispose has cleared the visualizer.
        /// </summary>
        public GALRERIO.Cad.View.Visualizers.VisualNode RootVisuals
        {
            get
            {
                return Visualizer?.RootNode;
            }
        }




        protected GALRERIO.Cad.View.Visualizers.VisualNode GetOrCreateVisuals(string name)
        {
            return RootVisuals.GetOrCreateNodeByName(name);
        }



        protected GALRERIO.Cad.View.Visualizers.VisualNode GetOrCreateVisuals(object subject)
        {
            return RootVisuals.GetOrCreateNodeBySubject(subject);
        }

        protected void RemoveAllVisuals()
        {
            Visualizer.RemoveAll();
        }

        #endregion


        public virtual bool SetInput(string text)
        {
            return false;
        }

        public virtual void InputChange(string text)
        {

        }

        public virtual string GetInput()
        {
            return "";
        }






        /// <summary>
        /// Returns true when the local history handled the undo; the hosting view takes false as
        /// the signal to undo its own command history.
        /// </summary>
        public virtual bool Undo()
        {
            if (this.LocalCommandManager.CanUndo())
            {
                this.LocalCommandManager.Undo();
                return true;
            }
            return false;
        }

        public virtual bool Redo()
        {
            if (this.LocalCommandManager.CanRedo())
            {
                this.LocalCommandManager.Redo();
                return true;
            }
            return false;
        }

        public bool CanRedo()
        {
            return LocalCommandManager.CanRedo();
        }

        public bool CanUndo()
        {
            return LocalCommandManager.CanUndo();
        }

        public string RedoDescription()
        {
            return LocalCommandManager.RedoDescription;
        }

        public string UndoDescription()
        {
            return LocalCommandManager.UndoDescription;
        }

        /// <summary>
        /// Looks the tool up in the shared registry, activates it and returns it, so the caller can
        /// configure it.
        /// </summary>
        protected T SetActiveToolByType<T>() where T : ToolBase
        {
            var tool = this.ToolsManager.GetToolByType<T>();
            ToolContext.SetActiveTool(tool);
            return tool;
        }

        #region Snapping

        public virtual bool SnapToVertex()
        {
            return true;
        }

        public virtual bool SnapToGrid()
        {
            return true;
        }

        public virtual void EchoPoint(BELTETRA.OCDotNet.OCgp_Pnt point)
        {
        }

        public virtual BELTETRA.OCDotNet.OCgp_Pnt GetPoint(MouseListenerParams param)
        {
            return View.NearAisPoint(param.ScreenPoint, 8.0);
        }


        /// <summary>
        /// Euclidean distance in pixels, e.g. from (0,0) to (3,4) it gives 5.
        /// </summary>
        protected double Distance(Point p1, Point p2)
        {
            var x = Math.Pow(p1.X - p2.X, 2);
            var y = Math.Pow(p1.Y - p2.Y, 2);
            return Math.Sqrt(x + y);
        }


        #endregion


        #region Parse inputs

        /// <summary>
        /// Returns 0 when the text does not parse; parsing uses the current culture.
        /// </summary>
        protected double ParseToDouble(string text)
        {
            double val = 0.0d;
            double.TryParse(text, out val);
            return val;
        }

        /// <summary>
        /// Splits on commas: blank parts become 0 and unparsable parts are dropped, so "1, ,2.5,x"
        /// yields [1, 0, 2.5] and the result can be shorter than the number of parts. Because the
        /// split is on commas, a value cannot use a comma as its decimal separator.
        /// </summary>
        protected double[] ParseToDoubles(string text)
        {
            var splits = text.Split(',');
            var lout = new List<double>();
            foreach (var item in splits)
            {
                if(string.IsNullOrEmpty(item.Trim()))
                {
                    lout.Add(0);
                    continue;
                }
                    
                double val = 0.0d;
                if (double.TryParse(item, out val))
                    lout.Add(val);
            }
            return lout.ToArray();
        }


        #endregion

        /// <summary>
        /// Unregisters the visualizer from the view and disposes the tool panel; both fields are
        /// then nulled, so a second call does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (Visualizer != null)
            {
                View.RemoveVisualizer(Visualizer);
                Visualizer = null;
            }
            if (toolPanel != null)
            {
                toolPanel.Dispose();
                toolPanel = null;
            }
        }

    }
}
