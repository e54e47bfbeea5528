/*
 * Lets a tool pick a straight line with two mouse clicks and shows it while it is being picked.
 * While IsActive is true, the tool forwards its clicks and mouse moves: the first click fixes
 * Point1 and the next distinct click fixes Point2, while moves draw a rubber-band edge from Point1
 * to the mouse. Once both points are set and differ, the edge is fixed and IsActive turns off; Dir
 * and LineLength then give the result. Clear resets every visual, but the caller must set IsActive
 * again.
 */
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using BELTETRA.OCDotNet;

namespace SOLSAREL.FrameEditor
{
  public class MakeLineHelper
  {
    public VisualPoint Point1 { get; }
    public VisualPoint Point2 { get; }
    public VisualEdge Edge {get; }
    ViewTool tool;
    /// <summary>
    /// Follows the mouse; its marker switches to Point2's aspect once Point1 is set.
    /// </summary>
    VisualPoint HoverPoint { get; }
    public bool IsActive { get; set; }

    public MakeLineHelper(FETool tool)
    {
      this.tool = tool;
      Point1 = new VisualPoint(FEToolBase.ASPECT_RING_RED, tool.RootVisuals);
      Point2 = new VisualPoint(FEToolBase.ASPECT_RING_BLUE, tool.RootVisuals);
      HoverPoint = new VisualPoint(FEToolBase.ASPECT_RING_RED, tool.RootVisuals);
      Edge = new VisualEdge(Color.Black, 2, OCAspect_TypeOfLine.Aspect_TOL_SOLID, tool.RootVisuals);
      Clear();
    }

    public void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
    {
      if (IsActive)
      {
        var clickPoint = tool.GetPoint(param);
        if(Point1.Point is null)
        {
          Point1.Point = clickPoint;
          HoverPoint.Clear();
          HoverPoint.Aspect = Point2.Aspect;
        }
        else if(Point2.Point is null && !Point1.EqualPoint(clickPoint))
        {
          Point2.Point = clickPoint;
        }
        // Checked after every click, so the line completes on the click that sets a distinct
        // second point.
        if(ValidPoints(Point1, Point2))
        {
          Edge.Edge = Point1.Point.MakeEdgeTo(Point2.Point);
          IsActive = false;
          HoverPoint.Point = null;
        }
      }
    }

    public OCgp_Dir Dir()
    {
      if (!Valid())
        return null;
      return Point1.Point.Direction(Point2.Point);
    }

    public double? LineLength()
    {
      if (!Valid())
        return null;
      return Point1.Point.Distance(Point2.Point);
    }

    public void OnViewMouseMove(GALRERIO.Cad.View.MouseListenerParams param)
    {
      if (IsActive)
      {
        var hoverPoint = tool.GetPoint(param);
        // Skips the redraw when the mouse is still over the same point.
        if (HoverPoint.EqualPoint(hoverPoint))
            return;
        HoverPoint.Point = hoverPoint;
        if (!(Point1.Point is null))
        {
          if(ValidPoints(Point1, HoverPoint))
            Edge.Edge = Point1.Point.MakeEdgeTo(HoverPoint.Point);
          else
          {
            // A hover point equal to Point1 would give a zero-length edge, so both the hover point
            // and the preview edge are hidden.
            HoverPoint.Point = null;
            Edge.Edge = null;
          }
        }
        else 
          Edge.Edge = null;
      }
    }

    public bool Valid()
    {
      return ValidPoints(Point1, Point2);
    }

    public static bool ValidPoints(VisualPoint p1, VisualPoint p2)
    {
      if (p1.Point is null)
        return false;
      if (p2.Point is null)
        return false;
      // Both points must be set and must differ.
      return !p1.EqualPoint(p2);
    }

    internal void Clear()
    {
      Point1.Clear();
      Point2.Clear();
      HoverPoint.Clear();
      Edge.Clear();
      // Restores the first-point marker for hovering.
      HoverPoint.Aspect = Point1.Aspect;
    }
  }
}
