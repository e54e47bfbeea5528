using System.Drawing;

namespace GALRERIO.Cad.View
{
    /// <summary>A small top view for a profile cross-section: no rotation, no grid, no triedron.</summary>
    public class ProfileView : View3D
    {
        public ProfileView() : base(false, false, false, false)
        {
            GridVisible = false;
            TriedronVisible = false;
            BackColor = Color.White;
            IsoMetric = BELTETRA.OCDotNet.OCV3d_TypeOfOrientation.V3d_Zpos;
            SetProjection(IsoMetric);
        }
    }
}
