/*
 * Moves the view's grid workplane onto a model item. SetWorkPlane takes the axis FETool.GetAxis
 * gives for the item; SetWorkPlaneNormal builds a plane from a straight part of the item's frame,
 * placed according to which item was passed. Both end in SetAxis. A null item or a missing axis,
 * frame, point list or straight part leaves the workplane unchanged, and so does any item that is
 * neither an XYZ point nor a frame.
 */
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using VelviZa.FrameEditor.Tools;

namespace SOLSAREL.FrameEditor
{
    static class WorkPlaneHelpers
    {
        public static void SetWorkPlane(FEItem item, View3D view)
        {
            if (item != null)
            {
                var axis = FETool.GetAxis(item);
                if (axis != null)
                {
                    SetAxis(view, axis);
                }
            }            
            
        }

        public static void SetWorkPlaneNormal(FEItem item, View3D view)
        {
            if (item == null)
                return;

            var point = item as FEXYZPoint;
            if (point != null)
            {
                var frame = point.AncestorOfType<FEFrame>();
                if (frame == null)
                    return;

                var points = point.AncestorOfType<FEXYZPoints>();
                if (points == null)
                    return;

                // The first point of the list is placed at P1 of the frame's first straight part,
                // using that part's GetAxis(0).
                if (points.IndexOfPoint(point) == 0)
                {
                    var partLine = frame.AllStraightParts().FirstOrDefault();
                    if (partLine == null)
                        return;
                    var axis = partLine.GetAxis(0);
                    var xDir = axis.XDirection();
                    var yDir = axis.YDirection();
                    var dir = axis.Direction();
                    // The part axis's main direction becomes the plane normal, and its Y direction
                    // becomes the plane's X direction.
                    var axis3d = new OCgp_Ax3(partLine.P1, dir, yDir);
                    SetAxis(view, axis3d);
                }
                else if (points.IndexOfPoint(point) == points.PointCount - 1)
                {
                    var partLine = frame.AllStraightParts().LastOrDefault();
                    if (partLine == null)
                        return;
                    var axis = partLine.GetAxis(1);
                    var xDir = axis.XDirection();
                    var yDir = axis.YDirection();
                    var dir = axis.Direction();
                    var axis3d = new OCgp_Ax3(partLine.P2, dir, yDir);
                    SetAxis(view, axis3d);
                }
                else
                {
                    // Middle points borrow the first straight part's orientation but sit on the
                    // point itself.
                    var partLine = frame.AllStraightParts().FirstOrDefault();
                    if (partLine == null)
                        return;
                    var axis = partLine.GetAxis(0);
                    var xDir = axis.XDirection();
                    var yDir = axis.YDirection();
                    var dir = axis.Direction();
                    var axis3d = new OCgp_Ax3(point.GetPoint(), dir, yDir);
                    SetAxis(view, axis3d);
                }
            }
            else
            {
                var frame = item as FEFrame;
                if (frame != null)
                {
                    var partLine = frame.AllStraightParts().FirstOrDefault();
                    if(partLine != null)
                    {
                        var axis = partLine.GetAxis(0);
                        var xDir = axis.XDirection();
                        var yDir = axis.YDirection();
                        var dir = axis.Direction();
                        var axis3d = new OCgp_Ax3(partLine.P1, dir, yDir);
                        SetAxis(view, axis3d);
                    }
                }
            }
        }

        private static void SetAxis(View3D view, OCgp_Ax3 axis)
        {
            // Offset and rotation are reset, so a shift or spin of the previous grid is not
            // carried onto the new plane.
            view.GridDescription.AX3 = axis;
            view.GridDescription.Offset = 0;
            view.GridDescription.ResetRotation();
        }
    }
}
