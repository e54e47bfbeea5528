/*
 * Holds the active tool for one 3D view, together with the services that tools share, and switches
 * tools by rerouting the view's mouse input. SetActiveTool closes the old tool and clears the
 * view's mouse listeners. It installs the new tool as a listener when the tool implements
 * IMouseListener. It then raises deactivate and activate events, which hosting views subscribe to.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System;

namespace SOLSAREL.ModelView
{
    public class ToolContext:IViewToolContext
    {
        private ToolBase activeTool;

        /// <summary>
        /// Raised only when the tool actually changes, after the old tool's OnToolClose and before
        /// the field is reassigned; the argument is the outgoing tool and can be null.
        /// </summary>
        public event Action<ToolBase> ToolDeactivate;
        /// <summary>
        /// Raised on every SetActiveTool call, even when the same tool is set again; the argument
        /// is the current tool, which may be null.
        /// </summary>
        public event Action<ToolBase> ToolActivate;

        public ToolContext(IJD2AppContext appContext,View3D view,CommandManager commandManager
            ,SelectionMgr selectionMgr,ToolsManager toolsManager)
        {
            this.AppContext = appContext;
            this.View = view;
            this.CommandManager = commandManager;
            this.SelectionMgr = selectionMgr;
            this.ToolsManager = toolsManager;
        }

        public ToolBase ActiveTool => activeTool;
        public View3D View { get; private set; }
        public JD2Model Model { get; set; }
        public CommandManager CommandManager { get; private set; }
        public IJD2AppContext AppContext { get; private set; }

        /// <summary>
        /// Read through the view on each access, so it follows any grid change made on the view.
        /// </summary>
        public GridDescription Grid => View.GridDescription;

        public SelectionMgr SelectionMgr { get; private set; }
        public ToolsManager ToolsManager { get; private set; }

        public bool IsActive(ToolBase tool)
        {
            return tool == ActiveTool;
        }

        public void SetActiveTool(ToolBase tool)
        {
            View.BeginUpdate();
            if (this.ActiveTool != tool)
            {
                View.ClearAllMouseListeners();
                if (this.ActiveTool != null)
                    this.ActiveTool.OnToolClose();
                ToolDeactivate?.Invoke(ActiveTool);
                activeTool = tool;
                if (this.ActiveTool != null)
                {
                    if (this.ActiveTool is IMouseListener listener)
                        View.PushMouseListener(listener);
                }
                View.Focus();
            }
            ToolActivate?.Invoke(ActiveTool);
            View.EndUpdate();
        }

        public void CloseActiveTool()
        {
            SetActiveTool(null);
        }

        public void SetActiveToolByType<T>() where T:ToolBase
        {
            var tool = this.ToolsManager.GetToolByType<T>();
            this.SetActiveTool(tool);
        }
    }

    
 
}
