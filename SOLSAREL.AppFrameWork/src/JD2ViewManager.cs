using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Attribute used to control if an editor should be open when new project is created
    /// </summary>
    public class AutoShowViewAttribute : Attribute
    {
        public bool AutoShowView;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="autoShowView">Open an editor for this class when creating a new project</param>
        public AutoShowViewAttribute(bool autoShowView = true)
        {
            AutoShowView = autoShowView;
        }

        

    }
    /// <summary>
    /// Helper class that maintains the views for a module
    /// Creation of views on demand
    /// Cascading and tiling a view
    /// </summary>
    public class JD2ViewManager
    {
        private IJD2AppContext context;
        JD2Project project;
        public bool CreateViewsAtNewProject;
        /// <summary>
        /// Event raised whenever a new view is created
        /// </summary>
        public event Action<ModelView> ViewCreated;
        public event Action<ModelView> ViewActivated;
        public event Action<ModelView> BeforeRemoveView;
        public event Action<ModelView> AfterRemoveView;






        /// <summary>
        /// GetRibbon for the view manager
        /// </summary>
        public Ribbon Ribbon
        {
            get { return context.Ribbon; }
        }

        /// <summary>
        /// Gets the DockPanel for the views
        /// </summary>
        public DockPanel MainDockPanel
        {
            get { return context.MainDockPanel; }
        }


        private List<OpenView> openViews = new List<OpenView>();

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="context">App Context</param>
        public JD2ViewManager(IJD2AppContext context)
        {
            this.context = context;
            // The handler is never removed, so the dock panel keeps this manager alive.
            MainDockPanel.ActiveContentChanged += MainDockPanel_ActiveContentChanged;
            // Under Mono the dock panel tracks no focus, so ActiveContentChanged never fires; the
            // active document still changes when the panel lays out.
            MainDockPanel.ActiveDocumentChanged += MainDockPanel_ActiveContentChanged;
        }

        private void MainDockPanel_ActiveContentChanged(object sender, EventArgs e)
        {

            // The active content may not be a ModelView, in which case subscribers receive null.
            ViewActivated?.Invoke(GetActiveView());
        }



        /// <summary>
        /// Gets or sets the active project
        /// </summary>
        public JD2Project Project
        {
            get { return project; }
            set
            {
                if (project != null)
                {
                    // Views are closed before the old project is unhooked, so their close handlers
                    // still see the old project.
                    CloseAllViews();
                    project.ChildAdded -= Project_ItemAdded;
                    project.ChildRemoved -= Project_ItemRemoved;
                }
                project = value;
                if (project != null)
                {
                    project.ChildAdded += Project_ItemAdded;
                    project.ChildRemoved += Project_ItemRemoved;
                    if (CreateViewsAtNewProject)
                    {
                        AddProjectViews();
                    }
                }
            }
        }
        /// <summary>
        /// Determines if a file already is open
        /// </summary>
        /// <param name="filePath">File to check</param>
        /// <returns></returns>
        public bool IsOpenView(string filePath)
        {
            // Paths are matched case-insensitively; Project must be set or this throws.
            foreach (var item in Project.Children)
            {
                if (!string.IsNullOrEmpty(item.FilePath))
                {
                    if (item.FilePath.ToLower()==filePath.ToLower())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Activates a view from its file path
        /// </summary>
        /// <param name="filePath">File to activate</param>
        /// <returns></returns>
        public bool ActivateView(string filePath)
        {
            foreach (var item in Project.Children)
            {
                if (!string.IsNullOrEmpty(item.FilePath) && item.FilePath.ToLower()==filePath.ToLower())
                {
                    ActivateView(item);
                    return true;
                }
            }
            return false;

        }
        /// <summary>
        /// Closes all other  views than the given view
        /// </summary>
        /// <param name="view"></param>
        internal void CloseOtherViews(ModelView view)
        {
            foreach (var ov in openViews.ToList())
            {
                if (ov .ModelView!=view)
                {
                    // Closing raises FormClosed, which removes the entry from openViews, so the
                    // loop runs over a copy.
                    ov.ModelView.Close();
                }
            }
        }



        /// <summary>
        /// Adds the standard views for a new project
        /// </summary>
        private void AddProjectViews()
        {
            foreach (JD2Model item in project.Children)
            {
                if (JD2ViewRegister.AutoShowView(item))
                {
                    AddViewForModel(item);
                }
            }
            
        }

        /// <summary>
        /// NUmber of open views
        /// </summary>
        public int Count
        {
            get { return openViews.Count; }
        }
        /// <summary>
        /// Closes all open views
        /// </summary>
        public bool CloseAllViews()
        {
            foreach (OpenView item in openViews.ToList())
            {
                item.ModelView.Close();
            }
            // True only when every close succeeded; a view that cancels its close stays in the
            // list.
            return openViews.Count == 0;

        }

        /// <summary>
        /// Removes a view
        /// </summary>
        /// <param name="view">View to remove</param>
        void RemoveView(ModelView view)
        {
            OpenView item = LookupItemForView(view);
            if (item != null)
            {
                // BeforeRemoveView fires while the view is still registered; the model is cleared
                // only after AfterRemoveView.
                BeforeRemoveView?.Invoke(view);
                openViews.Remove(item);
               
                view.OnViewRemoved();
                AfterRemoveView?.Invoke(view);
                view.Model = null;
            }
        }

        OpenView LookupItemForView(ModelView view)
        {
            return openViews.FirstOrDefault(i => i.ModelView == view);
        }

        OpenView LookupItemForModel(JD2Model model)
        {
            return openViews.FirstOrDefault(i => i.Model == model);
        }


        /// <summary>
        /// Gets model from view
        /// </summary>
        /// <param name="view"></param>
        /// <returns>Null if  not found</returns>
        public JD2Model FindModelForView(ModelView view)
        {
            OpenView item = LookupItemForView(view);
            if (item!=null)
            {
                return item.Model;
            }
            return null;
        }
        /// <summary>
        /// Gets view from model
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>Null if not found</returns>
        public ModelView FindViewForModel(JD2Model obj)
        {
            OpenView item = LookupItemForModel(obj);
            if (item!=null)
            {
                return item.ModelView;
            }
            return null;
        }

        private void Project_ItemRemoved(JD2Model model)
        {
            OpenView item = LookupItemForModel(model);
            if (item != null)
            {
                // Marks the close as triggered by model removal rather than by the user.
                item.ModelView.UserClose = false;
                item.ModelView.Close();

            }
        }

        bool HasOpenView(JD2Model model)
        {
            return LookupItemForModel(model) != null;
        }

        private void Project_ItemAdded(JD2Model model)
        {
           
            if (JD2ViewRegister.AutoShowView(model))
            {
                AddViewForModel(model);
            }

        }

        /// <summary>
        /// Shows a modal dialog for the model object
        /// </summary>
        /// <param name="model">Object</param>
        public DialogResult ShowDialog(JD2Model model)
        {
            // Dialog views are created without an app context, and the result is Ignore when no
            // view type is registered.
            var dlg = JD2ViewRegister.CreateViewForObject(model, null);
            var rv = DialogResult.Ignore;
            if (dlg != null)
            {
                dlg.Model = model;
                dlg.WindowState = FormWindowState.Maximized;
                rv = dlg.ShowDialog();
                dlg.Dispose();
            }
            return rv;
        }

        /// <summary>
        /// Adds a view for a model
        /// </summary>
        /// <param name="model">Model to add</param>
        private void AddViewForModel(JD2Model model)
        {
            PerformanceLog.Begin();
            var view = JD2ViewRegister.CreateViewForObject(model, context);
            if (view != null)
            {
                AddView(model, view);
                ViewCreated?.Invoke(view);
            }
            PerformanceLog.End();
        }




        /// <summary>
        /// Added a "custom" view to the manager
        /// </summary>
        /// <param name="model">Model for the view</param>
        /// <param name="view">Body of the view</param>
        private void AddView(JD2Model model, ModelView view)
        {
            PerformanceLog.Begin();
            OpenView item = new OpenView();

            item.ModelView = view;
            item.Model = model;
            // The view is registered before showing, so activation events during Show can find its
            // model.
            openViews.Add(item);

            view.FormClosed += FormClosed;
            view.Activated += View_Activated;
            view.VisibleChanged += View_VisibleChanged;

            view.Model = model;


            ShowView(view);
            view.AfterShow();
            PerformanceLog.End();
        }

        private void View_Activated(object sender, EventArgs e)
        {
            ModelView view = sender as ModelView;
            ViewActivated?.Invoke(view);
        }

        /// <summary>
        /// A document tab click shows its view; the dock panel takes it as its active document
        /// only when it lays out (under Mono no focus hook does it).
        /// </summary>
        private void View_VisibleChanged(object sender, EventArgs e)
        {
            MainDockPanel.PerformLayout();
        }

        private void FormClosed(object sender, FormClosedEventArgs e)
        {
            ModelView view = sender as ModelView;
            // Handlers are removed before disposal so the disposed view no longer holds references
            // to this manager.
            view.FormClosed -= FormClosed;
            view.Activated -= View_Activated;
            view.VisibleChanged -= View_VisibleChanged;
            RemoveView(view);
            view.Dispose();
        }


        /// <summary>
        /// Shows a view
        /// </summary>
        /// <param name="view">View to show</param>
        void ShowView(DockContent view)
        {
            PerformanceLog.Begin();
            view.Show(MainDockPanel, DockState.Document);
            view.Activate();
            PerformanceLog.End();
        }

        /// <summary>
        /// Cascade open views
        /// </summary>
        public void CascadeViews()
        {
            foreach (OpenView item in openViews)
            {
                // Floats every open view; this is the cascade behaviour.
                item.ModelView.Show(MainDockPanel, DockState.Float);
            }
        }

        /// <summary>
        /// Tile  open views
        /// </summary>
        public void Tile()
        {
            foreach (OpenView item in openViews)
            {
                item.ModelView.Show(MainDockPanel, DockState.Document);
            }
        }

        /// <summary>
        /// Activates the view representing the object
        /// </summary>
        /// <param name="model">Object </param>
        public void ActivateView(JD2Model model)
        {
            var view = FindViewForModel(model);
            if (view == null)
            {
                // A model without an open view gets a new one, provided a view type is registered
                // for it.
                AddViewForModel(model);
            }
            else
            {
                view.Activate();
            }
        }


        /// <summary>
        /// Under Mono the dock panel tracks no focus, so ActiveContent stays unset; the active
        /// document stands in for it then.
        /// </summary>
        public ModelView GetActiveView()
        {
            return (MainDockPanel.ActiveContent ?? MainDockPanel.ActiveDocument) as ModelView;
        }

        public JD2Model GetActiveModel()
        {
            var v = GetActiveView();
            if (v == null)
            {
                return null;
            }
            return v.Model;
        }
        private class OpenView
        {
            public ModelView ModelView;
            public JD2Model Model;
        }

    }
}
