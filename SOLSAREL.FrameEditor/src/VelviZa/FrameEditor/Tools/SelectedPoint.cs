/*
 * Plain data holder: a point, an on-work-plane flag and its selection type.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;

namespace VelviZa.FrameEditor.Tools
{
    public class SelectedPoint
    {
        public OCgp_Pnt Point;
        public bool OnWorkPlane;
        public SelelectedPointType SelectionType;
    }
}
