/*
 * Model view whose content is laid out as docked panels managed by a PersistDockMgr, with the
 * layout saved to and restored from a config file for each type. A subclass calls MakePanels. That
 * creates the manager, lets the subclass register panels through its AddPanels override and
 * AddDockPanel, and then loads the saved layout or the default one. The version returned by
 * AddPanels goes into the config file name, so changing it selects a different file. Closing the
 * form saves the layout, and the tab context menu offers closing other views and renaming the
 * model.
 */
using GALRERIO.Cad.Translator;
using SOLSAREL.UI.Utils;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SOLSAREL.AppFrameWork
{
    public class DockModelViewBase : ModelView
    {
        PersistDockMgr persistDockMgr;
        protected ContextMenu tabContextMenu;

        /// <summary>
        /// Like the panel helpers below, this needs MakePanels to have run first, because
        /// persistDockMgr stays null until then.
        /// </summary>
        protected Panel MainPanel { get { return persistDockMgr.MainPanel; } }


        /// <summary>
        /// Starts at 1 and is replaced by the AddPanels result in MakeDockPanels; GetConfigFile
        /// uses it to pick the file name.
        /// </summary>
        int layoutVersion = 1;
        public DockModelViewBase()
        {
            InitTabContextMenu();
        }
        public DockModelViewBase(IJD2AppContext appContext) : base(appContext)
        {
            InitTabContextMenu();
        }

        private void InitTabContextMenu()
        {
            tabContextMenu = new System.Windows.Forms.ContextMenu();
            var mi = tabContextMenu.MenuItems.Add(TR.Translate("Close other views"));
            mi.Click += (s, e) => { CloseOtherViews(); };

            mi = tabContextMenu.MenuItems.Add(TR.Translate("Rename"));
            mi.Click += (s, e) => { Rename(); };

            base.TabPageContextMenu = tabContextMenu;
        }

        protected void Rename()
        {
            if (Model != null)
            {
                string s = InputBox.GetString("Name", Model.Name);
                if (s != null)
                {
                    Model.Name = s;
                }
            }
        }

        protected void CloseOtherViews()
        {
            ViewMgr.CloseOtherViews(this);
        }


        void MakeDockPanels()
        {
            MakeDockManager();
            // AddPanels runs only after the manager exists, because AddDockPanel depends on it.
            layoutVersion = AddPanels();
        }

        protected void HidePanel(Control control)
        {
            persistDockMgr.HidePanel(control);
         }

        public void BringPanelToFront(Control control)
        {
            persistDockMgr.BringPanelToFront(control);
        }

        public void SetPanelCaption(Control control, string text)
        {
            persistDockMgr.SetPanelCaption(control, text);
        }

        public DockContent FindContent(Control control)
        {
            return persistDockMgr.FindContent(control);
        }

        protected  void ShowPanel(Control control)
        {
            persistDockMgr.ShowPanel(control);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The layout is saved only when no handler cancelled the close.
            if (!e.Cancel)
                SaveLayout();
        }

        public  void SaveLayout()
        {
            // A view that never called MakePanels has no manager and saves nothing.
            if(persistDockMgr != null)
            persistDockMgr.SaveDockConfigToFile(GetConfigFile());
        }

       
        bool HasConfigFile()
        {
            return System.IO.File.Exists(GetConfigFile());
        }

        string GetConfigFile()
        {
            return PersistDockMgr.GetConfigFile(layoutVersion, GetType().ToString());
        }

        protected virtual int AddPanels()
        {
            return 0;
        }

        protected Control AddDockPanel(Control ctrl, string caption, string persistID,bool closeButtonVisible=false)
        {
            return persistDockMgr.AddDockPanel(ctrl, caption, persistID,closeButtonVisible);            
        }

        protected void MakePanels()
        {
            MakeDockPanels();

            // A saved layout takes precedence; the default arrangement is used only when no file
            // exists for this type and version.
            if (HasConfigFile())
            {
                persistDockMgr.LoadPanelsFromConfig(GetConfigFile());
            }
            else
            {
                persistDockMgr.LoadDefault();
            }

            persistDockMgr.EnsureMainPanelHolder();
            // Moves the dock panel to index 0 of the form's controls, the top of the z-order.
            Controls.SetChildIndex(persistDockMgr.DockPanel, 0);
        }

        private void MakeDockManager()
        {
            persistDockMgr = new PersistDockMgr();
            Controls.Add(persistDockMgr.DockPanel);
        }

        protected void SetMainPanel(Control panel)
        {
            persistDockMgr.SetMainPanel(panel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockModelViewBase));
            this.SuspendLayout();
            // 
            // DockViewBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DockViewBase";
            this.Text = "TestDockForm";
            this.ResumeLayout(false);

        }
    }
}
