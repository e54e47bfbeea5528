/*
 * Gathers the wireframe output of the CAD library's drawing pipeline into PolylineList as 4D
 * polylines, ignoring entity, colour, text and fill flags. Lines become two-point polylines, and
 * paths add their polylines as given. Shapes are first flattened using the draw context's shape
 * flatten epsilon.
 */
using WW.Cad.Drawing;
using WW.Cad.Model.Entities;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;
using System.Collections.Generic;

namespace GALRERIO.Cad.DxfLib.Helpers
{
    public class PolylineFactory : BaseWireframeGraphicsFactory
    {
        /// <summary>
        /// Polylines from every call accumulate here; nothing in this class clears the list.
        /// </summary>
        public List<Polyline4D> PolylineList = new List<Polyline4D>();

        public override void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start,
            Vector4D end)
        {
            var polyline = new Polyline4D { start, end };
            AddPolyline(polyline);
        }

        public override void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText,
            IList<Polyline4D> polylines, bool fill, bool correctForBackgroundColor)
        {
            AddPolylines(polylines);
        }

        public override void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText,
            IList<Polyline4D> polylines, bool fill, bool correctForBackgroundColor)
        {
            // Handled the same as CreatePath: the polylines are added one by one and not kept
            // together as one group.
            AddPolylines(polylines);
        }

        public override void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape)
        {
            // How finely curved shapes are turned into line segments depends on the draw context's
            // configuration, not on this factory.
            AddPolylines(shape.ToPolylines4D(drawContext.Config.ShapeFlattenEpsilon));
        }

        void AddPolyline(Polyline4D polyline)
        {
            PolylineList.Add(polyline);
        }

        void AddPolylines(IList<Polyline4D> polylines)
        {
            PolylineList.AddRange(polylines);
        }
    }
}
