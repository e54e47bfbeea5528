/*
 * Rebuilds a bent tube so that chosen bends get a new radius while the straight runs keep their
 * direction. The tube is cloned first and the chosen bends are mapped onto the clone, so the input
 * tube is never edited. For each bend whose radius differs, the straight parts that meet its ends
 * are found by matching end points. A new arc of the target radius is fitted into the corner
 * formed by the old end tangents. The neighbouring straights are then lengthened by fusing on a
 * tube piece or shortened by cutting with a large cylinder, and finally the bend itself is
 * replaced.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using WindMill;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 我想把一个管子的轮廓不变，只改变其中一个弯管的半径，是否有OCC的解决方案呢。我们可以用一个针对特定管件的简单算法，实现任何半径大小的弯管。 原理是放大/缩小该弯管的半径,将其直直管连结，求交剪切，然后与弯管做融合。
    /// </summary>
    public static class ChangeRadiusOfBendTube
    {
        public static FEBendedTube Change(FEBendedTube orginalBendTube, List<FETubeBendPart> orginalBends, double bendRadius)
        {
            // Any exception from the rebuild is swallowed, so callers get null on failure and must
            // check for it.
            try
            {
                return Change_(orginalBendTube, orginalBends, bendRadius);
            }
            catch
            {
                return null;
            }
        }
        static FEBendedTube Change_(FEBendedTube orginalBendTube, List<FETubeBendPart> orginalBends, double radius)
        {
            var bendTube = orginalBendTube.Clone() as FEBendedTube;
            var bends = new List<FETubeBendPart>();
            foreach (var item in orginalBends)
            {
                // Parts are paired by position, so this needs the clone's AllParts in the same
                // order as the original's; the edits below then touch only the clone.
                bends.Add(bendTube.AllParts.GetByIndex(orginalBendTube.AllParts.IndexOf(item)) as FETubeBendPart);
            }
            foreach (var bendPart in bends)
            {
                // EqualValue is a tolerant compare, so bends already at the target radius are left
                // untouched.
                if (!bendPart.Radius.EqualValue(radius))
                {
                    // If no straight part shares an end point with the bend, null is passed on,
                    // the dereference in ChangeParts throws, and Change returns null.
                    var prev = GetPrevPart(bendTube, bendPart);
                    var next = GetNextPart(bendTube, bendPart);
                    ChangeParts(prev, next, bendPart, radius);
                }
            }
            // Resets the tube's items from its own parts after the in-place edits, so its state is
            // rebuilt from the changed parts.
            bendTube.SetItems(bendTube.Parts.ToList(), false);
            return bendTube;
        }

        private static void ChangeParts(FETubeStraightPart prev, FETubeStraightPart next,
            FETubeBendPart bendPart, double radius)
        {
            //生成一个新半径的弯管的过渡部分，将两条直直管连结延伸，求交，剪切掉多余部分。
            var centerLine = bendPart.GetCenterLineEdge();
            double p, p1;
            var curve = centerLine.Curve(out p, out p1);
            var p11 = new OCgp_Pnt();
            var p12 = new OCgp_Pnt();
            var vecOnTangent1 = new OCgp_Vec();
            var vecOnTangent2 = new OCgp_Vec();
            // D1 at the first and last parameters gives the old arc's end points and the tangents
            // there, which point along the adjoining straights.
            curve.D1(p, p11, vecOnTangent1);
            curve.D1(p1, p12, vecOnTangent2);
            var line1 = new OCGeom_Line(p11, vecOnTangent1.ToDir());
            var line2 = new OCGeom_Line(p12, vecOnTangent2.ToDir());
            // The two tangent lines are the extended straight axes; their nearest points give the
            // corner the new arc is fitted into.
            var extrema = new OCGeomAPI_ExtremaCurveCurve(line1, line2);
            var vintersectionPoint1 = new OCgp_Pnt();
            var vintersectionPoint2 = new OCgp_Pnt();
            extrema.NearestPoints(vintersectionPoint1, vintersectionPoint2);
            double r = 0, a = 0, d = 0;
            OCgp_Pnt Tstart = null;
            OCgp_Pnt Tend = null;
            OCgp_Pnt Cpnt = null;
            OCgp_Dir AxeNorm = null;
            // Returns the new arc's tangent points Tstart and Tend, its centre Cpnt and plane
            // normal AxeNorm. For a 90° corner the tangent points lie R from the corner, so going
            // from radius 10 to 5 moves each end 5 closer to it.
            CalculateArc.Calculate(p11, p12, vintersectionPoint1, radius, ref r, ref a, ref d, ref Tstart, ref Tend, ref Cpnt, ref AxeNorm);
            // The x direction points from the centre to Tstart, so the circle starts at Tstart and
            // the edge runs from there to Tend.
            var axis = new OCgp_Ax2(Cpnt, AxeNorm, Cpnt.Direction(Tstart));
            var edgeMaker = new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(axis, radius), Tstart, Tend);
            var bendEdge = edgeMaker.Edge();
            OCgp_Dir upDir = bendPart.UpDir;
            var newBend = BendedTubePartMaker.MakeBendPart(bendEdge, upDir, bendPart.Profile);
            // Only the outer and inner skins of the new bend are kept, then meshed with deflection
            // 0.1.
            var newBendShape = MakeShellOnly(newBend.Shape);
            newBendShape.EnsureMesh(0.1);
            // A smaller radius pulls the tangent points toward the corner, so each straight must
            // grow from its old end to the new one.
            if (radius < bendPart.Radius)
            {
                //缩小器半径，直直部分向内延伸一段，将弯管的两端都进行了裁剪
                if (!(p11.EqualPoint(Tstart)))
                {
                    p11.MakeEdgeTo(Tstart);
                    // First try a tube segment made of two bare cylindrical faces; if fusing it
                    // fails, retry with a solid prism of the profile face.
                    var aa1 = MakeStraightPart(prev, p11, Tstart, false);
                    var fused = Fuse(prev.Shape, aa1); 
                    if (fused == null)
                    {
                        aa1 = MakeStraightPart2(prev, p11, Tstart);
                        fused = Fuse(prev.Shape, aa1);
                    }
                    // If both fuses fail the shape stays as it was, but the end point is still
                    // moved to the new tangent point.
                    if (fused != null)
                    {
                        prev.Shape = fused;
                    } 
                    prev.ChangeP2(Tstart);
                }
                if (!(Tend.EqualPoint(p12)))
                {
                    Tend.MakeEdgeTo(p12);
                    var aa1 = MakeStraightPart(next, Tend, p12, false);
                    var fused = Fuse(next.Shape, aa1);
                    if (fused == null)
                    {
                        aa1 = MakeStraightPart2(next, Tend, p12);
                        fused = Fuse(next.Shape, aa1);
                    }
                    if (fused != null)
                    {
                        next.Shape = fused;
                    } 
                    next.ChangeP1(Tend);
                }
            }
            else
            {
                // A larger radius pushes the tangent points away from the corner, so each straight
                // is cut back instead.
                if (!(p11.EqualPoint(Tstart)))
                {
                    // The cutter starts at the new tangent point and points toward the old end, so
                    // it removes the piece between them; its radius of 100 times the profile size
                    // makes sure the whole cross-section is removed.
                    var cutShape = MakeCutShape(Tstart.MakeEdgeTo(p11), prev.Profile.MaxProfileSize * 100);
                    var algo = new OCBRepAlgoAPI_Cut(prev.Shape, cutShape);
                    prev.Shape = algo.Shape();
                    prev.ChangeP2(Tstart);
                }
                if (!(Tend.EqualPoint(p12)))
                {
                    var cutShape = MakeCutShape(Tend.MakeEdgeTo(p12), next.Profile.MaxProfileSize * 100);
                    var algo = new OCBRepAlgoAPI_Cut(next.Shape, cutShape); ;
                    next.Shape = algo.Shape();
                    next.ChangeP1(Tend);
                }
            }

            // The bend is updated last, after both neighbours already end at Tstart and Tend.
            bendPart.Change(radius, newBendShape, axis, Tstart, Tend);
        }

        static OCTopoDS_Shell MakeShellOnly(OCTopoDS_Shape shape)
        {
            // Splits the shape into its outer and inner shells; faces from only these two are
            // merged into one shell.
            var 加载形状体征识别 = ShellsDetect.Detect(shape, false);
            var section1 = 加载形状体征识别.ShellFeature.OuterShell.Shell;
            var section2 = 加载形状体征识别.ShellFeature.InnerShell.Shell;
            var builder = new OCBRep_Builder();
            var shell = new OCTopoDS_Shell();

            List<OCTopoDS_Face> faces = new List<OCTopoDS_Face>();
            faces.AddRange(section1.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE));
            faces.AddRange(section2.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE));
            return ShapeInfo.BuildShellFromFaces(faces);

        }

        static OCTopoDS_Shape Fuse(OCTopoDS_Shape s1,OCTopoDS_Shape s2)
        {
            return FuseAlgo.Fuse(s1, s2);
        }
        //生成直部分形状时，需要同时保证横截面形状也相同
        public static OCTopoDS_Shape MakeStraightPart2(FETubeStraightPart part, OCgp_Pnt p1, OCgp_Pnt p2)
        {
            var mid = OCUtils.MidPoint(part.P1, part.P2);
            var maxD = part.Profile.MaxProfileSize;
            OCgp_Vec vec = p1.VecTo(p2);
            OCgp_Dir dir=p1.Direction(p2);
            var ax = new OCgp_Ax2(mid,dir);
            var ax1 = new OCgp_Ax2(p1, dir);
            var len = vec.Magnitude();

            var plane=new OCgp_Pln(mid,dir);

            // Sections the existing straight at its midpoint with a plane normal to the new
            // direction, giving the outer and inner section loops.
            var edges=new OCBRepAlgoAPI_Section(part.Shape, plane).Shape().Edges();
            var wires = OCUtils.ConnectEdgesToWires(edges,0.001, false);
            var wire1=wires[0];
            var wire2 = wires[1];
            // The longer loop is taken as the outer boundary and the shorter one, reversed, as the
            // hole.
            if(wire1.LengthOfWire()<wire2.LengthOfWire())
            {
                var t=wire1;
                wire1 = wire2;
                wire2 = t;
            }
            var maker=new OCBRepBuilderAPI_MakeFace(wire1);
            maker.Add(wire2.Reversed().AsWire());
            var face=maker.Face().Transformed(mid.VecTo(p1)).AsFace();


            // The returned piece is the profile face placed at p1 and extruded along p1→p2, so its
            // cross-section matches the profile.
            var maker1 = new OCBRepPrimAPI_MakePrism(part.Profile.GetFaceAt(ax1), vec);
            OCTopoDS_Shape rectShape = maker1.Shape();


            return rectShape;
        }
        public static OCTopoDS_Shape MakeStraightPart(FETubeStraightPart part, OCgp_Pnt p1, OCgp_Pnt p2,bool use2)
        {
            var mid = OCUtils.MidPoint(part.P1, part.P2);
            var maxD = part.Profile.MaxProfileSize;
            OCgp_Vec vec = p1.VecTo(p2);
            OCgp_Dir dir = p1.Direction(p2);
            var ax=new OCgp_Ax2(mid,dir);
            var ax1=new OCgp_Ax2(p1,dir);
            var len=vec.Magnitude();
            // Outer and inner radii from the profile: diameter 20 and thickness 2 give r1 = 10 and
            // r2 = 8.
            var r1 = 0.5 * part.Profile.ProfileInfo.Diameter;
            var r2 = r1 - part.Profile.ProfileInfo.Thickness;
            OCTopoDS_Shape cyl1 = null;
            OCTopoDS_Shape cyl2 = null;
            if (use2)
            {
                cyl1 = MakeRectCylinderFace2(ax1, r1, len);
                cyl2 = MakeRectCylinderFace2(ax1, r2, len);
            }
            else
            {
                cyl1 = MakeRectCylinderFace(ax1, r1, len);
                cyl2 = MakeRectCylinderFace(ax1, r2, len);
            }


            // Both walls go into a single shell with open ends, matching the shell-only bend
            // shapes it is fused with.
            var shell = OCCBuilder.MakeShell();
            OCCBuilder.Add(shell, cyl1.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE));
            OCCBuilder.Add(shell, cyl2.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE));


            return shell;
        }

        public static OCTopoDS_Shape MakeRectCylinderFace2(OCgp_Ax2 ax,double radius,double length)
        {
            // A full circle in the axis plane is extruded along the axis by length, giving the
            // lateral cylinder surface.
            var wire = OCCBuilder.WireFromEdge(new OCBRepBuilderAPI_MakeEdge(new OCGeom_Circle(ax, radius)).Edge());
            var vec = ax.Direction().ToVec(length);
            var p1=ax.Location();
            var p2=p1.Translated(vec);
            p1.MakeEdgeTo(p2);
            var makerr=new OCBRepPrimAPI_MakePrism(wire, vec).Shape();
            return makerr;
        }

        public static OCTopoDS_Face MakeRectCylinderFace(OCgp_Ax2 ax, double radius, double length)
        {
            double deflection = 0.1;
            OCGeom_Surface surf = new OCGeom_CylindricalSurface(ax.To3D(), radius);
            // The surface is bounded by u from 0 to 2π and v from 0 to length; the last argument
            // is passed as the face-building tolerance.
            return new OCBRepBuilderAPI_MakeFace(surf,  0, 2.0 * Math.PI,0, length, deflection).Face();
        }
        private static OCTopoDS_Shape MakeCutShape(OCTopoDS_Edge e, double size)
        {
            double f, l; 
            var curve = e.Curve(out f, out l);
            var p1 = curve.Value(f);
            var p2 = curve.Value(l);
            var vec = p1.VecTo(p2).Multiplied(10);
            var dir = p1.Direction(p2);
            var axi = new OCgp_Ax2(p1, dir);
            var maker1 = new OCBRepPrimAPI_MakePrism
                (new OCBRepBuilderAPI_MakeFace
                (new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(new OCGeom_Circle(axi, size))
                .Edge()).Wire()).Face(), vec);
            return maker1.Shape() as OCTopoDS_Shape;
        }

        private static FETubeStraightPart GetPrevPart(FEBendedTube bendTube, FETubeBendPart b)
        {
            // Returns the first straight part whose end matches the bend's start, or null when
            // none matches.
            foreach (var item in bendTube.StraightParts)
            {
                if (item.P2.EqualPoint(b.P1))
                    return item;
            }
            return null;
        }
        private static FETubeStraightPart GetNextPart(FEBendedTube bendTube, FETubeBendPart b)
        {
            // Returns the first straight part whose start matches the bend's end, or null when
            // none matches.
            foreach (var item in bendTube.StraightParts)
            {
                if (item.P1.EqualPoint(b.P2))
                    return item;
            }
            return null;
        }
    }
}
