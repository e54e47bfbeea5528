using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Turns 2D wires into sketches on a tube surface, using the calculator to map coordinates.
    /// Make first builds bend-marker wires from a bent tube and its data, then sketches them the
    /// same way.
    /// </summary>
    public static class SketchMaker
    {
        /// <summary>
        /// Gives one SketchesOfWire per input wire, in input order, keeping the original 2D wire.
        /// It holds one sketch per edge, in the order the wire explorer visits the edges. A null
        /// segmentationParameters falls back to the default calculation parameters. One
        /// SketchWindingMaker is shared across all wires.
        /// </summary>
        public static SketchesOnTube MakeSketchesFromWires(IEnumerable<OCTopoDS_Wire> wires2D, ISurfaceCoordCalculator calculator, 
            SegmentationParameters segmentationParameters = null)
        {
            if (segmentationParameters == null)
            {
                segmentationParameters = CalclationParameters.Default.MakeSegmentParam();
            }
            var result = new SketchesOnTube();
            SketchWindingMaker sketchMaker = new SketchWindingMaker(calculator, segmentationParameters);
            foreach (OCTopoDS_Wire wire2D in wires2D)
            {
                SketchesOfWire sketches = new SketchesOfWire();
                sketches.OrginalWire2D = wire2D;
                result.Sketches.Add(sketches);
                foreach (var edgeItr in OCIt.ExploreWire(wire2D))
                {
                    sketches.SketchesOfEdges.Add(sketchMaker.Make(edgeItr.CurrentEdge));
                }
            }

            return result;
        }

        /// <summary>
        /// Works only on the marker wires built from bendedTube and tubeData, not on any
        /// caller-supplied wires.
        /// </summary>
        public static SketchesOnTube Make(TubeData tubeData, FEBendedTube bendedTube, ISurfaceCoordCalculator calculator,
            SegmentationParameters segmentationParameters = null)
        {
            var bendMarkerMaker = new BendMarkerMaker();

            var wires = bendMarkerMaker.MakeMarkers(bendedTube, tubeData);
            return MakeSketchesFromWires(wires, calculator, segmentationParameters);
        }
    }
}
