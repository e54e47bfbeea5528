/*
 * Returns the two opposite corners of a shape's axis-aligned bounding box, found by adding the
 * shape to an empty box; useTriangulation is passed straight to that step.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Axis-aligned bounding box of a shape.
    /// </summary>
    public static class ShapeBoundingBox
    {
        public static void GetBoundingBox(OCTopoDS_Shape shape, out OCgp_Pnt min, out OCgp_Pnt max, bool useTriangulation)
        {
            OCBnd_Box box = new OCBnd_Box();
            OCBRepBndLib.Add(shape, box, useTriangulation);
            min = box.CornerMin();
            max = box.CornerMax();
        }
    }
}
