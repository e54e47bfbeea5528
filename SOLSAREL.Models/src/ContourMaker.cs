/*
 * Builds ContourItem objects from topology wires on a tube surface. MakeContour segments a 3D
 * wire, maps the points to 2D tube coordinates, and reverses the point order for wires with
 * reversed orientation. It then builds 2D and 3D polygon wires, plus a face for closed wires, and
 * wraps them in ContourWiresInfo. The higher-level helpers create contours for a CAM item and
 * compute their paths at once against the model's layers and operations.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.WindingMaking;
using System;
using System.Collections.Generic;
using System.Linq;
using OCTD = BELTETRA.OCDotNet.OCTopAbs_Orientation;
namespace SOLSAREL.Models
{
    public static class ContourMaker
    {
        public static ContourItem MakeContourForCamItem(CamModelBase model, CamItem camItem,
          BELTETRA.OCDotNet.OCTopoDS_Wire wire,
          int contourType, string layerId, bool isInternal)
        {
            // Uses the item's own ContourCalculator with fresh default parameters, so the path
            // takes operation values only when the contour's layer has an operation.
            var wireHelper = camItem.ContourCalculator;
            SegmentationParameters sp = null;
            String sourceId = null;
            // The segmentation parameters are passed as null here, so MakeContour falls back to
            // the global default; the source ID is null.
            ContourItem item = MakeContour(camItem.SurfaceCalculator, wire, sp, sourceId, layerId, contourType, isInternal);

            var contParams = new ContourParameters();
            wireHelper.UpdateContour(item, contParams, model.Layers, model.Operations);


            return item;
        }





        /// <summary>
        /// Lazy: each wire is converted only when the result is enumerated, and a failure surfaces
        /// at that point.
        /// </summary>
        public static IEnumerable<ContourItem> MakeContours(ISurfaceCoordCalculator calculator,
            IEnumerable<BELTETRA.OCDotNet.OCTopoDS_Wire> wires,
            SegmentationParameters segParams = null, string sourceId = null, string layerId = null, bool isInternal=false)
        {
            foreach (var ocWire in wires)
            {
                yield return MakeContour(calculator, ocWire, segParams, sourceId, layerId, 3, isInternal);
            }
        }

        public static ContourItem MakeContour(ISurfaceCoordCalculator calculator, BELTETRA.OCDotNet.OCTopoDS_Wire wire,
            SegmentationParameters segParams = null, string sourceId = null, string layerId = null, int contourType = 3, bool isInternal = false)
        {

            // In tube coordinates

            if (segParams == null)
            {
                segParams = CalclationParameters.Default.MakeSegmentParam();
            }
            // The winding maker ties segmentation to this surface calculator, so the 2D points are
            // tube coordinates for that surface.
            var wm = new WindingMaker(calculator, segParams);



            // Open/close

            var isOpen = !wire.Closed();

            // Orientation

            var wireOr = wire.Orientation();
            // Segmentation im dreidimensionalen Raum
            // Ergebnisse (Points) im zweidimensionalen Raum (tube coordinates)
            // unter Berücksichtigung des Durchmessers !!
            var points3D = wm.SegmentateWire(wire);
            // The 3D list is kept alongside the 2D points so both can be reversed together below.
            var points = wm.To2D(points3D);

            // Feststellen, ob wir im Uhrzeigersinn laufen
            // Hier sind wir in TubeKoordinaten in 2D
            var shapeBounds = new BoundsXYZ(points);
            var miny = shapeBounds.Min().Y();
            var maxy = shapeBounds.Max().Y();

            var isClockwise = TopoCast.IsClockWise(points);
            // For a reversed wire both point lists are reversed, so the path runs in the wire's
            // effective direction rather than its underlying edge order.
            if (wireOr == OCTD.TopAbs_REVERSED)
            {
                points.Reverse();
                points3D.Reverse();
            }


            var path = points;

            // This same wire object is passed both as wire2d and as topology2DWire.
            var topology2DWire = TopoCast.WireFromPoints(points);

            // Polygon-Wire und Face in TubeCoordinates
            OCTopoDS_Wire polygonWire2d = null;
            OCTopoDS_Face polygonFace2d = null;
            OCTopoDS_Wire wire2d = topology2DWire;
            // A face is built only for a closed wire with a non-null 2D wire; open contours carry
            // a null face.
            if (!isOpen && wire2d != null)
            {
                polygonFace2d = new OCBRepBuilderAPI_MakeFace(wire2d).Face();
            }


            // Wire in 3D
            var polygonWire3d = TopoCast.WireFromPoints(TubeWindingMaker.To3D(calculator, points));

            // Ergebnis
            var contourWires = new ContourWiresInfo(polygonFace2d, path, wire2d, topology2DWire, polygonWire2d, polygonWire3d, wire, wire, wire, contourType, isOpen, isInternal);
            // The original 3D wire is passed three times into the wire info, alongside the polygon
            // wires built above.
            return new ContourItem(contourWires, sourceId, layerId);
        }




        /// <summary>
        /// Turns 2D wires into sketches on the item's surface, joins their edges into wires and
        /// creates contours on the given layer. Each contour is then updated through the item
        /// against the model's layers and operations. The result pairs the item with the new
        /// contour list.
        /// </summary>
        public static Tuple<CamItem, List<ContourItem>> MakeContoursOnCamItem(CamModelBase camModel, CamItem item, List<OCTopoDS_Wire> wires2D, Layer layer, string sourceId)
        {
            var camCalc = item.SurfaceCalculator;
            var edges = SketchMaker.MakeSketchesFromWires(wires2D, camCalc);
            double tolerance = 0.001; // für konnektierte Wires
            // Edges are joined into wires using a connection tolerance of 0.001.
            var wires = OCUtils.ConnectEdgesToWires(edges.AllEdges(), tolerance);
            var isInternal = false;
            var contours = MakeContours(camCalc, wires, sourceId: sourceId, layerId: layer.ID, isInternal: isInternal).ToList();

            foreach (var contour in contours)
            {
                item.UpdateContour(contour, contour.ContourParameters, camModel.Layers, camModel.Operations);
            }

            var result = Tuple.Create(item, contours);
            return result;
        }


    }
}
