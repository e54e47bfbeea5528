using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using SOLSAREL.Utils;

namespace SOLSAREL.CutAnimationView
{
    /// <summary>
    /// The nest tube of a tube traject as the animation turns it: its tubes with their contours
    /// (without dimensions and machine shapes) and the cut path through all path points.
    /// </summary>
    public class TrajectNode3D : VisualNode
    {
        public TrajectNode3D(VisualNode parent, TubeCamTraject traject, ObjectVisualizer visualizer)
            : base(traject, "Traject", visualizer, parent)
        {
            new NestTubeNode(this, traject.TubeCamModel, traject.NestTube, visualizer, false, false, true, false);

            var edges = new List<OCTopoDS_Edge>();
            OCgp_Pnt last = null;
            foreach (var p in traject.AllPoints.Select(pp => pp.Point))
            {
                // Repeated points give no edge.
                if (last != null && last.Distance(p) > 1e-6)
                    edges.Add(last.MakeEdgeTo(p));
                last = p;
            }
            if (edges.Count > 0)
                GetOrCreateNodeByName("PATH").AddEdgesAsCompound(edges, Color.Red, 2);
        }
    }
}
