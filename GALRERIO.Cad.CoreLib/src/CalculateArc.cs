/*
 * Fits a fillet arc of a given radius into the corner where two straight legs meet. The ArcInfo
 * overload forwards to the ref-parameter solver. The solver finds the two tangent points, the arc
 * centre and the opening angle. The overload then places an axis at the centre with X pointing at
 * the first tangent point. Degenerate input gives null or false instead of an arc.
 */
using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{    
    public static class CalculateArc
    {
        public static ArcInfo Calculate(OCgp_Pnt p1, OCgp_Pnt pMid, OCgp_Pnt p3, double radius)
        {            
            double u = 0;
            double v = 0;
            double alfa = 0;
            OCgp_Pnt pu = null;
            OCgp_Pnt pv = null;
            OCgp_Pnt pm = null;
            OCgp_Dir N = null;
            // pMid is passed as the solver's corner point p0 and p3 as its second point, so the
            // arc starts at tangent point pu.
            if (Calculate(p1, p3, pMid, radius, ref u, ref v, ref alfa, ref pu,ref pv, ref pm, ref N)) 
            {
                OCgp_Ax2 axis = new OCgp_Ax2(pm, N, OCUtils.GetDir(pm, pu));
                return new ArcInfo(axis, radius, alfa);
            }
            return null;            
        }  

        public static bool Calculate(
                                        OCgp_Pnt pui,
                                        OCgp_Pnt pvi,
                                        OCgp_Pnt p0,
                                        double rad,
                                        ref double u,
                                        ref double v,
                                        ref double a,
                                        ref OCgp_Pnt pu,
                                        ref OCgp_Pnt pv,
                                        ref OCgp_Pnt pm,
                                        ref OCgp_Dir N
                                    )
        {
            // Coincident points leave no direction toward the corner, and legs parallel within
            // 0.01 or a zero radius allow no fillet.
            if (p0.EqualPoint(pui)) return false;
            if (pvi.EqualPoint(p0)) return false;

            OCgp_Dir Rui = OCUtils.GetDir(p0, pui);
            OCgp_Dir Rvi = OCUtils.GetDir(pvi, p0);

            if (Rui.IsParallel(Rvi, 0.01)) return false;
            if (rad.IsZero()) return false;

            // N is the plane normal, and perpU and perpV are in-plane perpendiculars to each leg.
            // The centre must equal both pu + perpU*rad and pv + perpV*rad, which gives a linear
            // system in u and v built from A.
            N = Rui.Crossed(Rvi);
            OCgp_Dir perpU = Rui.Crossed(N);
            OCgp_Dir perpV = Rvi.Crossed(N);

            OCgp_Pnt ppu = new OCgp_Pnt(p0.XYZ().Added(perpU.XYZ().Multiplied(rad)));
            OCgp_Pnt ppv = new OCgp_Pnt(p0.XYZ().Added(perpV.XYZ().Multiplied(rad)));

            OCgp_Pnt A = new OCgp_Pnt(ppu.XYZ().Subtracted(ppv.XYZ()));
            double Rux = Rui.Y() * Rvi.X() - Rui.X() * Rvi.Y();
            double Ruy = Rui.Z() * Rvi.Y() - Rui.Y() * Rvi.Z();
            double Ruz = Rui.X() * Rvi.Z() - Rui.Z() * Rvi.X();

            double ux = 0;
            double uy = 0;
            double uz = 0;

            double eps = 0.0001;

            // The 2x2 system is solved by Cramer's rule in the first coordinate plane (XY, then
            // YZ, then ZX) whose determinant exceeds eps; if every determinant is near zero there
            // is no solution.
            if (Math.Abs(Rux) > eps)
            {
                uz = Rux;
                uy = A.X() * Rvi.Y() - A.Y() * Rvi.X();
                ux = A.X() * Rui.Y() - A.Y() * Rui.X();
            }
            else if (Math.Abs(Ruy) > eps)
            {
                uz = Ruy;
                uy = A.Y() * Rvi.Z() - A.Z() * Rvi.Y();
                ux = A.Y() * Rui.Z() - A.Z() * Rui.Y();
            }
            else if (Math.Abs(Ruz) > eps)
            {
                uz = Ruz;
                uy = A.Z() * Rvi.X() - A.X() * Rvi.Z();
                ux = A.Z() * Rui.X() - A.X() * Rui.Z();
            }
            else
            {
                return false;
            }

            // Example: p1 (10,0,0), pMid at the origin, p3 (0,10,0) and rad 2 give u 2 and v -2,
            // so pu is (2,0,0), pv (0,2,0) and the centre (2,2,0). The angle is 2*asin(1.414/2) =
            // pi/2. v is negative because Rvi points from p3 toward the corner.
            u = uy / uz;
            v = ux / uz;

            pu = new OCgp_Pnt(p0.XYZ().Added(Rui.XYZ().Multiplied(u)));
            pv = new OCgp_Pnt(p0.XYZ().Added(Rvi.XYZ().Multiplied(v)));

            pm = new OCgp_Pnt(pv.XYZ().Added(perpV.XYZ().Multiplied(rad)));

            double c = 0.5 * pu.Distance(pv);

            a = 2 * Math.Asin(c / rad);

            return true;
        }
    }
}
