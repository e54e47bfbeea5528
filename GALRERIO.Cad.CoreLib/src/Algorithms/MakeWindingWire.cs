/*
 * Builds a 2D wire from a sequence of 2D points through the WireFromPoints extension and returns
 * that wire together with a list copy of the same points.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class MakeWindingWireResult
    {
        public List<OCgp_Pnt2d> WindingPoints;
        public OCTopoDS_Wire Wire2D;
    }

    public class MakeWindingWire
    {
        public MakeWindingWireResult Make(IEnumerable<OCgp_Pnt2d> windingPoints)
        {
            // The input sequence is enumerated twice, once for the wire and once for the list.
            var result = new MakeWindingWireResult()
            {
                Wire2D = windingPoints.WireFromPoints(),
                WindingPoints = new List<OCgp_Pnt2d>(windingPoints)
            };

            return result;
        }
    }
}
