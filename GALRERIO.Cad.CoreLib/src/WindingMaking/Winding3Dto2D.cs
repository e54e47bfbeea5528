/*
 * Converts an ordered list of 3D points on a tube into 2D coordinates whose Y keeps going past the
 * period seam instead of wrapping back. Perform resets the state and feeds the points one by one
 * to AddPoint. AddPoint keeps a running period offset in currentSegment, and whenever a jump
 * crosses the seam it inserts an interpolated point on the boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
namespace GALRERIO.Cad.CoreLib.WindingMaking
{
    public class Winding3Dto2D
    {
        private TubeData tube;
        private TubeSurfaceCoordCalculator calculator;
        private List<OCgp_Pnt> points;
        private List<OCgp_Pnt2d> points2D;
        /// <summary>
        /// This counts how many whole periods have been added to or removed from the raw Y. It can
        /// go negative when the path runs downward.
        /// </summary>
        private double currentSegment = 0.0;


        public Winding3Dto2D(TubeData tube, IEnumerable<OCgp_Pnt> points)
        {
            this.tube = tube;
            this.calculator = TubeSurfaceCoordCalculator.Make(tube);
            this.points = points.ToList();
        }

        public List<OCgp_Pnt2d> Perform()
        {
            currentSegment = 0;
            points2D = new List<OCgp_Pnt2d>();
            foreach (var point in points)
            {
                AddPoint(point);
            }

            return points2D;
        }

        private void AddPoint(OCgp_Pnt p3d)
        {
            var p2d = calculator.To2D(p3d);
            var length = tube.Period;

            // 防止第一个点落在最后去了， i.e. dy为负值
            var last = GetLast();
            // The first point is stored exactly as mapped, with no period offset.
            if (last == null)
            {
                points2D.Add(p2d);
                return;
            }

            // 射线投影平版时的偏移，在运算时应该被去除，试图让它尽量在一个周期内变化
            p2d = new OCgp_Pnt2d(p2d.X(), p2d.Y() + currentSegment * length);

            // A change in Y under 0.8 of a period counts as ordinary movement. A larger jump is
            // taken as wrapping across the seam.
            if (Math.Abs(last.Y() - p2d.Y()) < 0.8 * length)
            {
                points2D.Add(p2d);
                return;
            }

            var dyUpper = Math.Abs(last.Y() - (currentSegment + 1) * length);
            var dyLower = Math.Abs(last.Y() - currentSegment * length);

            // 向上溢出
            if (dyUpper < dyLower)
            {
                // For example, with a period of 100 and segment 0, a last Y of 95 and a new raw Y
                // of 3 give dyUpper = 5 and dyLower = 95. The new point moves to Y = 103, the
                // segment becomes 1, and a boundary point is inserted at Y = 100.
                p2d = new OCgp_Pnt2d(p2d.X(), p2d.Y() + length);
                currentSegment++;
                var y1 = currentSegment * length;
                if (!y1.EqualValue(p2d.Y()))
                {
                    var pint = Interpolate(last, p2d, y1);
                    points2D.Add(pint);
                }
                points2D.Add(p2d);
            }
            else // 向下溢出
            {
                p2d = new OCgp_Pnt2d(p2d.X(), p2d.Y() - length);

                // The boundary is taken before the decrement, so it is the current segment's lower
                // edge. For example, with a period of 100, a last Y of 2 and a raw Y of 97 become
                // Y = -3, a point is inserted at Y = 0, and the segment becomes -1.
                var y1 = currentSegment * length;
                currentSegment--;
                if (!y1.EqualValue(p2d.Y()))
                {
                    var pint = Interpolate(last, p2d, y1);
                    points2D.Add(pint);
                }

                points2D.Add(p2d);
            }
        }

        private OCgp_Pnt2d Interpolate(OCgp_Pnt2d p1, OCgp_Pnt2d p2, double y)
        {
            var dx = p2.X() - p1.X();
            var dy = p2.Y() - p1.Y();
            // Linear interpolation along the segment from p1 to p2 finds the X at the given Y.
            return new OCgp_Pnt2d(p1.X() + (y - p1.Y()) * dx / dy, y);
        }

        private OCgp_Pnt2d GetLast()
        {
            if (points2D.Count == 0) return null;
            return points2D[points2D.Count - 1];
        }
    }
}
