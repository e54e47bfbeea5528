/*
 * Converts OpenCascade points into FEXYZPoint models, and solves a single point against a
 * reference. During conversion each point is measured relative to the point before it and ends up
 * with only its absolute components checked. Solving goes through FEXYZSolver and writes the
 * result back only when the solver reports success.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Config;

namespace SOLSAREL.Models
{
    public static class FEXYZ
    {
        public static List<FEXYZPoint> FromOCCPoints(this IEnumerable<OCgp_Pnt> occPoints)
        {
            List<FEXYZPoint> retVal = new List<FEXYZPoint>();
            List<OCgp_Pnt> occPointList = occPoints.ToList();
            OCgp_Pnt prev = null;

            foreach (OCgp_Pnt occPoint in occPointList)
            {
                double X = occPoint.X();
                double Y = occPoint.Y();
                double Z = occPoint.Z();

                // The first point gets a null reference, so its relative row comes out zero; each
                // later point stores its offset from its predecessor.
                FEXYZPoint P = new FEXYZPoint(X, Y, Z, prev);
                P.MakeAbsoluteAll();
                prev = occPoint;

                retVal.Add(P);
            }

            return retVal;
        }

        public static bool SolvePoint(this FEXYZPoint point, OCgp_Pnt refPoint)
        {
            FEXYZSolver solver = new FEXYZSolver(point, refPoint);

            // When the solver is not OK the point is left untouched and false is returned.
            if (solver.IsOK)
            {
                OCgp_Pnt P = solver.SolvedPoint();
                point.SetPoint(P, solver.RefPoint);
                return true;
            }

            return false;
        }
    }
}
