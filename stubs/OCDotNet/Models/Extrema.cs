// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members 022 SOLSAREL.Models calls:
// Extrema_ECC (curve-curve extrema) gives the one nearest pair of points of the two curves
// (Bend/Extrema.cs), not every extremum the kernel would list.
namespace BELTETRA.OCDotNet
{
    public partial class OCExtrema_ECC
    {
        private readonly OCAdaptor3d_Curve curve1, curve2;
        private OCExtrema_POnCurv[] nearest;
        public OCExtrema_ECC(OCAdaptor3d_Curve c1, OCAdaptor3d_Curve c2) { curve1 = c1; curve2 = c2; }
        public void Perform() => nearest = CurveExtrema.Nearest(curve1, curve2);
        public bool IsDone() => true;
        public int NbExt() => nearest == null ? 0 : 1;
        public void Points(int i, OCExtrema_POnCurv p1, OCExtrema_POnCurv p2)
        {
            p1.point = nearest[0].point; p1.param = nearest[0].param;
            p2.point = nearest[1].point; p2.param = nearest[1].param;
        }
    }
}
