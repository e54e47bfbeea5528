/*
 * Draws a PointsOnShellResult as one subgroup per point. Each subgroup holds two edges of length 2
 * drawn from the point: ProjectDir in pink when Angle is positive and red otherwise, and EdgeDir
 * in green. MakeEdge turns a point and a direction into such a segment.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;


namespace GALRERIO.Cad.CoreLib
{
    public static class CombinedPointsResultDebug
    {
        public static DebugShapes MakeDebugShapes(this PointsOnShellResult loft, string name)
        {
            var debug = new DebugShapes(name);
            int i = 0;
            foreach (var item in loft.Points)
            {
                var sub = debug.AddSubShape("Point" + i);
                var color = System.Drawing.Color.Red;
                if (item.Angle > 0)
                {
                    color = System.Drawing.Color.Pink;
                }
                sub.AddShape("ProjectDir", MakeEdge(item.Point, item.ProjectDir, 2), color);
                sub.AddShape("EdgeDir", MakeEdge(item.Point, item.EdgeDir, 2), System.Drawing.Color.Green);

                i++;
            }

            return debug;
        }
        private static OCTopoDS_Edge MakeEdge(OCgp_Pnt p1, OCgp_Dir dir, int length)
        {
            // The end point is p1 moved by length along the unit direction, so a length of 2 gives
            // a segment 2 units long.
            var p2 = p1.Translated(dir.ToVec((double)length));
            var edge = new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();
            return edge;

        }
    }
}
