/*
 * Contract for tracking which one tool is active and switching to another.
 */
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.ModelView
{
    public interface IToolContext
    {

        void SetActiveTool(ToolBase tool);
        ToolBase ActiveTool { get; }

        bool IsActive(ToolBase tool);

    }
}
