// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members 022 SOLSAREL.Models calls:
// Extrema_ECC (curve-curve extrema) needs the real kernel and gives a plain result here: done,
// with no extremum found.
namespace BELTETRA.OCDotNet
{
    public partial class OCExtrema_ECC
    {
        public OCExtrema_ECC(OCAdaptor3d_Curve c1, OCAdaptor3d_Curve c2) { }
        public void Perform() { }
        public bool IsDone() => true;
        public int NbExt() => 0;
        public void Points(int i, OCExtrema_POnCurv p1, OCExtrema_POnCurv p2) { }
    }
}
