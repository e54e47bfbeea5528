/*
 * Sorts the edges of a wire by their curve so that the count of each kind can be checked. Straight
 * edges are grouped by the line they lie on, and circular edges by centre and radius within 0.5;
 * remaining curve types are collected separately. A B-spline of degree 1 with two knots is
 * replaced by a straight edge between the same end vertices and filed with the lines. The grouped
 * dictionaries can then be read by position through GetPairAtIndex.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class EdgeSorter
   {
      // list of all colinear edges
      public Dictionary<OCGeom_Line, EdgeList> ColiniearEdges = new Dictionary<OCGeom_Line, EdgeList>(new LineColinearComparer());
      // list of all circular edges
      public Dictionary<OCGeom_Circle, EdgeList> CircularEdges = new Dictionary<OCGeom_Circle, EdgeList>(new CircleComparer());
      // list of all other edges
      public EdgeList OtherEdges = new EdgeList();

      // the wire that is associated with the edges
      public OCTopoDS_Wire Wire;

      private EdgeSorter(OCTopoDS_Wire wire)
      {
         Wire = wire;
      }

      /// <summary>
      /// Walks the dictionary in enumeration order and returns the entry at the given position; an
      /// index below zero, or at or beyond the count, throws.
      /// </summary>
      public static KeyValuePair<T1,T2> GetPairAtIndex<T1,T2>(int index, Dictionary<T1,T2> dict)
      {
         int i = 0;
         foreach (var pair in dict)
         {
            if (i == index)
               return pair;
            i++;
         }
         throw new Exception("EdgeSorter.GetPairAtIndex: Invalid index");
      }
      public KeyValuePair<OCGeom_Circle, EdgeList> GetCirclePairAtIndex(int index)
      {
         return GetPairAtIndex(index, CircularEdges);
      }
      public KeyValuePair<OCGeom_Line, EdgeList> GetColiniearPairAtIndex(int index)
      {
         return GetPairAtIndex(index, ColiniearEdges);
      }

      // Sort wire by line,circle, and other types of edges so their count can be investigated
      public static EdgeSorter GetSortedEdges(OCTopoDS_Wire wire)
      {
         EdgeSorter ret = new EdgeSorter(wire);
         foreach (OCTopoDS_Edge edge in OCIt.EdgesOfWire(wire))
         {
            OCGeom_Curve curve = edge.Curve();
            // Edges without a curve are skipped.
            if (curve != null)
            {
               OCGeom_Line line = curve as OCGeom_Line;
               OCGeom_Circle circle = curve as OCGeom_Circle;
               if (line != null)
               {
                  // Lines that the comparer deems colinear share one key, so the first line seen
                  // stands for the whole group.
                  if (!ret.ColiniearEdges.ContainsKey(line))
                  {
                     ret.ColiniearEdges.Add(line, new EdgeList());
                  }
                  ret.ColiniearEdges[line].Edges.Add(edge);

               }
               else if (circle != null)
               {
                  if (!ret.CircularEdges.ContainsKey(circle))
                  {
                     ret.CircularEdges.Add(circle, new EdgeList());
                  }
                  ret.CircularEdges[circle].Edges.Add(edge);
               }
               else if (curve is OCGeom_BSplineCurve)
               {
                  OCGeom_BSplineCurve spline = curve as OCGeom_BSplineCurve;
                  // some adapters can create spline edges with two poles
                  // which lies on a same line. Such edges will be referred to the class of line edges
                  int nbKnots = spline.NbKnots();
                  int degree = spline.Degree();
                  if (nbKnots == 2 && degree == 1)
                  {
                     // A new straight edge between the spline's end vertices supplies a true line
                     // for the lookup; this new edge, not the spline edge, is what gets stored.
                     OCBRepBuilderAPI_MakeEdge mkEdge = new OCBRepBuilderAPI_MakeEdge(edge.FirstVertex(), edge.LastVertex());
                     OCGeom_Line newline = mkEdge.Edge().Curve() as OCGeom_Line;
                     if (!ret.ColiniearEdges.ContainsKey(newline))
                     {
                        ret.ColiniearEdges.Add(newline, new EdgeList());
                     }
                     ret.ColiniearEdges[newline].Edges.Add(mkEdge.Edge());
                  }
               }
               else
               {
                  ret.OtherEdges.Edges.Add(edge);
               }
            }
         }
         return ret;
      }
   }
}
