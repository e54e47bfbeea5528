/*
 * Finds the two points on a straight tube's axis that bound its shape along that axis. `Extreme`
 * moves the shape into a frame whose X axis is the tube direction and takes the bounding box
 * there. It then measures the box corners against the plane normal to X and offsets the start
 * point by those amounts along the direction. `ExtremePoints` only carries the resulting pair.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models
{
    public sealed class ExtremePoints
    {
        public ExtremePoints(OCgp_Pnt point1, OCgp_Pnt point2)
        {
            Point1 = point1;
            Point2 = point2;
        }

        public OCgp_Pnt Point1 { get; }
        public OCgp_Pnt Point2 { get; }
    }

    public static class BoundBoxStraightPart
    {
        /// <summary>
        /// 得到直管在坐标X的最值点
        /// </summary>
        public static ExtremePoints Extreme(FETubeStraightPart part)
        {
            OCgp_Pnt startPnt = part.P1;
            OCgp_Dir dir = part.GetDir();
            OCgp_Dir upDir = part.UpDir;
            OCTopoDS_Shape shape = part.Shape;
                       

            // `orginial` takes the tube direction as its main axis, and `to` takes global X as its
            // main axis, so the displacement lays the tube along X with `P1` at the origin.
            OCgp_Ax3 orginial = new OCgp_Ax3(startPnt, dir, upDir);
            OCgp_Ax3 to = new OCgp_Ax3(OCgp.Origin(), OCgp.DX(), OCgp.DY());

            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetDisplacement(orginial, to);
            shape = shape.Transformed(trsf, false);
            OCBnd_Box box = new OCBnd_Box();
            OCBRepBndLib.Add(shape, box, true);
            OCgp_Pnt max = box.CornerMax();
            OCgp_Pnt min = box.CornerMin();

            // Only the X extent matters here, so a box spanning X from -2 to 50 gives points 2
            // behind `P1` and 50 ahead of it.
            var pln = new OCgp_Pln(OCgp.Origin(), OCgp.DX());
            double dMin = OCUtils.SignedDistance(min, pln);
            double dMax = OCUtils.SignedDistance(max, pln);
            OCgp_Pnt p1 = startPnt.Translated(dir.ToVec(dMin));
            OCgp_Pnt p2 = startPnt.Translated(dir.ToVec(dMax));
            return new ExtremePoints(p1, p2);
        }


    }
}
