using System.Linq;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;

namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// The test window that hosts a view manager's views. Like the main window when it closes, it
    /// lets them close before it goes: its jobs leave the project, which closes their views without
    /// asking to save, so they stop listening to the settings they subscribed to.
    /// </summary>
    class ViewHostForm : Form
    {
        public JD2ViewManager ViewManager;

        protected override void Dispose(bool disposing)
        {
            if (disposing && ViewManager?.Project != null)
                foreach (var model in ViewManager.Project.Children.ToList())
                    ViewManager.Project.RemoveChild(model);
            base.Dispose(disposing);
        }
    }
}
