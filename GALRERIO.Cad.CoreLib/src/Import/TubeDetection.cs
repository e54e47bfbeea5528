/*
 * Decides whether a solid is a straight tube. It finds a candidate axis, slices the solid with
 * planes perpendicular to that axis, and requires a slice with exactly two closed wires forming a
 * circular or rectangular ring. Detect tries axes from coaxial cylindrical faces, longest first,
 * and falls back to the longest straight edge. For each axis it measures the extent along the
 * axis, searches for a slicing position, aligns the profile directions and reads the profile
 * dimensions. Optional bounding-box checks reject cross-sections wider than MaxBoundingBoxAllowed,
 * or more than 10 percent wider than the detected profile. Any exception yields an undetected
 * result.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using static GALRERIO.Cad.CCUtils.TopoExtensions;

namespace GALRERIO.Cad.CoreLib.Import
{
  public class TubeDetection
  {
    /// <summary>
    /// Longest distance possible between extruded items min/max
    /// </summary>
    public static double MaxBoundingBoxAllowed = 1200;

    /// <summary>
    /// Exceptions from any step are swallowed and reported as not detected.
    /// </summary>
    public static TubeDetectionResult Detect(OCTopoDS_Solid shape, bool checkBoundingBox = true)
    {
      try
      {
        return TryDetect(shape, checkBoundingBox);
      }
      catch
      {
        return new TubeDetectionResult() { IsDetected = false };
      }
    }
    private static TubeDetectionResult TryDetect(OCTopoDS_Solid shape, bool checkBoundingBox = true)
    {
      OCgp_Ax1 ax;
      double edgeLength;
      // Axes from cylindrical faces, ordered longest first.
      var list = FindTubeAxisCandidates(shape);
      // The straight-edge fallback is used only when the solid has no cylindrical faces.
      if (list.Count == 0)
      {
        var edge = OCUtils.FindLongestStraightEdge(shape);
        if (edge != null)
        {
          edgeLength = OCUtils.GetEdgeLength(edge);
          // Null for a closed edge; TryDetect then returns an undetected result for that
          // candidate.
          ax = GetAx1FromEdge(edge);
          list = new List<TubeAxisCandidate>()
          {
            new TubeAxisCandidate(){ Axis = ax, Length = edgeLength }
          };
        }
      }
      // The first axis that yields a detection is returned, so longer cylinders are preferred.
      foreach (var l in list)
      {
        var result = TryDetect(shape, l.Axis, l.Length, checkBoundingBox);
        if (result.IsDetected)
          return result;
      }
      // Undetected when there are no axis candidates or none succeeds.
      return new TubeDetectionResult();
    }
    public static bool IsStraightEdge(OCTopoDS_Edge edge)
    {
      var curve = OCUtils.GetCurveFromEdge(edge);
      // Straight means the edge's underlying curve is a line.
      return curve is OCGeom_Line;
    }
    /// <summary>
    /// Uses the default bounding-box check.
    /// </summary>
    private static TubeDetectionResult TryDetect(OCTopoDS_Solid shape, OCTopoDS_Edge longestEdge)
    {
      var length = OCUtils.GetEdgeLength(longestEdge);
      var ax = GetAx1FromEdge(longestEdge);
      return TryDetect(shape, ax, length);
    }
    private static List<TubeAxisCandidate> FindTubeAxisCandidates(OCTopoDS_Solid shape)
    {
      var result = new List<TubeAxisCandidate>();
      // Faces are taken from the end of the list and removed after use, so each face is handled in
      // one pass.
      var faces = shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE).ToList();
      while (faces.Count > 0)
      {
        var face = faces[faces.Count - 1];
        var surface = face.Surface();
        if (surface is OCGeom_RectangularTrimmedSurface)
        {
          // Trimmed surfaces are unwrapped so that a trimmed cylinder is still recognised.
          surface = (surface as OCGeom_RectangularTrimmedSurface).BasisSurface();
        }
        if (surface is OCGeom_CylindricalSurface)
        {
          double x1 = 0, x2 = 0, y1 = 0, y2 = 0;
          var cs = surface as OCGeom_CylindricalSurface;
          var ax = cs.Axis();

          // On a cylindrical surface V runs along the axis, so y2 - y1 below is the face's length
          // along the axis.
          face.UVBounds(ref x1, ref x2, ref y1, ref y2);
          var point = new OCgp_Pnt();
          cs.D0(x1, y1, point);
          var line = new OCGeom_Line(ax);
          // Moves the start point onto the cylinder axis, so the candidate axis passes through the
          // cylinder's centre line.
          point = OCUtils.ProjectPointOnLine(point, line);
          var axis = new OCgp_Ax1(point, ax.Direction());
          var cylinderLength = y2 - y1;
          var found = true;
          // Coaxial faces, such as the inner and outer wall of one tube, merge into one candidate.
          // The first axis found is kept, with the longest length seen.
          foreach(var r in result)
          {
            if(r.Axis.IsCoaxial(axis, 1e-7, 1e-7))
            {
              //Select longest cylinder
              found = false;
              if(cylinderLength > r.Length)
              {
                r.Length = cylinderLength;
              }
              break;
            }
          }
          if (found)
            result.Add(new TubeAxisCandidate()
            {
              Axis = axis,
              Length = cylinderLength
            });
        }
        faces.Remove(face);
      }
      // Longest first, so TryDetect tests the dominant cylinder before shorter ones.
      return result.OrderByDescending(x => x.Length).ToList();
    }
    /// <summary>
    /// Returns the axis of the cylindrical face with the largest V span; returns false and a null
    /// axis when there is none.
    /// </summary>
    private static bool FindLongestCilindricalEdge(OCTopoDS_Solid shape,
                                                   out OCgp_Ax1 ax, out double edgeLength)
    {
      // MinValue makes the first cylindrical face always replace the initial state.
      edgeLength = double.MinValue;
      ax = null;
      bool result = false;
      foreach (var f in shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
      {
        double x1 = 0,
               x2 = 0,
               y1 = 0,
               y2 = 0;
        var surface = f.Surface();

        if (surface is OCGeom_RectangularTrimmedSurface)
        {
          surface = (surface as OCGeom_RectangularTrimmedSurface).BasisSurface();
        }

        if (surface is OCGeom_CylindricalSurface)
        {
          var cs = surface as OCGeom_CylindricalSurface;
          var ax0 = cs.Axis();
          

          f.UVBounds(ref x1, ref x2, ref y1, ref y2);
          var length = y2 - y1;
          if (length > edgeLength)
          {
            var point = new OCgp_Pnt();
            cs.D0(x1, y1, point);
            var line = new OCGeom_Line(ax0);
            point = OCUtils.ProjectPointOnLine(point, line);
            ax = new OCgp_Ax1(point, ax0.Direction());
            edgeLength = length;
            result = true;
          }
        }
      }
      return result;
    }
    private static TubeDetectionResult TryDetect(OCTopoDS_Solid shape,
                                                  OCgp_Ax1 ax,
                                                  double edgeLength,
                                                  bool checkBoundingBox = true)
    {
      var result = new TubeDetectionResult();
      // A null axis comes from a closed edge in GetAx1FromEdge.
      if (ax == null)
      {
        return result;
      }
      if (checkBoundingBox)
      {
        // A cheap first rejection against the global limit, before any slicing.
        if (!BoundingboxValid(ax, shape, MaxBoundingBoxAllowed))
        {
          return result;
        }
      }
      double xmax, xmin;
      // xmin and xmax are signed positions along the axis, measured from its location.
      CalcMinMax(ax, shape, out xmin, out xmax);

      var locationResult = FindLocation(xmin, xmax, ax, shape, edgeLength);
      if (locationResult.LocationFound)
      {
        var faceResult = locationResult.FaceResult;

        if (faceResult.IsFound)
        {
          // Makes the profile's axis point the same way as ax before the end points are derived.
          CorrectDirections(ax, faceResult);

          var p = GetProfileInformation(faceResult.IntersectingFacesResult);
          if (p.IsDetermined)
          {
            // Projects the outer profile's location onto the planes at xmin and xmax, giving the
            // tube's start and end points.
            var points = GetStartEndPoints(ax, xmin, xmax, faceResult.IntersectingFacesResult);
            var f = faceResult.IntersectingProfileFace;
            // The result axis runs through the profile location rather than along the face or edge
            // that supplied ax. For example, an axis taken from an edge on the outer wall is
            // replaced by one through the profile.
            OCgp_Ax1 ax1 = new OCgp_Ax1(points[0], OCUtils.GetDir(points[0], points[1]));
            bool okOk = true;
            if (checkBoundingBox)
            {
              // A second, tighter check using the detected profile size.
              okOk = BoundingBoxOK(shape, ax1, p);
            }
            if (okOk)
              SetResultOK(shape, result, ax1, xmin, xmax, locationResult, points, f, p);
          }
        }
      }
      return result;
    }

    private static bool BoundingBoxOK(OCTopoDS_Solid shape, OCgp_Ax1 ax, DetectedProfileInfo p)
    {
      var bmax = MaxBoundingBoxAllowed;
      // Examples: a 40 x 20 rectangle gives sqrt(1600 + 400) = 44.72, times 1.1 = 49.19. A circle
      // with diameter 60 gives 66.
      if (p.IsRectangular || p.IsSquare)
      {
        bmax = Math.Sqrt(p.Width * p.Width + p.Height * p.Height);
      }
      else
      {
        bmax = p.Diameter;
      }
      bmax = bmax * 1.1;
      return BoundingboxValid(ax, shape, bmax);
    }

    private static bool BoundingboxValid(OCgp_Ax1 ax, OCTopoDS_Solid shape, double maxBox)
    {
      // Moves the shape so that ax maps onto the Z axis through the origin; the X and Y extents
      // are then measured across the tube axis.
      var ax31 = new OCgp_Ax3(ax.Location(), ax.Direction());
      var ax3 = new OCgp_Ax3(OCgp.Origin(), OCgp.DZ());
      var tr = new OCgp_Trsf();
      tr.SetDisplacement(ax31, ax3);
      shape = shape.Transformed(tr);

      var box = new OCBnd_Box();

      OCBRepBndLib.Add(shape, box, true);

      double xm = 0, xM = 0, ym = 0, yM = 0, zm = 0, zM = 0;
      ShapeInfo si = new ShapeInfo(shape);
      box = si.BoundingBox;
      // The extents are read from the ShapeInfo bounding box of the transformed shape.
      box.Get(ref xm, ref ym, ref zm, ref xM, ref yM, ref zM);
      var dx = Math.Abs(xM - xm);
      var dy = Math.Abs(yM - ym);
      // Only the X and Y extents are limited; the Z extent, which is the length along the axis, is
      // not checked.
      if (dx > maxBox)
        return false;

      if (dy > maxBox)
        return false;

      return true;
    }

    /// <summary>
    /// Correct up direction, make sure that both Axis' have the same direction
    /// </summary>
    /// <param name="ax"></param>
    /// <param name="faceResult"></param>
    private static void CorrectDirections(OCgp_Ax1 ax, IntersectingProfileFaceResult faceResult)
    {
      OCgp_Ax3 ax31 = faceResult.IntersectingFacesResult.Outer.Ax3;
      double tol = 0.1;
      // The directions are compared with an angular tolerance of 0.1. If they differ, the outer
      // direction is reversed and its X direction is kept.
      if (!ax31.Direction().IsEqual(ax.Direction(), tol))
      {
        ax31 = new OCgp_Ax3(ax31.Location(), ax31.Direction().Reversed(), ax31.XDirection());
        faceResult.IntersectingFacesResult.Outer.Ax3 = ax31;
      }
      // Inner and outer share the same Ax3 afterwards, so both profiles are oriented alike.
      faceResult.IntersectingFacesResult.Inner.Ax3 = faceResult.IntersectingFacesResult.Outer.Ax3;
    }

    private static void SetResultOK(OCTopoDS_Solid shape,
                                 TubeDetectionResult result, OCgp_Ax1 ax,
                                 double min, double max,
                                 LocationResult locationResult, OCgp_Pnt[] points,
                                 OCTopoDS_Shape face, DetectedProfileInfo p)
    {
      result.IsDetected = true;
      result.Shape = shape;
      result.IntersectingLocation = locationResult.Location;
      result.Points = points;
      result.IntersectingProfileFace = face;
      result.Ax1 = ax;
      result.XMax = max;
      result.XMin = min;
      result.ProfileInformation = p;
      result.LocationResult = locationResult;
    }

    public static void CalcMinMax(OCgp_Ax1 ax1, OCTopoDS_Shape shape,
                                                 out double xMin, out double xMax)
    {
      // NaN marks "no point seen yet"; a shape without edges leaves both values NaN.
      xMax = double.NaN;
      xMin = double.NaN;
      // The signed distance to a plane normal to the axis is the point's coordinate along the
      // axis. For an axis at the origin pointing along Z, with points from z = -10 to 490, the
      // result is xmin = -10 and xmax = 490.
      var plane = new OCgp_Pln(ax1.Location(), ax1.Direction());
      foreach (var p in shape.MapEdges().Shapes())
      {
        // Sampled points along each edge are measured, so curved edges count beyond their
        // vertices.
        foreach (var pnt in p.AsEdge().GetSegementatedEdge(0.5))
        {
          var d = OCUtils.SignedDistance(pnt, plane);
          if (double.IsNaN(xMax))
          {
            xMax = d;
            xMin = d;
          }
          else
          {
            xMax = d > xMax ? d : xMax;
            xMin = d < xMin ? d : xMin;
          }
        }
      }
    }
    /// <summary>
    /// Same as CalcMinMax but uses vertices only, so curved edges bulging past their vertices are
    /// not counted.
    /// </summary>
    public static void CalcMinMax_(OCgp_Ax1 ax1, OCTopoDS_Shape shape,
                                                 out double xMin, out double xMax)
    {
      xMax = double.NaN;
      xMin = double.NaN;
      var plane = new OCgp_Pln(ax1.Location(), ax1.Direction());
      OCTopExp_Explorer expVert = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_VERTEX, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
      while (expVert.More())
      {
        var d = OCUtils.SignedDistance(OCUtils.VertextToPnt(OCTopoDS.Vertex(expVert.Current())), plane);
        if (double.IsNaN(xMax))
        {
          xMax = d;
          xMin = d;
        }
        else
        {
          xMax = d > xMax ? d : xMax;
          xMin = d < xMin ? d : xMin;
        }
        expVert.Next();
      }
    }

    /// <summary>
    /// Create the intersection line between item and plane
    /// </summary>
    /// <param name="plane"></param>
    /// <param name="shape"></param>
    /// <returns></returns>
    public static List<OCTopoDS_Edge> GetIntersectionEdgesAt(OCgp_Pln plane, OCTopoDS_Shape shape)
    {
      List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
      try
      {
        // The shape is fixed with tolerances of 1e-3 before sectioning; if the fix does not
        // perform, the original shape is sectioned.
        var fixShape = new OCShapeFix_Shape(shape);
        fixShape.SetMaxTolerance(1e-3);
        fixShape.SetMinTolerance(1e-3);
        fixShape.SetPrecision(1e-3);
        if (fixShape.Perform(null))
        {
          shape = fixShape.Shape();
        }

        // Section with the plane, computing no p-curves and no approximation; edges are collected
        // only when the build is done.
        OCBRepAlgo_Section ex1 = new OCBRepAlgo_Section(shape, plane, false);
        ex1.ComputePCurveOn1(false);
        ex1.ComputePCurveOn2(false);
        ex1.Approximation(false);
        ex1.Build();
        if (ex1.IsDone())
        {
          edges.AddRange(ex1.Shape().Edges());
        }
      }
      catch
      {
      }
      // An exception during fixing or sectioning yields an empty list, which callers treat as no
      // section.
      return edges;
    }
    /// <summary>
    /// Create the intersection line between item and plane
    /// </summary>
    /// <param name="plane"></param>
    /// <param name="solid"></param>
    /// <returns></returns>
    public static List<OCTopoDS_Wire> GetIntersectionWiresAt(OCgp_Pln plane, OCTopoDS_Shape solid)
    {
      var edges = GetIntersectionEdgesAt(plane, solid);
      List<OCTopoDS_Wire> wires = null;

      wires = new List<OCTopoDS_Wire>();
      // Section edges whose ends lie within 0.001 of each other are joined into wires.
      edges.ConnectEdgesToWires(wires, 0.001, false);
      return wires;
    }

    /// <summary>
    /// Keeps only edges strictly longer than minLength.
    /// </summary>
    private static List<OCTopoDS_Edge> RemoveSmallEdges(IEnumerable<OCTopoDS_Edge> edges, double minLength)
    {
      var result = new List<OCTopoDS_Edge>();
      foreach (var p in edges)
      {
        var o = new EdgeInfo(p);
        if (o.EdgeLength > minLength)
        {
          result.Add(p);
        }
      }
      return result;
    }

    private static void DebugPrintEdges(IEnumerable<OCTopoDS_Edge> edges)
    {
      foreach (var p in edges)
      {
        var i = new EdgeInfo(p);
      }
    }
    /// <summary>
    /// Throws on null and returns null when the endpoints coincide within 0.001, as for a closed
    /// edge. Otherwise the axis runs from the first endpoint to the second.
    /// </summary>
    public static OCgp_Ax1 GetAx1FromEdge(OCTopoDS_Edge edge)
    {
      if (edge == null)
      {
        throw new ArgumentException("Invalid edge", "edge");
      }
      var c = OCUtils.GetCurveFromEdge(edge);
      OCgp_Pnt p1, p2;
      OCUtils.GetPointsOfEdge(edge, out p1, out p2);
      if (p1.IsEqual(p2, 0.001))
        return null;

      return new OCgp_Ax1(p1, OCUtils.GetDir(p1, p2));
    }

    public static double AreaOfFace(OCTopoDS_Face face)
    {
      OCGProp_GProps props = new OCGProp_GProps();

      // For surface properties, Mass is the face area.
      OCBRepGProp.SurfaceProperties(face, props);

      var m = props.Mass();
      return m;

    }

    /// <summary>
    /// Builds one face from the outer face with the inner wire as a hole. It counts as found only
    /// when that face's edges join into exactly two wires.
    /// </summary>
    public static IntersectingProfileFaceResult GetIntersectingProfileFaceAt(OCgp_Pln plane, OCTopoDS_Shape solid)
    {
      var result = new IntersectingProfileFaceResult();
      var r = GetIntersectingFacesAt(plane, solid);
      result.IntersectingFacesResult = r;
      if (!r.IsValid())
        return result;
      OCTopoDS_Shape face = null;
      var ex = new OCBRepBuilderAPI_MakeFace(r.OuterFace);
      ex.Add(r.Inner.Sorter.Wire);
      ex.Build();
      if (ex.IsDone())
        face = ex.Face();
      if (face != null)
      {
        List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>();
        OCUtils.ConnectEdgesToWires(face, wires, 0.001);
        if (wires.Count == 2)
        {
          result.IntersectingProfileFace = face;
          result.IsFound = true;
        }
      }
      return result;
    }
    public static OCgp_Pln GetPlaneAt(double x, OCgp_Ax1 ax1)
    {
      // The plane is normal to the axis and shifted x along its direction, matching the signed
      // distances from CalcMinMax; x = 250 gives a plane 250 units from the axis location.
      return new OCgp_Pln(ax1.Location(), ax1.Direction())
                .Translated(OCUtils.GetVec(ax1.Direction(), x));
    }

    public static bool IsValidIntersectingLocation(double x, OCgp_Ax1 ax1,
                                                            OCTopoDS_Shape solid,
                                                            LocationResult r)
    {
      var plane = GetPlaneAt(x, ax1);
      var result = GetIntersectingProfileFaceAt(plane, solid);
      // The caller's LocationResult receives the face result whether or not a profile was found.
      r.FaceResult = result;
      r.LocationFound = result.IsFound;
      if (result.IsFound)
      {
        r.LocationFound = true;
      }
      return r.LocationFound;
    }


    /// <summary>
    /// Only circular and rectangular outer profiles are determined; any other shape returns
    /// IsDetermined false.
    /// </summary>
    private static DetectedProfileInfo GetProfileInformation(IntersectingFacesResult r)
    {
      var result = new DetectedProfileInfo();
      result.IsDetermined = false;
      if (!r.IsValid())
        return result;
      if (r.Outer.IsCircular)
      {
        result.IsDetermined = true;
        result.IsCircular = true;
        // Is inner outer ?
        if (r.Outer.Radius - r.Inner.Radius < 0.0)
        {
          // reverse !
          var h = r.Outer;
          // Swaps the profiles so that Outer always has the larger radius.
          r.Outer = r.Inner;
          r.Inner = h;
        }
        // Each profile wire is replaced by one full circle taken from its first edge; if that edge
        // is not a circle, the cast yields null and the exception is caught in Detect.
        r.Inner.Sorter.Wire = GetCircularWire(r.Inner.Sorter.Wire);
        r.Outer.Sorter.Wire = GetCircularWire(r.Outer.Sorter.Wire);
        result.InnerWire = r.Inner.Sorter.Wire;
        result.OuterWire = r.Outer.Sorter.Wire;
        // Outer radius 30 and inner radius 27 give diameter 60 and wall thickness 3.
        result.Diameter = r.Outer.Radius * 2.0;
        result.Wallthickness = r.Outer.Radius - r.Inner.Radius;
        result.UpVector = r.Outer.Ax3.XDirection();
      }
      else if (r.Outer.IsRectangular)
      {
        result.IsDetermined = true;
        result.InnerWire = r.Inner.Sorter.Wire;
        result.OuterWire = r.Outer.Sorter.Wire;
        result.Width = r.Outer.Width;
        result.Height = r.Outer.Height;
        // Square and rectangular exclude each other: square when width equals height under
        // EqualValue's tolerance, rectangular otherwise.
        result.IsSquare = result.Width.EqualValue(result.Height);
        result.IsRectangular = !result.Width.EqualValue(result.Height);
        // Wall thickness comes from the widths only; an outer width of 40 and an inner width of 36
        // give 2.
        result.Wallthickness = 0.5 * (r.Outer.Width - r.Inner.Width);
        result.CornerRadius = 0;
        result.InnerCornerRadius = 0;
        if (r.Outer.Sorter.CircularEdges.Count > 0)
        {
          // The corner radius is read from the first circular edge pair only.
          result.CornerRadius = r.Outer.Sorter.GetCirclePairAtIndex(0).Key.Radius();
        }
        if (r.Inner.Sorter.CircularEdges.Count > 0)
        {
          result.InnerCornerRadius = r.Inner.Sorter.GetCirclePairAtIndex(0).Key.Radius();
        }
        result.UpVector = r.Outer.Ax3.XDirection();
      }
      return result;
    }

    private static OCTopoDS_Wire GetCircularWire(OCTopoDS_Wire wire)
    {
      var edges = new List<OCTopoDS_Edge>(wire.EdgesOfWire());
      var eb = new OCBRepBuilderAPI_MakeEdge((OCUtils.CurveFromEdge(edges[0]) as OCGeom_Circle).Circ());
      var wb = new OCBRepBuilderAPI_MakeWire(eb.Edge());

      return wb.Wire();
    }

    /// <summary>
    /// Find a ax1 location and the corresponding FaceResult
    /// </summary>
    /// <param name="xmin"></param>
    /// <param name="xmax"></param>
    /// <param name="ax1"></param>
    /// <param name="solid"></param>
    /// <param name="edgeLength"></param>
    /// <returns></returns>
    public static LocationResult FindLocation
      (double xmin, double xmax, OCgp_Ax1 ax1, OCTopoDS_Shape solid, double edgeLength)
    {
      // Tries fixed positions first: the middle, the quarter points, 6 units in from each end,
      // then the ends. For xmin 0 and xmax 100 that is 50, 75, 25, 94, 6, 0, 100, 100 and 0; the
      // last two repeat the ends.
      double dx = xmax - xmin;
      double x = xmin + 0.5 * dx;
      var test = new double[]{
        x,
        x + 0.25 * dx,
        x - 0.25 * dx,
        xmax - 6,
        xmin + 6,
        xmin, xmax,
        x + 0.5 * dx,
        x - 0.5 * dx
      };
      foreach (var v in test)
      {
        var result = IsValidLocation(v, ax1, solid);
        if (result.LocationFound)
        {
          return result;
        }
      }
      // Random positions follow when no fixed position works: 10 tries, or 5 when edgeLength is
      // strictly between 20 and 100.
      int count = 10;
      if (edgeLength > 20 && edgeLength < 100)
      {
        count = 5;
      }
      // Seeded with the current clock second, so the positions tried, and thus the outcome, can
      // differ between runs.
      var rnd = new Random(DateTime.Now.Second);
      for (int i = 0; i < count; i++)
      {
        var p = rnd.NextDouble();
        var result = IsValidLocation(xmin + p * (xmax - xmin), ax1, solid);
        if (result.LocationFound)
        {
          return result;
        }
      }
      // An empty result with LocationFound false means no position gave a valid profile.
      return new LocationResult();
    }

    private static LocationResult IsValidLocation(double x, OCgp_Ax1 ax1, OCTopoDS_Shape solid)
    {
      var result = new LocationResult();
      // Location and LocationFound are set only on success; otherwise the partly filled result is
      // returned.
      if (IsValidIntersectingLocation(x, ax1, solid, result))
      {
        result.Location = x;
        result.LocationFound = true;
      }
      return result;
    }

    public static OCgp_Ax1 GetAxisForStraightEdge(OCTopoDS_Edge edge)
    {
      var edgeCurve = OCUtils.GetCurveFromEdge(edge);
      OCgp_Pnt p1, p2;
      OCUtils.GetPointsOfEdge(edge, out p1, out p2);

      // Like GetAx1FromEdge but with no null or closed-edge check, so coincident endpoints are
      // passed to GetDir unchecked.
      return new OCgp_Ax1(p1, OCUtils.GetDir(p1, p2));
    }
    

    public static OCgp_Pnt[] GetStartEndPoints(OCgp_Ax1 ax,
                                                      double xmin,
                                                      double xmax,
                                                      IntersectingFacesResult r)
    {

      var outEdgeVal = r.Outer;
      var inEdgeVal = r.Inner;
      // Only the outer profile's location is used; the inner profile and edge data are not read.
      var loc = outEdgeVal.Ax3.Location();

      OCgp_Pln plane1 = GetPlaneAt(xmin, ax);
      OCgp_Pln plane2 = GetPlaneAt(xmax, ax);

      var p1 = OCUtils.ProjectPointOnPlane(loc, plane1);
      var p2 = OCUtils.ProjectPointOnPlane(loc, plane2);
      return new OCgp_Pnt[] { p1, p2 };
    }

    /// <summary>
    /// Find the intersection edge wires
    /// </summary>
    /// <param name="plane"></param>
    /// <param name="solid"></param>
    /// <returns></returns>
    public static IntersectingFacesResult GetIntersectingFacesAt(OCgp_Pln plane, OCTopoDS_Shape solid)
    {
      var wires = GetIntersectionWiresAt(plane, solid);

      var result = new IntersectingFacesResult();
      // Exactly two wires are required, one outer boundary and one hole; solid bars, open profiles
      // or profiles with several holes fail here.
      if (wires.Count != 2)
      {
        return result;
      }

      //Find outer wire
      var lengthOfFirstWire = WindingCoordinates.LengthOfWire(wires[0]);
      var lengthOfSecondWire = WindingCoordinates.LengthOfWire(wires[1]);

      //Check tolerance
      if (lengthOfFirstWire.EqualValue(lengthOfSecondWire))
      {
        return result;
      }

      // The longer perimeter is taken as the outer wire.
      var outerEdgeWire = lengthOfFirstWire > lengthOfSecondWire ? wires[0] : wires[1];
      var innerEdgeWire = lengthOfFirstWire < lengthOfSecondWire ? wires[0] : wires[1];

      var outerEdges = EdgeSorter.GetSortedEdges(outerEdgeWire);
      var innerEdges = EdgeSorter.GetSortedEdges(innerEdgeWire);

      var outerEdgesValid = EdgeValidator.Validate(outerEdges);
      var innerEdgesValid = EdgeValidator.Validate(innerEdges);

      result.Outer = outerEdgesValid;
      result.Inner = innerEdgesValid;
      // Faces are built only when both wire sets pass validation.
      if (!result.IsValid())
        return result;

      // The true argument restricts the faces to planar ones, which the section of a plane should
      // always give.
      var b = new OCBRepBuilderAPI_MakeFace(outerEdgeWire, true);
      result.OuterFace = b.Face();

      b = new OCBRepBuilderAPI_MakeFace(innerEdgeWire, true);
      result.InnerFace = b.Face();

      return result;
    }
  }
}
