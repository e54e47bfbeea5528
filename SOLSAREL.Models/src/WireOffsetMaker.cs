using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.WindingMaking;
using System.Linq;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Offsets a contour's 2D wire in the unrolled surface coordinates and maps the result back
    /// onto the surface through the calculator.
    /// </summary>
    public static class WireOffsetMaker
    {
        /// <summary>
        /// Returns null when the 2D wire cannot be offset.
        /// </summary>
        public static WireOffset MakeOffset(ContourWiresInfo baseWires, ISurfaceCoordCalculator calculator, double offset, SegmentationParameters segmentationParameters)
        {
            var wire2D = baseWires.WireToOffset2D ?? baseWires.OuterWire2D;
            if (wire2D == null)
                return null;
            var offsetWire2D = OffsetMaker.GetOffsetWire2DWithApi(wire2D, offset, baseWires.IsOpenWire);
            if (offsetWire2D == null)
                return null;

            var points2D = WindingMaker.GetSegementatedWire(offsetWire2D, segmentationParameters).To2D();
            var points3D = TubeWindingMaker.To3D(calculator, points2D);
            if (points3D.Count < 2)
                return null;
            var offsetWire3D = TopoCast.WireFromPoints(points3D);
            return new WireOffset(offsetWire2D, offsetWire3D, offset);
        }
    }
}
