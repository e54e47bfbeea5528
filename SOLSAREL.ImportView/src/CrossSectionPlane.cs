/*
 * Shows a gray rectangle standing for a cutting plane at a position along the prism axis, and lets
 * the plane slide. UpdateVisuals stores the result and places the axis at AxisAtMid shifted by
 * XValue. It then draws a rectangle 30 units wider and taller than the profile, carried onto that
 * axis. UpdateX moves by the difference from the last position: it applies the step as a
 * transformation of the node, then recomputes the wires where the prism shape meets the plane at
 * the new location and redraws them in the child node "CrossSection". UpdateX does nothing until
 * UpdateVisuals has set the axis.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.ImportView
{
  public class CrossSectionPlane : ProfileVisuals
  {
    public CrossSectionPlane(VisualNode parentNode) : base(parentNode)
    {
    }

    /// <summary>
    /// Kept so UpdateX can intersect the prism shape again at every move.
    /// </summary>
    private CrossSectionInfo result;
    /// <summary>
    /// Position last applied; UpdateX only moves by the difference from it.
    /// </summary>
    private double currentX;


    private OCgp_Ax3 axis;

    private OCgp_Pnt location;

    public void UpdateX(double newX)
    {
      if (axis == null)
        return;
      // For example, with currentX 5 and newX 12 the step is 7 along the axis direction, and
      // location advances by that step.
      double dx = newX - currentX;
      var trsf = new OCgp_Trsf();
      var vec = axis.Direction().ToVec(dx);
      location = location.Translated(vec);
      trsf.SetTranslation(vec);
      var visual =  GetVisuals();
      var pl = new OCGeom_Plane(location, axis.Direction());
      visual.SetTransformation(trsf, true, true);
      var wires = ProfileDetection.Getintersection(result.PrismInfo.Shape, pl);
      // When no wires are found, the wires drawn for the previous position stay in the node.
      if (wires != null && wires.Count > 0)
      {
        var wiresNode = visual.GetOrCreateNodeByName("CrossSection");
        wiresNode.Clear();
        wiresNode.AddWires(wires,Color.Black, 3);
        wiresNode.Show();
      }
      // Stored last, so the next call measures its step from this position.
      currentX = newX;
    }

    public override void UpdateVisuals(CrossSectionInfo result)
    {
      Clear();
      if (result == null || !result.HasWires())
      {
        // Clearing axis makes later UpdateX calls return at once.
        currentX = 0;
        axis = null;
        result = null;
        location = null;
        return;
      }
      PrismInfo info = result.PrismInfo;
      this.result = result;
      currentX = result.XValue;
      axis = new OCgp_Ax3(result.PrismInfo.AxisAtMid);
      // The plane starts at the result's X position, measured from the middle of the axis.
      axis = axis.Translated(axis.Direction().ToVec(result.XValue));
      location = axis.Location();
      // The rectangle gets a margin: a 40 by 20 profile gives a 70 by 50 face.
      int delta = 30;
      double w = info.Width + delta;

      double h = info.Height + delta;
      var face = OCUtils.MakeRectangleFace(w, h);
      var trsf = new OCgp_Trsf();
      // Maps the default coordinate system onto axis, so the rectangle is placed at the axis
      // location with the axis orientation.
      trsf.SetDisplacement(new OCgp_Ax3(), axis);
      var result1 = face.Transformed(trsf).AsFace();
      GetVisuals().AddShape(result1, Color.Gray, 0.5);
      GetVisuals().Show();
    }
  }
}
