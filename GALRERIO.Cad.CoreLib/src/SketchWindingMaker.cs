/*
 * Binds a surface coordinate calculator to fixed segmentation parameters, so each 2D edge becomes
 * a sketch with one argument. The calculator performs the actual sketch construction.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
namespace GALRERIO.Cad.CoreLib
{
    public class SketchWindingMaker
    {
        private SegmentationParameters segmentationParameters;
        private ISurfaceCoordCalculator calculator;

        public SketchWindingMaker(ISurfaceCoordCalculator calculator, SegmentationParameters segmentationParameters)
        {
            this.calculator = calculator;
            this.segmentationParameters = segmentationParameters;
        }
        public SketchOfEdge Make(OCTopoDS_Edge edge2D)
        {
            return calculator.MakeSketch(edge2D, segmentationParameters);
        }

    }
}
