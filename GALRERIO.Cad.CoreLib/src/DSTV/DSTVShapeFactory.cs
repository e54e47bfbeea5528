/*
 * Turns a DSTV file into a cut 3D solid of a U channel with marker wires, using OpenCASCADE
 * geometry. Create reads the file and hands U profiles to CreateChannel. CreateChannel first gives
 * each DSTV plane a reference frame, cut direction and depth. It then extrudes the channel profile
 * along the length, turns it so the length runs along world X, and gathers tool solids from header
 * angle cuts, external and internal contours and holes. All tools are subtracted in one boolean
 * cut, powder and text blocks become marker wires, and everything is finally turned half a turn
 * about X. Contour, hole and text geometry is drawn in a plane's local XY and moved onto the part
 * by GetTransform.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.DSTV
{
    public class DSTVShapeFactory
    {
        public DSTVShapeFactory()
        {
        }

        /// <summary>
        /// Returns null when the reader did not find the file's end marker, or when the header's
        /// profile type is anything but U; only channels are built.
        /// </summary>
        public ShapeItem Create(string dstvFilepath)
        {
            DSTVReader dr = new DSTVReader();
            DSTVFile dstvfile = dr.ReadFile(dstvFilepath);
            if (!dstvfile.EndFound)
            {
                return null;
            }

            if (dstvfile.HeaderBlock.ProfileType == DSTVProfileType.U)
            {
                return CreateChannel(dstvfile);
                
            }
            return null;
        }

        private ShapeItem CreateChannel(DSTVFile dstvfile)
        {
            var header = dstvfile.HeaderBlock;
            // Must run before any GetTransform, GetPointOnPlane or cut-direction use below, since
            // those read the frame, edge values and cut data that this call writes onto the
            // planes.
            AssignChannelReferenceFrames(dstvfile.Planes, header.ProfileHeight, header.FlangeWidth, header.FlangeThickness);
            MaterialProfile2D material = new MaterialProfile2D();
            material.Profile = MaterialProfile2D.CreateChannelProfile(header.Profile, header.ProfileHeight, header.WebThickness, header.FlangeWidth, header.FlangeThickness);
            if (material == null)
            {
                return null;
            }

            // The channel profile's outer contour is filled into a face and extruded along +Z by
            // the header length.
            OCTopoDS_Face face = material.Profile.OuterContour.Wire.MakeFace();
            var length = header.Length;
            OCgp_Vec vector = new OCgp_Vec(0, 0, length);
            OCTopoDS_Shape shape = new OCBRepPrimAPI_MakePrism(face, vector).Shape();
            // shift stays 0, so contour and text points keep their DSTV x along the length.
            double shift = 0;
            // doubleShape is a solid box of ProfileHeight by FlangeWidth by Length enclosing the
            // channel. External contours are cut out of it, so the part of the box left outside a
            // contour can serve as a tool.
            OCTopoDS_Shape doubleShape = new OCBRepPrimAPI_MakePrism(TopoCast.WireFromPoints(new List<OCgp_Pnt>
            {
                new OCgp_Pnt(0, 0, 0),
                new OCgp_Pnt(header.ProfileHeight, 0, 0),
                new OCgp_Pnt(header.ProfileHeight, header.FlangeWidth, 0),
                new OCgp_Pnt(0, header.FlangeWidth, 0),
                new OCgp_Pnt(0, 0, 0)
            }).MakeFace(), vector).Shape();
            OCgp_Trsf transformation = new OCgp_Trsf();
            // The single-argument SetTransformation maps world coordinates into the axes (origin,
            // main Y, X direction Z), so a point (x, y, z) becomes (z, x, y). The extrusion along
            // Z now runs along X, height along Y and width along Z, matching the plane frames. For
            // example, the box corner (ProfileHeight, FlangeWidth, Length) ends at (Length,
            // ProfileHeight, FlangeWidth).
            transformation.SetTransformation(new OCgp_Ax3(new OCgp_Pnt(), OC.DY(), OC.DZ()));
            shape = shape.Transformed(transformation);

            doubleShape = doubleShape.Transformed(transformation);
            
            OCTopTools_ListOfShape toolShapes = new OCTopTools_ListOfShape();
            // Web header cuts are computed now but appended only after the external contours, and
            // only when none of those lies on WebFront or Behind; the Bottom flange cuts below are
            // always appended. For the web, FlangeWidth is the extrusion depth and ProfileHeight
            // the extent across the face; for the flange the two swap.
            var headerstartcuts = GetChannelHeaderStartEndCutsOneFace(dstvfile.Planes.FirstOrDefault(x => x.PlaneType == DSTVPlaneType.WebFront), header.WebStartCutAngle, header.WebEndCutAngle, header.ProfileHeight, header.FlangeWidth, length);
           
            foreach (var item in GetChannelHeaderStartEndCutsOneFace(dstvfile.Planes.FirstOrDefault(x => x.PlaneType == DSTVPlaneType.Bottom), header.FlangeStartCutAngle, header.FlangeEndCutAngle, header.FlangeWidth, header.ProfileHeight, length))
            {
                toolShapes.Append(item);
            }

            bool addheaderCuts = true;

           
            // Each usable external contour becomes a prism through its plane's cut distance, which
            // is subtracted from the enclosing box. The pieces left over lie outside the contour
            // and become tools, so the final cut keeps only material inside it. Blocks with
            // errors, with fewer than two points, or on Top or Bottom are skipped.
            foreach (var dblock in dstvfile.Blocks.Where(x => x.BlockType == DSTVBlockType.ExternalContour))
            {
                if (dblock.BlockHasError) continue;
                var contourblock = dblock as DSTVContourBlock;
                if (contourblock.ContourPoints.Count <= 1) continue;
                if (contourblock.ReferencePlane.PlaneType == DSTVPlaneType.Top || contourblock.ReferencePlane.PlaneType == DSTVPlaneType.Bottom) continue;
                // A contour on either web side replaces the web header cuts.
                if(contourblock.ReferencePlane.PlaneType == DSTVPlaneType.WebFront || contourblock.ReferencePlane.PlaneType == DSTVPlaneType.Behind)
                {
                    addheaderCuts = false;
                }
                var contourwire = GetContourWireFromPoints(contourblock.ContourPoints, contourblock.ReferencePlane, shift);
                var contourtransform = GetTransform(contourblock.ReferencePlane);

                OCTopoDS_Face contourface = contourwire.Transformed(contourtransform).MakeFace();
                var contourCutDirection = contourblock.ReferencePlane.CutDirection.Multiply(contourblock.ReferencePlane.CutDistance);

                OCTopoDS_Shape contourCut = new OCBRepPrimAPI_MakePrism(contourface, contourCutDirection).Shape();
                OCBRepAlgoAPI_Cut cutter = new OCBRepAlgoAPI_Cut(doubleShape, contourCut);

                OCTopoDS_Shape zzz = cutter.Shape();
                // When the cut leaves several separate solids they come back as a compound, and
                // each solid is appended on its own.
                if (zzz.IsCompound())
                {
                    foreach (var solid in zzz.AsCompound().Solids())
                    {
                        toolShapes.Append(solid);
                    }
                }
                else
                {
                    toolShapes.Append(zzz);
                }
            }
            if (addheaderCuts)
            {
                foreach (var item in headerstartcuts)
                {
                    toolShapes.Append(item);
                }
            }

            // Internal contours cut straight through: the contour prism itself is the tool, on any
            // plane.
            foreach (var dblock in dstvfile.Blocks.Where(x => x.BlockType == DSTVBlockType.InternalContour))
            {
                if (dblock.BlockHasError) continue;
                var contourblock = dblock as DSTVContourBlock;
                if (contourblock.ContourPoints.Count <= 1) continue;

                var contourwire = GetContourWireFromPoints(contourblock.ContourPoints, contourblock.ReferencePlane, shift);
                var contourtransform = GetTransform(contourblock.ReferencePlane);
                OCTopoDS_Face contourface = contourwire.Transformed(contourtransform).MakeFace();
                var contourCutDirection = contourblock.ReferencePlane.CutDirection.Multiply(contourblock.ReferencePlane.CutDistance);

                OCTopoDS_Shape contourCut = new OCBRepPrimAPI_MakePrism(contourface, contourCutDirection).Shape();
                toolShapes.Append(contourCut);
            }


            // Each hole point becomes a cylinder in its plane's local coordinates and is then
            // moved onto the plane. Hole types that GetHoleShapeFromData does not build come back
            // null and are skipped.
            foreach (var dblock in dstvfile.Blocks.Where(x => x.BlockType == DSTVBlockType.Hole).Select(x => x as DSTVHoleBlock))
            {
                if (dblock.BlockHasError) continue;

                if(dblock.HolePoints.Count == 0)
                {
                    continue;
                }

                foreach (var holePoint in dblock.HolePoints)
                {
                    var holeShape = GetHoleShapeFromData(holePoint);
                    if (holeShape == null) continue;
                    var transform = GetTransform(holePoint.ReferencePlane);
                    holeShape = holeShape.Transformed(transform);
                    toolShapes.Append(holeShape);
                }
            }

            // All tools are subtracted from the channel in one general boolean cut. The fuzzy
            // value 0.01 lets the operation treat nearly touching faces as touching, and the shape
            // fixer at precision 0.001 then repairs the result. With no tools, the extruded
            // channel is kept as is.
            if (!toolShapes.IsEmpty())
            {
                OCBRepAlgoAPI_Cut cutter = new OCBRepAlgoAPI_Cut();
                OCTopTools_ListOfShape argsList = new OCTopTools_ListOfShape();
                argsList.Append(shape);
                cutter.SetArguments(argsList);
                cutter.SetTools(toolShapes);
                cutter.SetFuzzyValue(0.01);
                cutter.Build();
                shape = cutter.Shape();

                OCShapeFix_Shape shapeFixer = new OCShapeFix_Shape(shape);
                shapeFixer.SetPrecision(0.001);
                shapeFixer.Perform();
                shape = shapeFixer.Shape();
            }



            // This tube runs along +Z with axis points (0, ProfileHeight, 0) and (Length,
            // ProfileHeight, 0). It collects the markers and supplies the tube data for the
            // rotated tube that is returned.
            FixedStraightTube tube = new FixedStraightTube(shape, new OCgp_Dir(OCgp.DZ()), material.Profile, material.MaterialDescription, new OCgp_Pnt(0, header.ProfileHeight, 0), new OCgp_Pnt(header.Length, header.ProfileHeight, 0), false);
            tube.HasUniformProfile = true;
            // bottomFace ends as the last face whose normal at parameter (0, 0) equals -Z within
            // 0.001, or null if none; text points are classified against it.
            OCTopoDS_Face bottomFace = null;
            foreach (var flFace in shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                if (flFace.GetNormal(0, 0).IsEqual(OC.DZ().Reversed(), 0.001))
                {
                    bottomFace = flFace;
                }
            }
            // Powder blocks are not cut; their contours are placed on their planes and kept as
            // marker wires.
            foreach (var dblock in dstvfile.Blocks.Where(x => x.BlockType == DSTVBlockType.Powder))
            {
                if (dblock.BlockHasError) continue;
                var contourblock = dblock as DSTVContourBlock;
               
                if(contourblock.ContourPoints.Count == 0)
                {
                    continue;
                }
                var contourwire = GetContourWireFromPoints(contourblock.ContourPoints, contourblock.ReferencePlane, shift);
                var contourrtransform = GetTransform(contourblock.ReferencePlane);
                contourwire = contourwire.Transformed(contourrtransform);

                tube.Markers.Add(contourwire);
            }



            foreach (var dblock in dstvfile.Blocks.Where(x => x.BlockType == DSTVBlockType.Text))
            {
                if (dblock.BlockHasError) continue;

                var textblock = dblock as DSTVTextBlock;
                if(textblock.TextPoints.Count == 0)
                {
                    continue;
                }
                // Each text point becomes outline wires in its plane's local XY. The wires are
                // mirrored on Behind and Top, placed on the plane, and moved so the plane origin
                // lands on the text point.
                foreach(var textpoint in textblock.TextPoints.ToList())
                {
                    var plane = textpoint.ReferencePlane;
                    var myfont = new System.Drawing.Font("Arial",(float)textpoint.Height);
                    bool isBold = false;
                    bool isU = true;
                    OCTopoDS_Compound shaps2d = ShapeFromText.MakeWires(textpoint.Text, myfont, isBold, isU, (float)textpoint.Height,1).ToCompound();
                    OCgp_Pnt bbmin= null, bbmax = null;
                    ShapeBoundingBox.GetBoundingBox(shaps2d, out bbmin, out bbmax, false);
                    var width = bbmax.X() - bbmin.X();
                    var height = bbmax.Y() - bbmin.Y();
                    var bbcenterx = bbmin.X() + 0.5*width;
                    var bbcentery = bbmin.Y() + 0.5*height;
                    // On Behind and Top the wires are mirrored across the line parallel to Y
                    // through the bounding box centre, then moved by (4, height + 4).
                    // SetTranslation replaces the mirror held in mirrorTrsf, so the second
                    // transform is a pure shift. A box 30 wide and 10 high is flipped left to
                    // right in place, then shifted 4 right and 14 up.
                    if (plane.PlaneType == DSTVPlaneType.Behind || plane.PlaneType == DSTVPlaneType.Top)
                    {
                        OCgp_Pnt mirrorcenter = new OCgp_Pnt(bbcenterx, bbcentery, 0);
                        OCgp_Trsf mirrorTrsf = new OCgp_Trsf();
                        OCgp_Ax1 mirrorAx1 = new OCgp_Ax1(mirrorcenter,OCgp.DY());
                        mirrorTrsf.SetMirror(mirrorAx1);
                        shaps2d = shaps2d.Transformed(mirrorTrsf);
                        mirrorTrsf.SetTranslation(new OCgp_Vec(4,height+4,0));
                        shaps2d = shaps2d.Transformed(mirrorTrsf);
                    }
                    var contourrtransform = GetTransform(plane);
                    shaps2d = shaps2d.Transformed(contourrtransform);
                    // pointOnInner is the text position on the plane in world coordinates, using
                    // the same mapping as contour points.
                    var pointOnInner = GetPointOnPlane(textpoint.DimensionReferenceType, textpoint.Point, textpoint.ReferencePlane, shift);
                    pointOnInner = pointOnInner.Transformed(contourrtransform);
                    var fc = new OCBRepClass_FaceClassifier(bottomFace, pointOnInner,0.001);
                    if(fc.State() != OCTopAbs_State.TopAbs_IN)
                    {
                        fc.Edge();
                        fc.EdgeParameter();
                    }

                    // shaps2d was placed with its local origin at the plane's frame location, so
                    // translating by the vector from that location to pointOnInner puts the text's
                    // origin on the text point.
                    var transltion = new OCgp_Vec(textpoint.ReferencePlane.ReferenceFrame.Location(), pointOnInner);
                    shaps2d = shaps2d.Translated(transltion);

                    tube.Markers.AddRange(shaps2d.Wires());
                }


            }

            // A half turn about the X axis through the origin maps (x, y, z) to (x, -y, -z). The
            // solid, tube data, profile wire and every marker get the same rotation so they stay
            // aligned.
            OCgp_Trsf invert = new OCgp_Trsf();
            invert.SetRotation(new OCgp_Ax1(new OCgp_Pnt(), OC.DX()), Math.PI);
            OCTopoDS_Shape newShape = shape.Transformed(invert);
            TubeData td = tube.GetTubeData().Transformed(invert);
            OCTopoDS_Wire wire = ((OCTopoDS_Shape)material.Profile.OuterContour.Wire).Transformed(invert, true).AsWire();
            OCgp_Trsf invert2 = new OCgp_Trsf();
            OCgp_Pnt origin = new OCgp_Pnt(0, 0, 0);

            invert2.SetDisplacement(new OCgp_Ax3(origin, OC.DZ()), new OCgp_Ax3(new OCgp_Pnt(0, 0, 0), OC.DZ()));
           

            Profile2D profile2d = new Profile2D();
            profile2d.ProfileInfo = new ProfileInfo();
            profile2d.ProfileInfo.ProfileType = ProfileType.Channel;
            // The profile info stores the header height and flange width negated as its X and Y
            // sizes.
            profile2d.ProfileInfo.SizeX = -header.ProfileHeight;
            profile2d.ProfileInfo.SizeY = -header.FlangeWidth;
            var contourWire = new Contour2D(((OCTopoDS_Shape)wire.Transformed(invert2)).AsWire());

            profile2d.AddOuterContour(contourWire);

            // The returned tube uses the rotated solid and axis points, with the rotated up vector
            // reversed.
            FixedStraightTube tube2 = new FixedStraightTube(newShape, td.UpVector.Reversed(), profile2d, material.MaterialDescription, td.P1, td.P2,false);
            tube2.HasUniformProfile = true;
            foreach (var wirex in tube.Markers)
            {
                tube2.Markers.Add(wirex.Transformed(invert));
            }
            return tube2;
        }


        
        /// <summary>
        /// A cylinder of radius Diameter / 2 is built for Full and RightThread holes, and for
        /// LeftThread holes that are not slotted; any other case returns null. A zero depth falls
        /// back to the plane's cut distance: a 20 diameter hole with depth 0 on a plane with cut
        /// distance 8 gives radius 10 and height 8.
        /// </summary>
        private OCTopoDS_Shape GetHoleShapeFromData(DSTVHolePoint holePoint)
        {
            if(holePoint.HoleType == DSTVHoleType.Full|| holePoint.HoleType == DSTVHoleType.RightThread || holePoint.HoleType == DSTVHoleType.LeftThread && !holePoint.IsSlotted)
            {
                var holeheight = holePoint.Depth;
                if(holeheight.IsZero())
                {
                    holeheight = holePoint.ReferencePlane.CutDistance;
                }
                // The cylinder is made along +Z from the origin, turned half a turn about Y so it
                // extends toward local -Z, and shifted to the hole's 2D point; the caller then
                // places it with the plane's transform.
                return new OCBRepPrimAPI_MakeCylinder(holePoint.Diameter/2, holeheight).Shape().Rotated(new OCgp_Ax1(new OCgp_Pnt(), OC.DY()), Math.PI, false).Translate(new OCgp_Vec(holePoint.Point.X(),holePoint.Point.Y(),0),true);
            }
            return null;
        }

        /// <summary>
        /// Walks consecutive point pairs. A Line point adds a straight edge from the previous
        /// point, an Arc point adds an arc from the nearest earlier point that is not a hole or
        /// tangential notch, and other point types add no edge. The assembled wire is then repaired
        /// by ShapeFix_Wire against a face built from it, with tolerance 0.001, before it is used
        /// for faces or prisms.
        /// </summary>
        private OCTopoDS_Wire GetContourWireFromPoints(List<DSTVContourPoint> contourPoints, DSTVPlane referencePlane, double contourAxialShift)
        {
            var mb_wire = new OCBRepBuilderAPI_MakeWire();
            for (int i = 1; i < contourPoints.Count; ++i)
            {
                var cur_point = contourPoints[i];
                var last_point = contourPoints[i - 1];
                var cur_point_3 = GetPointOnPlane(cur_point.DimensionReferenceType, cur_point.Point, referencePlane, contourAxialShift);
                if (cur_point.PointType == DSTVContourPointType.Line)
                {
                    var last_point_3 = GetPointOnPlane(last_point.DimensionReferenceType, last_point.Point, referencePlane, contourAxialShift);
                    mb_wire.Add(new OCBRepBuilderAPI_MakeEdge(last_point_3, cur_point_3).Edge());
                }
                else if (cur_point.PointType == DSTVContourPointType.Arc)
                {
                    // backcount steps back over notch points: with Line, HoleNotch, Arc at indices
                    // 0 to 2, the arc at 2 starts from index 0.
                    int backcount = 1;
                    while (last_point.PointType == DSTVContourPointType.HoleNotch || last_point.PointType == DSTVContourPointType.TangentialNotch)
                    {
                        backcount++;
                        last_point = contourPoints[i - backcount];
                    }
                    var last_point_3 = GetPointOnPlane(last_point.DimensionReferenceType, last_point.Point, referencePlane, contourAxialShift);
                    var edge = ArcEdge(last_point_3, cur_point_3, cur_point.Radius);
                    mb_wire.Add(edge);
                }
            }
            var ccwire = mb_wire.Wire();
            var cface = ccwire.MakeFace();
            var fixWire = new OCShapeFix_Wire(ccwire, cface, 0.001);
            fixWire.Perform();
            return fixWire.Wire();
        }

        /// <summary>
        /// Finds the circle centre from the chord and radius. With half-chord vector (dx, dy) and
        /// length d, the centre lies sqrt(r^2 - d^2) from the chord midpoint along (dy, -dx), on
        /// the other side when radius is negative. For points (0, 0) and (24, 0) with radius 13: dx
        /// = -12, factor = 5/12, and the centre is (12, 5); radius -13 gives (12, -5).
        /// </summary>
        private OCTopoDS_Edge ArcEdge(OCgp_Pnt lastpoint, OCgp_Pnt currentPoint, double radius)
        {
            double abradius = Math.Abs(radius);
            double x1 = lastpoint.X();
            double y1 = lastpoint.Y();
            double x2 = currentPoint.X();
            double y2 = currentPoint.Y();
            double dx = 0.5 * (x1 - x2);
            double dy = 0.5 * (y1 - y2);
            double dx2 = dx * dx;
            double dy2 = dy * dy;
            double r2 = abradius * abradius;
            double r4 = r2;
            // Both squared radii hold the same value, so numerator reduces to r^2 (r^2 - d^2) and
            // denominator to r^2 d^2; Math.Abs keeps the square root argument non-negative.
            double numerator = Math.Abs(r2 * r4 - r2 * dy2 - r4 * dx2);
            double denominator = Math.Abs(r2 * dy2 + r4 * dx2);
            double factor = Math.Sqrt(numerator / denominator);
            if (radius < 0)
                factor = -factor;
            double tempdx = factor * abradius * dy / abradius;
            double tempdy = -1 * factor * abradius * dx / abradius;
            var centerx = tempdx + 0.5 * (x1 + x2);
            var centery = tempdy + 0.5 * (y1 + y2);

            // U11, V11 and U21, V21 are unit vectors from the centre to the start and end points.
            // The sign of their cross product gives the turning sense, and a clockwise turn sets
            // the circle axis to -Z, so the edge follows the shorter arc. For centre (12, 5) the
            // cross product is 120/169, so the axis is +Z.
            double U11 = (dx - tempdx) / abradius;
            double V11 = (dy - tempdy) / abradius;
            double U21 = (-dx - tempdx) / abradius;
            double V21 = (-dy - tempdy) / abradius;
            double cosu = U11 * U21 + V11 * V21;
            double cosv = Math.Sqrt(U11 * U11 + V11 * V11) * Math.Sqrt(U21 * U21 + V21 * V21);
            double arcAngle = Math.Sign(U11 * V21 - V11 * U21) * Math.Acos(cosu / cosv);
            var arcedge = new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(centerx, centery, 0), arcAngle < 0 ? OC.DZ().Reversed() : OC.DZ()), abradius), lastpoint, currentPoint).Edge();
            return arcedge;
        }

        /// <summary>
        /// Builds up to two triangular prisms that trim the start and end at the given angles on
        /// one plane. They are drawn in the plane's local XY, with x along the length and y across
        /// the face up to profileheight, and extruded along the cut direction by profiledepth. An
        /// angle within 0.00001 of zero adds no cut. The horizontal leg is abs(tan(angle)) *
        /// profileheight, so 30 degrees with height 100 gives about 57.7.
        /// </summary>
        private List<OCTopoDS_Shape> GetChannelHeaderStartEndCutsOneFace(DSTVPlane plane, double startangle, double endangle, double profileheight, double profiledepth, double channelLength)
        {
            List<OCTopoDS_Shape> returnvalue = new List<OCTopoDS_Shape>();
            var transform = GetTransform(plane);
            if (!startangle.IsZero(0.00001))
            {
                double startshift = Math.Abs(Math.Tan(Math.PI / 180 * startangle) * profileheight);
                var startpoints = new List<OCgp_Pnt>
                {
                    new OCgp_Pnt(0,0,0).Transformed(transform),
                    new OCgp_Pnt(0,profileheight,0).Transformed(transform)
                };

                // The sign picks where the triangle's wide end sits: negative angles put it on y =
                // profileheight, positive ones on y = 0.
                if (startangle < 0)
                {
                    startpoints.Add(new OCgp_Pnt(startshift, profileheight, 0).Transformed(transform));
                }
                else
                {
                    startpoints.Add(new OCgp_Pnt(startshift, 0, 0).Transformed(transform));
                }
                // Repeating the first point closes the polygon, so WireFromPoints gives a closed
                // wire for MakeFace.
                startpoints.Add(new OCgp_Pnt(0,0,0).Transformed(transform));
                OCTopoDS_Shape cutstart = GetLineCutShapeFromPoints(startpoints, plane.CutDirection, profiledepth);
                if (cutstart != null)
                {
                    returnvalue.Add(cutstart);
                }
            }
            if (!endangle.IsZero(0.00001))
            {
                double endshift = Math.Abs(Math.Tan(Math.PI / 180 * endangle) * profileheight);
                var endpoints = new List<OCgp_Pnt> 
                { 
                    new OCgp_Pnt(channelLength, profileheight, 0).Transformed(transform),
                    new OCgp_Pnt(channelLength, 0, 0).Transformed(transform)
                };
                // At the end the choice is reversed: negative angles widen the triangle at y = 0
                // and positive ones at y = profileheight.
                if (endangle < 0)
                {
                    endpoints.Add(new OCgp_Pnt(channelLength - endshift, 0, 0).Transformed(transform));
                }
                else
                {
                    endpoints.Add(new OCgp_Pnt(channelLength - endshift, profileheight, 0).Transformed(transform));
                }
                endpoints.Add(new OCgp_Pnt(channelLength, profileheight, 0).Transformed(transform));
                OCTopoDS_Shape cutend = GetLineCutShapeFromPoints(endpoints, plane.CutDirection, profiledepth);
                if (cutend != null)
                {
                    returnvalue.Add(cutend);
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Fills the closed point polygon into a face and sweeps it along cutDirection scaled by
        /// depth.
        /// </summary>
        private OCTopoDS_Shape GetLineCutShapeFromPoints(IEnumerable<OCgp_Pnt> points, OCgp_Dir cutDirection, double depth)
        {
            var face = TopoCast.WireFromPoints(points).MakeFace();
            var direction = cutDirection.Multiply(depth);
            OCTopoDS_Shape shape = new OCBRepPrimAPI_MakePrism(face, direction).Shape();
            return shape;
        }

        private static PrivateFontCollection font_collection_ = new PrivateFontCollection();

        /// <summary>
        /// Gives each of the four channel planes its frame, 2D edge values and cut data; other
        /// plane types are left unchanged. WebFront and Behind lie in world XY at z = FlangeWidth
        /// and z = 0 and cut across the width toward each other. Top and Bottom lie at y =
        /// ProfileHeight and y = 0 and cut one flange thickness toward each other.
        /// </summary>
        private void AssignChannelReferenceFrames(List<DSTVPlane> planes, double profileheight, double flangewidth, double flangethickness)
        {
           
            foreach (var plane in planes)
            {
                if (plane.PlaneType == DSTVPlaneType.WebFront)
                {
                    plane.ReferenceFrame = new OCgp_Ax3(new OCgp_Pnt(0, 0, flangewidth), OCgp.DZ(), OCgp.DX());
                    plane.TopEdgeYValue2d = profileheight;
                    plane.BottomEdgeYValue2d = 0;
                    plane.CutDirection = OCgp.DZ().Reversed();
                    plane.CutDistance = flangewidth;
                }
                else if (plane.PlaneType == DSTVPlaneType.Behind)
                {
                    plane.ReferenceFrame = new OCgp_Ax3(new OCgp_Pnt(), OCgp.DZ(), OCgp.DX());
                    plane.TopEdgeYValue2d = profileheight;
                    plane.BottomEdgeYValue2d = 0;
                    plane.CutDirection = OCgp.DZ();
                    plane.CutDistance = flangewidth;
                }
                else if (plane.PlaneType == DSTVPlaneType.Top)
                {
                    // For Top and Bottom the frame's Y direction is main Y crossed with X, which
                    // is -Z. With BottomEdgeYValue2d = -FlangeWidth, a DSTV y of 0 lands at world
                    // z = FlangeWidth and y = FlangeWidth lands at z = 0.
                    plane.ReferenceFrame = new OCgp_Ax3(new OCgp_Pnt(0, profileheight, 0), OCgp.DY(), OCgp.DX());
                    plane.TopEdgeYValue2d = 0;
                    plane.BottomEdgeYValue2d = -flangewidth;
                    plane.CutDirection = OCgp.DY().Reversed();
                    plane.CutDistance = flangethickness;
                }
                else if (plane.PlaneType == DSTVPlaneType.Bottom)
                {
                    plane.ReferenceFrame = new OCgp_Ax3(new OCgp_Pnt(), OCgp.DY(), OCgp.DX());
                    plane.TopEdgeYValue2d = 0;
                    plane.BottomEdgeYValue2d = -flangewidth;
                    plane.CutDirection = OCgp.DY();
                    plane.CutDistance = flangethickness;
                }
            }
        }

        /// <summary>
        /// Maps a DSTV 2D point into the plane's local XY: x moves by contourAxialShift, y by the
        /// plane's BottomEdgeYValue2d, and z is 0.
        /// </summary>
        private OCgp_Pnt GetPointOnPlane(DSTVPointDimensionReferenceType dimensionReferenceType, OCgp_Pnt2d point, DSTVPlane plane, double contourAxialShift)
        {
            switch(dimensionReferenceType)
            {
                case (DSTVPointDimensionReferenceType.BottomEdge):
                    {
                        return new OCgp_Pnt(point.X() + contourAxialShift, point.Y() + plane.BottomEdgeYValue2d, 0);
                    }
                default:
                    {
                        return new OCgp_Pnt(point.X() + contourAxialShift, point.Y() + plane.BottomEdgeYValue2d, 0);
                    }
            }
        }

        /// <summary>
        /// SetTransformation from the standard axes to the plane frame converts world coordinates
        /// into frame coordinates. Inverting it gives the map that places a shape drawn in local XY
        /// onto the plane in world space; for WebFront, a local point (x, y, 0) goes to (x, y,
        /// FlangeWidth).
        /// </summary>
        private OCgp_Trsf GetTransform(DSTVPlane targetPlane)
        {
            OCgp_Trsf transformation = new OCgp_Trsf();
            transformation.SetTransformation(new OCgp_Ax3(new OCgp_Pnt(), OC.DZ(), OC.DX()), targetPlane.ReferenceFrame);
            transformation.Invert();
            return transformation;
        }

        
    }
}
