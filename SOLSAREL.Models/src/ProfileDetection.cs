/*
 * Measures a shape along a given axis and slices it into planar profiles. GetPrismInfo moves the
 * shape into the axis frame and reads a bounding box there to get extents and base axes.
 * CrossSection cuts the shape with a plane at a distance along the mid axis and joins the section
 * edges into wires. It then builds a face and a center line through the section's center.
 * MakeProfile maps those wires into a local frame and turns them into an outer contour and at most
 * one hole. Helpers find the longest straight edge and add sampled edge points to a bounding box.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    using EdgeP = Tuple<OCTopoDS_Edge, double>;

    public static class ProfileDetection
    {
        public static PrismInfo GetPrismInfo(OCTopoDS_Shape shape, OCgp_Ax2 axis)
        {
            var xDir = axis.Direction();
            var yDir = axis.YDirection();
            var pl = axis.ToPlane();
            var trsf = new OCgp_Trsf();
            // The displacement maps the axis frame onto the standard frame, so in the transformed
            // shape the axis direction becomes Z and its X and Y directions become X and Y.
            trsf.SetDisplacement(axis.To3D(), new OCgp_Ax3());
            var invTrsf = trsf.Inverted();
            var transformShape = shape.Transformed(trsf);


            var shapeInfo = new ShapeInfo(transformShape);
            var min = shapeInfo.BoundingBox.CornerMin();
            var max = shapeInfo.BoundingBox.CornerMax();
            // For example, a local box spanning x 0..10, y 0..4 and z 2..52 gives Width 10, Height
            // 4 and Length 50.
            var length = max.X() - min.X();
            var height = max.Y() - min.Y();
            var z = min.Z();
            var lengths = max.Z() - z;
            var midX = min.X() + 0.5 * length;
            var midY = min.Y() + 0.5 * height;
            // The point at the box centre in X and Y and at the lowest Z is mapped back to model
            // space; in the example above it is (5,2,2) in the local frame.
            var midZpoint = new OCgp_Pnt(midX, midY, z).Transformed(invTrsf);

            var accMid = axis.Located(midZpoint);
            var axis2 = axis.Transformed(trsf);
            OCgp_Pnt p = axis2.Location();
            // In the local frame the axis sits at the origin, so setting Z slides it along its own
            // direction to the shape's lowest extent, such as (0,0,2) in the example.
            p.SetZ(z);
            axis2 = axis2.Located(p);
            axis2 = axis2.Transformed(invTrsf);
            return new PrismInfo(shape, axis2, accMid, length, height, lengths);

        }

        public static CrossSectionInfo CrossSection(PrismInfo info, double x)
        {
            OCgp_Pnt p = info.AxisAtMid.Location();
            p = p.Translated(info.AxisAtMid.Direction().ToVec(x));
            // The section plane uses the mid axis's orientation, so its normal is the prism
            // direction, and it lies x along that direction from the mid axis location.
            var plane = new OCGeom_Plane(info.AxisAtMid.Located(p).To3D());
            var pnts = Getintersection(info.Shape, plane);
            var compound = OCCBuilder.MakeCompound(pnts);

            var shapeInfo = new BoundsXYZ(OCIt.VerticesPoints(compound, OCTopAbs_ShapeEnum.TopAbs_SHAPE));
            OCGProp_GProps props = new OCGProp_GProps();
            OCBRepGProp.LinearProperties(compound, props);
            // The centre of the section is taken as the centre of the bounding box of all section
            // vertices.
            var center = shapeInfo.MidPoint();
            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetDisplacement(info.AxisAtMid.To3D(), new OCgp_Ax3());

            var invTrsf = trsf.Inverted();
            var axisAtMidTramsf = info.AxisAtMid.Transformed(trsf);
            var centerPoint = center.Transformed(trsf);
            // Shifting back by -x drops the section centre to the base plane. For example, a
            // centre at local (0,0,20) with x=20 becomes (0,0,0), and the line then runs up to
            // (0,0,Length).
            centerPoint = centerPoint.Translated(new OCgp_Vec(0, 0, -x));

            var rollEnd = centerPoint.Translated(new OCgp_Vec(0, 0, info.Length));
            var rollLine = centerPoint.MakeEdgeTo(rollEnd);

            axisAtMidTramsf = axisAtMidTramsf.Located(centerPoint);
            var axisAtX = axisAtMidTramsf.Transformed(invTrsf);
            var transformedLine = rollLine.Transformed(invTrsf);
            var face = MakeFace(pnts);

            var axis2 = info.AxisAtMid.Located(center);

            return new CrossSectionInfo(info, axisAtX, axis2, x, center, transformedLine, pnts.AsReadOnly(),face);

        }

        public static List<OCTopoDS_Wire> Getintersection(OCTopoDS_Shape shape, OCGeom_Plane plane)
        {
            var pnts = new List<OCTopoDS_Wire>();
            try
            {
                // Pcurves are not computed and approximation is on, so only 3D section edges are
                // produced before they are chained into wires.
                var section = new OCBRepAlgo_Section(shape, plane, false);
                section.ComputePCurveOn1(false);
                section.ComputePCurveOn2(false);
                section.Approximation(true);
                section.Build();

                // A failed build or any exception in the try leaves the list empty, so callers see
                // "no section".
                if (!section.IsDone())
                    return pnts;
                var edges = section.Shape().Edges();

                pnts.AddRange(edges.ConnectEdgesToWires());
            }
            catch
            {
            }
            return pnts;

        }

        public static OCTopoDS_Edge GetLongestLineEdge(OCTopoDS_Shape shape)
        {
            return FindLongEdge(shape.MapEdges().ToList<OCTopoDS_Edge>());
        }

        public static OCTopoDS_Edge FindLongEdge(IEnumerable<OCTopoDS_Edge> edges)
        {
            OCTopoDS_Edge retEdge = null;
            double len = 0;
            foreach (var edge in edges)
            {
                double first, last;
                // Only edges whose underlying curve is a line are measured. The length is the
                // distance between the ends of the edge's parameter range, and a strict comparison
                // keeps the first of equal lengths. With no line edges, the result is null.
                var curve = edge.Curve(out first, out last);
                OCGeom_Line line = curve as OCGeom_Line;
                if (line != null)
                {
                    OCgp_Pnt p1 = line.Value(first);
                    OCgp_Pnt p2 = line.Value(last);
                    var tempLen = p1.Distance(p2);
                    if (retEdge == null || tempLen > len)
                    {
                        retEdge = edge;
                        len = tempLen;
                    }
                }
            }

            return retEdge;
        }

        public static OCTopoDS_Face MakeFace(IEnumerable<OCTopoDS_Wire> wires)
        {
            var wireList = wires.ToList();
            // Only one wire, or two wires forming an outer boundary with a hole, are accepted.
            if (wireList.Count == 0 || wireList.Count > 2)
            {
                return null;
            }
            OCTopoDS_Wire wire1 = wireList[0];
            OCTopoDS_Wire wire2 = null;
            if (wireList.Count > 1)
                wire2 = wireList[1];

            return MakeFace(wire1, wire2);
        }

        public static OCTopoDS_Face MakeFace(OCTopoDS_Wire wire1, OCTopoDS_Wire wire2 = null)
        {
            OCTopoDS_Wire firstWire = wire1;
            OCTopoDS_Wire secondWire = wire2;
            if (wire2 != null)
            {
                var l1 = wire1.LengthOfWire();
                var l2 = wire2.LengthOfWire();
                // The longer wire becomes the outer boundary. For example, wires of length 40 and
                // 12 give a face from the 40 wire with the 12 wire cut out.
                if (l2 > l1)
                {
                    firstWire = wire2;
                    secondWire = wire1;
                }
            }

            var maker = new OCBRepBuilderAPI_MakeFace(firstWire);

            if (!maker.IsDone())
                return null;
            var face1 = maker.Face();
            if (secondWire == null)
            {
                return face1;
            }

            maker = new OCBRepBuilderAPI_MakeFace(secondWire);

            if (!maker.IsDone())
                return null;
            var face2 = maker.Face();

            OCBRepAlgoAPI_Cut cut = new OCBRepAlgoAPI_Cut(face1, face2);
            if (!cut.IsDone())
                return null;
            var faces = cut.Shape().Faces().ToList();
            // The cut must leave exactly one face bounded by two wires, meaning the inner wire
            // became a hole; any other result gives null.
            if (faces.Count == 1 && faces[0].Wires().Count() == 2)
                return faces[0];
            return null;

        }

        public static Profile2D MakeProfile(CrossSectionInfo crossSection)
        {
            var axis = crossSection.PrismInfo.Axis;
            var x = crossSection.XValue;
            // The section plane's origin is Axis moved x along its direction, and the wires are
            // mapped into that frame before becoming 2D contours.
            axis = axis.Translated(axis.Direction().ToVec(x));
            var trsf = new OCgp_Trsf();
            trsf.SetDisplacement(axis.To3D(), new OCgp_Ax3());

            var wires = crossSection.Wires;
            if (wires.Count == 0)
                return null;
            var profile = new Profile2D();
            profile.ProfileInfo = new ProfileInfo();
            profile.ProfileInfo.SizeX = crossSection.PrismInfo.Width;
            profile.ProfileInfo.SizeY = crossSection.PrismInfo.Height;
            profile.ProfileInfo.ProfileType = ProfileType.CountourContainHoles;
            if (wires.Count == 1)
            {
                var shape = wires[0];
                // A single open wire cannot bound a profile, so null is returned.
                if (!shape.Closed())
                    return null;
                shape = shape.Transformed(trsf, true).AsWire();
                Contour2D ctr = new Contour2D(shape);
                profile.AddOuterContour(ctr);
            }
            else
            {
                // With two or more wires only the first two are used, and the longer one becomes
                // the outer contour.
                var shape1 = wires[0].Transformed(trsf).AsWire();
                var shape2 = wires[1].Transformed(trsf).AsWire();
                var len1 = shape1.LengthOfWire();
                if (shape2.LengthOfWire() > len1)
                {

                    var tem = shape1;
                    shape1 = shape2;
                    shape2 = tem;
                }

                Contour2D ctr1 = new Contour2D(shape1);
                profile.AddOuterContour(ctr1);
                Contour2D ctr2 = new Contour2D(shape2);
                profile.AddInnerContour(ctr1, ctr2);
            }
            return profile;
        }

        #region 包围盒
        public static void AddBounds(OCBnd_Box bb, OCTopoDS_Edge edge, int nrOfsamplePoints = 100)
        {
            double first = 0, last = 0;
            var curve = edge.Curve(out first, out last);
            if (curve == null)
                return;

            // The parameters are put in ascending order so the sampling steps forward.
            if (first > last)
            {
                TCUtils.Swap(ref first, ref last);
            }

            int samplePoints = nrOfsamplePoints;
            if (curve is OCGeom_Line)
                samplePoints = 2;
            // A line is sampled only at its two ends. Other curves are sampled evenly; for
            // example, range 0..1 with 100 samples gives a step of 1/99, covering both ends.
            double step = (last - first) / (samplePoints - 1);
            double value = 0;
            for (int i = 0; i < samplePoints; i++)
            {

                value = first + i * step;
                var p = curve.Value(value);
                bb.Add(p);
            }


        }
        #endregion
    }
}
