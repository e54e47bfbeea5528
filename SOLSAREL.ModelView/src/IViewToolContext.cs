/*
 * Extends the tool contract with the view, model, commands, grid, selection, tool registry and
 * application services that a view tool reads.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using System;

namespace SOLSAREL.ModelView
{
    public interface IViewToolContext:IToolContext
    {
        View3D View { get; }
        JD2Model Model { get; set;}
        CommandManager CommandManager { get; }
        GridDescription Grid { get; }
        SelectionMgr SelectionMgr { get; }
        ToolsManager ToolsManager { get; }
        IJD2AppContext AppContext { get; }
    }
}
