/*
 * Builds nested DebugShapes trees for inspecting CAM data. The tube overload adds the tube shape
 * in gray at 0.9, then one "Contour" group per contour under "Contours", and each group holds a
 * "BaseWires" subtree from the wires overload and a "Path" subtree from the path overload. The
 * path overload plots its 2D points in blue and its 3D points in green at size 1. The wires
 * overload adds three wires and the combined 2D points in yellow at size 2.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    public static class CamDebugShapes
    {
        public static DebugShapes MakeDebugShapes(this TubeCamItem tubeItem)
        {
            var shapes = new DebugShapes("TubeCamItem");
            shapes.AddShape("", tubeItem.Shape, System.Drawing.Color.Gray, 0.9);
            var contours = shapes.AddSubShape("Contours");
            foreach (ContourItem contour in tubeItem.Contours.Children)
            {
                var contourShapes = contours.AddSubShape("Contour" + contour.IndexOfMe());
                contourShapes.AddSubShape(contour.BaseWires.MakeDebugShapes("BaseWires"));
                contourShapes.AddSubShape(contour.Path.MakeDebugShapes("Path"));
            }
            return shapes;
        }
        public static DebugShapes MakeDebugShapes(this CamPath path, string name)
        {
            var shapes = new DebugShapes(name);
            shapes.AddPoints("GetPoints2D", path.GetPoints2D(), 1, System.Drawing.Color.Blue);
            shapes.AddPoints("GetPoints3D", path.GetPoints3D(), 1, System.Drawing.Color.Green);
            return shapes;
        }
        public static DebugShapes MakeDebugShapes(this ContourWiresInfo wires, string name)
        {
            var shapes = new DebugShapes(name);
            shapes.AddShape("OriginalWire", wires.OriginalWire);
            shapes.AddShape("CombinedWire3D", wires.CombinedWire3D);
            shapes.AddShape("OuterWire2D", wires.OuterWire2D);
            shapes.AddPoints("CombinedPoints2D", wires.CombinedPoints2D, 2, System.Drawing.Color.Yellow);
            return shapes;
        }


    }
}
