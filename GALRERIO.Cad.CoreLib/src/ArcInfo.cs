/*
 * Describes a circular arc by a frame at its center, a radius and a sweep angle, and maps an angle
 * along the arc to a 3D point.
 */
namespace GALRERIO.Cad.CoreLib
{
    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class ArcInfo
    {
        public OCgp_Ax2 AxisOnCenter { get; }

        public double Radius { get; }

        public double Angle { get; }

        public ArcInfo(OCgp_Ax2 axisOnCenter, double radius, double angle)
        {
            AxisOnCenter = axisOnCenter;
            Radius = radius;
            Angle = angle;
        }

        /// <summary>
        /// Solves the arc through p1, pMid and p3 with CalculateArc.Calculate. The frame's X
        /// direction points from the center pc toward pp1, so GetPoint(0) lands on pp1. Throws when
        /// the solver reports failure, so no half-filled object is produced.
        /// </summary>
        public ArcInfo(OCgp_Pnt p1, OCgp_Pnt pMid, OCgp_Pnt p3, double radius)
        {
            double alpha12 = 0, alpha13 = 0;
            double angle = 0;
            OCgp_Pnt pc = null, pp1 = null, pp3 = null;
            OCgp_Dir dir = null;
            if (CalculateArc.Calculate(p1, p3, pMid, radius, ref alpha12, ref alpha13, ref angle, ref pp1, ref pp3, ref pc, ref dir))
            {
                AxisOnCenter = new OCgp_Ax2(pc, dir, OCUtils.GetDir(pc, pp1));
                Radius = radius;
                Angle = angle;
            }
            else
            {
                throw new System.Exception("Invalid arc data");
            }
        }

        /// <summary>
        /// Offsets the center by Radius along the frame's X direction, then rotates that point
        /// about the frame's main axis by angle.
        /// </summary>
        public OCgp_Pnt GetPoint(double angle)
        {
            var vec = AxisOnCenter.XDirection().ToVec(Radius);
            var pnt = AxisOnCenter.Location().Translated(vec);
            var ax = new OCgp_Ax1(AxisOnCenter.Axis());
            return pnt.Rotated(ax, angle);
        }
    }
}
