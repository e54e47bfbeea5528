using System.Windows.Forms;

namespace GALRERIO.Cad.View
{
    /// <summary>
    /// Gets the mouse of a View3D while it is the top of the view's listener stack
    /// (View3D.PushMouseListener). Activate and Deactivate come as it becomes or stops being the
    /// top; Close when it leaves the stack. A handler sets Handled when it used the event.
    /// </summary>
    public interface IMouseListener
    {
        void OnMouseListenerActivate();
        void OnMouseListenerDeactivate();
        void OnMouseListenerClose();
        void OnViewMouseClick(MouseListenerParams param);
        void OnViewMouseDoubleClick(MouseListenerParams param);
        void OnViewMouseDown(MouseListenerParams param);
        void OnViewMouseMove(MouseListenerParams param);
        void OnViewMouseUp(MouseListenerParams param);
        /// <summary>Returns true when the key was used.</summary>
        bool HandleKeyDown(KeyEventArgs e);
    }
}
