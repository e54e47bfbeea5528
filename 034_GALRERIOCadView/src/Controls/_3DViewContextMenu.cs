using System.Windows.Forms;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.View.Controls
{
    /// <summary>A small button bar over a View3D turning it to the standard views and fitting it.</summary>
    public class _3DViewContextMenu : UserControl
    {
        private readonly View3D view;

        public _3DViewContextMenu(View3D view)
        {
            this.view = view;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            AddButton(panel, "Iso", () => view.SetIsometricView());
            AddButton(panel, "Top", () => Turn(OCV3d_TypeOfOrientation.V3d_Zpos));
            AddButton(panel, "Front", () => Turn(OCV3d_TypeOfOrientation.V3d_Yneg));
            AddButton(panel, "Side", () => Turn(OCV3d_TypeOfOrientation.V3d_Xpos));
            AddButton(panel, "Fit", () => view.ZoomAll());
            Controls.Add(panel);
        }

        private void Turn(OCV3d_TypeOfOrientation orientation)
        {
            view.SetProjection(orientation);
            view.ZoomAll();
        }

        private static void AddButton(Control parent, string text, System.Action action)
        {
            var button = new Button { Text = text, Width = 45, Height = 23 };
            button.Click += (s, e) => action();
            parent.Controls.Add(button);
        }
    }
}
