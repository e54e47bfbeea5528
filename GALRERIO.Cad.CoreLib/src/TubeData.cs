/*
 * Describes a straight tube by one local frame whose main direction runs along the tube, a length
 * and a cross-section profile. Both constructors go through Init, which derives every other point,
 * plane and axis from that frame.
 */
using BELTETRA.OCDotNet;
using static GALRERIO.Cad.CCUtils.OCUtils;
using static GALRERIO.Cad.CCUtils.TopoExtensions;
using static GALRERIO.Cad.CCUtils.CompareExtensions;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeData
    {
        /// <summary>
        /// The end point comes from length, not from p2: p2 only sets the direction, so P2 equals
        /// p2 only when length is the p1–p2 distance. With up×dir as X direction, the frame's Y
        /// direction (UpVector) becomes up with its component along the tube removed, so up must
        /// not be parallel to the tube.
        /// </summary>
        public TubeData(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir up, double length, Profile2D profile)
        {
            OCgp_Dir dir = GALRERIO.Cad.CCUtils.TopoExtensions.Direction(p1, p2);
            OCgp_Dir normal = up.Crossed(dir);
            OCgp_Ax2 axis2Orig = new OCgp_Ax2(p1, dir, normal);
            Init(axis2Orig, length, profile);
        }

        public TubeData(OCgp_Ax2 axis, double length, Profile2D profile)
        {
            Init(axis, length, profile);
        }

        /// <summary>
        /// Axis2 must be assigned first because Dir reads it, and EndPoints must be filled before
        /// Plane and MidPoint, which read Point(0) and Point(1).
        /// </summary>
        private void Init(OCgp_Ax2 axis, double length, Profile2D profile)
        {
            Axis2 = axis;
            Length = length;
            Profile = profile;
            EndPoints = new OCgp_Pnt[2];
            EndPoints[0] = axis.Location();
            EndPoints[1] = EndPoints[0].Translated(Dir.ToVec(Length));
            Plane = new OCgp_Pln(Point(0), Dir);
            MidPoint = CCUtils.OCUtils.MidPoint(Point(0), Point(1));
            Axis3 = new OCgp_Ax3(Axis2);
            Axis1 = new OCgp_Ax1(Point(0), Dir);
        }

        public OCgp_Pln Plane { get; private set; }
        public OCgp_Ax3 Axis3 { get; private set; }
        public OCgp_Ax2 Axis2 { get; private set; }
        public double Length { get; private set; }
        public Profile2D Profile { get; private set; }
        public OCgp_Pnt MidPoint { get; private set; }
        public OCgp_Ax1 Axis1 { get; private set; }

        private OCgp_Pnt[] EndPoints { get; set; }

        public OCgp_Pnt Point(int index) => EndPoints[index];
        
        public OCgp_Dir UpVector => Axis2.YDirection();
        public OCgp_Dir Normal => Axis2.XDirection();
        public OCgp_Dir Dir => Axis2.Direction();

        public double Period => Profile.OuterContour.Period;
        public ProfileInfo ProfileInfo => Profile.ProfileInfo;

        public OCgp_Pnt P1 => Point(0);
        public OCgp_Pnt P2 => Point(1);

        /// <summary>
        /// Length and Profile carry over unchanged; only the frame is transformed.
        /// </summary>
        public TubeData Transformed(OCgp_Trsf tr)
        {
            return new TubeData(Axis2.Transformed(tr), Length, Profile);
        }

        public bool IsSolidProfile() => !Profile.HasInnerContour;

        /// <summary>
        /// Builds a frame at the surface point of winding coordinate (0,0), oriented by Dir and
        /// Normal. It returns the displacement that carries that frame onto the same kind of frame
        /// built at the global origin from the X and Y axes.
        /// </summary>
        public OCTopLoc_Location CalcWindingLocation(ISurfaceCoordCalculator calculator)
        {
            var pntOnSurface = calculator.To3D(new OCgp_Pnt2d(0, 0)).Point;
            var axis3Near = CCUtils.OCUtils.CreateAx3(pntOnSurface, Dir, Normal);
            var axis3Ref = CCUtils.OCUtils.CreateAx3(new OCgp_Pnt(0, 0, 0), OCgp.DX(), OCgp.DY());
            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetDisplacement(axis3Near, axis3Ref);
            return new OCTopLoc_Location(trsf);
        }
    }
}
