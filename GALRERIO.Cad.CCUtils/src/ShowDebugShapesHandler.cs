/*
 * Callback types for showing one colored, captioned shape or a DebugShapes batch.
 */
using System.Drawing;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public delegate void ShowShapeHandler(OCTopoDS_Shape shape, Color color, string caption);

    public delegate void ShowDebugShapesHandler(DebugShapes shapes);
}
