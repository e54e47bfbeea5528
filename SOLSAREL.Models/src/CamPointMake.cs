/*
 * Computes cutting points around every hole of a tube. For each sampled point on a hole's outer
 * wire, it finds where the cut meets the inner wire. It then splits the cut direction into a
 * rotation about the tube's local X axis and a remaining tilt. Calculate resets the result list
 * and calls AddHole once per hole; AddHole samples the contour through TopoCountourData,
 * intersects with the inner wire and appends one CamCutPoint per hit. The constructor captures the
 * tube's local transformation and its inverse, and every hole uses them to move directions into
 * and out of the local frame.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;



using System;
using System.Collections.Generic;

using System.Linq;
using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public class CamCutPoint
    {
        public ParamOnEdge ParamOnEdge;
        public OCgp_Pnt PointOnInnerWire;
        public OCgp_Pnt PointOnOuterWire;
        public OCgp_Dir CutDirection;
        public OCgp_Dir NormalComponent;
        public OCgp_Dir TiltComponent;
        public double AngleWithSurface;
        /// <summary>
        /// Set only when the hole has a prism direction: the inner-wire hit along that direction,
        /// otherwise null.
        /// </summary>
        public OCgp_Pnt NewInnerPoint;

        public CamCutPoint()
        {

        }

        /// <summary>
        /// Angle is the rotation about local X that brings the cut's YZ part onto Z; TiltAngle is
        /// the angle left over in the XZ plane after that rotation.
        /// </summary>
        public double Angle { get; set; }
        public double TiltAngle { get; set; }
    }


    public class CamPointMake
    {
        readonly Tube tube;
        List<CamCutPoint> result;

        double deflection = 0.05;
        int resolution = 2;
        OCgp_Trsf toLocal;
        OCgp_Trsf toGlobal;
        public CamPointMake(Tube tube, double deflection)
        {
            this.deflection = deflection;
            this.tube = tube;
            toLocal = tube.TransformationToLocal;
            toGlobal = toLocal.Inverted();
        }

        static readonly OCgp_Dir DX = OCgp.DX();
        static readonly OCgp_Dir DY = OCgp.DY();
        static readonly OCgp_Dir DZ = OCgp.DZ();

        /// <summary>
        /// Replaces the deflection given to the constructor, so calling without an argument uses
        /// 0.05; each call starts a fresh list.
        /// </summary>
        public List<CamCutPoint> Calculate(double deflection = 0.05)
        {
            this.deflection = deflection;
            result = new List<CamCutPoint>();

            foreach (var hole in tube.TubeHoles)
            {
                AddHole(hole);
            }



            return result;
        }

        private void AddHole(TubeHole hole)
        {
            var refAngle = 30.0.DegreesToRadians();

            var outerWire = hole.OuterWire;
            var innerWire = hole.InnerWire;
            var side = hole.SideFacesCompound;



            var countourData = new TopoCountourData(tube.TubeShapeSorter.GetInnerOrOuterShellOfShape(true),
                side, outerWire, innerWire, deflection, resolution);

            var extremePointOnWire = new ExtremePointOnWire(innerWire);
            var intersectWire = new IntersectEdgeWire(innerWire);

            var info = countourData.AllPoints().ToList();
            var prismaticDir = PrismDetectHole.GetPrismDirection(info);

            foreach (var point in info)
            {
                var pnt = point.Point;
                var normalToSideFace = point.Side.Normal;
                var normalToOutFace = point.Out.Normal;
                var tangent = point.Tangent.ToDir();


                // Ray from the outer-wire point along the out-face normal; points whose ray misses
                // the inner wire are skipped and produce no cut point.
                var inner = intersectWire.Intersection(pnt, normalToOutFace, pnt);

                if (inner != null)
                {
                    var cutDir = pnt.Direction(inner);

                    OCgp_Pnt clear = null;
                    // For a prismatic hole, every cut uses the reversed prism direction instead of
                    // the point-to-point one, and the inner-wire hit along it is kept separately.
                    if (prismaticDir != null)
                    {
                        cutDir = prismaticDir.Reversed();
                        clear = intersectWire.Intersection(pnt, cutDir, pnt);
                    }


                    // Absolute angle between the cut and the out-face normal, measured with the
                    // edge tangent as reference.
                    var angle = cutDir.AngleWithRef(normalToOutFace, tangent);
                    angle = Math.Abs(angle);


                    var cuancgleX = cutDir.Transformed(toLocal);
                    var projXY = cuancgleX.Dot(DX);
                    var projXY1 = cuancgleX.Dot(DY);
                    var projXZ = cuancgleX.Dot(DZ);


                    // Dropping the local X part leaves the cut's projection on the YZ plane.
                    // angleToZ is the signed angle from it to Z about X. Rotating the cut by that
                    // angle about X lands it in the XZ plane, where tang is its angle to Z about
                    // Y.
                    var newNorma = new OCgp_Dir(0, projXY1, projXZ);
                    var angleToZ = newNorma.AngleWithRef(DZ, DX);
                    var newTang = cuancgleX.Rotated(OCgp.OX(), angleToZ);

                    var tang = newTang.AngleWithRef(DZ, DY);

                    // Both components go back to global coordinates for storage, while the two
                    // angles stay in local terms.
                    newNorma = newNorma.Transformed(toGlobal);
                    newTang = newTang.Transformed(toGlobal);
                    var newResult = new CamCutPoint();
                    newResult.NormalComponent = newNorma;
                    newResult.TiltComponent = newTang;
                    newResult.PointOnInnerWire = inner;
                    newResult.NewInnerPoint = clear;
                    newResult.PointOnOuterWire = pnt;
                    newResult.ParamOnEdge = point;
                    newResult.TiltAngle = tang;
                    newResult.Angle = angleToZ;

                    newResult.CutDirection = cutDir;
                    newResult.AngleWithSurface = angle;

                    result.Add(newResult);
                }
            }
        }

    }
}
