/*
 * Plain holder grouping a tube hole with its 2D outer and inner geometry, a projected 3D inner
 * wire and a combined hole face.
 */
using BELTETRA.OCDotNet;
namespace GALRERIO.Cad.CoreLib
{
    public class HoleDataMakerResult
    {
        public TubeHole TubeHole;
        public OCTopoDS_Face OuterFace2D;
        public OCTopoDS_Wire OuterWire2D;
        public OCTopoDS_Face InnerFace2D;
        public OCTopoDS_Face InnerWire2D;
        public OCTopoDS_Wire ProjectedInnerWire3D;
        public OCTopoDS_Face CombinedHoleFace2D;
    }
}
