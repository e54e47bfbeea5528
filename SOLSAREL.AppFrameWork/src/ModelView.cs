/*
 * Base dock form that shows one JD2Model and gives it undo/redo, change tracking and
 * save-on-close. Assigning Model hooks the model's change events and the command manager, and
 * DescendentChanged marks the view dirty. On closing, the view asks to save if it is dirty, the
 * user is closing it and a subclass supplies a file filter. Project, ViewMgr and saving go through
 * AppContext.MainView, so they need the constructor that takes an app context.
 */
using System;
using System.Windows.Forms;

namespace SOLSAREL.AppFrameWork
{
    public class ModelView : DockFormBase
    {
        private JD2Model model;

        public IJD2AppContext AppContext { get; protected set; }

		/// <summary>
		/// Set by descendant changes and cleared after a successful save; it decides whether
		/// closing prompts.
		/// </summary>
		public bool NeedSave;
        public CommandManager CommandMgr { get; private set; } = new CommandManager();

		/// <summary>
		/// When false, closing skips the save prompt even if the model is dirty.
		/// </summary>
		public bool UserClose = true;

		public ModelView() { }

        public ModelView(IJD2AppContext appContext)
        {
            this.AppContext = appContext;
            // The closing handler is only attached here, so views built with the parameterless
            // constructor never prompt to save.
            this.FormClosing += ModelView_FormClosing;
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public JD2Model Model
        {
            get
            {
                return model;
            }
            set
            {
                if (value != model)
                {
                    // DetachFromModel runs before model is replaced because it checks Model and
                    // clears the command history that belongs to the old model.
                    if (model != null)
                    {
                        model.Changed -= Model_Changed;
                        model.DescendentChanged -= Model_DescendentChanged;
                        DetachFromModel();
                    }
                    model = value;
                    if (model != null)
                    {
                        // AttachToModel runs after the new model is stored, because it only
                        // subscribes to the command manager when Model is not null.
                        AttachToModel();
                        model.Changed += Model_Changed;
                        model.DescendentChanged += Model_DescendentChanged;
                        this.Text = model.Name;
                    }
                }
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        private void Model_DescendentChanged(ItemEventArgs obj)
        {
            this.NeedSave = true;
        }

        protected virtual void Model_Changed(ItemEventArgs a)
        {
            if (a.EventType=="Name")
            {
                this.Text = a.Subject.Name;
            }
        }

        protected void AttachToCommandManager()
        {
            CommandMgr.AfterExecute += CommandMgr_AfterExecute;
            CommandMgr.BeforeExecute += CommandMgr_BeforeExecute;
            CommandMgr.Cleared += CommandMgr_Cleared;
        }

        protected void DetachFromCommandManager()
        {
            CommandMgr.AfterExecute -= CommandMgr_AfterExecute;
            CommandMgr.BeforeExecute -= CommandMgr_BeforeExecute;
            CommandMgr.Cleared -= CommandMgr_Cleared;
            // Clearing drops the undo and redo history, so after a model switch no command made on
            // the previous model can be undone.
            CommandMgr.Clear();
        }

        public virtual void AttachToModel()
        {
            if (Model != null)
            {
                this.AttachToCommandManager();
            }
        }
        public virtual void DetachFromModel()
        {
            if (this.Model != null)
            {
                this.DetachFromCommandManager();
            }
        }

        public virtual void CommandMgr_Cleared()
        {
        }

        private void ModelView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Yes saves, and the form stays open if saving fails or the file dialog is cancelled.
            // Cancel keeps the form open, and No closes it without saving.
            if (CanSaveModel() && NeedSave && UserClose)
            {
                var name = "model";
                if (!string.IsNullOrEmpty(Model.Name))
                {
                    name = Model.Name;
                }
                var res = MessageBox.Show("Save "+name+"?", name+" is not saved", MessageBoxButtons.YesNoCancel);
                if (res == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (res == DialogResult.Yes)
                {
                    if (!SaveModel())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private bool CanSaveModel()
        {
            // The base filter is null, so saving is only possible in subclasses that override
            // GetFileFilter.
            return this.GetFileFilter() != null;
        }

        public bool SaveModel()
        {
            if (!CanSaveModel())
            {
                return false;
            }
            // A file name counts as valid only if it is non-empty and the file exists on disk;
            // otherwise the user is asked for a name.
            if (HasValidFileName())
            {
                this.SaveModel(this.Model.FilePath, this.Model);
                return true;
            }
            else
            {
                return this.SaveModelAs();
            }
        }

        private void SaveModel(string filePath, JD2Model model)
        {
            MainView.SaveModel(filePath, model);
            NeedSave = false;
        }

        public bool HasValidFileName()
        {
            if (string.IsNullOrEmpty(Model.FilePath))
            {
                return false;
            }
            return System.IO.File.Exists(model.FilePath);
        }

        public bool SaveModelAs()
        {
            var filter = this.GetFileFilter();
            if (filter == null)
            {
                return false;
            }
            // A null name means the dialog was closed without choosing a file.
            var filename = FileDlg.SaveFileDlg(filter);
            if (filename == null)
            {
                return false;
            }
            this.SaveModel(filename, this.model);
            return true;
        }
        protected virtual void CommandMgr_BeforeExecute()
        {
        }

        protected virtual void CommandMgr_AfterExecute()
        {
        }

        private bool RemoveModelOnViewClose()
        {
            return true;
        }

        public virtual FileDlgFilter GetFileFilter()
        {
            return null;
        }

        public virtual void OnViewRemoved()
        {
            // The model is removed from the active project only if it is one of that project's
            // children.
            if (Project.IsChild(Model))
            {
                Project.RemoveChild(Model);
            }
        }

        IMainView MainView
        {
            get { return AppContext.MainView; }
        }

        public JD2Project Project
        {
            get
            {
                return MainView.ActiveProject;
            }
        }

        public JD2ViewManager ViewMgr
        {
            get
            {
                return MainView.ViewManager;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Visible)
            {
                // Ctrl+Z and Ctrl+Y are handled only while the view is visible. Returning true
                // stops any further processing of the key.
                if (keyData == (Keys.Z | Keys.Control))
                {
                    Undo();
                    return true;
                }
                else if (keyData == (Keys.Y | Keys.Control))
                {
                    Redo();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public virtual void Redo()
        {
            if (this.CommandMgr.CanRedo())
            {
                this.CommandMgr.Redo();
            }
        }

        public virtual void Undo()
        {
            if (this.CommandMgr.CanUndo())
            {
                this.CommandMgr.Undo();
            }
        }

        public virtual void ExecuteCommand(UndoCommand cmd)
        {
            CommandMgr.ExecuteCommand(cmd, false);
        }

        public virtual void AfterShow()
        {
        }
    }
}
