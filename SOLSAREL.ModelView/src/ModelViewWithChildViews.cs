using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.ModelView
{
    /// <summary>
    /// A document view that holds other tool views in its main panel and shows one of them at a
    /// time. Call MakePanels before the first child view is made active.
    /// </summary>
    public class ModelViewWithChildViews : ToolModelView
    {
        private readonly List<ToolModelView> childViews = new List<ToolModelView>();
        private ToolModelView activeView;

        public ModelViewWithChildViews()
        {
        }

        public ModelViewWithChildViews(IJD2AppContext appContext) : base(appContext)
        {
        }

        /// <summary>
        /// Makes a view of type T (through its constructor that takes the application context)
        /// that lives inside this one; its commands report to AfterExecuteCommand.
        /// </summary>
        protected T MakeChildView<T>(IJD2AppContext appContext) where T : ToolModelView
        {
            var view = (T)Activator.CreateInstance(typeof(T), appContext);
            view.TopLevel = false;
            view.FormBorderStyle = FormBorderStyle.None;
            view.Dock = DockStyle.Fill;
            view.CommandMgr.AfterExecute += AfterExecuteCommand;
            view.CommandMgr.OnUndo += AfterExecuteCommand;
            view.CommandMgr.OnRedo += AfterExecuteCommand;
            view.CommandMgr.Cleared += AfterExecuteCommand;
            childViews.Add(view);
            view.SetParentView(this);
            return view;
        }

        /// <summary>
        /// The child view shown; the one shown before is hidden together with its ribbon tabs.
        /// </summary>
        public ToolModelView ActiveView
        {
            get { return activeView; }
            set
            {
                if (value == activeView)
                    return;
                if (activeView != null)
                {
                    activeView.HideTabs();
                    activeView.Hide();
                }
                activeView = value;
                if (activeView != null)
                {
                    SetMainPanel(activeView);
                    activeView.Show();
                }
                OnActiveViewChanged();
            }
        }

        protected virtual void OnActiveViewChanged()
        {
        }

        /// <summary>
        /// Called after a command, undo, redo or clear in any child view.
        /// </summary>
        protected virtual void AfterExecuteCommand()
        {
        }

        public override void ShowTabs()
        {
            base.ShowTabs();
            if (activeView != null)
                activeView.ShowTabs();
        }

        public override void HideTabs()
        {
            base.HideTabs();
            foreach (var view in childViews)
                view.HideTabs();
        }

        protected override void OnClosed(EventArgs e)
        {
            foreach (var view in childViews)
            {
                view.CommandMgr.AfterExecute -= AfterExecuteCommand;
                view.CommandMgr.OnUndo -= AfterExecuteCommand;
                view.CommandMgr.OnRedo -= AfterExecuteCommand;
                view.CommandMgr.Cleared -= AfterExecuteCommand;
            }
            base.OnClosed(e);
        }
    }
}
