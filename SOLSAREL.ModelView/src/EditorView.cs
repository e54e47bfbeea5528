using System;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Units;

namespace SOLSAREL.ModelView
{
    /// <summary>
    /// Says whether an editor closed with its changes applied.
    /// </summary>
    public class EditorViewCloseEventArgs : EventArgs
    {
        public EditorViewCloseEventArgs(bool applyChanges)
        {
            ApplyChanges = applyChanges;
        }

        public bool ApplyChanges { get; }
    }

    /// <summary>
    /// Tool view that edits a model for a host: a dock panel that shows the active tool's options,
    /// apply/close without apply, and a refresh when the unit system changes.
    /// </summary>
    public class EditorView : ToolModelView
    {
        /// <summary>
        /// Image indices of the apply and close buttons in the application's image list.
        /// </summary>
        public static class Images
        {
            public static readonly int Apply = ImageIndices.Apply;
            public static readonly int Cancel = ImageIndices.Delete;
        }

        private Panel toolPanelHolder;

        /// <summary>
        /// Raised by CloseWithApply and CloseNoApply; the host takes the edit over or drops it.
        /// </summary>
        public event Action<EditorViewCloseEventArgs> EditorClose;

        public EditorView()
        {
        }

        public EditorView(IJD2AppContext appContext) : base(appContext)
        {
            GlobalUnitSystem.UnitSystemChanged += UnitSystemChanged;
        }

        /// <summary>
        /// Adds the dock panel that holds the active tool's options; call it from AddPanels.
        /// </summary>
        protected void MakeToolPanelHolder()
        {
            toolPanelHolder = new Panel();
            AddDockPanel(toolPanelHolder, TR.Translate("Tool"), "ToolPanelHolderID");
        }

        protected override void OnToolActivate(ToolBase tool)
        {
            base.OnToolActivate(tool);
            ShowToolPanel(tool);
        }

        protected override void OnToolDeactivate(ToolBase tool)
        {
            base.OnToolDeactivate(tool);
            ShowToolPanel(null);
        }

        private void ShowToolPanel(ToolBase tool)
        {
            if (toolPanelHolder == null)
                return;
            var panel = tool?.GetPanel();
            toolPanelHolder.SuspendLayout();
            // Panels of earlier tools are only taken off, the tools still own them.
            toolPanelHolder.Controls.Clear();
            if (panel != null)
            {
                panel.Dock = DockStyle.Fill;
                toolPanelHolder.Controls.Add(panel);
            }
            toolPanelHolder.ResumeLayout();
            if (tool != null)
            {
                SetPanelCaption(toolPanelHolder, tool.Name);
                if (panel != null)
                    BringPanelToFront(toolPanelHolder);
            }
            else
            {
                SetPanelCaption(toolPanelHolder, TR.Translate("Tool"));
            }
        }

        public void CloseWithApply()
        {
            OnCloseEditor(new EditorViewCloseEventArgs(true));
        }

        public void CloseNoApply()
        {
            OnCloseEditor(new EditorViewCloseEventArgs(false));
        }

        /// <summary>
        /// Tells the host; an editor that is a document of its own closes itself.
        /// </summary>
        protected virtual void OnCloseEditor(EditorViewCloseEventArgs e)
        {
            EditorClose?.Invoke(e);
            if (IsTopDockView())
                Close();
        }

        protected virtual void UnitSystemChanged()
        {
        }

        protected override void OnClosed(EventArgs e)
        {
            GlobalUnitSystem.UnitSystemChanged -= UnitSystemChanged;
            base.OnClosed(e);
        }

        /// <summary>
        /// A view disposed with its dock panel is never closed: it stops following the units here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                GlobalUnitSystem.UnitSystemChanged -= UnitSystemChanged;
            base.Dispose(disposing);
        }
    }
}
