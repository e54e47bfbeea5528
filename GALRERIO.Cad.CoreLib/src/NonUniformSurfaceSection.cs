/*
 * Describes one face of a revolved shell over the axial interval [X1, X2]. The face parameter
 * named by AXType (U or V) varies linearly with x along the axis. The constructor orders the
 * interval and builds an iso curve running along the axis through the face. GetRadius casts a
 * radial ray from the axis at x onto that iso curve and measures the distance back to the axis.
 * GetEdge instead returns the circumferential iso curve at a given x.
 */
namespace GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

public class NonUniformSurfaceSection
{
    /// <summary>
    /// When x1 &gt; x2, the x pair and the matching parameter pair are swapped together so the
    /// linear mapping is preserved. Example: x 50→10 with u 1→0 becomes x 10→50 with u 0→1.
    /// </summary>
    public NonUniformSurfaceSection(OCTopoDS_Face face, OCgp_Ax2 axis, double x1, double x2, XType aXType, double u1,
        double u2,
        double v1, double v2)
    {
        Face = face;
        Surface = face.Surface();
        Axis = axis;

        AXType = aXType;
        if (x1 > x2)
        {
            Swap(ref x1, ref x2);

            if (aXType == XType.U)
            {
                Swap(ref u1, ref u2);
            }
            else
            {
                Swap(ref v1, ref v2);
            }
        }

        U1 = u1;
        U2 = u2;
        V1 = v1;
        V2 = v2;
        X1 = x1;
        X2 = x2;
        // MakeIsoEdge reads U1, V1 and AXType, so it must run after they are assigned.
        MakeIsoEdge();
    }

    public OCTopoDS_Face? Face { get; }
    public OCGeom_Surface Surface { get; }
    public double X1 { get; }
    public double X2 { get; }
    public OCGeom_Curve? IsoCurve { get; private set; }
    public OCTopoDS_Edge? IsoEdge { get; private set; }
    public OCgp_Pnt? IsoStartPoint { get; private set; }
    public OCgp_Ax2 Axis { get; }
    public XType AXType;
    public double U1 { get; }
    public double U2 { get; }
    public double V1 { get; }
    public double V2 { get; }
    public OCgp_Pnt IsoPointOnAxis { get; private set; }
    public OCgp_Dir DirectionToIsoPoint { get; private set; }

    private static void Swap(ref double v1, ref double v2)
    {
        var t = v1;
        v1 = v2;
        v2 = t;
    }

    public OCTopoDS_Edge GetEdge(double x)
    {
        // These locals shadow the properties; they hold the whole surface's bounds, while this.U1
        // etc. are the section's values.
        double U1, U2, V1, V2;
        U1 = V1 = U2 = V2 = 0;
        Surface.Bounds(ref U1, ref U2, ref V1, ref V2);
        var dt = x - X1;
        if (AXType == XType.U)
        {
            // Linear map from x to the axial parameter. Example: X1 10, X2 50, U1 0, U2 1 and x 30
            // give u 0.5. The edge spans the full surface range of the other parameter, not the
            // face's.
            double u = this.U1 + dt * (this.U2 - this.U1) / (X2 - X1);
            return new OCBRepBuilderAPI_MakeEdge(Surface.UIso(u), V1, V2).Edge();
        }

        double v = this.V1 + dt * (this.V2 - this.V1) / (this.X2 - this.X1);
        return new OCBRepBuilderAPI_MakeEdge(Surface.VIso(v), U1, U2).Edge();
    }

    /// <summary>
    /// Fixes the non-axial parameter at its first value, giving a curve that runs along the axis.
    /// It is trimmed to the face's UV range in the axial parameter. Its start point and that
    /// point's foot on the axis define the radial direction GetRadius relies on.
    /// </summary>
    private void MakeIsoEdge()
    {
        var u1 = 0.0;
        var u2 = 0.0;
        var v1 = 0.0;
        var v2 = 0.0;
        Face.UVBounds(ref u1, ref u2, ref v1, ref v2);

        if (AXType == XType.V)
        {
            var u = this.U1;
            IsoCurve = Surface.UIso(u);
            IsoEdge = new OCBRepBuilderAPI_MakeEdge(IsoCurve, v1, v2).Edge();
            IsoStartPoint = IsoCurve.Value(v1);
        }
        else
        {
            var v = this.V1;
            IsoCurve = Surface.VIso(v);
            IsoEdge = new OCBRepBuilderAPI_MakeEdge(IsoCurve, u1, u2).Edge();
            IsoStartPoint = IsoCurve.Value(u1);
        }

        IsoPointOnAxis = ProjectOnAxis(IsoStartPoint);
        DirectionToIsoPoint = IsoPointOnAxis.Direction(IsoStartPoint);
    }

    private OCgp_Pnt ProjectOnAxis(OCgp_Pnt pointOnSurface)
    {
        var geomLine = new OCGeom_Line(Axis.Location(), Axis.Direction());
        var projectPointOnCurve = new OCGeomAPI_ProjectPointOnCurve(pointOnSurface, geomLine);
        return projectPointOnCurve.NearestPoint();
    }

    /// <summary>
    /// Builds a ray of length 2000 from the axis point along DirectionToIsoPoint and returns the
    /// first closest point on the iso edge.
    /// </summary>
    private OCgp_Pnt GetPointOnIsoCurve(OCgp_Pnt pointOnAxis)
    {
        OCGeom_Line geomLine = new OCGeom_Line(pointOnAxis, DirectionToIsoPoint);
        int tb = 2000;
        OCTopoDS_Edge rayEdge = new OCBRepBuilderAPI_MakeEdge(geomLine, 0, tb).Edge();
        var dist = new OCBRepExtrema_DistShapeShape(rayEdge, IsoEdge);

        return dist.PointOnShape2(1);
    }

    public double GetRadius(double x)
    {
        // x is measured from Axis.Location along Axis.Direction.
        OCgp_Pnt pointOnAxis = Axis.Location().Translated(Axis.Direction().ToVec(x));
        var pointOnCurve = GetPointOnIsoCurve(pointOnAxis);
        // Re-projecting the found point onto the axis makes the result its true perpendicular
        // distance from the axis.
        pointOnAxis = ProjectOnAxis(pointOnCurve);

        return pointOnAxis.Distance(pointOnCurve);
    }

    public enum XType
    {
        U,
        V
    }
}
