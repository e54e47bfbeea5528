/*
 * Fits an arc of the given radius that starts at p2, tangent to the line p1→p2, and ends where a
 * line through p3 touches it tangentially. A tangent-line solver works in a local 2D frame centred
 * on the arc, and its tangency point is mapped back to 3D. On success the properties describe the
 * arc and GetPoint walks along it; on failure IsDone stays false.
 */
using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 根据三个点和一个半径计算内切弧的参数
    /// </summary>
    public class TangentParameters
    {
        /// <summary>
        /// 计算的圆的弧可能有多个解，所以必须指定顺逆时针
        /// </summary>
        /// <param name="p1">直线段的一个点</param>
        /// <param name="p2">弯曲半径的圆心点</param>
        /// <param name="p3">直线段的另一个点</param>
        /// <param name="radius">弯曲半径CLR</param>
        /// <param name="clockWise">弯曲是否是顺时针</param>
        public TangentParameters(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3, double radius, bool clockWise)
        {
           
            this.IsDone = false;
            OCgp_Dir dir1 = p1.Direction(p2);
            OCgp_Dir dir2 = p2.Direction(p3);
            // Collinear points give no bend plane, so construction stops with IsDone false.
            if (dir1.Parallel(dir2)) return;
            // xDir is normal to the bend plane, and yDir lies in that plane perpendicular to dir1.
            // Placing the centre radius along yDir makes the arc tangent to p1→p2 at p2. A
            // counter-clockwise bend flips both directions, which puts the centre on the other
            // side.
            var xDir = dir2.Crossed(dir1);
            OCgp_Dir yDir = dir1.Crossed(xDir);
            if (!clockWise)
            {
                yDir = yDir.Reversed();
                xDir = xDir.Reversed();
            }
            var center = p2.Translated(yDir.ToVec(radius));
            var system = new OCgp_Ax3(center, xDir, yDir);
            OCgp_Trsf trsf1 = new OCgp_Trsf();
            OCgp_Ax3 defaultSystem = new OCgp_Ax3();
            // Maps world coordinates into a frame with the centre at the origin and the bend plane
            // as its XY plane, so p3 can be handled as a 2D point.
            trsf1.SetDisplacement(system, defaultSystem);
            OCgp_Pnt2d end = p3.Transformed(trsf1).To2D();
            OCgp_Circ2d circle = new OCgp_Circ2d(new OCgp_Ax22d(), radius);
            OCGccEnt_Position posType = OCGccEnt_Position.GccEnt_outside;
            var location = new OCGccEnt_QualifiedCirc(circle, posType);
            OCGccAna_Lin2d2Tan line2d2Tan = new OCGccAna_Lin2d2Tan(location, end, 0.001);
            if (line2d2Tan.IsDone())
            {
                double qU1 = 0;
                double U1 = 0;
                OCgp_Pnt2d qP11 = new OCgp_Pnt2d();
                if (line2d2Tan.NbSolutions() == 0) return;
                line2d2Tan.Tangency1(1, ref qU1, ref U1, qP11);
                var pOnCircle = qP11.To3D().Transformed(trsf1.Inverted());
                var startDirection = center.Direction(p2);
                var angle = center.Direction(pOnCircle).AngleWithRef(startDirection, xDir);
                // Reversed after measuring, so rotating StartPoint by Angle about the stored axis
                // in GetPoint lands on TangPoint.
                xDir = xDir.Reversed();           
                // Keeps the sweep in (0, 2π], so a tangency reached by turning more than half a
                // circle is still a positive angle.
                if(angle <= 0)
                {
                    angle += Math.PI*2;
                }

                
                this.IsDone = true;
                this.StartPoint = p2;
                this.TangPoint = pOnCircle;
                this.Center = center;
                this.Normal = xDir;
                this.StartDirection = dir1;
                this.Radius = radius;
                this.Angle = angle;
                this.DirX = center.Direction(this.StartPoint);
                this.AxisAtMid = new OCgp_Ax2(center, xDir, DirX);

                
            }
        }

        /// <summary>
        /// GetPoint(0) returns StartPoint; larger angles move along the arc in the bend direction.
        /// </summary>
        public OCgp_Pnt GetPoint(double angle)
        {
            var t = new OCgp_Trsf();
            t.SetRotation(this.AxisAtMid.Axis(), angle);
            return this.StartPoint.Transformed(t);
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsDone { get; }
        public OCgp_Pnt StartPoint { get; }
        public OCgp_Pnt TangPoint { get; }
        public OCgp_Pnt Center { get; }
        public OCgp_Dir Normal { get; }
        public OCgp_Dir StartDirection { get; }
        public double Radius { get; }
        public double Angle { get; }

        public OCgp_Dir DirX { get; }
        public OCgp_Ax2 AxisAtMid { get; }
    }
}
