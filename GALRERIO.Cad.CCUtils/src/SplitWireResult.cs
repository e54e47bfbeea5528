/*
 * Holds wires copied into its own list at construction, so later changes to the source don't show.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace GALRERIO.Cad.CCUtils
{
    public class SplitWireResult
    {
        public SplitWireResult(IEnumerable<OCTopoDS_Wire> wires)
        {
            Wires = new List<OCTopoDS_Wire>(wires);
        }

        public IEnumerable<OCTopoDS_Wire> Wires { get; }
    }
}
