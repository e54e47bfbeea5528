using System.Windows.Forms;
using SOLSAREL.AppFrameWork;
using WeifenLuo.WinFormsUI.Docking;

namespace VelviZa
{
    /// <summary>
    /// The main window's ribbon, dock panel, button images and the window itself, as the views
    /// see them.
    /// </summary>
    public class VelviZaContext : IJD2AppContext
    {
        public VelviZaContext(Ribbon ribbon, DockPanel mainDockPanel, IMainView mainView, ImageList images)
        {
            Ribbon = ribbon;
            MainDockPanel = mainDockPanel;
            MainView = mainView;
            Images = images;
        }

        public Ribbon Ribbon { get; }
        public DockPanel MainDockPanel { get; }
        public IMainView MainView { get; }
        public ImageList Images { get; }
    }
}
