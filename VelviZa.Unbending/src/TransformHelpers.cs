/*
 * Builds lists of transforms that move a shape step by step, one per animation frame.
 * MakeTranslation spreads one vector evenly over the steps, and Transformations interpolates an
 * axis system's location and directions between two systems. Transformations3 splits the motion
 * into one translation and two rotations found by GetRotationAxis. In every list the first
 * transform applies no movement and the last reaches the target, so the step count must be at
 * least two.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace VelviZa.Unbending
{
    public class TransformHelpers
    {
        /// <summary>
        /// Step i translates by i times magnitude/(NrOfsteps-1) along the vector's direction. For
        /// example, a vector of length 10 over 3 steps gives offsets 0, 5 and 10.
        /// </summary>
        public static List<OCgp_Trsf> MakeTranslation(OCgp_Vec vec, int NrOfsteps)
        {
            var res = new List<OCgp_Trsf>();

            double len = vec.Magnitude() / (NrOfsteps - 1);
            var dir = vec.ToDir();
            for (int i = 0; i < NrOfsteps; i++)
            {
                var tmp = dir.ToVec(len * i);
                var t = new OCgp_Trsf();
                t.SetTranslation(tmp);
                res.Add(t);
            }
            return res;
        }

        public static List<OCgp_Trsf> Transformations(
            OCgp_Ax2 from, OCgp_Ax2 to, int NrOfsteps)
        {
            var result = new List<OCgp_Trsf>();

            LerpXYZ lerpPos = new LerpXYZ(
                from.Location(), to.Location(), NrOfsteps);
            LerpXYZ lerpDir = new LerpXYZ(
                from.Direction(), to.Direction(), NrOfsteps);
            LerpXYZ lerpDirX = new LerpXYZ(
                from.XDirection(), to.XDirection(), NrOfsteps);

            for (int i = 0; i < NrOfsteps; i++)
            {
                var pos = lerpPos.GetPoint(i);
                var dir = lerpDir.GetDir(i);
                var dirX = lerpDirX.GetDir(i);
                var ax = new OCgp_Ax2(pos, dir, dirX);
                OCgp_Trsf d = new OCgp_Trsf();
                // Each transform is the displacement from the start system to the step's system,
                // so step 0 is the identity and the last maps from onto to.
                d.SetDisplacement(from.To3D(), ax.To3D());

                result.Add(d);
            }

            return result;
        }

        public static List<OCgp_Trsf> Transformations3(
            OCgp_Ax2 from, OCgp_Ax2 to, int NrOfsteps)
        {
            var result = new List<OCgp_Trsf>();

            OCgp_Pnt p1 = from.Location();
            OCgp_Pnt p2 = to.Location();

            double distance = p2.Distance(p1);
            OCgp_Trsf td;
            OCgp_Vec vec;

            OCgp_Dir translate = null;
            double rotationXAngle = 0;
            double rotationYAngle = 0;
            OCgp_Dir rx = null, ry = null;

            OCgp_Dir fromx = from.XDirection();
            OCgp_Dir fromy = from.YDirection();
            OCgp_Dir fromz = from.Direction();

            // Both rotations are found once from the start axes, with the start Z as the fallback
            // axis for a half turn.
            GetRotationAxis(fromx, to.XDirection(), fromz,
                out rotationXAngle, out rx);
            GetRotationAxis(fromy, to.YDirection(), fromz,
                out rotationYAngle, out ry);

            if (!OCUtils.IsZero(distance))
            {
                translate = new OCgp_Vec(p1, p2).ToDir();
            }

            double nrOfSteps = NrOfsteps;
            // These are per-step increments. Each value is used before its increment is added, so
            // step i uses i times the increment.
            double lenpos = distance / (nrOfSteps - 1);
            double lenx = rotationXAngle / (nrOfSteps - 1);
            double leny = rotationYAngle / (nrOfSteps - 1);

            double angleX = 0;
            double angleY = 0;
            double pos = 0;

            for (int i = 0; i < NrOfsteps; i++)
            {
                OCgp_Trsf total = new OCgp_Trsf();
                OCgp_Dir dirx = fromx;
                OCgp_Dir diry = fromy;

                if (translate != null)
                {
                    vec = translate.ToVec(pos);
                    td = new OCgp_Trsf();
                    td.SetTranslation(vec);
                    p1.Transformed(td);
                    total.Multiply(td);
                    pos += lenpos;
                }

                if (rx != null)
                {
                    OCgp_Ax1 axis = new OCgp_Ax1(p1, rx);
                    td = new OCgp_Trsf();
                    td.SetRotation(axis, angleX);
                    // Rotating a direction ignores the axis location, so only rx affects dirx.
                    dirx = dirx.Transformed(td);
                    angleX += lenx;
                }

                if (ry != null)
                {
                    OCgp_Ax1 axis = new OCgp_Ax1(p1, ry);
                    td = new OCgp_Trsf();
                    td.SetRotation(axis, angleY);
                    diry = diry.Transformed(td);
                    angleY += leny;
                }

                var fina = new OCgp_Trsf();
                // Z is rebuilt from the rotated X and Y, and the displacement keeps the start
                // location, so fina carries only the rotation. Multiply composes it into total so
                // that it acts before the translation.
                var dz = dirx.Crossed(diry);
                fina.SetDisplacement(from.To3D(),
                    new OCgp_Ax3(from.Location(), dz, dirx));
                total.Multiply(fina);
                result.Add(total);

            }
            return result;
        }

        /// <summary>
        /// IsParallel with a 0.001 tolerance covers both the same and the opposite direction. The
        /// same direction gives no axis. The opposite direction gives an angle near π about
        /// normalToFrom, since the cross product has no direction there. Otherwise the axis is the
        /// cross product of from and to.
        /// </summary>
        private static void GetRotationAxis(OCgp_Dir from, OCgp_Dir to, OCgp_Dir normalToFrom,
            out double angle, out OCgp_Dir ax)
        {
            ax = null;
            angle = 0;
            if (from.IsParallel(to, 0.001))
            {
                angle = from.Angle(to);
                if (OCUtils.IsZero(angle))
                {
                    ax = null;
                    return;
                }
                ax = normalToFrom;
                return;
            }

            angle = from.Angle(to);
            ax = from.Crossed(to);
        }

        /// <summary>
        /// Makes linear steps between two triples: Get(0) is P1 and Get(nr-1) is P2, so (0,0,0) to
        /// (4,0,0) with nr 3 gives x values 0, 2 and 4. GetDir normalizes the interpolated triple,
        /// so directions turn at an uneven angular speed.
        /// </summary>
        class LerpXYZ
        {
            OCgp_XYZ P1;
            OCgp_XYZ P2;
            OCgp_XYZ delta;

            public LerpXYZ(OCgp_Dir p1, OCgp_Dir p2, int nr)
                : this(p1.XYZ(), p2.XYZ(), nr) { }

            public LerpXYZ(OCgp_Pnt p1, OCgp_Pnt p2, int nr)
                : this(p1.XYZ(), p2.XYZ(), nr) { }
            public LerpXYZ(OCgp_XYZ p1, OCgp_XYZ p2, int nr)
            {
                P1 = p1;
                P2 = p2;
                delta = P2.Subtracted(P1);
                delta = delta.Multiplied(1.0 / (nr - 1));
            }

            public OCgp_XYZ Get(int index)
            {
                return P1.Added(delta.Multiplied(index));
            }

            public OCgp_Dir GetDir(int index)
            {
                var xyz = Get(index);
                return new OCgp_Dir(xyz.X(), xyz.Y(), xyz.Z());
            }

            public OCgp_Pnt GetPoint(int index)
            {
                return new OCgp_Pnt(Get(index));
            }
        }
    }
}
