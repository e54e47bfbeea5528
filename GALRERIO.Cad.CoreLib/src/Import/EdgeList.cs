/*
 * Holds the edges that share one line or circle key.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib.Import
{
   public class EdgeList
   {
      public List<OCTopoDS_Edge> Edges = new List<OCTopoDS_Edge>();
   }
}
