/*
 * Turns one FEXYZPoint entry into an absolute point measured from a reference point, and without a
 * reference takes the entry's own point as is. Polar input is converted in one step. Cartesian
 * input turns each checked absolute, relative or angle value into a plane, and the first three
 * stored planes that meet in one point give the result. When no plane was stored the reference is
 * copied; otherwise planes through the reference along X, Y and Z fill in the missing coordinates.
 */
using System;
using System.Collections.Generic;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Solver voor de XYZ waarden van FEXYZPoint
    /// </summary>
    public sealed class FEXYZSolver
    {
        #region Properties

        /// <summary>
        /// Het referentiepunt of null als er geen punt is
        /// </summary>
        public OCgp_Pnt RefPoint => refPoint;

        /// <summary>
        /// Is het ingevoerde priem OK?
        /// </summary>
        public bool IsOK
        {
            // A missing reference counts as OK; otherwise a solved point is required and it must
            // differ from the reference, so a result that only copies the reference reports not
            // OK.
            get
            {
                if (refPoint == null) return true;
                if (solvedPoint == null) return false;
                return refPoint.EqualPoint(solvedPoint) == false;
            }
        }

        #endregion

        #region Fields && Ctor

        /// <summary>
        /// Planes that have not yet completed a three-plane intersection; each new plane is tested
        /// against every pair of them before it is stored.
        /// </summary>
        private List<OCgp_Pln> planes = new List<OCgp_Pln>();

        private OCgp_Pnt refPoint;
        private OCgp_Pnt solvedPoint;

        /// <summary>
        /// Maak een nieuwe solver voor het punt
        /// </summary>
        /// <param name="point">een ingevoerde punt in FEXYZs</param>
        /// <param name="refPoint">Het referentiepunt</param>
        public FEXYZSolver(FEXYZPoint point, OCgp_Pnt refPoint)
        {
            this.refPoint = refPoint;
            if (this.refPoint == null)
            {
                solvedPoint = point.GetPoint();
                return;
            }

            // The planes stored by a failed Cartesian pass stay in the list for the fallback steps
            // below.
            if (Solve(point)) return;

            // No plane was stored, because nothing was checked or the polar length was zero, so
            // the result is a copy of the reference.
            if (NonIsChecked())
            {
                solvedPoint = new OCgp_Pnt(this.refPoint);
                return;
            }

            // Example: reference (1,2,3) with absolute X = 10 and relative Y = 5 stores x = 10 and
            // y = 7; x = 1 and y = 2 are parallel to those and meet nothing, then z = 3 meets x =
            // 10 and y = 7 at (10,7,3).
            if (AddPlane(this.refPoint.X(), 0, 0, OCgp.DX())) return;
            if (AddPlane(0, this.refPoint.Y(), 0, OCgp.DY())) return;
            if (AddPlane(0, 0, this.refPoint.Z(), OCgp.DZ())) return;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Geeft het opgeloste punt terug
        /// </summary>
        internal OCgp_Pnt SolvedPoint() => solvedPoint;

        #endregion

        #region private

        /// <summary>
        /// Voor abs, al en rel zijn er geen waarde ingevoerd, gebruik refpunt
        ///   niets meer te doen
        /// </summary>
        private bool NonIsChecked() => planes.Count == 0;

        private bool Solve(FEXYZPoint point)
        {
            if (point.UsePolarCoordinates)
            {
                return SolvePolarCoords(point);
            }

            return SolveCartesianCoords(point);
        }

        /// <summary>
        /// <see cref="https://en.wikipedia.org/wiki/3D_projection"/>
        /// <see cref="https://en.wikipedia.org/wiki/Spherical_coordinate_system"/>
        /// Angles zijn in radialen
        /// 
        /// x = r cos θ sin φ
        /// y = r sin θ sin φ
        /// z = r cos φ
        /// 
        /// φ: inclinatie
        /// θ: azimuth
        /// </summary>
        private bool SolvePolarCoords(FEXYZPoint point)
        {
            if (refPoint == null)
                return false;

            if (point.Length.IsZero()) return false;
            double φ = point.InclinationAngleRad;
            double θ = point.AzimuthAngleRad;
            double r = point.Length;

            /// φ = 0 or φ = Pi
            if (φ.IsZero() ||
                φ.EqualValue(Math.PI))
            {
                // At an inclination of 0 or π the point lies straight above or below the
                // reference: reference (1,2,3) with r = 5 gives (1,2,8) for φ = 0 and (1,2,-2) for
                // φ = π.
                double x = RefPoint.X();
                double y = RefPoint.Y();
                double z = φ.IsZero() ? RefPoint.Z() + r : RefPoint.Z() - r;
                solvedPoint = new OCgp_Pnt(x, y, z);
                return true;
            }

            // Other inclinations are converted to an offset that is added to the reference.
            OCgp_Pnt calc = PolarCoords.PolarToCartesian(r, θ, φ);

            double XX = RefPoint.X() + calc.X();
            double YY = RefPoint.Y() + calc.Y();
            double ZZ = RefPoint.Z() + calc.Z();

            solvedPoint = new OCgp_Pnt(XX, YY, ZZ);
            return true;

        }

        /// <summary>
        /// Rechtoekige coordinaten
        /// </summary>
        private bool SolveCartesianCoords(FEXYZPoint point)
        {
            // Planes are added in the order absolute X, Y, Z, relative X, Y, Z, angle X, Y, Z, and
            // the first one that completes an intersection ends the solve.
            FEXZYRow absRow = point.Absolute;
            FEXZYRow relRow = point.Relative;
            FEXZYRow angRow = point.Angle;

            #region abs

            /// eerst de X's
            if (absRow.X.IsChecked)
                if (AddPlane(absRow.X.Value, 0.0, 0.0, OCgp.DX())) return true;

            if (absRow.Y.IsChecked)
                if (AddPlane(0.0, absRow.Y.Value, 0.0, OCgp.DY())) return true;

            if (absRow.Z.IsChecked)
                if (AddPlane(0.0, 0.0, absRow.Z.Value, OCgp.DZ())) return true;

            #endregion

            #region rel

            // Relative values are offsets from the reference, so relative X = 5 with reference X =
            // 1 gives the plane x = 6.
            if (relRow.X.IsChecked)
                if (AddPlane(refPoint.X() + relRow.X.Value, 0.0, 0.0, OCgp.DX()))
                    return true;

            if (relRow.Y.IsChecked)
                if (AddPlane(0.0, refPoint.Y() + relRow.Y.Value, 0.0, OCgp.DY()))
                    return true;

            if (relRow.Z.IsChecked)
                if (AddPlane(0.0, 0.0, refPoint.Z() + relRow.Z.Value, OCgp.DZ()))
                    return true;

            #endregion

            #region angle

            /// hoeken zijn in radialen
            /// voor X is plv vlak is Z
            /// voor Y is plv vlak is X
            /// voor Z is plv vlak is Y

            if (angRow.X.IsChecked)
            {
                // The plane through the reference with normal Z is turned about the X axis through
                // the reference by the angle in radians; Y and Z below do the same with the
                // X-normal plane about Y and the Y-normal plane about Z.
                var plv = MakePlane(refPoint, OCgp.DZ());
                if (AddPlane(plv.Rotated(MakeAxis(refPoint, OCgp.DX()), angRow.X.Value)))
                    return true;
            }

            if (angRow.Y.IsChecked)
            {
                var plv = MakePlane(refPoint, OCgp.DX());
                if (AddPlane(plv.Rotated(MakeAxis(refPoint, OCgp.DY()), angRow.Y.Value)))
                    return true;
            }

            if (angRow.Z.IsChecked)
            {
                var plv = MakePlane(refPoint, OCgp.DY());
                if (AddPlane(plv.Rotated(MakeAxis(refPoint, OCgp.DZ()), angRow.Z.Value)))
                    return true;
            }

            #endregion

            return false;
        }

        private OCgp_Pnt InterSection(int index, OCgp_Pln plane1, OCgp_Pln plane2)
        {
            for (int i = index; i < planes.Count; ++i)
            {
                var pln3 = planes[i];
                var p = InterSection(plane1, plane2, pln3);
                if (p != null) return p;
            }
            return null;
        }

        private OCgp_Ax1 MakeAxis(OCgp_Pnt p, OCgp_Dir dir) => new OCgp_Ax1(p, dir);

        private bool AddPlane(OCgp_Pln plane)
        {
            // Passing i + 1 pairs the new plane with every unordered pair of stored planes exactly
            // once.
            for (int i = 0; i < planes.Count; ++i)
            {
                var pln2 = planes[i];
                var p = InterSection(i + 1, plane, pln2);
                if (p != null)
                {
                    solvedPoint = p;
                    return true;
                }
            }
            // Stored only when it completed no intersection.
            planes.Add(plane);
            return false;
        }

        private OCgp_Pnt InterSection(OCgp_Pln plane1,
                                      OCgp_Pln plane2,
                                      OCgp_Pln plane3)
        {
            OCIntAna_Int3Pln i3p = new OCIntAna_Int3Pln(plane1, plane2, plane3);
            // Empty when the three planes do not meet in a single point, for example when two of
            // them are parallel.
            if (i3p.IsEmpty()) return null;
            return i3p.Value();
        }

        private bool AddPlane(OCgp_Pnt p, OCgp_Dir normal) => AddPlane(MakePlane(p, normal));

        private bool AddPlane(double x, double y, double z, OCgp_Dir normal) => AddPlane(MakePlane(new OCgp_Pnt(x, y, z), normal));

        private static OCgp_Pln MakePlane(OCgp_Pnt p, OCgp_Dir normal) => new OCgp_Pln(new OCgp_Ax3(p, normal));

        #endregion
    }
}
