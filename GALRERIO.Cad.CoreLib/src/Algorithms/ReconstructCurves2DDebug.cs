/*
 * Draws a ReconstructCurves2DResult for debugging. Each segment's 2D line or circle is lifted into
 * the z=0 plane, trimmed to the segment's endpoints, placed by tr, and colored blue for lines and
 * red for circles. When no edge can be built, the segment's two endpoints are drawn as purple and
 * gray markers. These markers are not moved by tr. The counter advances for both outcomes, so edge
 * names follow segment positions: if segment 2 fails, the next edge is named name.3.
 */
using System;
using System.Drawing;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using static System.Math;
using static GALRERIO.Cad.CCUtils.TopoExtensions;
using static GALRERIO.Cad.CCUtils.TopoCast;
using static GALRERIO.Cad.CCUtils.OCUtils;
namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public static class ReconstructCurves2DDebug
    {
        public static DebugShapes Make(this ReconstructCurves2DResult r, OCgp_Trsf tr, string name = "ReconstructCurves2D")
        {
            DebugShapes debugShapes = new DebugShapes(name);
            OCTopLoc_Location location = new OCTopLoc_Location(tr);

            int count = 1;
            foreach (var segment in r.Segments)
            {
                var c3d = To3D(segment.Curve);
                var edge = TryMakeEdge(segment, c3d, r.Hole);
                if (edge != null)
                {
                    edge = edge.Located(location).AsEdge();
                    var col = GetColor(c3d);
                    debugShapes.AddShape(name + "." + count, edge, col);
                    count++;
                }
                else
                {
                    debugShapes.AddPoint("Error p1", segment.P1.To3D(), 0.07, Color.Purple, 0.6);
                    debugShapes.AddPoint("Error p2", segment.P2.To3D(), 0.07, Color.Gray, 0.6);
                    count++;
                }
            }

            return debugShapes;
        }

        /// <summary>
        /// Exchanges the values held by the two references.
        /// </summary>
        private static void Swap<T>(ref T v1, ref T v2)
        {
            T v1pom = v1;
            v1 = v2;
            v2 = v1pom;
        }


        /// <summary>
        /// First trims the curve by the parameters of the endpoints' nearest projections. If that
        /// constructor throws, it retries with the endpoints projected onto the curve. It returns
        /// null when both attempts fail.
        /// </summary>
        private static OCTopoDS_Edge TryMakeEdge(Segment2D s, OCGeom_Curve c, FlattHole hole)
        {
            var p1 = s.P1.To3D();
            var p2 = s.P2.To3D();

            var par1 = GetParameter(p1, c);
            var par2 = GetParameter(p2, c);
            try
            {
                var re = new OCBRepBuilderAPI_MakeEdge(c, par1, par2).Edge();
                return re;
            }
            catch
            {
                try
                {
                    p1 = ProjectPointOnCurve(p1, c);
                    p2 = ProjectPointOnCurve(p2, c);
                    return new OCBRepBuilderAPI_MakeEdge(c, p1, p2).Edge();
                }
                catch
                {
                }

            }
            return null;
        }
        private static double GetParameter(OCgp_Pnt p, OCGeom_Curve curve)
        {
            // Takes the parameter of the closest projection onto the untrimmed curve.
            var proj = new OCGeomAPI_ProjectPointOnCurve(p, curve);
            return proj.LowerDistanceParameter();
        }

        private static Color GetColor(OCGeom_Curve c)
        {
            if (c is OCGeom_Line)
                return Color.Blue;
            return Color.Red;
        }

        /// <summary>
        /// Only 2D circles and lines are lifted; any other curve type returns null. A circle keeps
        /// its center, radius and X direction, and its axis becomes +Z. When the lifted X direction
        /// has a negative x component, the circle is replaced by its Reversed form. A line keeps
        /// its location and direction.
        /// </summary>
        private static OCGeom_Curve To3D(OCGeom2d_Curve curve)
        {
            if (curve is OCGeom2d_Circle)
            {
                OCGeom2d_Circle circle = curve as OCGeom2d_Circle;
                bool reversed = circle.Position().XDirection().To3D().X() < 0;
                OCGeom_Circle circle3d =
                    new OCGeom_Circle(new OCgp_Ax2(circle.Location().To3D(),
                            new OCgp_Dir(0, 0, 1),
                            circle.Position().XDirection().To3D()),
                        circle.Radius());
                if (reversed)
                    circle3d = circle3d.Reversed() as OCGeom_Circle;

                return circle3d;
            }
            else if (curve is OCGeom2d_Line)
            {
                OCGeom2d_Line line = curve as OCGeom2d_Line;
                OCgp_Pnt loc = line.Location().To3D();
                OCgp_Dir dir = line.Position().Direction().To3D();
                return new OCGeom_Line(loc, dir);
            }
            return null;
        }
    }
}
