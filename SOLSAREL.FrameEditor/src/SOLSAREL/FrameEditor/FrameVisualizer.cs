/*
 * Draws a frame and its editing aids into named child nodes of one root node. "FRAME" holds aqua
 * centre-line wires for the frame's parts, "ACTIVEPOINT" holds the selected point's marker with
 * its length dimensions, and "HoverPoint" holds a black cross at the cursor. Assigning Frame or
 * ActivePoint rebuilds that node, and ShowHoverPoint redraws only when the point changes. Every
 * rebuild sits between View.BeginUpdate and EndUpdate so the view refreshes once. Dimension
 * offsets use the Frame that is current when ActivePoint is assigned.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;

using SOLSAREL.Models;

using System.Drawing;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

using SOLSAREL.Units;

namespace SOLSAREL.FrameEditor
{
  public class FrameVisualizer
  {
    private FEXYZPoint activeXYZPoint;
    private VisualNode root;
    private FEFrame frame;
    /// <summary>
    /// Last drawn hover position, compared against new positions to skip needless redraws.
    /// </summary>
    private OCgp_Pnt hoverPoint;

    private View3D View
    {
      get { return root.View; }
    }

    public FrameVisualizer(VisualNode root)
    {
      this.root = root;
    }

    public FEFrame Frame
    {
      get { return frame; }
      set
      {
        // Assigning the same frame again does not redraw; assigning null leaves the FRAME node
        // empty.
        if (frame != value)
        {
          frame = value;
          ShowFrame();
        }
      }
    }

    private void ShowFrame()
    {
      View.BeginUpdate();
      VisualNode node = root.GetOrCreateNodeByName("FRAME");
      // Cleared before repopulating so wires from the previous frame do not remain.
      node.Clear();
      if (Frame != null)
      {
        FrameVisualizer.ShowCenterLines(node, Color.Aqua, 4, Frame);
      }
      node.Show();
      View.EndUpdate();
    }

    private static void ShowCenterLines(VisualNode visuals, Color color, double lineWidth, FEFrame frame)
    {
      if (frame != null)
      {
        foreach (FETubePart part in frame.AllParts())
        {
          // Parts that return no centre wire are skipped.
          OCTopoDS_Wire centerWire = part.GetCenterWire();
          if (centerWire != null)
          {
            visuals.AddWire(centerWire, color, lineWidth);
          }
        }
      }
    }

    /// <summary>
    /// Each point gets its own child node keyed by the point. The marker is a green square by
    /// default, a blue circle for reference points and a yellow cross for slaves. The slave test
    /// runs last, so a point that is both shows as a slave.
    /// </summary>
    void ShowXyzPoints(VisualNode visuals, FEXYZPoints xyzPoints)
    {
      if (xyzPoints != null)
      {
        OCPrs3d_PointAspect regularAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Square, OCColors.ToOCCColor(Color.Green), 4);
        OCPrs3d_PointAspect refAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Circle, OCColors.ToOCCColor(Color.Blue), 5);
        OCPrs3d_PointAspect slaveAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Cross, OCColors.ToOCCColor(Color.Yellow), 6);

        foreach (FEXYZPoint point in xyzPoints.Points)
        {
          VisualNode itemNode = visuals.AddChild(point);

          OCPrs3d_PointAspect aspect = regularAspect;
          if (point.IsReferencePoint) { aspect = refAspect; }
          if (point.IsSlave()) { aspect = slaveAspect; }

          itemNode.AddVertex(point.GetPoint().ToVertex(), aspect).SetSelectionPriority(7);
          itemNode.Show();
        }
      }
    }

    /// <summary>
    /// Going through the property setters clears the FRAME and ACTIVEPOINT nodes. Nulling
    /// hoverPoint makes the next non-null ShowHoverPoint redraw.
    /// </summary>
    public void Reset()
    {
      Frame = null;
      ActivePoint = null;
      hoverPoint = null;
      ClearHoverVisuals();
    }

    public FEXYZPoint ActivePoint
    {
      get { return activeXYZPoint; }
      set
      {
        // Unlike Frame, this always rebuilds, even for the same point; a null value leaves the
        // node cleared.
        activeXYZPoint = value;

        View.BeginUpdate();
        VisualNode node = root.GetOrCreateNodeByName("ACTIVEPOINT");
        node.Clear();
        if (activeXYZPoint != null)
        {
          node.AddPoint(activeXYZPoint.GetPoint(), POINT_ASPECT);
          ShowDimensions(node, activeXYZPoint);
          node.Show();
        }
        View.EndUpdate();
      }
    }

    /// <summary>
    /// The reference check covers both being null, the next line covers exactly one being null, and
    /// only two real points reach the geometric comparison.
    /// </summary>
    private bool EqualPoint(OCgp_Pnt p1, OCgp_Pnt p2)
    {
      if (p1 == p2) { return true; }
      if (p1 == null || p2 == null) { return false; }
      return p1.EqualPoint(p2);
    }


    public void ShowHoverPoint(OCgp_Pnt hPoint)
    {
      if (!EqualPoint(hoverPoint, hPoint))
      {
        hoverPoint = hPoint;

        View.BeginUpdate();
        VisualNode node = GetHoverVisuals();
        node.Clear();

        // Selection mode None keeps the cursor marker out of picking; with a null point the node
        // simply stays empty.
        OCPrs3d_PointAspect cursorPointAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Cross, OCColors.ToOCCColor(Color.Black), 3);
        if (hoverPoint != null)
        {
          node.AddPoint(hoverPoint, cursorPointAspect);
          node.SetSelectionMode(OCSelectionMode.None, true);
        }

        node.Show();
        View.EndUpdate();
      }
    }

    internal void ClearHoverVisuals()
    {
      GetHoverVisuals().Clear();
    }

    private VisualNode GetHoverVisuals()
    {
      return root.GetOrCreateNodeByName("HoverPoint");
    }

    /// <summary>
    /// A reference point gets a single dimension to its neighbour: the next point when it is
    /// measured from the end, otherwise the previous defining point, and nothing if that neighbour
    /// is missing. Other points get up to three absolute dimensions measured from zero on each
    /// axis. When a previous defining point exists, they also get up to three dimensions relative
    /// to it.
    /// </summary>
    void ShowDimensions(VisualNode visuals, FEXYZPoint activeXYZPoint)
    {
      FEXYZPoints points = activeXYZPoint.AncestorOfType<FEXYZPoints>();
      if (points != null)
      {
        OCgp_Pnt activePoint = activeXYZPoint.GetPoint();
        if (activeXYZPoint.IsReferencePoint)
        {
          if (activeXYZPoint.RefPointData.FromEnd)
          {
            FEXYZPoint nextPoint = points.Next(activeXYZPoint);
            if (nextPoint != null)
            {
              AddDimension(visuals, nextPoint.GetPoint(), activePoint, 0);
              return;
            }
          }
          else
          {
            FEXYZPoint prevPoint = points.GetPreviousDefPoint(activeXYZPoint);
            if (prevPoint != null)
            {
              AddDimension(visuals, prevPoint.GetPoint(), activePoint, 0);
              return;
            }
          }
        }
        else
        {
          AddDim(visuals, activeXYZPoint.Absolute.X, activePoint, null, 0);
          AddDim(visuals, activeXYZPoint.Absolute.Y, activePoint, null, 1);
          AddDim(visuals, activeXYZPoint.Absolute.Z, activePoint, null, 2);

          FEXYZPoint prev = points.GetPreviousDefPoint(activeXYZPoint);
          if (prev != null)
          {
            AddDim(visuals, activeXYZPoint.Relative.X, activePoint, prev, 0);
            AddDim(visuals, activeXYZPoint.Relative.Y, activePoint, prev, 1);
            AddDim(visuals, activeXYZPoint.Relative.Z, activePoint, prev, 2);
          }
        }
      }
    }

    /// <summary>
    /// Only checked, non-zero components are drawn. p1 is the active point with one coordinate
    /// replaced by prev's (or 0 when prev is null), so the dimension runs parallel to that axis.
    /// Example: active (10,20,30) and prev (4,20,30) with index 0 give p1 (4,20,30) and a length of
    /// 6; without prev, p1 is (0,20,30) and the length is 10.
    /// </summary>
    private void AddDim(VisualNode visuals, FEXYZComp comp, OCgp_Pnt activePoint, FEXYZPoint prev, int componentIndex)
    {
      if (comp.IsChecked && !comp.Value.IsZero())
      {
        OCgp_Pnt p1 = new OCgp_Pnt(activePoint);
        OCgp_Pnt p2 = new OCgp_Pnt(activePoint);
        double x = (prev == null ? 0 : prev.GetPoint().X());
        double y = (prev == null ? 0 : prev.GetPoint().Y());
        double z = (prev == null ? 0 : prev.GetPoint().Z());
        if (componentIndex == 0) p1.SetX(x);
        if (componentIndex == 1) p1.SetY(y);
        if (componentIndex == 2) p1.SetZ(z);

        AddDimension(visuals, p1, p2, componentIndex);
      }
    }

    /// <summary>
    /// Coincident points are skipped because they give no direction. dirCross is the X direction of
    /// an axis system whose main axis is the segment, so it is perpendicular to it. The offset is
    /// half the length unless a frame is set, in which case it is three times the profile's largest
    /// size, for example 120 for a size of 40.
    /// </summary>
    void AddDimension(VisualNode visuals, OCgp_Pnt p1, OCgp_Pnt p2, int componentIndex)
    {
      if (!p1.EqualPoint(p2))
      {
        string txt = "";
        OCgp_Dir dir = p1.Direction(p2);
        OCgp_Dir dirCross = new OCgp_Ax2(p1, dir).XDirection();
        double length = p1.Distance(p2);
        double offset = 0.5 * length;
        if (Frame != null)
        {
          offset = Frame.GetProfile().MaxProfileSize * 3;
        }
        OCAIS_LengthDimension dim = MakeDim(p1, p2, dirCross, offset, length, txt);
        visuals.AddAisShape(dim);
      }
    }

    /// <summary>
    /// The label is txt, a space, then the length in display units with two decimals. Without a
    /// colour the dimension keeps the aspect set by CreateDimension.
    /// </summary>
    private static OCAIS_LengthDimension MakeDim(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir up, double offset, double length, string txt, Color? color = null)
    {
      string s = string.Format("{0} {1}", txt, GlobalUnitSystem.ToDisplayLengthStringWithUnits(length, 2));
      OCAIS_LengthDimension dim = DimensionItem.CreateDimension(p1, p2, offset, s, up);
      if (color.HasValue)
      {
        dim.DimensionAspect().SetCommonColor(OCColors.GetOCCColor(color.Value));
      }
      return dim;
    }

    /// <summary>
    /// Red cross used to mark the active point.
    /// </summary>
    private static OCPrs3d_PointAspect POINT_ASPECT = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Cross, OCColors.ToOCCColor(Color.Red), 7);
    static OCPrs3d_PointAspect hoverAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Cross, OCColors.ToOCCColor(Color.Red), 4);
  }
}
