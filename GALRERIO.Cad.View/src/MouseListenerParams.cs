using System.Drawing;
using System.Windows.Forms;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.View
{
    /// <summary>One mouse event of a View3D as its mouse listener gets it.</summary>
    public class MouseListenerParams
    {
        public MouseListenerParams(MouseEventArgs e, bool ctrl, bool shift, OCAIS_InteractiveObject[] selectedObjects)
        {
            MouseEventArgs = e;
            Ctrl = ctrl;
            Shift = shift;
            SelectedObjects = selectedObjects;
        }

        public MouseEventArgs MouseEventArgs { get; }
        public Point ScreenPoint => MouseEventArgs.Location;
        public MouseButtons MouseButton => MouseEventArgs.Button;
        public bool Ctrl { get; }
        public bool Shift { get; }

        /// <summary>The objects selected in the view's context at the time of the event.</summary>
        public OCAIS_InteractiveObject[] SelectedObjects { get; }

        public bool Handled { get; set; }
    }
}
