/*
 * Holds the shapes produced by reconstructing a hole: the solid, its wires and the side shell.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class HoleReconstructionResult
    {
        public OCTopoDS_Shape HoleShape;
        public OCTopoDS_Wire OuterWire;
        public OCTopoDS_Wire InnerWire;
        public OCTopoDS_Shape SideShell;
    }
}
