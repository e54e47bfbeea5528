/*
 * Identity coordinate calculator for flat sketches that converts points with the To2D/To3D
 * extension helpers. The normal is always +Z, the origin is the global origin, and the surface is
 * not periodic, with Period 0. Unlike the revolved calculator, MakeSketch segments the edge with
 * the caller's deflection, maximum straight segment length and control flag.
 */
namespace GALRERIO.Cad.CoreLib;

using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

public class SurfaceCoordCalculator2D : ISurfaceCoordCalculator
{
    public bool Get3D(OCgp_Pnt2d wc, out OCgp_Pnt p, out OCgp_Dir normal)
    {
        p = wc.To3D();
        normal = OCgp.DZ();
        return true;
    }

    public OCgp_Pnt GetOrigin3D()
    {
        return OCgp.Origin();
    }

    public bool IsPeriodic()
    {
        return false;
    }

    public SketchOfEdge MakeSketch(OCTopoDS_Edge edge2D, SegmentationParameters segmentationParameters)
    {
        var sketch2dPoints = edge2D.GetSegementatedEdge(segmentationParameters.Deflection,
                segmentationParameters.MaximumStraightSegmentLength, segmentationParameters.WithControl)
            .EdgesFromPoints()
            .ToList();
        return SketchOfEdge.Make(edge2D, sketch2dPoints, this, segmentationParameters);
    }

    public double Period()
    {
        return 0;
    }

    public OCgp_Pnt2d To2D(OCgp_Pnt p)
    {
        return p.To2D();
    }

    public List<OCgp_Pnt2d> To2D(IEnumerable<OCgp_Pnt> points3D)
    {
        return points3D.To2D().ToList();
    }

    public SurfaceCoordinatePair To3D(OCgp_Pnt2d p2d)
    {
        OCgp_Pnt p3d = p2d.To3D();
        return new SurfaceCoordinatePair(p2d, p3d, OCgp.DZ());
    }

    public IEnumerable<OCgp_Pnt> To3D(IEnumerable<OCgp_Pnt2d> points2D)
    {
        return points2D.To3D();
    }
}
