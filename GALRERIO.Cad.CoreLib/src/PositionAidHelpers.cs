/*
 * Builds a solid position-aid marker on a 2D profile. A long strip at a given angle is intersected
 * with the profile's outer and inner contour faces, and the inner piece is cut from the outer one
 * so only the wall band remains. That band is then moved into the target frame and extruded along
 * the direction.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class PositionAidHelpers
    {

        /// <summary>
        /// The strip is 1000 long and width wide, shifted by half its length along X and rotated by
        /// angle about the Z axis through the origin. Returns null when the common operation fails.
        /// </summary>
        private static OCTopoDS_Shape GetPosAidFaceOnProfile(bool outer, Profile2D profile, double angle, double width)
        {
            var f = outer ? profile.OuterContour.Face : profile.InnerContour.Face;
            var len = 1000.0;
            var ret = OCUtils.CreateRoundedRectangularFace(len, width, 0.0);
            ret = OCUtils.TranslateShape(ret, new OCgp_Vec(0.5 * len, 0.0, 0.0), false);
            ret = ret.Rotated(new OCgp_Ax1(OCgp.Origin(), OCgp.DZ()), angle, false);
            var cut = new OCBRepAlgoAPI_Common(f, ret);
            if (cut.IsDone())
                return cut.Shape();
            return null;
        }

        public static OCTopoDS_Shape CreatePositionAid(OCgp_Pnt point, OCgp_Dir dir,
            OCgp_Dir up,double posAidLenght, 
                double posAidBeginOffset, Profile2D profile,
                double angle, double width, bool reversed)
        {
            var outer = GetPosAidFaceOnProfile(true, profile,angle, width);
            var inner = GetPosAidFaceOnProfile(false, profile, angle, width);

            var cut = OCUtils.CutShape(outer, inner);
            // When reversed, the prism spans 0 to posAidLenght + posAidBeginOffset along the
            // flipped direction. It is then shifted back by posAidLenght along the original
            // direction.
            if (reversed)
            {
                dir = dir.Reversed();
                cut = OCUtils.TransformShape(cut, OCgp.Origin(), point,
                    OCgp.DZ(), dir, OCgp.DY(), up);
                cut = OCUtils.MakePrism(cut, dir, 0.0, posAidLenght + posAidBeginOffset);
                cut = OCUtils.TranslateShape(cut, OCUtils.GetVec(dir.Reversed(), posAidLenght), false);
            }
            else
            {
                cut = OCUtils.TransformShape(cut, OCgp.Origin(), point,
                    OCgp.DZ(), dir, OCgp.DY(), up);
                cut = OCUtils.MakePrism(cut, dir, -posAidBeginOffset, posAidLenght);
            }
            if (!posAidBeginOffset.IsZero())
            {
                OCUtils.TranslateShape(cut, OCUtils.GetVec(dir, posAidBeginOffset), false);
            }
            return cut;
        }
    }
}
