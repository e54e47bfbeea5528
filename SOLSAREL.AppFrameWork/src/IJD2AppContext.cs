/*
 * Declares what the host offers: a main view that saves models and exposes the view manager and
 * active project, and an app context giving the docking panel, ribbon and images.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SOLSAREL.AppFrameWork
{
    public interface IMainView
    {
        void SaveModel(string fileName, JD2Model model);
        JD2ViewManager ViewManager { get; }
        JD2Project ActiveProject { get; }

    }
    public delegate void CommandManagerChangedHandler();
    public interface IJD2AppContext
    {
        DockPanel MainDockPanel { get; }
        
        IMainView MainView { get; }

        Ribbon Ribbon { get; }
        ImageList Images { get; }
    }
}
