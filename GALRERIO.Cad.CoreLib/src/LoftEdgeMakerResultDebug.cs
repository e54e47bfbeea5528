/*
 * Turns loft sample points into a named tree of debug shapes for inspection. The result-level
 * overload creates a root with an "Edges" child and hangs one subtree per PointsOnEdge under it,
 * built by the per-edge overload and labelled by its list index. Each edge subtree holds the edge
 * itself and, under "Loft Points", one label per point showing its angle, plus axes for direction,
 * shell normal and tangent.
 */
using BELTETRA.OCDotNet;
using System;

using System.Xml.Serialization;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.CCUtils;
namespace GALRERIO.Cad.CoreLib
{
    public static class LoftEdgeMakerResultDebug
    {


        public static GALRERIO.Cad.CCUtils.DebugShapes MakeDebugShapes(this LoftPointsMakerResult loft, string name)
        {


            DebugShapes root = new DebugShapes(name);

            DebugShapes LoftEdges = root.AddSubShape("Edges");

            int i = 0;
            foreach (PointsOnEdge loftEdge in loft.Points)
            {

                DebugShapes tempnode = MakeDebugShapes(loftEdge, string.Format("Loft Edge[{0}]", i));
                LoftEdges.AddSubShape(tempnode);



                i++;
            }

            return root;
        }


        public static DebugShapes MakeDebugShapes(this PointsOnEdge lofEdge, string name = "PointsOnEdge")
        {
            DebugShapes root = new DebugShapes(name);

            root.AddShape("Loft Edge", lofEdge.Edge);
            DebugShapes LoftPoints = root.AddSubShape("Loft Points");

            int i = 0;
            foreach (LoftPoint item in lofEdge.LoftPoints)
            {
                System.Drawing.Color color = System.Drawing.Color.Red;
                // Only the direction axis takes its colour from the sign of the angle: a positive
                // angle is green, and zero or a negative angle stays red.
                if (item.Angle > 0)
                {
                    color = System.Drawing.Color.Green;
                }

                // Radians are converted to degrees and rounded to one decimal, for the label only:
                // an Angle of 0.5 gives 28.6479..., shown as 28.6.
                double angleDeg = 180 * item.Angle / Math.PI;

                angleDeg = Math.Round(angleDeg, 1);

                LoftPoints.AddShape(string.Format("Angle[{0}]: {1}", i, angleDeg), null);

                // MakeLoftPoint leaves Direction null when the two normals are parallel, so in
                // that case no direction axis is drawn.
                if (item.Direction != null)
                {
                    LoftPoints.AddAxis(string.Format("dir[{0}]", i), new OCgp_Ax1(item.Location, item.Direction), 5, color);
                }
                LoftPoints.AddAxis(string.Format("normal[{0}]", i), new BELTETRA.OCDotNet.OCgp_Ax1(item.Location, item.NormalToShell), 5, System.Drawing.Color.Blue);
                LoftPoints.AddAxis(string.Format("Tangent[{0}]", i), new BELTETRA.OCDotNet.OCgp_Ax1(item.Location, item.Tangent), 2, System.Drawing.Color.Yellow);



                i++;
            }

            return root;
        }

    }
}
