using System.Drawing;
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.View
{
    /// <summary>A small top view for a profile cross-section: no rotation, no grid, no triedron.</summary>
    public class ProfileView : View3D
    {
        private readonly ObjectVisualizer visualizer;

        public ProfileView() : base(false, false, false, false)
        {
            GridVisible = false;
            TriedronVisible = false;
            BackColor = Color.White;
            IsoMetric = BELTETRA.OCDotNet.OCV3d_TypeOfOrientation.V3d_Zpos;
            SetProjection(IsoMetric);
            visualizer = new ObjectVisualizer(this);
        }

        /// <summary>Shows the profile's face in place of the one shown; null shows none. With fit the view is zoomed onto it.</summary>
        public void ShowProfile(Profile2D profile, bool fit)
        {
            BeginUpdate();
            visualizer.RootNode.RemoveAisAndChildren();
            if (profile != null)
            {
                visualizer.RootNode.AddShape(profile.Face, Color.SteelBlue);
                visualizer.RootNode.Show();
            }
            if (fit)
                ZoomAll();
            EndUpdate();
        }
    }
}
