/*
 * Approximates the neutral line of a non-uniform tube as a wire through points sampled at equal
 * steps along the parent's length.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public static class NonUniformNeutralWire
    {
        public static OCTopoDS_Wire Make(NonUniformProfileShell shell, int nrOfPoints)
        {
            double length = shell.Parent.Length;

            var poi = new List<OCgp_Pnt>();

            // Needs nrOfPoints of at least 2; e.g. length 100 with 5 points samples x = 0, 25, 50,
            // 75, 100.
            double step = length / (nrOfPoints - 1);

            for (int i = 0; i < nrOfPoints; i++)
            {
                double x = i * step;
                var oo = shell.GetRadius(x);
                poi.Add(oo.PoinOnNeutralLine);
            }

            return poi.WireFromPoints();
        }
    }
}
