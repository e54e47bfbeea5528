/*
 * Hosts one View3D docked to fill the panel; InitializePanel removes any view placed earlier
 * before adding the new one.
 */
using System.Windows.Forms;

namespace GALRERIO.Cad.View
{
    /// <summary>A panel hosting one View3D, which fills it.</summary>
    public class ViewPanel : UserControl
    {
        private View3D View;

        public void InitializePanel(View3D view)
        {
            if (View != null)
                Controls.Remove(View);
            View = view;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
        }
    }
}
