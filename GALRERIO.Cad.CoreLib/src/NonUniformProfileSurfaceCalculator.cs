/*
 * Unrolls a solid of revolution whose radius varies along its axis onto a 2D plane and maps points
 * back. The x coordinate runs along the axis, and y runs around the circumference. The factories
 * wrap the private constructors and log any exception, returning null instead of throwing. The
 * constructors split the shape into outer and inner shells, then Init locates the axial extremes
 * P1 and P2 and rebuilds Axis from them. Init builds the two NonUniformProfileShell wrappers last,
 * handing them this calculator. Single-point conversions delegate to the outer shell, while the
 * sequence overload of To2D also unwraps crossings of the circumferential seam.
 */
namespace GALRERIO.Cad.CoreLib;

using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Logger;

public partial class NonUniformProfileSurfaceCalculator : ISurfaceCoordCalculator
{
    /// <summary>
    /// Any failure during shell detection, axis lookup or extreme-point measurement is logged here
    /// and turned into a null result.
    /// </summary>
    public static NonUniformProfileSurfaceCalculator? Make(OCTopoDS_Shape shape, bool reversed = false)
    {
        try
        {
            return new NonUniformProfileSurfaceCalculator(shape, reversed);
        }
        catch (Exception exception)
        {
            Logger.LogExeption(exception);
            return null;
        }
    }

    /// <summary>
    /// Uses the caller's axis instead of one found on the outer shell's faces; this path never
    /// swaps P1 and P2.
    /// </summary>
    public static NonUniformProfileSurfaceCalculator? Make(OCTopoDS_Shape shape, OCgp_Ax2 axis)
    {
        try
        {
            return new NonUniformProfileSurfaceCalculator(shape, axis);
        }
        catch (Exception exception)
        {
            Logger.LogExeption(exception);
            return null;
        }
    }

    public OCTopoDS_Shape Shape { get; }
    public OCTopoDS_Shape OuterShell { get; }
    public OCTopoDS_Shape InnerShell { get; }
    public NonUniformProfileShell NonUniformOuterShell { get; private set; }
    public NonUniformProfileShell NonUniformInnerShell { get; private set; }
    public OCgp_Ax2 Axis { get; private set; }
    public OCgp_Pln AxisPlane { get; private set; }
    public double Length { get; private set; }
    public OCgp_Pnt P1 { get; private set; }
    public OCgp_Pnt P2 { get; private set; }

    private NonUniformProfileSurfaceCalculator(OCTopoDS_Shape shape, OCgp_Ax2 axis)
    {
        Shape = shape;
        var shellDetection = ShellsDetect.Detect(shape, false);
        OuterShell = shellDetection.ShellFeature.OuterShell.Shell;
        InnerShell = shellDetection.ShellFeature.InnerShell.Shell;
        Init(axis, false);
    }

    private NonUniformProfileSurfaceCalculator(OCTopoDS_Shape shape, bool reversed = false)
    {
        Shape = shape;
        var shellDetection = ShellsDetect.Detect(shape, false);
        OuterShell = shellDetection.ShellFeature.OuterShell.Shell;
        InnerShell = shellDetection.ShellFeature.InnerShell.Shell;
        // The axis comes from the first cylindrical, conical or toroidal face found on the outer
        // shell.
        OCgp_Ax2? axis = GetAxis(OuterShell);
        Init(axis, reversed);
    }

    private void Init(OCgp_Ax2 axis, bool reversed)
    {
        OCgp_Pnt p1 = new OCgp_Pnt();
        OCgp_Pnt p2 = new OCgp_Pnt();
        TubeExtreme.GetExtremePointsUseEdgeDeflection(axis.Axis(), Shape, out p1, out p2, 0.1);
        // Swapping the extremes flips the axis direction built below, so x = 0 moves to the other
        // end of the part.
        if (reversed)
        {
            var @sw = p1;
            p1 = p2;
            p2 = @sw;
        }

        P1 = p1;
        P2 = p2;
        // The origin is moved to P1 and the main direction points at P2, so x runs from 0 at P1 to
        // Length at P2; the input axis only contributes its X direction as reference.
        Axis = new OCgp_Ax2(P1, P1.Direction(P2), axis.XDirection());
        AxisPlane = new OCgp_Pln(Axis.To3D());
        Length = P1.Distance(P2);
        // The shells are built after Axis, AxisPlane, Length, P1 and P2 are assigned, so those
        // values are already set when this instance is passed to them.
        NonUniformOuterShell = new NonUniformProfileShell(OuterShell, this);
        NonUniformInnerShell = new NonUniformProfileShell(InnerShell, this);
    }

    /// <summary>
    /// Surface types are tried in a fixed order: cylinder, then cone, then torus. A shell holding
    /// both a cylinder and a cone therefore uses the cylinder's axis. Only location and direction
    /// are copied, and null is returned when none of the three types is present.
    /// </summary>
    public static OCgp_Ax2? GetAxis(OCTopoDS_Shape shell)
    {
        var twoipleWithCyl = FindFaceBySurfaceType<OCGeom_CylindricalSurface>(shell);
        if (twoipleWithCyl != null)
        {
            var axis1 = twoipleWithCyl.Item2.Axis();
            return new OCgp_Ax2(axis1.Location(), axis1.Direction());
        }

        var twoipleWithCon = FindFaceBySurfaceType<OCGeom_ConicalSurface>(shell);
        if (twoipleWithCon != null)
        {
            var axis1 = twoipleWithCon.Item2.Axis();
            return new OCgp_Ax2(axis1.Location(), axis1.Direction());
        }

        var twoipleWithTor = FindFaceBySurfaceType<OCGeom_ToroidalSurface>(shell);
        if (twoipleWithTor != null)
        {
            var axis1 = twoipleWithTor.Item2.Axis();
            return new OCgp_Ax2(axis1.Location(), axis1.Direction());
        }

        return null;
    }

    /// <summary>
    /// Faces are only added to a new shell, not sewn together; an empty sequence yields an empty
    /// shell.
    /// </summary>
    public static OCTopoDS_Shell BuildShellFromFaces(IEnumerable<FaceInfo> faces)
    {
        var builder = new OCBRep_Builder();
        var shell = new OCTopoDS_Shell();
        builder.MakeShell(shell);

        foreach (var faceInfo in faces)
        {
            builder.Add(shell, faceInfo.Face);
        }

        return shell;
    }

    /// <summary>
    /// Each free boundary wire is keyed by the smaller of its Min and Max along Axis, measured with
    /// an extend of 2.0. Wires are then sorted largest key first. Example: wires keyed 0 and 95
    /// come back as the 95 wire, then the 0 wire.
    /// </summary>
    public List<OCTopoDS_Wire> GetSortedOuterFreeboundWires()
    {
        var freeboundWires = NonUniformOuterShell.FreeboundWires;
        List<Tuple<double, OCTopoDS_Wire>> tulp = new List<Tuple<double, OCTopoDS_Wire>>();
        var extend = 2.0;
        foreach (OCTopoDS_Wire wire in freeboundWires)
        {
            ShapeExtremeInfo extreme = TubeExtreme.GetExtremePointsUseEdgeDeflection(Axis.Axis(), wire, extend);
            var lenth = Math.Min(extreme.Max, extreme.Min);
            tulp.Add(new Tuple<double, OCTopoDS_Wire>(lenth, wire));
        }

        // The comparer puts w2 before w1, giving descending order.
        tulp.Sort((w1, w2) => { return w2.Item1.CompareTo(w1.Item1); });

        return tulp.ConvertAll(t => t.Item2);
    }

    /// <summary>
    /// Takes the neutral-line point at the start of the first surface section; First() throws if
    /// the outer shell has no sections.
    /// </summary>
    public OCgp_Pnt GetOrigin3D()
    {
        NonUniformSurfaceSection first = NonUniformOuterShell.SurfaceSections.First();
        return GetOuterRadius(first.X1).PoinOnNeutralLine;
    }

    public OCgp_Pnt2d To2D(OCgp_Pnt point3D)
    {
        return NonUniformOuterShell.To2D(point3D);
    }

    /// <summary>
    /// Returns true unconditionally; the point and normal come straight from To3D.
    /// </summary>
    public bool Get3D(OCgp_Pnt2d p2d, out OCgp_Pnt p3d, out OCgp_Dir normal3d)
    {
        var coordPair = To3D(p2d);
        p3d = coordPair.Point;
        normal3d = coordPair.Normal3D;
        return true;
    }

    /// <summary>
    /// Converts a polyline and keeps y continuous across the seam. Each point is first lifted by n
    /// circumferences (2πr at its own x). If adding or subtracting one more circumference brings it
    /// nearer to the previous point, a seam crossing is recorded. Example with circumference 100:
    /// previous y 98, new y 3. Here 103 is 5 away versus 95, so n becomes 1 and the point is stored
    /// at 103, preceded by an interpolated point at y 100.
    /// </summary>
    public List<OCgp_Pnt2d> To2D(IEnumerable<OCgp_Pnt> points3D)
    {
        // First() throws on an empty sequence, so callers must pass at least one point.
        var first = points3D.First();
        var last = points3D.Last();

        first.EqualPoint(last);
        var pi2 = 0.0;
        var n = 0.0;
        OCgp_Pnt2d? start = null;
        var ret = new List<OCgp_Pnt2d>();
        foreach (var p in points3D)
        {
            var p2d = To2D(p);

            // The circumference is recomputed per point because the radius depends on x.
            var r = GetOuterRadius(p2d.X()).Radius;
            pi2 = Math.PI * 2 * r;
            p2d.SetY(p2d.Y() + pi2 * n);
            if (start != null)
            {
                var firstY = p2d.Y();
                var firstX = p2d.X();

                var lastPlusY = firstY + pi2;
                var lastMin = firstY - pi2;

                var end = start.Y();
                var startX = start.X();

                if (Math.Abs(lastPlusY - end) < Math.Abs(firstY - end))
                {
                    n++; //上面的线
                    firstY = lastPlusY;
                    var newStart = new OCgp_Pnt2d(firstX, firstY);
                    // Upward crossing: n is already incremented, so the seam point is interpolated
                    // at y = circumference × new n.
                    var newStart1 = TubeSurfaceCoordCalculator.Interpolate(start, newStart, pi2 * n);
                    if (newStart1 != null)
                    {
                        ret.Add(newStart1);
                    }

                    ret.Add(newStart);
                    start = newStart;
                    //大于 第一个点的上面点
                }
                else if (Math.Abs(lastMin - end) < Math.Abs(firstY - end))
                {
                    firstY = lastMin;
                    var newStart = new OCgp_Pnt2d(firstX, firstY);
                    // Downward crossing: interpolation uses n before the decrement below. Example:
                    // previous y 2, new y 97, circumference 100 gives a seam point at 0, and the
                    // point is stored at -3.
                    var newStart1 = TubeSurfaceCoordCalculator.Interpolate(start, newStart, pi2 * n);
                    if (newStart1 != null)
                    {
                        ret.Add(newStart1);
                    }

                    ret.Add(newStart);
                    start = newStart;
                    // 大于 第一个点的下面点
                    n--; //下面的线
                }
                else
                {
                    // No seam crossing; the point is kept with the current lift.
                    ret.Add(p2d);
                    start = p2d;
                }
            }
            else
            {
                ret.Add(p2d);
                start = p2d;
            }
        }

        return ret;
    }

    public SurfaceCoordinatePair To3D(OCgp_Pnt2d p2d)
    {
        return NonUniformOuterShell.To3D(p2d);
    }

    public PointOnNonUniformShell GetOuterRadius(double x)
    {
        return NonUniformOuterShell.GetRadius(x);
    }

    /// <summary>
    /// Lazy: each point is converted only when the caller enumerates it.
    /// </summary>
    public IEnumerable<OCgp_Pnt> To3D(IEnumerable<OCgp_Pnt2d> points2D)
    {
        foreach (var p2d in points2D)
        {
            yield return To3D(p2d).Point;
        }
    }

    public SketchOfEdge? MakeSketch(OCTopoDS_Edge edge2D, SegmentationParameters segmentationParameters)
    {
        // Segmentation uses fixed arguments here; segmentationParameters is only forwarded to
        // SketchOfEdge.Make.
        var sketch2dPoints = edge2D.GetSegementatedEdge(1.0, 10, true)
            .EdgesFromPoints().ToList();
        return SketchOfEdge.Make(edge2D, sketch2dPoints, this, segmentationParameters);
    }
}
