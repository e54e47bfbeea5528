/*
 * A docked model view that hosts ribbon tools, routes undo and redo, and shows its ribbon tabs
 * only while it is the active document. Tools are registered in ToolsManager and get their buttons
 * from a RibbonToolController, which CreateRibbonController must build before any Add method is
 * called. Undo, redo and the state of their buttons ask the active ViewTool's local history first
 * and fall back to CommandMgr. OnClosed removes the wiring made by SetToolContext and OnShown and
 * disposes the tool registry.
 */
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SOLSAREL.ModelView
{
    public class ToolModelView : DockModelViewBase
    {
        protected ToolBase defaultTool;
        /// <summary>
        /// Both are set by MakeUndoButtons; while they are null, UpdateRibbonButtons leaves them
        /// alone.
        /// </summary>
        protected RibbonButton undoButton;
        protected RibbonButton redoButton;

        /// <summary>
        /// Null until SetToolContext is called and null again after OnClosed; most members check
        /// for null, but AddTool(tool) passes the value on as it is.
        /// </summary>
        protected ToolContext ToolContext { get; private set; }
        public SOLSAREL.AppFrameWork.SelectionMgr SelectionMgr { get; } = new SOLSAREL.AppFrameWork.SelectionMgr();
        /// <summary>
        /// Disposed and cleared in OnClosed; every tool added through this view is registered here.
        /// </summary>
        protected ToolsManager ToolsManager { get; private set; } = new ToolsManager();
        protected RibbonToolController RibbonController { get; private set; }

        protected ModelViewWithChildViews ParentView{ get; private set; }

        public ToolModelView()
        {
        }

        public ToolModelView(IJD2AppContext appContext):base(appContext)
        {
           

        }


        public RibbonToolController GetRibbonController()
        {
            return RibbonController;
        }
        /// <summary>
        /// Builds a controller on the application ribbon, using the application image list when
        /// none is given. It replaces any earlier controller, and the Add methods below need it to
        /// exist first.
        /// </summary>
        public RibbonToolController CreateRibbonController(ImageList imageList = null)
        {
            if(imageList==null)
                imageList = AppContext.Images;
            RibbonController = new RibbonToolController(AppContext.Ribbon, imageList);
            return RibbonController;
        }
        /// <summary>
        /// Returns null when no application context is set; the index must be valid for the
        /// application image list.
        /// </summary>
        protected Image GetAppImage(int index)
        {
            if (AppContext == null)
                return null;
            return AppContext.Images.Images[index];
        }

        /// <summary>
        /// The tool's Apply becomes the button's click action.
        /// </summary>
        public RibbonButton AddActionTool(ActionTool tool)
        {
            return AddActionTool(tool, tool.Apply);
        }

        public RibbonButton AddTool(ToolBase tool)
        {
            return AddTool(tool, ToolContext);
        }

        public RibbonButton AddTool(ToolBase tool, ToolContext toolContext)
        {
            return AddTool(tool, toolContext, RibbonController, ToolsManager);
        }
        /// <summary>
        /// Registers the tool in the given registry, then asks the given ribbon controller for a
        /// button bound to the tool context.
        /// </summary>
        protected RibbonButton AddTool(ToolBase tool, ToolContext toolContext, RibbonToolController ribbon
            , ToolsManager toolsManager)
        {
            toolsManager.AddTool(tool);
            return ribbon.AddToolButton(tool, toolContext);
        }

        protected RibbonButton AddActionTool(ToolBase tool, Action action)
        {
            this.ToolsManager.AddTool(tool);
            return RibbonController.AddButton(tool, action);
        }

        /// <summary>
        /// Stores the owner before calling OnParentViewSet, so overrides can already read
        /// ParentView.
        /// </summary>
        internal void SetParentView(ModelViewWithChildViews parentView)
        {
            ParentView = parentView;
            OnParentViewSet();
        }

        public bool IsActiveChildView()
        {
            if (ParentView == null)
                return false;
            return ParentView.ActiveView == this;
        }

        protected virtual void OnParentViewSet()
        {

        }


        /// <summary>
        /// Builds an ActionTool whose image is taken from imageList at imageId, defaulting to the
        /// application images, and adds it as an action tool.
        /// </summary>
        public RibbonButton AddActionTool(string name, string category, string subCategory
             , int imageId, Action action, ImageList imageList = null)
        {
            if (imageList==null)
                imageList = AppContext.Images;
            return AddActionTool(
                new ActionTool(name, category, subCategory
                , imageList.Images[imageId], action));
        }

        public UnitTextBox AddUnitTextBox(string name
            , string tabName, string panelName, int fixedLeft, int width, Action changed)
        {
            return RibbonController.AddUnitTextBox(name, tabName, panelName
                , fixedLeft, width,changed);
        }

        public virtual void UpdateProject()
        {

        }


        /// <summary>
        /// After the base attach, hands Model to the tool context so tools see it, then clears the
        /// history kept by CommandMgr.
        /// </summary>
        public override void AttachToModel()
        {
            base.AttachToModel();
            if(this.ToolContext!=null)
                this.ToolContext.Model = Model;
            this.CommandMgr.Clear();
        }

        /// <summary>
        /// Only a ViewTool counts here: any other active ToolBase yields null, so undo and redo
        /// then use CommandMgr alone.
        /// </summary>
        public ViewTool ActiveTool
        {
            get { 
                if (ToolContext == null)
                    return null;
                return ToolContext.ActiveTool as ViewTool; 
            }
        }
        /// <summary>
        /// Tool-local history comes first: if the active tool can redo, that is reported even when
        /// CommandMgr could redo too.
        /// </summary>
        public bool CanRedo()
        {
            if (ActiveTool!= null && ActiveTool.CanRedo())
                return true;
            return CommandMgr.CanRedo();
        }

        public bool CanUndo()
        {
            if (ActiveTool != null && ActiveTool.CanUndo())
                return true;
            return CommandMgr.CanUndo();
        }

        /// <summary>
        /// Subscribes to the context's activation events, which OnClosed removes; calling this
        /// twice adds the handlers twice.
        /// </summary>
        public void SetToolContext(ToolContext toolContext)
        {
            this.ToolContext = toolContext;
            toolContext.ToolActivate += OnToolActivate;
            toolContext.ToolDeactivate += OnToolDeactivate;
        }

        protected virtual void OnToolDeactivate(ToolBase obj)
        {
           
        }

        protected virtual void OnToolActivate(ToolBase obj)
        {
           
        }

        public string RedoDescription()
        {
            if (ActiveTool != null && ActiveTool.CanRedo())
                return this.ActiveTool.RedoDescription();
            return CommandMgr.RedoDescription;
        }

        public string UndoDescription()
        {
            if (ActiveTool != null && ActiveTool.CanUndo())
                return this.ActiveTool.UndoDescription();
            return CommandMgr.UndoDescription;
        }

        /// <summary>
        /// Tries the active tool's local undo first. The base undo runs only when there is no
        /// ViewTool or the tool has nothing to undo, and the ribbon buttons are refreshed either
        /// way.
        /// </summary>
        public override void Undo()
        {
            if(ActiveTool==null || !ActiveTool.Undo())
                base.Undo();
            UpdateRibbonButtons();
        }


        public override void Redo()
        {
            if(ActiveTool==null || !ActiveTool.Redo())
                base.Redo();
            UpdateRibbonButtons();
        }

        /// <summary>
        /// Every CommandMgr event and every model change refreshes the undo and redo buttons, so
        /// their enabled state and tooltips follow the history.
        /// </summary>
        protected override void CommandMgr_AfterExecute()
        {
            base.CommandMgr_AfterExecute();
            UpdateRibbonButtons();
        }

        protected override void CommandMgr_BeforeExecute()
        {
            base.CommandMgr_BeforeExecute();
            UpdateRibbonButtons();
        }

        public override void CommandMgr_Cleared()
        {
            base.CommandMgr_Cleared();
            UpdateRibbonButtons();
        }

        protected override void Model_Changed(ItemEventArgs a)
        {
            base.Model_Changed(a);
            UpdateRibbonButtons();
        }

        /// <summary>
        /// Example: if the active tool's local history has one step and CommandMgr is empty, undo
        /// is enabled and its tooltip comes from the tool's UndoDescription.
        /// </summary>
        protected virtual void UpdateRibbonButtons()
        {
            if (undoButton != null)
            {
                undoButton.Enabled = CanUndo();
                undoButton.ToolTip = UndoDescription();
            }
            if (redoButton != null)
            {
                redoButton.Enabled = CanRedo();
                redoButton.ToolTip = RedoDescription();
            }
        }

        /// <summary>
        /// Unhooks the tool context events, disposes the tool registry, removes this view's ribbon
        /// tabs and stops listening to document switches, then runs the base close.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (this.ToolContext != null)
            {
                this.ToolContext.ToolActivate -= OnToolActivate;
                this.ToolContext.ToolDeactivate -= OnToolDeactivate;
                this.ToolContext = null;
            }
            if (ToolsManager != null)
            {
                ToolsManager.Dispose();
                ToolsManager = null;
            }
            if (RibbonController != null)
            {
                RibbonController.RemoveAllTabs();
            }
            var mainDock = GetMainPanel();
            if (mainDock != null)
                mainDock.ActiveDocumentChanged -= ActiveDocumentChanged;
            base.OnClosed(e);
        }

        /// <summary>
        /// Wraps the arguments in a plain ToolBase that only carries the button's name, place,
        /// image and drop-down parent; this tool is not registered in ToolsManager.
        /// </summary>
        public RibbonButton AddRibbonButton(string name,string tabName, string panelName
            ,int imageIndex, Action action,string dropDownName=null)
        {
            var ribbon = GetRibbonController();
            var tool = new ToolBase();
            tool.Name = name;
            tool.ToolCategory.TabName = tabName;
            tool.ToolCategory.PanelName =panelName;
            tool.ImageIndex = imageIndex;
            tool.DropDownParentName = dropDownName;
            return ribbon.AddButton(tool, action);
        }

        public RibbonButton AddRibbonButton(string name, string tabName, string panelName
            , Image image, Action action)
        {
            var ribbon = GetRibbonController();
            var tool = new ToolBase();
            tool.Name = name;
            tool.ToolCategory.TabName = tabName;
            tool.ToolCategory.PanelName = panelName;
            tool.Image = image;
            return ribbon.AddButton(tool, action);
        }

        /// <summary>
        /// Undo and redo buttons on the given tab; UpdateRibbonButtons keeps their state and
        /// tooltips once a model is attached.
        /// </summary>
        protected void MakeUndoButtons(string tabName)
        {
            // Both buttons share one panel, named by the translated Undo text.
            var panelName = GALRERIO.Cad.Translator.TR.Translate("Undo");
            undoButton = AddRibbonButton(GALRERIO.Cad.Translator.TR.Translate("Undo"), tabName, panelName, ImageIndices.Undo, Undo);
            redoButton = AddRibbonButton(GALRERIO.Cad.Translator.TR.Translate("Redo"), tabName, panelName, ImageIndices.Redo, Redo);
        }

        /// <summary>
        /// False when there is no application context or no main dock panel.
        /// </summary>
        public bool IsTopDockView()
        {
            var dock = GetMainPanel();
            if (dock == null)
                return false;
            return dock.Documents.Contains(this);
        }

        /// <summary>
        /// Only a top dock document subscribes to document switches and updates tab visibility; for
        /// any other view, base.OnShown is not called here.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if( IsTopDockView())
            {
                var dock = GetMainPanel();
                if (dock != null)
                    dock.ActiveDocumentChanged += ActiveDocumentChanged;
                base.OnShown(e);
                UpdateTabsVisible();
            }
        }

        private void ActiveDocumentChanged(object sender, EventArgs e)
        {
            UpdateTabsVisible();
        }

        protected DockPanel GetMainPanel()
        {
            if (AppContext == null)
                return null;
            return AppContext.MainDockPanel;
        }

        protected bool IsActiveView()
        {
            var dock = GetMainPanel();
            if (dock == null)
                return false;
            return dock.ActiveDocument == this;
        }

        public void SelectDeafultTab()
        {
            if (RibbonController != null)
                RibbonController.SetActiveTab();
        }

        /// <summary>
        /// Shows this view's ribbon tabs while it is the main panel's active document and hides
        /// them otherwise; it runs on show and on each change of active document.
        /// </summary>
        protected void UpdateTabsVisible()
        {
            if (IsActiveView())
            {
                ShowTabs();
            }
            else
            {
                HideTabs();
            }
        }

        public virtual void ShowTabs()
        {
            ShowTabs(GetRibbonController());
        }

        public virtual void HideTabs()
        {
            HideTabs(GetRibbonController());
        }

        /// <summary>
        /// A null controller is ignored, so a view that never created a ribbon controller can still
        /// be shown and hidden.
        /// </summary>
        protected void ShowTabs(RibbonToolController controller)
        {
            if (controller != null)
                controller.ShowTabs();
        }
        protected void HideTabs(RibbonToolController controller)
        {
            if (controller != null)
                controller.HideTabs();
        }

        protected void SetActiveTool(ToolBase tool)
        {
            if (ToolContext!= null)
                ToolContext.SetActiveTool(tool);
        }

        /// <summary>
        /// The active tool gets the first chance at a command key; if it handles the key, the
        /// form's default processing is skipped.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var viewTool = ToolContext?.ActiveTool;
            if(viewTool!=null)
            {
                if(viewTool.ProcessCmdKey(ref msg, keyData))
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public void SetActiveToolByType<T>() where T : ToolBase
        {
            if (ToolContext!= null)
                ToolContext.SetActiveToolByType<T>();
        }
    }
}
