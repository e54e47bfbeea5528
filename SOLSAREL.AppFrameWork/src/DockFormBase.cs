using WeifenLuo.WinFormsUI.Docking;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Common base of the program's dockable windows: document views and panels.
    /// </summary>
    public class DockFormBase : DockContent
    {
    }
}
