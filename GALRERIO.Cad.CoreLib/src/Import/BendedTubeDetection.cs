/*
 * Recognises a bent tube in a solid. The outer and inner shells from shell detection are each
 * split into cylindrical and toroidal faces. Faces with matching keys in both shells are paired,
 * and each pair becomes a straight or bend part with end points on the tube's centre line. The
 * outer and inner radii give a circular profile, and the finished parts are ordered by
 * BendedTubeDetectCorrectOrientation. Any exception during detection gives a result with
 * IsDetected false, and MakeDebugShapes turns a result into labelled debug geometry.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class BendedTubeDetection
   {
      /// <summary>
      /// Running range of parameters that starts inverted, with Min at double.MaxValue and Max at
      /// double.MinValue, so the first joined value sets both ends; until something is joined, Min
      /// is greater than Max.
      /// </summary>
      class ParametersMaxMin
      {
         public void Join(double value)
         {
            Min = Math.Min(Min, value);
            Max = Math.Max(Max, value);
         }
         /// <summary>
         /// Widens this range by both ends of another range.
         /// </summary>
         public void Join(ParametersMaxMin other)
         {
            Join(other.Max);
            Join(other.Min);
         }
         public double Min = double.MaxValue;
         public double Max = double.MinValue;
      }

      /// <summary>
      /// Common data of a detected tube segment: its faces gathered into one shape and its two end
      /// points P1 and P2 on the tube's centre line.
      /// </summary>
      public class TubePart
      {
         // The shape of the part.
         public OCTopoDS_Shape Shape;
         public OCgp_Pnt       P1;
         public OCgp_Pnt       P2;

         /// <summary>
         /// The base part only swaps its end points; derived parts also adjust their orientation
         /// data.
         /// </summary>
         internal virtual void Reverse()
         {
            BendedTubeDetection.Swap(ref P1, ref P2);
         }
      }

      /// <summary>
      /// Straight segment whose end points lie on the cylinder axis.
      /// </summary>
      public class TubeStraightPart : TubePart
      {
         public OCgp_Dir UpDir;
      }
      /// <summary>
      /// Describes a Bendded Tube
      /// It is a part where the curve is a arc with a radius.
      /// </summary>
      public class TubeBendPart : TubePart
      {
         // Axis on center of toroidal surface as described by the construction
         // P1, P2, and Diameter
         public OCgp_Ax2 AxisOnCenter;
         /// <summary>
         /// Major radius of the torus, which is the bend radius measured to the tube's centre line.
         /// </summary>
         public double Radius;

         /// <summary>
         /// Besides swapping the end points, the axis direction is flipped and its X direction is
         /// re-aimed at the new P1. The new start then sits at angle zero around the bend centre,
         /// and the old P1 lies at the positive angle where P2 was before.
         /// </summary>
         internal override void Reverse()
         {
            base.Reverse();
            var axPoint = AxisOnCenter.Location();
            var axDir = AxisOnCenter.Direction().Reversed();
            var axXDir = axPoint.Direction(P1);
            AxisOnCenter = new OCgp_Ax2(axPoint, axDir, axXDir);
         }
      }

      /// <summary>
      /// Wraps TryDetect so that any exception becomes an undetected result instead of propagating
      /// to the caller.
      /// </summary>
      public static BendedTubeDetectionResult Detect(ShellsDetection shell)
      {
         try
         {
            return TryDetect(shell);
         } catch
         {
            BendedTubeDetectionResult ret = new BendedTubeDetectionResult();
            ret.IsDetected = false;
            return ret;
         }
      }

      public static BendedTubeDetectionResult Detect(OCTopoDS_Solid shape)
      {
         // Entry point that first detects the shells of the solid and then runs the shell-based
         // detection.
         return Detect(ShellsDetect.Detect(shape, false));
      }

      /// <summary>
      /// Each step can end detection early with IsDetected still false; it becomes true only after
      /// all parts are built and ordered.
      /// </summary>
      private static BendedTubeDetectionResult TryDetect(ShellsDetection shells)
      {
         BendedTubeDetectionResult ret = new BendedTubeDetectionResult();
         ret.IsDetected = false;

         if (!shells.IsDetected)
            return ret;

         // Each shell is split into cylindrical and toroidal parts; if either shell does not give
         // a valid part set, detection stops.
         PartDictionary outerParts = GetSortedParts(shells.ShellFeature.OuterShell);
         if (!outerParts.IsValid)
            return ret;
         PartDictionary innerParts = GetSortedParts(shells.ShellFeature.InnerShell);
         if (!innerParts.IsValid)
            return ret;

         // Only parts present in both shells are kept.
         List<TubePartFaces> combinedFaces = CombineParts(outerParts, innerParts);

         DetectedProfileInfo profile = new DetectedProfileInfo();
         profile.IsDetermined = true;
         profile.IsCircular = true;
         // The profile comes from the radii: for example, outer radius 10 and inner radius 8 give
         // diameter 20 and wall thickness 2. Both wires are circles around the origin in the XY
         // plane.
         profile.Diameter = 2 * outerParts.Radius;
         profile.Wallthickness = outerParts.Radius - innerParts.Radius;
         profile.OuterWire = MakeCircleWire2D(outerParts.Radius);
         profile.InnerWire = MakeCircleWire2D(innerParts.Radius);

         ret.ProfileInformation = profile;

         ret.Parts = new List<TubePart>();
         foreach (var part in combinedFaces)
         {
            // Parts whose end points coincide come back null and are left out.
            TubePart newPart = MakeSinglePart(part, shells);
            if (newPart != null)
               ret.Parts.Add(newPart);
         }
         // The parts are ordered only after every part has been built.
         ret.Parts = BendedTubeDetectCorrectOrientation.OrderParts(ret.Parts);

         ret.IsDetected = true;

         return ret;
      }

      /// <summary>
      /// Pairs outer and inner faces by key. An outer part with no inner part under the same key is
      /// dropped, and inner parts without an outer match are never visited.
      /// </summary>
      private static List<TubePartFaces> CombineParts (PartDictionary outerParts, PartDictionary innerParts)
      {
         List<TubePartFaces> ret = new List<TubePartFaces>();
         foreach (var outerPart in outerParts)
         {
            if (innerParts.ContainsKey(outerPart.Key))
            {
               TubePartFaces combined = new TubePartFaces
               {
                  Outer = outerPart.Value,
                  Inner = innerParts[outerPart.Key]
               };
               ret.Add ( combined );
            }
         }
         return ret;
      }

      /// <summary>
      /// Returns the parameter of the point on the curve nearest to p.
      /// </summary>
      private static double GetParam(OCGeom_Curve curve, OCgp_Pnt p)
      {
         var projector = new OCGeomAPI_ProjectPointOnCurve(p, curve);
         return projector.LowerDistanceParameter();
      }

      /// <summary>
      /// Projects each vertex onto the curve and collects the range of the nearest-point
      /// parameters. When handlePeriodic is set and the curve is periodic, parameters beyond half
      /// the period are shifted down by one period so that a range crossing zero stays contiguous.
      /// For example, on a circle with period 2π, vertices at 6.11 and 0.17 give the range -0.17 to
      /// 0.17 instead of 0.17 to 6.11.
      /// </summary>
      private static ParametersMaxMin GetParams(OCGeom_Curve curve, IEnumerable<FaceVertexInfo> vertices, bool handlePeriodic)
      {
         ParametersMaxMin ret = new ParametersMaxMin();
         foreach (var v in vertices)
         {
            var proj2 = new OCGeomAPI_ProjectPointOnCurve(v.Point, curve);
            var param = proj2.LowerDistanceParameter();
            if (handlePeriodic && curve.IsPeriodic())
            {
               double period = curve.Period();
               if (param > 0.5 * period)
               {
                  param -= period;
               }
            }
            ret.Join(param);
         }
         return ret;
      }

      // Make the shape for a part
      private static TubePart MakeSinglePart(TubePartFaces partFaces, ShellsDetection shells)
      {
         // The first outer face decides whether a bend part or a straight part is built.
         var part = partFaces.Outer.FirstOrDefault();

         FaceInfo face = part.FaceInfo;
         if (part.IsToroidal)
         {
            // The torus position and major radius define the circle built next, which is the
            // centre line of the bend.
            OCgp_Torus torus = part.Toroidal.Torus();

            // Determine parameter value
            OCGeom_Circle circleOnSurace = new OCGeom_Circle(torus.Position().Ax2(), torus.MajorRadius());

            ParametersMaxMin minMaxParams = null;
            if (partFaces.Outer.Count > 0)
            {
               // Range of parameters over the vertices of all outer faces, with the wrap-around at
               // zero handled.
               minMaxParams = GetMaxMinParams(circleOnSurace, partFaces.Outer);
            }
            else { minMaxParams = GetParams(circleOnSurace, face.Vertices, false); }

            // The end points are the centre-line points at the lowest and highest parameter.
            TubeBendPart tubePart = new TubeBendPart
            {
               P1 = circleOnSurace.Value(minMaxParams.Min),
               P2 = circleOnSurace.Value(minMaxParams.Max)
            };
            tubePart.Radius = torus.MajorRadius();

            // Determine Axis
            OCgp_Dir axisDirection = torus.Position().Direction();
            OCgp_Pnt axisPnt = torus.Position().Location();

            var pr = part.FaceInfo.GetPropsAtMid();
            double midParam = GetParam(circleOnSurace, pr.Value());
            if (minMaxParams.Max - minMaxParams.Min > Math.PI)
            {
               // BestFit went cross the x-axis
               // Therefore the parametrisation goes from pi < x < 2 pi and 0 < x < pi
               // Swapping p1 and p2 results in consistent parametrisation
               Swap(ref tubePart.P1, ref tubePart.P2);
            }

            // The axis sits at the torus centre, points along the torus axis and has its X
            // direction towards P1, so P1 lies at angle zero of AxisOnCenter.
            OCgp_Dir referenceDirection = OCUtils.GetDir(axisPnt, tubePart.P1);
            OCgp_Ax2 axis = new OCgp_Ax2(axisPnt, axisDirection, referenceDirection);
            tubePart.AxisOnCenter = axis;
            tubePart.Shape = MakePartShapeFromFaces(partFaces, shells);

            return tubePart;
         }
         else
         {
            // A line (with parameter) is defined in FaceInfo for the cylindrical feature
            // It holds merged vertices of all faces that possess a line on the cylindrical surface

            var line = new OCGeom_Line(new OCgp_Lin(part.Cylindrical.Axis()));
            // Projecting the vertices onto the axis line gives the extreme axial positions. For
            // example, vertices at axial parameters 0, 40 and 120 give P1 at 0 and P2 at 120.
            ParametersMaxMin minMaxParams = GetParams(line, face.Vertices, false);

            TubeStraightPart tubePart = new TubeStraightPart
            {
               P1 = line.Value(minMaxParams.Min),
               P2 = line.Value(minMaxParams.Max)
            };
            // Coinciding end points mean the part has no length; it is not built and null is
            // returned.
            if (!tubePart.P1.EqualPoint( tubePart.P2))
            {
               tubePart.UpDir = OCUtils.GetNormal(tubePart.P1, tubePart.P2);
               tubePart.Shape = MakePartShapeFromFaces(partFaces, shells);
               return tubePart;
            }
         }
         return null;
      }

      // Determine maxima / minima in parameters as occupied by the given faces on the circle
      private static ParametersMaxMin GetMaxMinParamsCircle(OCGeom_Circle circle, List<FaceSurfaceInfo> outer)
      {
         double? minAngle = null; double? maxAngle = null;
         double? param1 = null; double? param2 = null;
         ParametersMaxMin res = new ParametersMaxMin();

         OCgp_Dir zDirInCircle = circle.Axis().Direction();
         OCgp_Dir referenceDir = circle.XAxis().Direction();
         OCgp_Pnt center = circle.Axis().Location();
         foreach (var face in outer)
         {
            foreach (var v in face.FaceInfo.Face.MapVertex().IterateMap<OCTopoDS_Vertex>().ToList())
            {
               var proj = new OCGeomAPI_ProjectPointOnCurve(v.ToPoint(), circle);
               var r = proj.LowerDistanceParameter();
               var point = circle.Value(r);
               var dirFromCenterToPoint = center.Direction(point);

               double angle = referenceDir.AngleWithRef(dirFromCenterToPoint, zDirInCircle);

               if (!minAngle.HasValue || angle < minAngle.Value)
               {
                  minAngle = angle;
                  param1 = r;
               }
               if (!maxAngle.HasValue || angle > maxAngle.Value)
               {
                  maxAngle = angle;
                  param2 = r;
               }
            }
         }
         res.Join(param1.Value);
         res.Join(param2.Value);
         return res;
      }

      private static ParametersMaxMin GetMaxMinParams(OCGeom_Circle curve, List<FaceSurfaceInfo> outer)
      {
         ParametersMaxMin res = new ParametersMaxMin();
         foreach (var face in outer)
         {
            ParametersMaxMin minMax = GetParams(curve, face.FaceInfo.Vertices, true);
            res.Join(minMax);
         }
         return res;
      }

      private static void Swap(ref OCgp_Pnt p1, ref OCgp_Pnt p2)
      {
         OCgp_Pnt bak = p1;
         p1 = p2;
         p2 = bak;
      }

      private static bool IsBetween(double min, double max, double value)
      {
         return ((value >= min) && (value <= max));
      }

      // Collect faces in a shape
      private static OCTopoDS_Shape MakePartShapeFromFaces(TubePartFaces part, ShellsDetection shells)
      {
         // The part's outer and inner faces go into one compound, together with the side shell of
         // each hole that touches the part.
         var ret = OCCBuilder.MakeCompound();
         OCCBuilder.Add(ret, part.OuterFaces());
         OCCBuilder.Add(ret, part.InnerFaces());

         foreach (var hole in shells.Holes)
         {
            ShapeInfo holeInfo = new ShapeInfo(hole.SideShell);
            if (part.IsConnected(holeInfo))
            {
               OCCBuilder.Add(ret, hole.SideShell);
            }
         }
         return ret;
      }

      private static OCTopoDS_Wire MakeCircleWire2D(double radius)
      {
         // Builds one full circle of the given radius around the origin in the XY plane, with the
         // X axis as reference, and returns it as a single-edge wire.
         var edge1 = new OCBRepBuilderAPI_MakeEdge(new OCGeom_Circle(new OCgp_Ax2(OCgp.Origin(), OCgp.DZ(), OCgp.DX()), radius)).Edge();
         var builderWire = new OCBRepBuilderAPI_MakeWire();
         builderWire.Add(edge1);
         return builderWire.Wire();
      }

      /// <summary>
      /// Files each face of the shell under its cylindrical surface or, failing that, its toroidal
      /// one. Faces that are neither are ignored here, and PartDictionary decides whether the
      /// result is valid.
      /// </summary>
      public static PartDictionary GetSortedParts(ShellData shell)
      {
         PartDictionary ret = new PartDictionary();
         foreach (var face in shell.ShellInfo.Faces)
         {
            var cyl = BendingFaceSorter.GetCilindrical(face);
            var tor = BendingFaceSorter.GetToroidal(face);
            if (cyl != null)
            {
               ret.Add(new FaceSurfaceInfo(face, face.Surface, cyl));
            }
            else if (tor != null)
            {
               ret.Add(new FaceSurfaceInfo(face, face.Surface, tor));
            }
         }
         return ret;

      }



      /// <summary>
      /// Builds a debug tree holding the profile wires and, for each part, its shape, P1 in red and
      /// P2 in blue. Bend parts also get the centre axis and the radius with three decimals;
      /// straight parts get the UpDir axis at P1.
      /// </summary>
      public static DebugShapes MakeDebugShapes(BendedTubeDetectionResult detection)
      {
         DebugShapes ret = new DebugShapes("BendedTubeDetection");
         if (detection.IsDetected)
         {
            var profile = ret.AddSubShape("profile");
            profile.AddShape("InnerWire", detection.ProfileInformation.InnerWire);
            profile.AddShape("OuterWire", detection.ProfileInformation.OuterWire);
            var parts = detection.Parts;
            foreach (var part in detection.Parts)
            {
               // Part names are 1-based: for example, the first part becomes "Part1 " followed by
               // its ToString text.
               var subDeb = ret.AddSubShape("Part" + (parts.IndexOf(part) + 1) + " " + part.ToString());
               subDeb.AddShape("Shape", part.Shape);
               subDeb.AddPoint("P1",part.P1, 5, Color.Red);
               subDeb.AddPoint("P2",part.P2, 5, Color.Blue);
               if (part is TubeBendPart)
               {
                  var bendpart = part as TubeBendPart;
                  subDeb.AddAxis3("AxisOnCenter", bendpart.AxisOnCenter.To3D(), 10);
                  subDeb.Addlabel(bendpart.AxisOnCenter.Location(), bendpart.Radius.ToString("F3"), 5);
               }
               else
               {
                  var straight = part as TubeStraightPart;
                  subDeb.AddAxis("UpDir", new OCgp_Ax1(straight.P1, straight.UpDir), 5);
               }
            }
         } else {
            // An undetected result gets a single empty entry as a marker.
            ret.AddShape("NOT DETECTED", null);
        }
        return ret;
      }

   }
}
