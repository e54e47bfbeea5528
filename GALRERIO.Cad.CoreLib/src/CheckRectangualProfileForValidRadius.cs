/*
 * Classifies the corner radii of a rectangular or square tube profile against the production
 * tolerance, using the ratio of each outer-contour arc's radius to the wall thickness.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public static class CheckRectangualProfileForValidRadius
    {
        public enum CornerKind
        {
            NoCornerRadius,
            TooSmall,
            TooBig,
            OK
        }

        public static CornerKind Check(Tube tube)
        {
            ProfileInfo pinfo = tube.MaterialDescription.ProfileInfo;
            ProfileTolerance tol = ProfileTolerance.ToleranceForProduction;
            // Other profile types are never checked and count as OK.
            if (pinfo.ProfileType != ProfileType.Rectangular && pinfo.ProfileType != ProfileType.Square)
            {
                return CornerKind.OK;
            }
            var wire = tube.Profile.OuterContour.Wire;
            double wallthickness = tube.MaterialDescription.Thickness;

            bool found = false;

            foreach (OCTopoDS_Edge edge in wire.Edges())
            {
                var curve = OCUtils.CurveFromEdge(edge);
                if (curve is OCGeom_Circle)
                {
                    var circle = curve as OCGeom_Circle;
                    found = true;
                    // The first circular edge whose ratio falls outside [CornerRadiusRatioMin,
                    // CornerRadiusRatioMax] decides the result; e.g. radius 3 on a wall of 2 gives
                    // a ratio of 1.5.
                    var ratio = circle.Radius() / wallthickness;
                    if (ratio < tol.CornerRadiusRatioMin) return CornerKind.TooSmall;
                    if (ratio > tol.CornerRadiusRatioMax) return CornerKind.TooBig;
                }
            }

            // A contour without any circular edge has sharp corners.
            if (!found) return CornerKind.NoCornerRadius;


            return CornerKind.OK;
        }
    }
}
