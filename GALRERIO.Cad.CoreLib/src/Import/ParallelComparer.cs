/*
 * Compares lines by direction only, treating them as equal when parallel within an angular
 * tolerance of 0.01, so a dictionary keyed with it groups parallel lines.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class ParallelComparer : IEqualityComparer<OCGeom_Line>
   {
      public bool Equals(OCGeom_Line x, OCGeom_Line y)
      {
         return IsParallel(x, y);
      }

      /// <summary>
      /// A constant hash sends every line to Equals, which the tolerance test needs.
      /// </summary>
      public int GetHashCode(OCGeom_Line obj)
      {
         return 0;
      }
      public static bool IsParallel(OCGeom_Line x, OCGeom_Line y)
      {
         return x.Lin().Direction().IsParallel(y.Lin().Direction(), 0.01);
      }
      public static bool IsNormal(OCGeom_Line x, OCGeom_Line y)
      {
         return x.Lin().Direction().IsNormal(y.Lin().Direction(), 0.01);
      }
   }
}
