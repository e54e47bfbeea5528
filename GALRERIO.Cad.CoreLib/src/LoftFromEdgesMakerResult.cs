/*
 * Pairs a loft shape with a list of wires as one return value.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class LoftFromEdgesMakerResult
    {
        public OCTopoDS_Shape Loft;
        public List<OCTopoDS_Wire> LoftWires;
    }
}
