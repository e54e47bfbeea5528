/*
 * Treats two circles as equal when their centres and their radii each agree within a tolerance of
 * 0.5, so dictionaries keyed with it group nearly identical circles together.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class CircleComparer : IEqualityComparer<OCGeom_Circle>
   {
      public bool Equals(OCGeom_Circle x, OCGeom_Circle y)
      {
         return EqualCenterAndRadis(x, y);
      }

      /// <summary>
      /// Every circle hashes to 0, so a dictionary compares each key through Equals and the
      /// tolerance match can apply.
      /// </summary>
      public int GetHashCode(OCGeom_Circle obj)
      {
         return 0;
      }

      public static bool EqualCenterAndRadis(OCGeom_Circle x, OCGeom_Circle y)
      {
         double xyTol = 0.5;
         if (!OCUtils.EqualPoint(x.Location(), y.Location(), xyTol))
            return false;
         if (!OCUtils.EqualValue(x.Radius(), y.Radius(), xyTol))
            return false;
         return true;
      }
   }
}
