/*
 * Derives the geometry of a cut wedge that bends two straight tube parts meeting at a shared
 * corner point. The constructor does all the work once. It finds the corner and the two part
 * directions, and measures the turn angle and section thickness. From these and
 * FECutWedgeParameters it derives radii and lengths, places a bend center along DirToMid, and
 * builds a local frame there. Transforms ToGlobal and ToLocal link that frame to world space. The
 * wedge outline points and lines are built in the local XY plane. GetPointShift, GetOffset and
 * GetTransformToStraight only read these stored values afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using static GALRERIO.Cad.CCUtils.TopoExtensions;

namespace SOLSAREL.Models
{
    public class FECutWedgeGeometryInfo
    {
        /// <summary>
        /// Base value that GetOffset starts from, before adding any amount by which IS1 lies beyond
        /// SH.
        /// </summary>
        private static readonly double DEFAULT_OFFSET = 10;
        public FECutWedgeParameters WedgeParameters { get; }
        public FETubeStraightPart Part1 { get; }
        public FETubeStraightPart Part2 { get; }
        public double BA { get; }
        public double BR { get; }
        public double CLR { get; }
        public double RM { get; }
        public double S { get; }
        public double RBC { get; }
        public double SH { get; }
        public double TH { get; }
        public double WT { get; }
        public OCgp_Trsf ToGlobal { get; }
        public OCgp_Trsf ToLocal { get; }
        public OCgp_Dir Dir1 { get; }
        public OCgp_Dir Dir2 { get; }
        /// <summary>
        /// Turn angle in radians between Dir1 and Dir2; BA is half of it.
        /// </summary>
        double Angle { get; }
        public OCgp_Dir DirToMid { get; }
        public OCgp_Pnt Center { get; }
        /// <summary>
        /// IS1, OuterCircle, WSP4, CircleEdge, IS2, LV1, WP1, LV2, LC, WSP2 and WSP3 are in the
        /// local frame centred on Center; apply ToGlobal to bring them into world space.
        /// </summary>
        public OCgp_Pnt IS1 { get; }
        public OCGeom_Circle OuterCircle { get; }
        public OCgp_Pnt WSP4 { get; }
        public OCgp_Pnt CommonPoint { get; }
        public GALRERIO.Cad.CoreLib.Profile2D Profile { get; }
        public GALRERIO.Cad.CoreLib.ProfileInfo ProfileInfo { get; }
        public FECutWedgeCommonPoints DefPoints { get; }
        public OCTopoDS_Edge CircleEdge { get; }
        public OCgp_Pnt IS2 { get; }
        public double OFH { get; }
        public OCGeom_Line LV1 { get; }
        public OCgp_Pnt WP1 { get; }
        public OCGeom_Line LV2 { get; }
        public OCgp_Ax2 GlobalCenterAxis { get; }
        public OCGeom_Line LC { get; }
        public OCgp_Pnt WSP2 { get; }
        public OCgp_Pnt WSP3 { get; }

        /// <summary>
        /// Every property is set here in one pass, and the order matters because each step reads
        /// earlier results: RM needs CLR, which needs TH, and the local points need the circle and
        /// lines built before them. Throws when RBC is below 1.
        /// </summary>
        public FECutWedgeGeometryInfo(FECutWedgeParameters wp, FETubeStraightPart partItem1, FETubeStraightPart partItem2)
        {
            this.WedgeParameters = wp;
            this.Part1 = partItem1;
            this.Part2 = partItem2;
            OCTopoDS_Shape p1Shape = this.Part1.Shape;
            this.Profile = Part1.Profile;
            this.ProfileInfo = this.Profile.ProfileInfo;
            // DefPoints gives the start of part 1, the shared corner and the end of part 2. Dir1
            // runs into the corner and Dir2 out of it, so Angle is the turn rather than the inside
            // angle: a right-angle corner gives π/2, and a straight run gives 0.
            this.DefPoints = FECutWedgeAlgo.GetCommonPoint(this.Part1, this.Part2);
            OCgp_Pnt mp1 = this.DefPoints.StartPoint;
            this.CommonPoint = this.DefPoints.Common;
            this.Dir1 = mp1.Direction(this.CommonPoint);
            this.Dir2 = this.CommonPoint.Direction(this.DefPoints.EndPoint);
            this.Angle = this.Dir1.Angle(this.Dir2);

            //Vector to center
            this.DirToMid = Dir1.Reversed().AddDir(Dir2);

            //Compute max thickness
            this.TH = this.GetMaxThick(this.CommonPoint, this.DirToMid, this.Dir1, Part1, p1Shape);

            // WT is the larger of the profile radius and the wall thickness; it is the profile
            // clearance that RBC subtracts.
            this.WT = this.Profile.ProfileInfo.Radius;
            if (WT < Profile.ProfileInfo.Thickness)
            {
                WT = Profile.ProfileInfo.Thickness;
            }

            //BA 
            BA = 0.5 * this.Angle;
            BR = wp.BR;
            // CLR pulls the bend radius in by half the measured thickness TH.
            CLR = BR - 0.5 * TH;
            // RM is the distance from CommonPoint to Center along DirToMid. With a π/2 turn, BR
            // 38.1 and TH 20, CLR = 28.1 and RM = 28.1 / cos(π/4) ≈ 39.74.
            RM = CLR / Math.Cos(BA);

            //Bend arc
            S = 2 * BA * BR;

            // Radius of the wedge circle: the bend radius less WT and both clearances. With BR
            // 38.1, WT 10, ASO 0.762 and ASW 2.032, RBC = 25.306; any value under 1 aborts
            // construction.
            RBC = BR - WT - wp.ASO - wp.ASW;
            if (RBC < 1)
            {
                throw new Exception("Bend radius to small");
            }

            // SH is the arc length on the RBC circle over half the turn: 25.306 × π/4 ≈ 19.875.
            SH = RBC * BA;
            Center = CommonPoint.Translated(DirToMid.ToVec(RM));

            // z is normal to the bend plane. x is the part of DirToMid perpendicular to Dir1,
            // reversed, so local X lies in the bend plane across Dir1 and points away from the
            // side DirToMid leads to.
            OCgp_Dir z = Dir1.Crossed(Dir2);
            OCgp_Dir x = Dir1.Crossed(DirToMid).Crossed(Dir1).Reversed();

            GlobalCenterAxis = new OCgp_Ax2(Center, z, x);
            OCgp_Ax3 gloablOriginAxis = new OCgp_Ax3(OCgp.Origin(), OCgp.DZ(), OCgp.DX());
            // SetDisplacement maps the world origin frame onto GlobalCenterAxis, so ToGlobal takes
            // local coordinates to world ones and ToLocal does the reverse.
            ToGlobal = new OCgp_Trsf();
            ToGlobal.SetDisplacement(gloablOriginAxis, GlobalCenterAxis.To3D());
            this.ToLocal = ToGlobal.Inverted();
            this.CommonPoint.Transformed(ToLocal);

            // The wedge circle is centred SH along −Y from the local origin, in the local XY
            // plane.
            OCgp_Pnt l = new OCgp_Pnt(0, -SH, 0);
            OCgp_Ax3 globalSideCircleAxis = gloablOriginAxis.Located(l);
            this.OuterCircle = new OCGeom_Circle(globalSideCircleAxis.Ax2(), RBC);

            // The arc runs from parameter 0, the point (RBC, −SH, 0) that WSP4 repeats, to
            // parameter BA; its last vertex gives IS2.
            this.CircleEdge = new OCBRepBuilderAPI_MakeEdge(this.OuterCircle, 0, this.BA).Edge();
            this.IS2 = this.CircleEdge.LastVertex().ToPoint();
            // OFH is fixed at 0, so WP1 is (BR − TH, −SH, 0).
            OFH = 0;
            this.LV1 = new OCGeom_Line(OC.PntX(BR - TH), OCgp.DY());
            this.WP1 = OC.Pnt(BR - TH - OFH, -SH, 0);
            this.LV2 = new OCGeom_Line(WP1, OCgp.DY());

            // This line passes through IS2 and is turned by BA from local X. Since IS2 sits at
            // angle BA on a circle centred at (0, −SH), the line runs along that circle's radius.
            // IS1 is where it meets LV1.
            OCGeom_Line lm3 = new OCGeom_Line(IS2, OCgp.DX());
            lm3 = lm3.Rotated(new OCgp_Ax1(IS2, OCgp.DZ()), this.BA) as OCGeom_Line;
            this.IS1 = NearIntersectOnC1(LV1, lm3);

            this.WSP4 = OC.Pnt(RBC, -SH, 0);
            OCgp_Dir dm3 = this.IS1.Direction(this.IS2);
            this.LC = new OCGeom_Line(IS1, dm3);

            OCgp_Vec vm3;
            OCGeom_Line lm2;

            // Shifts LC sideways in the local plane by half of Gap1, perpendicular to dm3; a zero
            // gap leaves it on LC. WSP2 is its crossing with LV2 that lies closest to IS1.
            vm3 = dm3.Crossed(OCgp.DZ()).ToVec(0.5 * wp.Gap1);
            lm2 = LC.Translated(vm3) as OCGeom_Line;

            this.WSP2 = NearIntersectOnC1(lm2, LV2, IS1);

            // Same shift using half of Gap2, this time intersected with the circle. A line can
            // cross a circle twice, so the crossing nearest IS2 is kept.
            vm3 = dm3.Crossed(OCgp.DZ()).ToVec(0.5 * wp.Gap2);
            lm2 = LC.Translated(vm3) as OCGeom_Line;
            this.WSP3 = NearIntersectOnC1(lm2, CircleEdge.Curve(), this.IS2);
        }

        /// <summary>
        /// Returns a point on c1 taken from the extrema between c1 and c2. Without near, it is the
        /// c1 point of the nearest pair. With near, it is the c1 point of whichever extremum lies
        /// closest to near, or null if there are no extrema.
        /// </summary>
        static OCgp_Pnt NearIntersectOnC1(OCGeom_Curve c1, OCGeom_Curve c2, OCgp_Pnt near = null)
        {
            OCGeomAPI_ExtremaCurveCurve ex = new OCGeomAPI_ExtremaCurveCurve(c1, c2);
            if (near == null)
            {
                OCgp_Pnt p1 = new OCgp_Pnt();
                OCgp_Pnt p2 = new OCgp_Pnt();
                ex.NearestPoints(p1, p2);
                return p1;
            }
            int n = ex.NbExtrema();
            OCgp_Pnt pClose = null;
            double pClodeDist = 0;
            // Extrema are indexed from 1 to NbExtrema inclusive.
            for (int i = 1; i <= n; i++)
            {
                OCgp_Pnt p1 = new OCgp_Pnt();
                OCgp_Pnt p2 = new OCgp_Pnt();
                ex.Points(i, p1, p2);
                double pDist = p1.Distance(near);
                if (pClose == null || pDist < pClodeDist)
                {
                    pClodeDist = pDist;
                    pClose = p1;
                }
            }
            return pClose;
        }
        /// <summary>
        /// Measures the part's section across Dir1 within the bend plane. It steps back from
        /// CommonPoint along Dir1 by half of the P1–P2 distance. From there it casts a line along
        /// the component of DirToMid perpendicular to Dir1, and returns the spread between the
        /// outermost hits on the shape. The line direction is a unit gp_Dir, so the spread is a
        /// length.
        /// </summary>
        private double GetMaxThick(OCgp_Pnt commonPoint, OCgp_Dir dirToMid, OCgp_Dir dir1, FETubeStraightPart part, OCTopoDS_Shape shape)
        {
            double d = 0.5 * part.P1.Distance(part.P2);
            OCgp_Pnt recmP1 = commonPoint.Translated(dir1.Reversed().ToVec(d));
            OCgp_Dir dirCrossMidDir1 = dir1.Crossed(dirToMid).Crossed(dir1);
            OCgp_Lin l = new OCgp_Lin(recmP1, dirCrossMidDir1);

            var further = ShapeIntersector.IntersectionsParams(shape, l);
            return further.Max() - further.Min();
        }

        /// <summary>
        /// Offset plus RM·sin(BA). With RM 39.74 and BA π/4 the bend term is about 28.1, giving
        /// 38.1 with the default offset.
        /// </summary>
        public double GetPointShift()
        {
            double offset = this.GetOffset();
            double bend = RM * Math.Sin(BA);

            return offset + bend;
        }

        /// <summary>
        /// Starts at DEFAULT_OFFSET and adds how far IS1 lies beyond SH from the local X axis:
        /// |IS1.Y| = 25 with SH 19.875 gives 10 + 5.125 = 15.125.
        /// </summary>
        public double GetOffset()
        {
            double offset = DEFAULT_OFFSET;

            double ds1y = Math.Abs(this.IS1.Y());
            if (ds1y > SH)
            {
                offset = offset + ds1y - this.SH;
            }

            return offset;
        }
        /// <summary>
        /// For each extremum between the wire, taken as one composite curve, and lineH, collects
        /// the parameter on lineH. Returns an empty list when the extrema computation is not done.
        /// </summary>
        List<double> GetIntersectionsOnLine(OCGeom_Line lineH, OCTopoDS_Wire wire)
        {
            List<double> result = new List<double>();

            OCBRepAdaptor_CompCurve cva = new OCBRepAdaptor_CompCurve(wire, true);
            OCBRepAdaptor_Curve ca = new OCBRepAdaptor_Curve(new OCBRepBuilderAPI_MakeEdge(lineH).Edge());
            OCExtrema_ExtCC extrema = new OCExtrema_ExtCC(cva, ca);
            extrema.Perform();
            if (extrema.IsDone())
            {
                int n = extrema.NbExt();
                for (int i = 1; i <= n; i++)
                {
                    OCExtrema_POnCurv p1 = new OCExtrema_POnCurv();
                    OCExtrema_POnCurv p2 = new OCExtrema_POnCurv();
                    extrema.Points(i, p1, p2);
                    result.Add(p2.Parameter());
                }
            }
            return result;
        }

        /// <summary>
        /// Moves a shape built in the local wedge frame into world space.
        /// </summary>
        public OCTopoDS_Shape ToGlobalShape(OCTopoDS_Shape localShape)
        {
            return localShape.Transformed(ToGlobal);
        }

        /// <summary>
        /// Rotates by −2·BA, the full turn backwards, about the center axis, then shifts by 2·SH
        /// along Dir1; Multiplied applies r1 first. For a π/2 turn this rotates by −π/2 and then
        /// moves about 39.75.
        /// </summary>
        public OCgp_Trsf GetTransformToStraight()
        {
            OCgp_Trsf r1 = OC.MakeRotate(GlobalCenterAxis.Axis(), -2 * this.BA);
            return OC.MakeTranslate(Dir1.ToVec(2 * this.SH)).Multiplied(r1);

        }
    }
}
