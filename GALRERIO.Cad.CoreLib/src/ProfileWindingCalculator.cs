/*
 * Maps between 3D points on a constant-profile tube and winding coordinates for its inner or outer
 * contour. The transform takes the tube's first point, direction and up vector to the origin, Z
 * and Y. Forward mapping shifts the winding y by the neutral-line offset and wraps it into one
 * period. It then evaluates the contour curve, maps back with the inverse transform and moves
 * along the tube by x. Reverse mapping projects into that XY frame, finds the contour parameter,
 * removes the offset and wraps. The axial distance comes from the signed distance to the tube
 * plane.
 */
namespace GALRERIO.Cad.CoreLib;

using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

public class ProfileWindingCalculator
{
    public enum InnerOrOuterType
    {
        Inner,
        Outer
    }

    public OCgp_Trsf TransFormationXY { get; }

    public OCgp_Trsf InversedTransFormationXY { get; }

    public TubeData TubeData { get; }
    public NeutralLineOfTubeData NeutralLineData { get; }
    public InnerOrOuterType CalculatorInnerOrOuterType { get; }

    public double WindingLength => contour.Period;

    private Contour2D contour;

    public ProfileWindingCalculator(TubeData tubeData, InnerOrOuterType type)
    {
        this.TubeData = tubeData;
        CalculatorInnerOrOuterType = type;
        if (type == InnerOrOuterType.Outer)
        {
            this.contour = tubeData.Profile.OuterContour;
        }
        else
        {
            this.contour = tubeData.Profile.InnerContour;
        }

        this.TransFormationXY = GALRERIO.Cad.CCUtils.OCUtils.GetTransformation(this.TubeData.Point(0), BELTETRA.OCDotNet.OCgp.Origin(), this.TubeData.Dir, BELTETRA.OCDotNet.OCgp.DZ(), this.TubeData.UpVector, BELTETRA.OCDotNet.OCgp.DY());
        this.InversedTransFormationXY = this.TransFormationXY.Inverted();
        // The neutral-line data supplies PeriodOffset, which both mapping directions add or remove
        // so they stay inverse to each other.
        this.NeutralLineData = new NeutralLineOfTubeData(this.contour, tubeData.Point(0), tubeData.UpVector, this.TransFormationXY);
    }

    public SurfaceCoordinatePair? GetSurfaceCoordinate(OCgp_Pnt2d windingCoordinate)
    {
        OCgp_Pnt? pntOnSurface;
        OCgp_Dir? normalToSurface;
        if (this.GetSurfaceCoordinate(windingCoordinate, out pntOnSurface, out normalToSurface))
        {
            return new SurfaceCoordinatePair(windingCoordinate, pntOnSurface, normalToSurface);
        }

        return null;
    }

    /// <summary>
    /// 用新的缠绕坐标替换2D坐标
    /// </summary>
    public bool GetSurfaceCoordinate(OCgp_Pnt2d windingCoord, out OCgp_Pnt? pntOnSurface, out OCgp_Dir? normalToSurface)
    {
        // Returns true whenever no exception is thrown.
        normalToSurface = null;
        pntOnSurface = null;
        //先得到该点周长方向上的偏移值
        double periodOffset = this.NeutralLineData.PeriodOffset;
        OCgp_Pnt2d tempWindingCoord = new OCgp_Pnt2d(windingCoord.X(), windingCoord.Y() + periodOffset);
        //得到当前坐标的缠绕长度 
        double period = this.contour.Period;

        //计算出该坐标对应到NeutralLine的缠绕坐标
        double y = tempWindingCoord.Y();

        // Wraps y into [0, period]; values within tolerance of 0 or period are left as they are.
        // Example with period 100: -30 becomes 70, and 250 becomes 150 and then 50.
        while (!y.IsZero() && y < 0)
        {
            y += period;
        }

        while (!y.EqualValue(period) && y > period)
        {
            y -= period;
        }

        //开始求pt和normal
        var s = this.contour.CompCurve;

        //拿到变换矩阵
        var trsf = this.InversedTransFormationXY;
        //主向量
        var main = this.TubeData.Dir;
        //点与法向量
        OCgp_Pnt p0 = new OCgp_Pnt();
        OCgp_Vec V1 = new OCgp_Vec();
        // The tangent crossed with Z lies in the profile plane. For a counter-clockwise contour it
        // points away from the enclosed region, and the reversal below gives the same side for
        // clockwise contours.
        s.D1(y, p0, V1);
        var tmp = V1.ToDir();
        normalToSurface = tmp.Crossed(OCgp.DZ());
        normalToSurface = normalToSurface.Transformed(trsf);

        if (this.contour.IsClockWise())
        {
            normalToSurface.Reverse();
        }
        pntOnSurface = p0.Transformed(trsf);
        // The axial winding coordinate becomes a shift along the tube direction.
        pntOnSurface = GALRERIO.Cad.CCUtils.OCUtils.MovePoint(pntOnSurface, main, tempWindingCoord.X());

        return true;
    }

    /// <summary>
    /// 求该点在轮廓上最近点对应的二维坐标
    /// </summary>
    public OCgp_Pnt2d GetPointOnProfileWire(OCgp_Pnt pointOnOuterShell)
    {
        // 1. 在轮廓上找到该点对应的投影点，得到投影点的缠绕坐标(param)
        OCgp_Pnt projected;
        double param;
        this.GetPointOnProfile(pointOnOuterShell, out projected, out param);
        return projected.To2D();
    }

    //计算偏差量
    public double GetPointOnProfile(OCgp_Pnt pointOnTube, out OCgp_Pnt? projected, out double param)
    {
        projected = new OCgp_Pnt();
        param = 0.0;
        OCgp_Pnt pt1 = this.TransformToXY(pointOnTube);
        return new OCShapeAnalysis_Curve().Project(contour.CompCurve, pt1, .01, projected, ref param);
    }

    public OCgp_Pnt TransformToXY(OCgp_Pnt pointOnTube)
    {
        // Projecting onto the tube plane first removes the axial component, so only the
        // cross-section position is transformed.
        OCgp_Pnt pt = GALRERIO.Cad.CCUtils.OCUtils.ProjectPointOnPlane(pointOnTube, this.TubeData.Plane);
        pt = pt.Transformed(this.TransFormationXY);
        return pt;
    }

    /// <summary>
    /// True when the point's cross-section projection lies within tolerance of the contour,
    /// whatever its axial position.
    /// </summary>
    public bool IsOnProfile(OCgp_Pnt pointOnTube, double tolerance = 0.001, OCTopoDS_Face? face = null)
    {
        OCgp_Pnt2d wc = this.TransformToXY(pointOnTube).To2D();
        OCgp_Pnt? pd;
        double pm;
        var dist = this.GetPointOnProfile(pointOnTube, out pd, out pm);
        return dist < tolerance;
    }

    /// <summary>
    /// The result is (axial signed distance, wrapped contour parameter minus offset), in that
    /// order. This matches the (x, y) layout GetSurfaceCoordinate expects.
    /// </summary>
    public OCgp_Pnt2d GetWindingCoordinate(OCgp_Pnt pointOnTube)
    {
        OCgp_Pnt? projected;
        double param;
        this.GetPointOnProfile(pointOnTube, out projected, out param);

        //2. 将TubePointon加上periodoffset,得到winding new TubePointonsurface
        double period = this.contour.Period;

        double periodOffset = this.NeutralLineData.PeriodOffset;
        var plane = this.TubeData.Plane;
        var x = param;

        var y = GALRERIO.Cad.CCUtils.OCUtils.SignedDistance(pointOnTube, plane);

        //屏蔽PeriodOffset，保证其坐标都在顶段
        x -= periodOffset;
        while (!x.IsZero() && x < 0)
        {
            x += period;
        }

        while (!x.EqualValue(period) && x > period)
        {
            x -= period;
        }

        return new OCgp_Pnt2d(y, x);
    }

    /// <summary>
    /// Lazy; the bool overload always succeeds, so each pair here is non-null.
    /// </summary>
    public IEnumerable<OCgp_Pnt> GetSurfaceCoordinates(IEnumerable<OCgp_Pnt2d> points2D)
    {
        foreach (OCgp_Pnt2d pntWC in points2D)
        {
            SurfaceCoordinatePair surfaceCoordinate = GetSurfaceCoordinate(pntWC);
            yield return surfaceCoordinate.Point;
        }
    }
}
