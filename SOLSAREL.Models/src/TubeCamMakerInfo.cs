using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    /// <summary>
    /// What TubeCamItemMaker builds a tube part from: the tube in the nest tube's frame, the frame
    /// editor part it came from, the segmentation, the part length and the marker wires.
    /// </summary>
    public class TubeCamMakerInfo
    {
        public TubeCamMakerInfo(Tube tube, FETubeBase tubeBase, SegmentationParameters segmentationParameters, double length, OCTopoDS_Shape wireMarkers)
        {
            Tube = tube;
            TubeBase = tubeBase;
            SegmentationParameters = segmentationParameters;
            Length = length;
            WireMarkers = wireMarkers;
        }

        public Tube Tube { get; }
        public FETubeBase TubeBase { get; }
        public SegmentationParameters SegmentationParameters { get; }
        public double Length { get; }
        public OCTopoDS_Shape WireMarkers { get; }
    }
}
