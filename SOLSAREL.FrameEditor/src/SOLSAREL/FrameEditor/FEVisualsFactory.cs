/*
 * Builds the factory that pairs model types with the visual node classes that draw them: marker
 * wires, XYZ points, reference transformations and general FEItems are each registered when the
 * factory is created.
 */
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Utils;

namespace SOLSAREL.FrameEditor
{
    public class FEVisualsFactory : VisualsFactory
    {
        public FEVisualsFactory(View3D view, ObjectVisualizer visualizer) : base(view, visualizer)
        {
            Register(typeof(SOLSAREL.Models.FEMarkerWire), typeof(WireMarkerVisuals));
            Register(typeof(SOLSAREL.Models.FEXYZPoint), typeof(FEXYZPointVisuals));
            Register(typeof(SOLSAREL.Models.FERefTransformation), typeof(FERefTransformationVisuals));
            Register(typeof(SOLSAREL.Models.FEItem), typeof(FEItemVisuals));
        }
    }
}
