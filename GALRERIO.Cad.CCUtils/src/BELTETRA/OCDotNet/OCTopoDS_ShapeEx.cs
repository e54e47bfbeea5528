/*
 * Builds an arrow solid and places it at a given point and direction, computes coordinate hashes
 * for points and wires, and offers factory helpers for OCCT geometry. CreateArrow gets a
 * shaft-plus-cone shape along +Z from MakeArrow, then moves it onto the target frame. The hash
 * helpers round each coordinate or length to four decimals first, so values that agree to four
 * decimal places hash the same. The OC helpers keep no state, and each one wraps a single
 * constructor or transform setter.
 */
using System;
using GALRERIO.Cad.CCUtils;

namespace BELTETRA.OCDotNet
{
    public static class DirectionArrowMaker
    {
        /// <summary>
        /// MakeArrow builds the arrow from the origin along +Z. SetDisplacement maps the global
        /// frame (origin, DZ) onto a frame at pos whose Z axis is dir. The shaft therefore starts
        /// at pos, and the tip ends lenght along dir.
        /// </summary>
        public static OCTopoDS_Shape CreateArrow(OCgp_Pnt pos, OCgp_Dir dir, double lenght)
        {
            OCTopoDS_Shape origShape = MakeArrow(lenght);

            OCgp_Trsf myTransf = new OCgp_Trsf();
            OCgp_Ax3 fromAx = new OCgp_Ax3(OCgp.Origin(), OCgp.DZ());
            // The frame is built only from a point and a main direction, so the Ax3 constructor
            // picks its X direction. The arrow's spin about dir is not controlled here.
            OCgp_Ax3 toAx = new OCgp_Ax3(pos, dir);

            myTransf.SetDisplacement(fromAx, toAx);

            OCTopoDS_Shape ret = GALRERIO.Cad.CCUtils.OCUtils.TransformShape(origShape, myTransf);

            return ret;
        }

        private static OCTopoDS_Shape MakeArrow(double lenght)
        {
            // The length is split into 144 units: 117 for the shaft and 27 for the cone. With
            // lenght 144, noM is 1. That gives a shaft of radius 2 and height 117, and a cone from
            // radius 5 to radius 1 over height 27, for a total of 144.
            var noM = lenght / ((117.0 + 27.0));
            var oR = 5 * noM;
            var oL = 1 * noM;
            var oH = 27 * noM;
            var lR = 2 * noM;
            var lL = 117 * noM;

            OCgp_Trsf conMove = new OCgp_Trsf();
            // The cone is built at z=0, so it is lifted by the shaft height to sit on top of the
            // cylinder.
            conMove.SetTranslation(new OCgp_Vec(0, 0, lL));

            OCTopoDS_Shape oberer = new OCBRepPrimAPI_MakeCone(oR, oL, oH).Shape();
            oberer = GALRERIO.Cad.CCUtils.OCUtils.TransformShape(oberer, conMove);


            OCTopoDS_Shape unterer = new OCBRepPrimAPI_MakeCylinder(lR, lL).Shape();
            // The shaft and the head are grouped in a compound, not fused, so they stay two
            // separate solids.
            OCTopoDS_Compound output = new OCTopoDS_Compound();
            OCBRep_Builder l_CompBuilder = new OCBRep_Builder();
            l_CompBuilder.MakeCompound(output);
            l_CompBuilder.Add(output, unterer);
            l_CompBuilder.Add(output, oberer);
            return output;
        }
    }

    public static class GeoHash
    {
        public static int GetHash(this OCgp_Pnt point)
        {
            // In C#, * binds tighter than ^, so this evaluates as ((seed ^ hx) * 234589 ^ hy) *
            // 234599 ^ hz. Each coordinate is mixed in one step at a time.
            int hash = ((unchecked(1430287 * 234587)
                      ^ Math.Round(point.X(), 4).GetHashCode()) * 234589
                      ^ Math.Round(point.Y(), 4).GetHashCode()) * 234599
                      ^ Math.Round(point.Z(), 4).GetHashCode();
            return hash;
        }

        public static int GetHash(this OCTopoDS_Wire wire)
        {
            int hash = 17;
            {
                // The wire length, rounded to four decimals, seeds the hash before the points are
                // added.
                hash = hash * 23 ^ Math.Round(wire.LengthOfWire(), 4).GetHashCode();
            }
            var points = wire.PointsOfWire();
            // Each step multiplies the running hash before XOR-ing in the next point. The result
            // therefore depends on point order, so the same points in reverse order generally hash
            // differently.
            foreach (var oCgp_Pnt in points)
            {
                hash = hash * 37 ^ GetHash(oCgp_Pnt);
            }
            return hash;
        }
    }

    // ReSharper disable once InconsistentNaming
    public static class OC
    {
        #region Pnt
        public static OCgp_Pnt2d Pnt(double x, double y) => new OCgp_Pnt2d(x, y);
        /// <summary>
        /// The point lies on the Z=0 plane.
        /// </summary>
        public static OCgp_Pnt PntXY(double x, double y) => new OCgp_Pnt(x, y, 0);
        public static OCgp_Pnt Pnt(double x, double y, double z) => new OCgp_Pnt(x, y, z);
        public static OCgp_Pnt PntX(double x) => new OCgp_Pnt(x, 0, 0);
        public static OCgp_Pnt PntY(double y) => new OCgp_Pnt(0, y, 0);
        public static OCgp_Pnt PntZ(double z) => new OCgp_Pnt(0, 0, z);
        public static OCgp_Pnt Pnt() => new OCgp_Pnt();
        #endregion
        #region Transformations
        /// <summary>
        /// Gives a reflection across the plane through p with normal n.
        /// </summary>
        public static OCgp_Trsf PlaneMirror(OCgp_Pnt p, OCgp_Dir n)
        {
            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetMirror(new OCgp_Ax2(p, n));
            return trsf;
        }

        /// <summary>
        /// The rotation turns by angleRad radians about the line through the axis origin along its
        /// direction.
        /// </summary>
        public static OCgp_Trsf MakeRotate(this OCgp_Ax1 ax1,double angleRad)
        {
            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetRotation(ax1, angleRad);
            return trsf;
        }

        public static OCgp_Trsf MakeRotate(OCgp_Pnt p, OCgp_Dir n, double angleRad)
        {
            return MakeRotate(new OCgp_Ax1(p, n),angleRad);
        }

        /// <summary>
        /// This builds the same transform as Translation below.
        /// </summary>
        public static OCgp_Trsf MakeTranslate(this OCgp_Vec v)
        {
            OCgp_Trsf t = new OCgp_Trsf();
            t.SetTranslation(v);
            return t;
        }

        #endregion
        #region Axis
        public static OCgp_Ax1 Axis(this OCgp_Pnt p, OCgp_Dir n)
        {
            return new OCgp_Ax1(p,n);
        }
        #endregion
        #region Vec

        public static OCgp_Dir Dir(double x, double y, double z) => new OCgp_Dir(x, y, z);
        public static OCgp_Dir2d Dir(double x, double y) => new OCgp_Dir2d(x, y);
        public static OCgp_Vec Vec(double x, double y, double z) => new OCgp_Vec(x, y, z);
        public static OCgp_Vec Vec(OCgp_Pnt p1, OCgp_Pnt p2) => p1.GetVec(p2);
        public static OCgp_Vec2d Vec(OCgp_Pnt2d p1, OCgp_Pnt2d p2) => p1.GetVec(p2);
        public static OCgp_Trsf Translation(this OCgp_Vec v)
        {
            var t = new OCgp_Trsf();
            t.SetTranslation(v);
            return t;
        }
        #endregion
        #region Curve
        public static OCgp_Vec2d Vec(double x, double y) => new OCgp_Vec2d(x, y);
        #endregion
        #region Edge
        /// <summary>
        /// p1 and p2 are parameters on the curve, not points, so the edge covers only that
        /// parameter range.
        /// </summary>
        public static OCTopoDS_Edge Edge(this OCGeom_Curve curve, double p1, double p2) => new OCBRepBuilderAPI_MakeEdge(curve, p1, p2).Edge();
        public static OCTopoDS_Edge Edge( OCgp_Pnt p1, OCgp_Pnt p2) => new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();
        public static OCTopoDS_Edge Edge(this OCGeom_Curve curve, OCgp_Pnt p1, OCgp_Pnt p2) => new OCBRepBuilderAPI_MakeEdge(curve, p1, p2).Edge();
        /// <summary>
        /// With no bounds given, the edge spans the curve's full parameter range.
        /// </summary>
        public static OCTopoDS_Edge Edge(this OCGeom_Curve curve) => new OCBRepBuilderAPI_MakeEdge(curve).Edge();

        #endregion
        #region Ax Ex: OCgp_Ax3, OCgp_Ax1
        public static OCgp_Ax3 Axis3() => new OCgp_Ax3();
        public static OCgp_Ax1 Ax1(OCgp_Pnt pnt, OCgp_Dir dir) => new OCgp_Ax1(pnt, dir);
        public static OCgp_Dir DX() => OCgp.DX();
        public static OCgp_Dir DY() => OCgp.DY();
        public static OCgp_Dir DZ() => OCgp.DZ();
        #endregion
    }
}
