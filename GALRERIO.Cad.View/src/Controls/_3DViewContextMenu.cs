/*
 * Builds a strip of six buttons in a flow panel that fills the control, and each click runs a
 * lambda on the View3D passed in. The Top, Front and Side buttons go through Turn, which fits the
 * view again after setting the projection. The Grid button is kept in a field so that
 * ShowViewToGridButton can hide it later.
 */
using System.Windows.Forms;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.View.Controls
{
    /// <summary>A small button bar over a View3D turning it to the standard views, onto its grid and fitting it.</summary>
    public class _3DViewContextMenu : UserControl
    {
        private readonly View3D view;
        private readonly Button viewToGridButton;
        private bool showViewToGridButton = true;

        public _3DViewContextMenu(View3D view)
        {
            this.view = view;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            AddButton(panel, "Iso", () => view.SetIsometricView());
            AddButton(panel, "Top", () => Turn(OCV3d_TypeOfOrientation.V3d_Zpos));
            AddButton(panel, "Front", () => Turn(OCV3d_TypeOfOrientation.V3d_Yneg));
            AddButton(panel, "Side", () => Turn(OCV3d_TypeOfOrientation.V3d_Xpos));
            AddButton(panel, "Fit", () => view.ZoomAll());
            viewToGridButton = AddButton(panel, "Grid", () => view.ViewToGrid());
            Controls.Add(panel);
        }

        /// <summary>Whether the button that turns the view onto its grid plane is shown.</summary>
        public bool ShowViewToGridButton
        {
            get { return showViewToGridButton; }
            // The getter reads the field rather than Button.Visible, which WinForms reports as
            // false while the control is not shown, so the setting reads back correctly at any
            // time.
            set { showViewToGridButton = value; viewToGridButton.Visible = value; }
        }

        private void Turn(OCV3d_TypeOfOrientation orientation)
        {
            view.SetProjection(orientation);
            // Refitting after the projection change keeps every displayed object in frame from the
            // new direction.
            view.ZoomAll();
        }

        private static Button AddButton(Control parent, string text, System.Action action)
        {
            var button = new Button { Text = text, Width = 45, Height = 23 };
            // The click handler captures the action, so this one helper serves every button.
            button.Click += (s, e) => action();
            parent.Controls.Add(button);
            return button;
        }
    }
}
