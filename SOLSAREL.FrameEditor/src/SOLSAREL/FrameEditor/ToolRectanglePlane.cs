/*
 * Adds a rectangular planar face defined by two points on the grid, building on Tool2PointPlane.
 * MakeWire draws the preview rectangle from the first point to the cursor, and MakeShape builds
 * the final face from the two chosen points.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using VelviZa.FrameEditor;
using VelviZa.FrameEditor.Tools;
using static BELTETRA.OCDotNet.Foundation.OCCExtensions;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using BELTETRA.OCDotNet;

namespace SOLSAREL.FrameEditor
{
    class ToolRectanglePlane : Tool2PointPlane
    {
        public ToolRectanglePlane(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Add Rectangular Plane");
            Id = "ToolRectanglePlane";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.PlanerGeometry;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.RectanglePlane;
            InitPanel();
        }


        protected override OCTopoDS_Wire MakeWire(OCgp_Pnt currentPoint)
        {
            // point1 comes from the base class; the rectangle is built on the grid from it and the
            // cursor.
            return MakeRectangleWireOnGrid(point1, currentPoint);
        }

        protected override OCTopoDS_Shape MakeShape(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            // Missing or coinciding points produce no shape, since they cannot span a rectangle.
            if (p1 == null || p2 == null || p1.EqualPoint(p2))
            {
                return null;
            }
            var face = MakeRectangleFaceOnGrid(p1, p2);
            return ExtractFace(face);
        }
    }
}
