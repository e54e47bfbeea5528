/*
 * Draws the prism's axis and a small three-axis marker for one cross-section result into the node
 * owned by this object. UpdateVisuals clears that node first, then marks the axis start in red and
 * its end, one prism length further, in blue. It draws the prism's center edge dot-dashed, then
 * three 10-unit segments centered at LocationCenter along the X (red), Y (green) and Z (blue)
 * directions of AxisCenter. MakeCenterEdge builds each of these segments symmetric about the
 * point.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  public class CenterLine : ProfileVisuals
  {
    public CenterLine(VisualNode parentNode) : base(parentNode)
    {
    }

    public override void UpdateVisuals(CrossSectionInfo result)
    {
      Clear();
      // Returning after Clear means a null result, or one without a center edge, leaves nothing
      // drawn.
      if (result == null || result.CenterEdge == null)
        return;
      VisualNode visualNode = GetVisuals();
      PrismInfo info = result.PrismInfo;
      OCgp_Pnt p1 = info.Axis.Location();
      // The end point is the axis origin moved Length along the axis direction, so a Length of 200
      // puts the blue point 200 units from the red one.
      OCgp_Pnt p2 = p1.Translated(info.Axis.Direction().ToVec(result.PrismInfo.Length));
      visualNode.AddPoint(p1, Color.Red, 2);
      visualNode.AddPoint(p2, Color.Blue, 2);
      visualNode.AddEdge(result.PrismInfo.CenterEdge, Color.Black, 1, OCAspect_TypeOfLine.Aspect_TOL_DOTDASH);
      double length = 10;
      var pax = result.AxisCenter;
      var az = pax.Direction();
      var ay = pax.YDirection();
      var ax = pax.XDirection();
      var location = result.LocationCenter;
      OCTopoDS_Edge e1 = MakeCenterEdge(location, ax, length);
      visualNode.AddEdge(e1, Color.Red, 3, OCAspect_TypeOfLine.Aspect_TOL_SOLID);
      OCTopoDS_Edge e2 = MakeCenterEdge(location, ay, length);
      visualNode.AddEdge(e2, Color.Green, 3, OCAspect_TypeOfLine.Aspect_TOL_SOLID);
      OCTopoDS_Edge e3 = MakeCenterEdge(location, az, length);
      visualNode.AddEdge(e3, Color.Blue, 3, OCAspect_TypeOfLine.Aspect_TOL_SOLID);
      visualNode.Show();
    }

    /// <summary>
    /// Builds a segment centered on point: with length 10, l2 is 5 and the ends lie at -5 and +5
    /// along direction.
    /// </summary>
    private static OCTopoDS_Edge MakeCenterEdge(OCgp_Pnt point, OCgp_Dir direction, double length)
    {
      double l2 = 0.5 * length;
      OCgp_Pnt ap1 = point.Translated(direction.ToVec(-l2));
      OCgp_Pnt ap2 = point.Translated(direction.ToVec(l2));
      OCTopoDS_Edge e1 = TopoExtensions.MakeEdgeTo(ap1, ap2);
      return e1;
    }
  }
}
