/*
 * Checks whether a sorted profile wire is a circle or a rectangle and measures it. Validate
 * requires no other edge kinds and either four line groups or one circle group. For a rectangle,
 * the four line groups must fall into two perpendicular direction groups and the corner arcs are
 * compared by radius; the two pairs of opposite sides then give width, height and an axis system
 * at the centre. For a circle, the radius and its position are taken. ReasonInvalid records why a
 * check failed.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class EdgeValidator
   {
      // Edge Sorter is the structure to be validated
      public EdgeSorter Sorter;

      // Structure contains invalid curve patches
      public bool ContainsInvalidCurveTypes;

      // the validation result.
      public bool IsValid;

      // true if the shape is circular (only circles)
      public bool IsCircular;

      // true if the shape is rectangular (only lines)
      public bool IsRectangular;

      // width, when rectangular (otherwise undefined)
      public double Width;

      // height, when rectangular (otherwise undefined)
      public double Height;

      // radius, when circular (otherwise undefined)
      public double Radius;

      // describes the bounding box for the selected profile
      // x-axis = height, y-axis = width, origin = center of rectangle
      // which results in z-axis = length
      public OCgp_Ax3 Ax3;

      /// <summary>
      /// Line groups collected by direction: parallel lines share one key, and each entry lists the
      /// edge groups running in that direction.
      /// </summary>
      public Dictionary<OCGeom_Line, List<EdgeList>> ParalellEdges = new Dictionary<OCGeom_Line, List<EdgeList>>(new ParallelComparer());
      public string ReasonInvalid = "";

      public EdgeValidator(EdgeSorter sorter)
      {
         Sorter = sorter;
      }
      /// <summary>
      /// Projects the location of l1 onto l2 and measures the distance to it; for parallel lines
      /// this is their separation.
      /// </summary>
      public static double Distance(OCGeom_Line l1, OCGeom_Line l2)
      {
         var ppt = OCUtils.ProjectPointOnLine(l1.Lin().Location(), l2);
         return ppt.Distance(l1.Lin().Location());

      }
      /// <summary>
      /// Line halfway between two parallel lines, running in the direction of l1.
      /// </summary>
      public static OCGeom_Line MidLine(OCGeom_Line l1, OCGeom_Line l2)
      {
         return new OCGeom_Line(new OCgp_Lin (OCUtils.MidPoint(OCUtils.ProjectPointOnLine(l1.Lin().Location(), l2), l1.Lin().Location()), l1.Lin().Direction()));
      }
      public static EdgeValidator Validate(EdgeSorter sorter)
      {
         EdgeValidator ret = new EdgeValidator(sorter);
         // For example, a rectangle with rounded corners gives four line groups plus its corner
         // circle groups and is valid; a plain circle gives one circle group.
         ret.ContainsInvalidCurveTypes = sorter.OtherEdges.Edges.Count > 0;
         ret.IsValid = (sorter.OtherEdges.Edges.Count == 0) &&
            ((sorter.ColiniearEdges.Count == 4) || (sorter.CircularEdges.Count == 1));
         if (!ret.IsValid)
            ret.ReasonInvalid = TR.Translate("Crossection contains invalid edges");
         // A circle needs exactly one circle group and no lines.
         ret.IsCircular = ret.IsValid && (sorter.ColiniearEdges.Count == 0)
            && (sorter.CircularEdges.Count == 1);
         ret.IsRectangular = ret.IsValid && (sorter.ColiniearEdges.Count == 4);
         if (ret.IsRectangular)
         {
            // verify: there are two pairs of parallel edge
            CheckParalellEdgesRectangle(sorter, ret);
         }

         if (ret.IsRectangular)
         {
            // need: create width and height
            var pair1 = EdgeSorter.GetPairAtIndex(0, ret.ParalellEdges);
            var pair2 = EdgeSorter.GetPairAtIndex(1, ret.ParalellEdges);
            OCGeom_Line line1 = pair1.Key;
            OCGeom_Line line2 = pair2.Key;
            ret.IsRectangular = ParallelComparer.IsNormal(line1, line2);
            if (!ret.IsRectangular)
            {
               ret.ReasonInvalid = "Sides of rectangular are not normal";
            }
            if (ret.IsRectangular)
            {
               CheckAllSameRadius(sorter, ret);
            }

            // Each direction group must hold two opposite sides before measuring.
            if (ret.IsRectangular && pair2.Value.Count >= 2 && pair1.Value.Count >= 2)
            {
               line1 = OCUtils.GetCurveFromEdge(pair1.Value[0].Edges[0]) as OCGeom_Line;
               line2 = OCUtils.GetCurveFromEdge(pair1.Value[1].Edges[0]) as OCGeom_Line;
               // Computes the midline and separation of the first pair of opposite sides, then of
               // the second pair.
               OCGeom_Line heightLine = MidLine(line1, line2);
               double heightDist = Distance(line1, line2);
               line1 = OCUtils.GetCurveFromEdge(pair2.Value[0].Edges[0]) as OCGeom_Line;
               line2 = OCUtils.GetCurveFromEdge(pair2.Value[1].Edges[0]) as OCGeom_Line;
               OCGeom_Line widthLine = MidLine(line1, line2);
               double widthDist = Distance(line1, line2);
               double param1, param2;
               // The nearest points of the two midlines give the centre of the rectangle, which
               // becomes the origin.
               OCUtils.LowerDistanceParameters(heightLine, widthLine, out param1, out param2);
               OCgp_Pnt origin = heightLine.Value(param1);
               OCgp_Dir xDir;
               // The larger separation becomes Width, with X running along those sides. For
               // example, separations 20 and 50 give Width 50 and Height 20.
               if (heightDist < widthDist)
               {
                  xDir = widthLine.Lin().Direction();
                  ret.Width = widthDist;
                  ret.Height = heightDist;
               }
               else
               {
                  xDir = heightLine.Lin().Direction();
                  ret.Width = heightDist;
                  ret.Height = widthDist;
               }
               // Z is normal to the profile plane.
               OCgp_Dir zDir = heightLine.Lin().Direction().Crossed(widthLine.Lin().Direction());
               ret.Ax3 = new OCgp_Ax3(origin, zDir, xDir);
            }
         }
         else if (ret.IsCircular)
         {
            var pair = sorter.GetCirclePairAtIndex(0);
            OCGeom_Circle circle = pair.Key;
            ret.Ax3 = new OCgp_Ax3(circle.Position());
            ret.Radius = circle.Radius();
         }
         // Final validity: either a rectangle that passed the checks above or a circle.
         ret.IsValid = ret.IsRectangular || ret.IsCircular;
         return ret;
      }
      // Are all radii in corners of a rectangle equal
      private static void CheckAllSameRadius(EdgeSorter sorter, EdgeValidator ret)
      {
         // Sets ReasonInvalid when the corner arcs differ in radius.
         if (sorter.CircularEdges.Count > 0)
         {
            // The raidi of the corners in a rectangle need to be equal
            if (!AllSameRadius(sorter))
            {
               ret.ReasonInvalid = TR.Translate("Corner radius on rectangular cross-section diffres");
            }
         }
      }
      /// <summary>
      /// Groups the four line groups by direction. A rectangle yields exactly two groups, for
      /// example top and bottom in one and both sides in the other.
      /// </summary>
      private static void CheckParalellEdgesRectangle(EdgeSorter sorter, EdgeValidator ret)
      {
         // put parallel edges into the ParalellEdges Key
         foreach (var ln in sorter.ColiniearEdges)
         {
            OCGeom_Line line = ln.Key;
            if (!ret.ParalellEdges.ContainsKey(line))
            {
               ret.ParalellEdges.Add(line, new List<EdgeList>());
            }
            ret.ParalellEdges[line].Add(ln.Value);
         }
         ret.IsRectangular = ret.ParalellEdges.Count == 2;
         if (!ret.IsRectangular)
         {
            ret.ReasonInvalid = TR.Translate("No pararlell edges for rectangular cross section");
         }
      }

      /// <summary>
      /// Compares each circle group's radius with the first one's and stops at the first
      /// difference; with no circles the result is true.
      /// </summary>
      private static bool AllSameRadius(EdgeSorter sorter)
      {
         OCGeom_Circle compare = null;
         bool allsame = true;
         foreach (var circle in sorter.CircularEdges.Keys)
         {
            if (compare == null)
            {
               compare = circle;
            }
            else
            {
               if (!OCUtils.EqualValue(compare.Radius(), circle.Radius()))
               {
                  allsame = false;
                  break;
               }
            }
         }
         return allsame;
      }
   }
}
