using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SharpNest
{
    /// <summary>No-fit polygons by PlacementWorker.stringify of their keyValue.</summary>
    public class NFPCache : ConcurrentDictionary<string, List<Polygon>>
    {
    }

    /// <summary>
    /// Names the NFP of B moving around (or inside, when inside) A, each at its rotation in
    /// degrees. A and B are polygon ids; the bin is -1 and its holes -2, -3, ...
    /// </summary>
    public class keyValue
    {
        public int A, B;
        public bool inside;
        public double Arotation, Brotation;

        public keyValue(int A, int B, bool inside, double Arotation, double Brotation)
        {
            this.A = A;
            this.B = B;
            this.inside = inside;
            this.Arotation = Arotation;
            this.Brotation = Brotation;
        }
    }

    public class NfpPair
    {
        public Polygon A, B;
        public keyValue key;
    }

    public class KeyPair
    {
        public keyValue key;
        public List<Polygon> nfPolygons;
    }
}
