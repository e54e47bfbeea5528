/*
 * Builds a nested DebugShapes tree from a CombineLoftEdgesResult for visual inspection. An "Edges"
 * group holds one subgroup per combined edge, and each subgroup holds the edge shape and a
 * "Points" group. For every point a blue axis of length 5 is drawn along NormalToShell. Only the
 * last point of the last combined edge also gets a label entry with its angle in degrees and a
 * yellow axis along its Direction.
 */
using GALRERIO.Cad.CCUtils;
using System.Linq;
using BELTETRA.OCDotNet;
using System;
using System.Drawing;

namespace GALRERIO.Cad.CoreLib
{
    public static class CombineSideEdgesResultDebug
    {
        public static DebugShapes MakeDebugShapes(this CombineLoftEdgesResult loft, string name)
        {
            var debug = new DebugShapes(name);
            var editSide = debug.AddSubShape("Edges");
            int i = 0;
            foreach (var edge in loft.CombinedEdges)
            {
                // Marks the final combined edge, so that only its last point gets the angle label
                // and direction axis below.
                var isLast = edge == loft.CombinedEdges.Last();
                var editEdge = editSide.AddSubShape(string.Format("Combined Edge[{0}]", i));
                editEdge.AddShape("Combined Edge", edge.Edge);
                var editPoints = editEdge.AddSubShape("Points");
                int ii = 0;
                foreach (var item in edge.Points)
                {
                    var isCLastPoint = isLast && item == edge.Points.Last();
                    System.Drawing.Color color = System.Drawing.Color.Red;
                    if (item.Angle > 0)
                    {
                        color = System.Drawing.Color.Green;
                    }
                    if (isCLastPoint)
                    {
                        color = System.Drawing.Color.Yellow;
                        // Converts radians to degrees and rounds to one decimal, e.g. an Angle of
                        // π/4 gives 45.0. The value goes into the entry name and is paired with a
                        // null shape.
                        double d = Math.Round(180.0 * item.Angle / Math.PI, 1);
                        editPoints.AddShape(string.Format("Angle[{0}]: {1}", ii, d), (OCTopoDS_Shape)null);
                        editPoints.AddAxis(string.Format("dir[{0}]", ii), new OCgp_Ax1(item.Location, item.Direction), 5, color);
                    }

                    editPoints.AddAxis(string.Format("normal[{0}]", ii), new OCgp_Ax1(item.Location, item.NormalToShell), 5, Color.Blue);


                    ii++;
                }

                i++;
            }

            return debug;
        }
    }
}
