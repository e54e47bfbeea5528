/*
 * Builds a TubeCamItem for one tube by gathering contour items from several sources and passing
 * them to the item's constructor. The static entry creates a fresh maker for each call, because
 * the fields hold per-tube state: the tube, its data and shape, a surface coordinate calculator,
 * segmentation parameters and the growing contour list. _Make fills these fields and chooses the
 * calculator first, since every contour step depends on it. InitContours then adds end cuts and
 * holes, bend sketches, point markers and wire markers in that order.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.PlasmaTech;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class TubeCamItemMaker
    {
        /// <summary>
        /// Returns null when contour building throws; the error itself is dropped.
        /// </summary>
        public static TubeCamItem Make(TubeCamMakerInfo info)
        {
            // A new instance per call keeps the contour list and cached fields from carrying over
            // between tubes.
            var maker = new TubeCamItemMaker();
            return maker._Make(info);
        }

        FETubeStraightPart straightPart;
        FEBendedTube bentTube;
        TubeCamMakerInfo info;
        Tube tube;
        SegmentationParameters segmentationParameters;
        OCTopoDS_Shape wireMarkers;
        ISurfaceCoordCalculator calculator;
        TubeData tubeData;
        OCTopoDS_Shape shape;
        /// <summary>
        /// Contours collect here in order; some steps append to the list and others insert at index
        /// 0.
        /// </summary>
        List<ContourItem> contours = new List<ContourItem>();

        public TubeCamItemMaker()
        {
        }
        private TubeCamItem _Make(TubeCamMakerInfo info)
        {
            this.info = info;
            this.tube = info.Tube;
            tubeData = tube.GetTubeData();
            shape = tube.Shape;
            straightPart = info.TubeBase as FETubeStraightPart;
            // These cast results decide the calculator below and whether bend sketches are added.
            bentTube = info.TubeBase as FEBendedTube;                                   
            
            // Same calculator choice as TubeCamItem.MakeCalculator, made here before the item
            // exists because the contours need it.
            if (bentTube != null || straightPart.HasUniformProfile)
            {
                calculator = TubeSurfaceCoordCalculator.Make(tubeData);
            }
            else
            {
                calculator = NonUniformProfileSurfaceCalculator.Make(shape, tubeData.Axis2);                
            }
            // This value may still be null here; InitContours replaces a null with defaults before
            // any contour uses it.
            segmentationParameters = info.SegmentationParameters;
            wireMarkers = info.WireMarkers;
            var length = info.Length;

            // camTube stays null when _InitContours reports failure.
            TubeCamItem camTube = null;
            if (_InitContours())
            {
                camTube = new TubeCamItem(tubeData, shape, info.TubeBase, segmentationParameters, contours, length);
            }                       
            return camTube;
        }

        bool _InitContours()
        {
            try
            {
                // An exception from any add step abandons every contour already built, not just
                // the failing one.
                InitContours();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        static string LAYER_CUTS_START = "Start Cuts";
        static string LAYER_CUTS_END = "End Cuts";
        static string LAYER_HOLES = "Holes";
        static string LAYER_BEND_MARKERS = "Bend Markers";
        static string LAYER_CAM_MARKERS = "Cam Markers";

        /// <summary>
        /// Perimeter of a circle 1.25 inch across: 31.75 mm times pi, about 99.75 mm.
        /// </summary>
        static double DIAMETER_LENGTH_LEAD_IN_AT_CENTER =  ConvertExtensions.InchToMM(1.25) * Math.PI;        

        void InitContours()
        {            
            if (segmentationParameters == null)
            {
                // The default is only applied here, and the non-uniform path ignores it because it
                // builds its own parameters.
                segmentationParameters = CalclationParameters.Default.MakeSegmentParam();
            }

            // User-defined tubes get no hole or end-cut contours, but bend, point and wire markers
            // are still added.
            if (!tube.IsUserDefined)
            {
                // Uniformity is read from the tube here but from the straight part when the
                // calculator was chosen; if they disagree, AddContoursForNonUniformProfile finds
                // no NonUniformProfileSurfaceCalculator and adds nothing.
                if (tube.HasUniformProfile)
                {
                    AddTubeHoles();
                }
                else
                {
                    AddContoursForNonUniformProfile();
                }
            }

            // Bend sketches and point markers are inserted at the front of the list, so the final
            // order is point markers, bend markers, holes and cuts, then wire markers.
            AddBendSketches();
            AddPointMarkers();
            AddWireMarkers();                                               
        }

        void AddContoursForNonUniformProfile()
        {
            // ctx is null when the calculator is a TubeSurfaceCoordCalculator, and then the method
            // adds no contours.
            var ctx = calculator as NonUniformProfileSurfaceCalculator;
            // Non-uniform profiles use their own fixed segmentation rather than the shared
            // parameters.
            var segmentationParameters = new SegmentationParameters(0.1, true, 1, 3);
            var plasmaDirection = false;
            if (ctx != null)
            {                
                var outerShell = ctx.OuterShell;
                var wires = ctx.GetSortedOuterFreeboundWires();
                // Wires arrive sorted, so the first is the start cut, the last the end cut and all
                // others holes; with one wire it counts as the start cut.
                var startWire = wires.First();
                // An empty wire list makes First throw, which _InitContours catches, so no item is
                // made.
                var endWire = wires.Last();                
                foreach (var wire in wires)
                {
                    var layerId = LAYER_HOLES;
                    // ContourMaker receives 0 for a hole, 1 for the start cut and 2 for the end
                    // cut.
                    int startEndIndex = 0;
                    string contourName = null;
                    if (wire == startWire)
                    {
                        layerId = LAYER_CUTS_START;
                        startEndIndex = 1;
                    }
                    else if (wire == endWire)
                    {
                        layerId = LAYER_CUTS_END;
                        startEndIndex = 2;
                    }
                    var contour = ContourMaker.MakeContour(ctx, wire, segmentationParameters, contourName, layerId, startEndIndex, plasmaDirection);
                    // A wire that yields no contour is skipped, and the remaining wires are still
                    // processed.
                    if (contour != null)
                    {
                        contours.Add(contour);
                    }                    
                }
            }                  
        }

        void AddTubeHoles()
        {
            // If the holes are still null afterwards, the tube gets no hole or cut contours.
            tube.EnsureTubeHoles();
            if (tube.TubeHoles == null)
            {
                return;
            }
            var shellInfo = tube.ShellDetection;
            foreach (var hole in tube.TubeHoles)
            {
                string layerId = LAYER_HOLES;
                // This call sits outside MakeContourItem's try, so a throw here stops all contour
                // building rather than skipping one hole.
                var wireInfo = TubeWindingMaker.GetWireOnTube(hole);
                if (hole.HoleType == HoleType.StartContour)
                {
                    layerId = LAYER_CUTS_START;
                }
                else if (hole.HoleType == HoleType.EndContour)
                {
                    layerId = LAYER_CUTS_END;
                }
                // A hole whose contour cannot be built is skipped without stopping the others.
                var contourItem = MakeContourItem(wireInfo, shellInfo, calculator, layerId);
                if (contourItem != null)
                {
                    contours.Add(contourItem);
                }
            }
        }

        void AddBendSketches()
        {
            if (bentTube != null)
            { 
                // Bend sketches are drawn in black with width 2, twice the width of point markers.
                var sketches = SketchMaker.Make(tubeData, bentTube, calculator, segmentationParameters);
                AddBendSketches(sketches, Color.Black, 2);
            }
        }

        void AddWireMarkers()
        {
            if (wireMarkers != null)
            {
                var layerId = LAYER_CAM_MARKERS;
                var plasmaDirection = false;
                // Every wire of the marker shape becomes a contour on the cam marker layer with no
                // source id, appended after all other contours.
                var wires = wireMarkers.Wires().ToList();
                var items = ContourMaker.MakeContours(
                    calculator,
                    wires,                    
                    segmentationParameters,
                    sourceId: null,
                    layerId,
                    plasmaDirection).ToList();
                contours.AddRange(items);
            }
        }

        void AddPointMarkers()
        {
            // This local shadows the tubeData field: it is the FETubeBase, whose Markers are X
            // positions on the unrolled surface.
            var tubeData = info.TubeBase;
            if (tubeData.HasMarkers)
            {
                foreach (var marker in tubeData.Markers)
                {
                    AddContourFromMarker(tubeData, marker);
                }
            }
        }

        /// <summary>
        /// The parameter shadows the bentTube field and accepts any FETubeBase, straight or bent.
        /// </summary>
        void AddContourFromMarker(FETubeBase bentTube, double marker)
        {
            var profile2D = bentTube.GetProfile();
            // The marker is a line across the unrolled surface at X = marker, running one full
            // outer perimeter in Y, so it goes round the whole tube.
            var axLine = new OCgp_Pnt(marker, 0, 0);
            // For example, a marker at 100 on a profile whose outer contour period is 150 gives a
            // line from (100, 0) to (100, 150).
            var lineEnd = new OCgp_Pnt(marker, profile2D.OuterContour.Period, 0);
            var line = axLine.MakeEdgeTo(lineEnd);
            var wire = OCCBuilder.WireFromEdge(line);
            var sketches = SketchMaker.MakeSketchesFromWires(
                new List<OCTopoDS_Wire>() { wire },
                calculator, 
                segmentationParameters);
            var layerId = LAYER_CAM_MARKERS;            
            // Point markers get no color and line width 1.
            var items = ContoursItems.MakeContoursFromSketches(sketches, calculator, null, 1, sourceId: null, layerId);
            // Each marker is inserted at the front, so the last marker in the list ends up first
            // and all markers come before bend markers.
            contours.InsertRange(0, items);
        }

        ContourItem MakeContourItem(GALRERIO.Cad.CoreLib.WireOnTube info, ShellsDetection shellInfo, ISurfaceCoordCalculator calculator, string layerId)
        {
            try
            {
                // A throw from this call or from the ContourItem constructor is caught below, and
                // the hole is dropped by returning null.
                var wireInfo = GALRERIO.Cad.CoreLib.TubeWindingMaker.MakeCombinedWires(info, shellInfo, segmentationParameters, calculator);                
                var contourItem = new ContourItem(wireInfo);
                contourItem.LayerID = layerId;
                // Closed holes whose outer wire is flat and no longer than a 1.25 inch circle's
                // perimeter get lead-in at center turned off.
                if (!wireInfo.IsOpenWire && info.IsHole &&
                    info.OuterWire.LengthOfWire() <= DIAMETER_LENGTH_LEAD_IN_AT_CENTER && IsFlatWire(info.OuterWire))
                {
                    contourItem.ContourParameters.LeadInAtCenter = false;
                }
                return contourItem;
            }
            catch
            {                
            }
            return null;
        }

        bool IsFlatWire(OCTopoDS_Wire wire)
        {
            return ColinearPoints.IsFlat(wire);
        }

        void AddBendSketches(SketchesOnTube sketches, Color? color = null, double? lineWidth = 2)
        {
            var layerId = LAYER_BEND_MARKERS;
            var items = ContoursItems.MakeContoursFromSketches(sketches, calculator, color, lineWidth, null, layerId);
            // Inserting at the front places bend markers before holes and cuts; point markers,
            // added later, then go in front of them.
            contours.InsertRange(0, items);
        }
    }
}
