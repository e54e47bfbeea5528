/*
 * Builds an FEBendedTube from a polyline of FEXYZPoint corners, a cross-section profile and one
 * BendTool per interior corner. Make walks the points in order through HandleCurrentPoint, and all
 * builders share three pieces of state: index (the current point), lastPoint (where the geometry
 * built so far ends) and upVector (the profile orientation, rotated by every bend or wedge). The
 * first point only fixes lastPoint and the initial up vector. Each interior point adds a straight
 * lead-in plus a bend, tangent bend or wedge according to its ConnectionType, and the last point
 * closes with a straight. FuseAlgo fuses solids, retrying once after shape repair, and combines
 * many shapes by greedy pairwise fusion.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class FEXYZBendTubeMaker
    {
        List<FEXYZPoint>            points;
        Profile2D                   profile;
        /// <summary>
        /// Tools are indexed by interior point: point i uses entry i - 1, so the list needs an
        /// entry for every interior corner.
        /// </summary>
        List<BendTool>              bendRadia;
        bool                        fuse;
        /// <summary>
        /// Index of the point being handled; GetCurrentPoint, GetCurrentTool and the first/last
        /// tests all read it.
        /// </summary>
        int	                        index;
        List<FETubePart>            partList;

        /// <summary>
        /// Carried orientation of the profile; it starts from the hint and is rotated after each
        /// bend or wedge.
        /// </summary>
        OCgp_Dir                    upVector;
        /// <summary>
        /// End of the last part added; the next straight starts here.
        /// </summary>
        OCgp_Pnt                    lastPoint;

        public FEXYZBendTubeMaker(
            List<FEXYZPoint>        points,
            Profile2D               profile,
            List<BendTool>          bendRadia,
            OCgp_Dir                upvectorHint,
            bool                    fuse)
        {
            this.points = points;
            this.profile = profile;
            this.bendRadia = bendRadia;
            this.fuse = fuse;
            this.upVector = upvectorHint;
        }

        public FEBendedTube Make()
        {
            index = 0;
            partList = new List<FETubePart>();
            // At least two points are needed, since the first point looks ahead to points[1].
            for (int i = 0; i < points.Count; i++)
            {
                index = i;
                HandleCurrentPoint();
            }
            return new FEBendedTube(partList, fuse);
        }

        void HandleCurrentPoint()
        {
            FEXYZPoint current = points[index];
            
            // The first point adds no part: it sets lastPoint and turns the up hint into a
            // direction perpendicular to the first leg.
            if (IsFirstPoint())
            {
                lastPoint = GetCurrentPoint();
                FEXYZPoint next = points[index + 1];
                OCgp_Dir hint = TopoExtensions.Direction(lastPoint, next.GetPoint());
                if (upVector == null)
                    upVector = OCUtils.GetNormal(hint);
                else
                {
                    // Crossing parallel directions gives no direction, so a hint along the first
                    // leg is replaced as if it were missing. Otherwise (leg × up) × leg is the
                    // hint's component perpendicular to the leg.
                    if (upVector.Parallel(hint))
                       upVector = OCUtils.GetNormal(hint);
                    else
                        upVector = hint.Crossed(upVector).Crossed(hint);
                }
            }
            else if (IsLastPoint())
            {
                OCgp_Pnt pLast = lastPoint;
                OCgp_Pnt pCurrent = GetCurrentPoint();
                // The closing straight is skipped when the last point coincides with where the
                // previous part ended.
                if (!pLast.EqualPoint(pCurrent))
                    AddStraightPart(pLast, pCurrent, upVector);
            }
            else if (current.ConnectionType == ConnectionType.Bend)
                AddStraightAndBend();
            else if (IsTangent(current.ConnectionType))
                AddStraightAndTangentBend();
            else if (current.ConnectionType == ConnectionType.Wedge)
                AddStraightAndWedge();
        }

        bool IsTangent(ConnectionType type)
        {
            return type == ConnectionType.TangBendCCW || type == ConnectionType.TangBendCW;
        }

        void AddStraightAndWedge()
        {
            FEXYZPoint start = points[index];
            FEXYZPoint end = points[index + 1];
            BendTool tool = GetCurrentTool();
            var clr = tool.CLR;
            OCgp_Pnt pStart = lastPoint;
            OCgp_Pnt pCorner = GetCurrentPoint();
            OCgp_Pnt pEnd = end.GetPoint();

            // Makes sure the point has wedge parameters before they are read.
            start.EnsureWedgeParameters();

            OCgp_Dir up = upVector;
            FECutWedgeParameters wedgeParam = start.WedgeParameters;
            ProfileInfo pInfo = profile.ProfileInfo;
            // For round profiles, ASO is set to half the diameter minus the wall thickness, e.g.
            // diameter 40 and thickness 2 give 18.
            if (pInfo.ProfileType == ProfileType.Round)
                wedgeParam.ASO = 0.5 * pInfo.Diameter - pInfo.Thickness;




            // These two straights meet at the corner and serve only as input for the wedge
            // geometry; tube1 is rebuilt below with a trimmed end.
            var tube1 = BendedTubePartMaker.MakeStraightPart(pStart, pCorner, profile, up);
            var tube2 = BendedTubePartMaker.MakeStraightPart(pCorner, pEnd, profile, up);



            FECutWedgeGeometryInfo geo = FECutWedgeAlgo.MakeWedgeGeometry(wedgeParam, tube1, tube2);
            var fuse = FECutWedgeAlgo.MakeFuseShapes(tube1.Shape, geo);

            double pointShift = geo.GetPointShift();
            // The wedge spans from pointShift before the corner along the first leg to pointShift
            // after it along the second. E.g. a shift of 5 at a corner (100,0,0) with the first
            // leg along +X puts pMid at (95,0,0).
            OCgp_Pnt pMid = pCorner.Translated(tube1.GetDir().Reversed().ToVec(pointShift));
            OCgp_Pnt pNext = pCorner.Translated(tube2.GetDir().ToVec(pointShift));
            OCgp_Ax2 axCenter = geo.GlobalCenterAxis;

            OCTopoDS_Compound compound = OCCBuilder.MakeCompound();
            OCCBuilder.Add(compound, fuse.AsBuildFuseShape);
            // The cut shape built from the first tube is mirrored across the plane through the
            // common point with normal d01 to give the second half; both halves go into one
            // compound.
            OCgp_Dir d01 = geo.DirToMid.Crossed(OCgp.DZ().Transformed(geo.ToGlobal));
            OCgp_Trsf mirror = OC.PlaneMirror(geo.CommonPoint,d01);
            fuse.Transform(mirror);
            OCCBuilder.Add(compound, fuse.AsBuildFuseShape); 

            var sh = geo.SH;
            double bendAngle = 2 * geo.BA;
            var common = geo.CommonPoint;
            var d1 = geo.Dir1; var d2 = geo.Dir2;
            FETubeWedgePart wedgePart = new FETubeWedgePart(pMid, pNext, up, compound, 
                tube1.Profile, geo.GlobalCenterAxis, geo);
            // The lead-in straight now ends at pMid, so it meets the wedge instead of overlapping
            // it.
            tube1 = BendedTubePartMaker.MakeStraightPart(pStart, pMid, profile, upVector);
            partList.Add(tube1);

            partList.Add(wedgePart);

            OCgp_Ax1 rotAxis = axCenter.Axis();
            // The wedge turns the up vector about its center axis by twice BA, and lastPoint moves
            // to the far end of the wedge.
            upVector = upVector.Rotated(rotAxis, bendAngle);
            lastPoint = pNext;
        }

        void AddStraightAndTangentBend()
        {
            FEXYZPoint start = points[index];
            FEXYZPoint end = points[index + 1];
            double clr = GetCurrentTool().CLR;
            OCgp_Pnt pStart = lastPoint;
            OCgp_Pnt pFirst = GetCurrentPoint();
            OCgp_Pnt pEnd = end.GetPoint();
            // The tangent bend starts at the corner itself, so the straight reaches the corner;
            // pStart keeps the previous end for TangentParameters.
            if (!lastPoint.EqualPoint(pFirst))
                AddStraightPart(lastPoint, pFirst, upVector);
            // TangBendCW means clockwise; the other tangent type reaching here means
            // counter-clockwise.
            bool isCW = start.ConnectionType == ConnectionType.TangBendCW;
            TangentParameters p = new TangentParameters(pStart, pFirst, pEnd, clr, isCW);
            // When TangentParameters reports no result, only the straight is added and lastPoint
            // stays at the corner.
            if (p.IsDone)
            {
                OCgp_Pnt pMid = p.TangPoint;
                OCgp_Pnt center = p.Center;
                OCgp_Dir normal = p.Normal;
                OCgp_Dir startDir = p.StartDirection;
                double angle = p.Angle;
                // The bend runs from the corner to the tangent point, with the tool's CLR as
                // radius.
                AddBendPart(pFirst, pMid, center, normal, startDir, GetCurrentTool(), clr,angle);
            }
        }

        void AddStraightAndBend()
        {
            FEXYZPoint end = points[index + 1];
            OCgp_Pnt p1 = GetCurrentPoint();
            OCgp_Pnt p2 = lastPoint;
            OCgp_Pnt p3 = end.GetPoint();
            // Arguments are passed as (previous end, corner, next point), matching the (p1, pMid,
            // p2) parameters.
            AddSTraightAndBend(p2, p1, p3);
        }

        void AddSTraightAndBend(OCgp_Pnt p1, OCgp_Pnt pMid, OCgp_Pnt p2)
        {
            BendTool tool = GetCurrentTool();
            double radius = tool.CLR;

            double u = 0, v = 0;
            double angle = 0;
            OCgp_Pnt pu = null, pv = null, pm = null;
            OCgp_Dir normal = null;

            // CalculateArcTan finds an arc of the tool's CLR tangent to both legs. It returns the
            // tangent points pu and pv, the center pm, the arc normal and the angle, and the
            // radius may come back reduced. If it fails, nothing is added for this point.
            if (CalculateArcTan(p1, p2, pMid, ref radius, ref u, ref v, ref angle, ref pu, ref pv, ref pm, ref normal))
            {
                // The lead-in straight ends at the first tangent point and is skipped when that
                // point is already the current end.
                if (!lastPoint.EqualPoint(pu))
                    AddStraightPart(lastPoint, pu, upVector);
                OCgp_Dir tangP1 = TopoExtensions.Direction(p1, pMid);
                OCgp_Ax1 ax = new OCgp_Ax1(pm, normal);
                AddBendPart(pu, pv, pm, normal, tangP1, tool, radius, angle); 
            }
        }

        private void AddBendPart(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt pCenter, OCgp_Dir normal, OCgp_Dir tangP1, BendTool tool, double radius, double angle)
        {
            // The profile face is placed at the bend start, facing along the incoming tangent and
            // oriented by upVector, then revolved by the bend angle about the axis through the
            // center along the normal.
            OCTopoDS_Shape downFace1 = profile.GetFaceAt(p1, tangP1,upVector);
            OCgp_Ax1 ax = new OCgp_Ax1(pCenter, normal);
            OCBRepPrimAPI_MakeRevol revol = new OCBRepPrimAPI_MakeRevol(downFace1, ax, angle, true);
            OCTopoDS_Shape resultShape = revol.Shape();
            resultShape.EnsureMesh(0.1);
            OCgp_Dir normal2 = TopoExtensions.Direction(pCenter, p1);
            // The bend axis uses the normal as its main direction and the center-to-start
            // direction as its X direction.
            var bendAx = new OCgp_Ax2(pCenter, normal, normal2);
            FETubeBendPart tube1 = new FETubeBendPart(p1, p2, upVector, resultShape, profile, bendAx, radius);
            tube1.BendTool = tool;
            tube1.GetAngle();
            partList.Add(tube1);
            // Rotating upVector about the same axis by the same angle as the revolve keeps the
            // profile orientation continuous into the next part.
            upVector = upVector.Rotated(ax, angle);
            lastPoint = p2;
        }

        BendTool GetCurrentTool()
        {
            return bendRadia[index - 1];
        }

        static bool CalculateArcTan(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt pMid,
            ref double radius, ref double u, ref double v, ref double angle, ref OCgp_Pnt pu, ref OCgp_Pnt pv, ref OCgp_Pnt pm,
            ref OCgp_Dir normal)
        {
            bool r = CalculateArc.Calculate(p1, p2, pMid, radius, ref u, ref v, ref angle, ref pu, ref pv, ref pm, ref normal);
            if (r)
            {
                // If a tangent point lands exactly on an end of its leg, the radius is reduced by
                // 0.01 and the arc recomputed: a CLR of 50 becomes 49.99, or 49.98 when both ends
                // coincide. The reduced radius is passed back through ref.
                if (pu.EqualPoint(p1))
                {
                    radius = radius - 0.01;
                    r = CalculateArc.Calculate(p1, p2, pMid, radius, ref u, ref v, ref angle, ref pu, ref pv, ref pm, ref normal);
                }
                if (pv.EqualPoint(p2))
                {
                    radius = radius - 0.01;
                    r = CalculateArc.Calculate(p1, p2, pMid, radius, ref u, ref v, ref angle, ref pu, ref pv, ref pm, ref normal);
                }
            }
            return r;
        }

        FETubeStraightPart AddStraightPart(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir up)
        {
            var straightTube = BendedTubePartMaker.MakeStraightPart(p1, p2, profile, up);
            partList.Add(straightTube);
            lastPoint = p2;
            return straightTube;
        }

        OCgp_Pnt GetCurrentPoint()
        {
            FEXYZPoint current = points[index];
            OCgp_Pnt point = current.GetPoint();
            // A nonzero Extension lengthens the tube at its ends: the first point moves away from
            // the second, and the last point moves further past the previous one. E.g. a first
            // point (0,0,0) with second (100,0,0) and extension 20 becomes (-20,0,0).
            if (IsFirstPoint() && !current.Extension.IsZero())
            {
                OCgp_Dir dir = TopoExtensions.Direction(points[index + 1].GetPoint(), point);
                OCgp_Vec translation = dir.ToVec(current.Extension);
                point = point.Translated(translation);
            }

            if (IsLastPoint() && !current.Extension.IsZero())
            {
                OCgp_Dir dir = TopoExtensions.Direction(points[index - 1].GetPoint(),point);
                OCgp_Vec translation = dir.ToVec(current.Extension);
                point = point.Translated(translation);
            }

            return point;               
        }

        bool IsLastPoint()
        {
            return index == points.Count -1 ;
        }
        bool IsFirstPoint()
        {
            return index == 0;
        }





    }

    public class BendedTubeAlgoFuseResult
    {
        public OCTopoDS_Shape FusedShape;
    }


    public class FuseAlgo
    {
        public static OCTopoDS_Shape Fuse(OCTopoDS_Shape s1, OCTopoDS_Shape s2)
        {
            OCTopoDS_Shape result = null;
            // If the boolean fuse fails, both inputs are run through OCShapeFix_Shape and the fuse
            // is tried once more; null means both attempts failed.
            var fuse = new OCBRepAlgoAPI_Fuse(s1, s2);
            if (fuse.IsDone())
            {
                result = fuse.Shape();
            }
            else
            {
                s1 = FixShape(s1);
                s2 = FixShape(s2);
                var fuse2 = new OCBRepAlgoAPI_Fuse(s1, s2);
                if (fuse2.IsDone())
                {
                    result = fuse2.Shape();
                }
            }
            return result;
        }

        public static bool FuseShapes(IEnumerable<OCTopoDS_Shape> theShapes, out OCTopoDS_Shape r)
        {
            r = null;
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>(theShapes);
            OCTopoDS_Shape shape1 = null;
            bool repeat = true;
            OCTopoDS_Shape shape2 = null;
            // Greedy pairwise fusion: the first shape seeds the result, then each pass fuses the
            // result with the first remaining shape that fuses and removes it, until a pass
            // changes nothing. For three stacked cylinders the passes take shape1, then fuse in
            // shape2, then shape3.
            while (repeat)
            {
                repeat = false;
                shape2 = null;
                foreach (var shape in shapes)
                {
                    if (shape1 == null)
                    {
                        shape1 = shape;
                        repeat = true;
                        shape2 = shape;
                        break;
                    }
                    var fuseShape = FuseAlgo.Fuse(shape1,shape);
                    if (fuseShape != null)
                    {
                        shape1 = fuseShape;
                        repeat = true;
                        shape2 = shape;
                        break;
                    }
                }
                if (repeat)
                    shapes.Remove(shape2);
            }
            // Success requires every shape to be consumed. An empty input counts as success with r
            // still null, and on failure r stays null.
            bool done = shapes.Count == 0;
            if (done)
                r = shape1;
            return done;
        }

        static OCTopoDS_Shape FixShape(OCTopoDS_Shape result)
        {
            var fix = new OCShapeFix_Shape(result);
            // When Perform reports nothing done, the input shape is returned as it was.
            if (fix.Perform())
            {
                result = fix.Shape();
            }
            return result;
        }

        public static OCTopoDS_Shape TestFuse()
        {
            var dbg = new DebugShapes("Fuse test");
            // Three cylinders of radius 10 and height 50 are stacked at z = 0, 50 and 100, so each
            // touches the next on a face.
            OCBRepPrimAPI_MakeCylinder cyl1 = new OCBRepPrimAPI_MakeCylinder(10, 50);
            OCBRepPrimAPI_MakeCylinder cyl2 = new OCBRepPrimAPI_MakeCylinder(10, 50);
            OCBRepPrimAPI_MakeCylinder cyl3 = new OCBRepPrimAPI_MakeCylinder(10, 50);
            OCTopoDS_Shape shape1 = cyl1.Shape();
            OCTopoDS_Shape shape2 = cyl2.Shape();
            OCTopoDS_Shape shape3 = cyl3.Shape();
            var trasnlation = new OCgp_Trsf();
            trasnlation.SetTranslation(new OCgp_Vec(0, 0, 50));
            shape2 = shape2.Transformed(trasnlation);
            // SetTranslation replaces the previous translation, so shape3 is moved by 100, not
            // 150.
            trasnlation.SetTranslation(new OCgp_Vec(0, 0, 100));
            shape3 = shape3.Transformed(trasnlation);

            dbg.AddShape("shape1", shape1);
            dbg.AddShape("shape2", shape2);
            dbg.AddShape("shape3", shape3);

            OCTopoDS_Shape fused;
            FuseShapes(new OCTopoDS_Shape[] { shape1, shape2, shape3 }, out fused);
            dbg.AddShape("fused", fused);
              
            return fused;
        }

        public BendedTubeAlgoFuseResult Perform(IEnumerable<FETubePart> tubeParts)
        {
            // The shapes of all parts are fused in the given order. FusedShape stays null if any
            // part cannot be fused in, and a successful result gets an incremental mesh with
            // deflection 0.1.
            List<FETubePart> parts = new List<FETubePart>(tubeParts);
            BendedTubeAlgoFuseResult r = new BendedTubeAlgoFuseResult();
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();
            foreach (var item in parts)
            {
                shapes.Add(item.Shape);
            }
            OCTopoDS_Shape fused;
            FuseShapes(shapes, out fused);
            r.FusedShape = fused;
            if (r.FusedShape != null)
                 new OCBRepMesh_IncrementalMesh(r.FusedShape, 0.1);
            return r;
        }
    }
}
