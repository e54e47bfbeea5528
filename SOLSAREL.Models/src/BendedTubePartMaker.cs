/*
 * Builds the solid pieces of a bent tube with the OCCT wrappers. Straight lengths are swept along
 * a line edge, and bends are made by revolving the profile face about an axis at the bend radius
 * and moving the result onto the bend's circle. MakeNewbendShape uses both to rebuild a bend at a
 * new radius, adding straight fillers when the radius shrinks. GetPolyPoints turns a tube back
 * into the corner points of its centre line. BendSectioMaker extrudes the profile outline along an
 * axis over the bend or lead-in span.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using Solsarel.Core;
using Solsarel.Tech.Plasma;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public static class BendedTubePartMaker
    {
        /// <summary>
        /// Returns null for coincident points, since no edge can be made between them.
        /// </summary>
        public static FETubeStraightPart MakeStraightPart(OCgp_Pnt p1, OCgp_Pnt p2, GALRERIO.Cad.CoreLib.Profile2D profile, OCgp_Dir up = null)
        {
            if (p1.EqualPoint(p2))
            {
                return null;
            }

            return MakeStraightPart(p1.MakeEdgeTo(p2), profile, up);
        }

        public static FETubeStraightPart MakeStraightPart(OCTopoDS_Edge lineEdge, GALRERIO.Cad.CoreLib.Profile2D profile, OCgp_Dir upDir = null)
        {
            var vec = lineEdge.FirstVertex().ToPoint().VecTo(lineEdge.LastVertex().ToPoint());
            var dir = lineEdge.Line().Lin().Direction();

            // The profile needs an up direction perpendicular to the line. A missing or parallel
            // hint falls back to a normal of dir; any other hint is crossed as dir × up × dir,
            // which removes its component along dir.
            if (upDir == null)
            {
                upDir = OCUtils.GetNormal(dir);
            }
            else
            {
                if (upDir.Parallel(dir))
                {
                    upDir = OCUtils.GetNormal(dir);
                }
                else{
                    upDir = dir.Crossed(upDir).Crossed(dir);
                }
            }

            // The profile face is placed at the start of the edge, facing along it, and swept
            // along the edge as a pipe; if the sweep fails the method returns null.
            var profShape = profile.GetFaceAt(lineEdge.FirstVertex().ToPoint(), dir, upDir);

            var makepipe = new OCBRepOffsetAPI_MakePipe(lineEdge.WireFromEdge(), profShape);

            if (makepipe.IsDone())
            {
                var p1 = lineEdge.FirstVertex().ToPoint();
                var p2 = lineEdge.LastVertex().ToPoint();

                return new FETubeStraightPart(p1,p2,upDir, makepipe.Shape(), profile);
            }

            return null;
        }


        /// <summary>
        /// Rebuilds a bend with a new radius. Lines through each end of the old centre-line curve
        /// along its end tangents locate the corner through their nearest points. CalculateArc then
        /// fits an arc of the new radius into that corner and returns the tangent points and arc
        /// centre.
        /// </summary>
        public static OCTopoDS_Shape MakeNewbendShape(FETubeBendPart bendPart, double radius)
        {
            var centerLine = bendPart.GetCenterLineEdge();

            double first = 0;
            double last = 0;
            var curve = centerLine.Curve(out first, out last);

            var p1 = new OCgp_Pnt();
            var p2 = new OCgp_Pnt();

            var v1 = new OCgp_Vec();
            var v2  = new OCgp_Vec();
            
            curve.D1(first, p1, v1);
            curve.D1(last, p2, v2);

            var line1  = new OCGeom_Line(p1, v1.ToDir());
            var line2  = new OCGeom_Line(p2, v2.ToDir());

            var extrema = new OCGeomAPI_ExtremaCurveCurve(line1, line2);

            //Ensure that got intersections
            var n1 = new OCgp_Pnt();
            var n2 = new OCgp_Pnt();
            // n1 is the corner point passed to CalculateArc.
            extrema.NearestPoints(n1, n2);

            double e1 = 0;
            double e2 = 0;
            double offset = 0;
            OCgp_Pnt tangentPoint1  = null;
            OCgp_Pnt tangentPoint2 = null;
            OCgp_Pnt arcCenter = null;
            OCgp_Dir arcCenterUP = null;

            var comp = OCCBuilder.MakeCompound();

            if (GALRERIO.Cad.CoreLib.CalculateArc.Calculate(p1, p2, n1, radius,  ref e1, ref e2, ref offset, ref tangentPoint1, ref tangentPoint2, 
                ref arcCenter,  ref arcCenterUP))
            {
                //Add new bendsection1
                var arcEdge = 
                    new OCBRepBuilderAPI_MakeEdge(
                        new OCgp_Circ (new OCgp_Ax2(arcCenter, arcCenterUP, arcCenter.Direction(tangentPoint1) ), radius ), tangentPoint1, tangentPoint2).Edge();

                // The new bend keeps the original part's up direction and profile.
                var updir = bendPart.UpDir;

                var bendShape1 = MakeBendPart(arcEdge, updir, bendPart.Profile);

                comp.Add(bendShape1.Shape);
                
                // A smaller radius ends the arc short of the old end points, so straight pieces
                // fill the gaps. Each piece is skipped when its tangent point coincides with its
                // end point. For a larger radius only the arc is added.
                if (radius < bendPart.Radius)
                {
                    //Add line1
                    if (!p1.EqualPoint(tangentPoint1))
                    {
                        var tubeline1 = MakeStraightPart(p1.MakeEdgeTo(tangentPoint1), bendPart.Profile, arcCenterUP);
                        comp.Add(tubeline1.Shape);
                    }

                    //add line2
                    if (!tangentPoint2.EqualPoint(p2))
                    {
                        var tubeline2 =MakeStraightPart(tangentPoint2.MakeEdgeTo(p2), bendPart.Profile, arcCenterUP);
                        comp.Add(tubeline2.Shape);
                    }
                }
            }
            else
            {
                // If no arc can be fitted, the compound holds the unchanged bend shape.
                comp.Add(bendPart.Shape);
            }

            return comp;
        }

        /// <summary>
        /// Reads the edge's parameter range and passes its curve as a circle; a curve that is not
        /// an OCGeom_Circle reaches the other overload as null.
        /// </summary>
        public static FETubeBendPart MakeBendPart(OCTopoDS_Edge circleEdge, OCgp_Dir up, GALRERIO.Cad.CoreLib.Profile2D profile)
        {
            //Calculate first and last params
            double p1 = 0;
            double p2 = 0;

            var firstV = circleEdge.FirstVertex();
            var lastV = circleEdge.LastVertex();

            var curve = circleEdge.Curve(out p1, out p2);

            return MakeBendPart(p1, p2, up, curve as OCGeom_Circle, profile);
        }

        public static List<OCgp_Pnt> GetPolyPoints(FETubePart part)
        {
            return new List<OCgp_Pnt>() { part.P1, part.P2 };
        }

        /// <summary>
        /// Bend parts are skipped. The first straight part contributes its start point. Each later
        /// straight contributes the nearest point between its centre line and the previous
        /// straight's line, which is the corner where they meet or come closest. The last part's
        /// end point closes the list, so Parts must not be empty.
        /// </summary>
        public static List<OCgp_Pnt> GetPolyPoints(FEBendedTube tube)
        {
            var list = new List<OCgp_Pnt>();
            OCGeom_Line last = null;

            //line part
            foreach (var part in tube.Parts)
            {
                if (part is FETubeStraightPart sl)
                {
                    var s1 = sl.GetCenterLineEdge().Curve() as OCGeom_Line;
                    
                    OCgp_Pnt p1 = null;
                    OCgp_Pnt p2 = null;

                    //line 
                    if (last != null)
                    {
                        OCUtils.ExtremaCurveCurve(s1, last, out p1, out p2);
                        list.Add(p1);
                    }
                    else
                    {
                        list.Add(part.Point(0));
                    }

                    last = s1;
                }
            }
            list.Add(tube.Parts.Last().Point(1));
            return list;
        }

        /// <summary>
        /// Delegates the whole construction to FEXYZBendTubeMaker.
        /// </summary>
        internal static FEBendedTube MakeBendedTubeFromXYZ(List<FEXYZPoint> points, GALRERIO.Cad.CoreLib.Profile2D profile, List<BendTool> bendRadia, OCgp_Dir upvectorHint, bool fuse)
        {
            FEXYZBendTubeMaker maker = new FEXYZBendTubeMaker(points, profile, bendRadia, upvectorHint, fuse);

            return maker.Make();
        }

        /// <summary>
        /// Builds the bend in a local frame. The profile face is revolved by p2 - p1 radians about
        /// the axis of profAx, which sits at the circle radius on the X axis and runs along Y. The
        /// result is turned by p1 so the sweep starts at the right parameter, then moved from
        /// profAx onto the circle's own frame. For a quarter bend with p1 = 0 and p2 = π/2, the
        /// revolve is 90 degrees and no extra turn is applied.
        /// </summary>
        public static FETubeBendPart MakeBendPart(double p1, double p2, OCgp_Dir up, OCGeom_Circle c, GALRERIO.Cad.CoreLib.Profile2D profile)
        {
            //1. Create base on clt
            var baseAx = c.Position();

            var profShape = profile.Face;

            var profAx = new OCgp_Ax2(new OCgp_Pnt(c.Radius(), 0, 0), new OCgp_Dir(0, 1, 0), new OCgp_Dir(-1, 0, 0));

            var angle = p2 - p1;

            var revalShape = new OCBRepPrimAPI_MakeRevol(profShape, profAx.Axis(), angle, true);

            var rev = revalShape.Shape();

            if (!p1.IsZero())
            {
                rev = OCUtils.Rotated(rev, profAx.Axis(), p1, false);
            }

            var tr = new OCgp_Trsf();
            tr.SetDisplacement(new OCgp_Ax3(profAx), new OCgp_Ax3(baseAx));

            rev = rev.Transformed(tr, true);

            //create bendpart

            var start = c.Value(p1);
            var last = c.Value(p2);

            // The revolve frame is moved with the same transform, so the bend part receives its
            // centre-line axis and major radius.
            var centRadAx2 = profAx.Transformed(tr);

            var cenRadMaj = c.Radius();

            var bend =  new FETubeBendPart(start, last, up, rev, profile, centRadAx2, cenRadMaj);

            // The shape is meshed with a 0.1 deflection once the part is built.
            var mesh = new OCBRepMesh_IncrementalMesh(bend.Shape, 0.1);
            mesh.Perform();

            return bend;
        }
    }

    public static class BendSectioMaker
    {
        /// <summary>
        /// Extrudes the profile's outer contour along ax over the bend's unbent length, placed by
        /// BendLocation relative to BendDistance. Start runs forward from BendDistance, Center is
        /// centred on it, and any other location ends at it. With BendDistance 100 and unbent
        /// length 40, Center gives 80 to 120 and the last case gives 60 to 100.
        /// </summary>
        public static OCTopoDS_Shape MakeBendSectionShape(OCgp_Ax2 ax, FETubeBendPart bend)
        {
            var length = bend.GetUnbentLength();

            var bendDistance = bend.BendParameters.BendDistance;

            var max_side = 0d;

            if(bend.BendParameters.BendLocation == BendLocation.Start)
            {
                bendDistance = bend.BendParameters.BendDistance;
                max_side = bend.BendParameters.BendDistance + length;
            }
            else if(bend.BendParameters.BendLocation == BendLocation.Center)
            {
                bendDistance = bend.BendParameters.BendDistance - length / 2;
                max_side = bend.BendParameters.BendDistance + length / 2;
            }
            else
            {
                bendDistance = bend.BendParameters.BendDistance - length;
                max_side = bend.BendParameters.BendDistance;
            }

            var sec = OCUtils.MakePrism(bend.Profile.OuterContour.GetWireAt(ax.Location(), ax.Direction(), ax.YDirection()),
                  ax.Direction(), bendDistance, max_side);

            return sec;
        }

        /// <summary>
        /// Uses the same placement for the tool's lead-in length, but mirrored. With BendDistance
        /// 100 and LeadIn 10, Start gives 90 to 100, Center 95 to 105 and any other location 100 to
        /// 110. Returns null when there is no tool or its LeadIn is zero.
        /// </summary>
        public static OCTopoDS_Shape MakeLeadInShape(OCgp_Ax2 ax, FETubeBendPart bend)
        {
            if(bend.BendTool != null)
            {
                var length = bend.BendTool.LeadIn;

                if (!length.IsZero())
                {
                    var sideLength = bend.GetLength();

                    var bendDistance = bend.BendParameters.BendDistance + length;

                    var max_side = bend.BendParameters.BendDistance;

                    if (bend.BendParameters.BendLocation == BendLocation.Start)
                    {
                        bendDistance = bend.BendParameters.BendDistance - length;
                        max_side = bend.BendParameters.BendDistance;
                    }
                    else if (bend.BendParameters.BendLocation == BendLocation.Center)
                    {
                        bendDistance = bend.BendParameters.BendDistance - length / 2;
                        max_side = bend.BendParameters.BendDistance + length / 2;
                    }
                    else
                    {
                        bendDistance = bend.BendParameters.BendDistance;
                        max_side = bend.BendParameters.BendDistance + length;
                    }

                    var sec = OCUtils.MakePrism(
                        bend.Profile.OuterContour.GetWireAt(ax.Location(), ax.Direction(), ax.YDirection()), ax.Direction(), bendDistance, max_side);

                    return sec;
                }

            }

            return null;
        }
    }
}
