/*
 * Pairs an unrecognized imported shape with the item detected from it. The constructor overwrites
 * the detected item's Name and FileName with the unknown shape's values.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class DetectionPair
    {
        public DetectionPair(UnknownShape unknownShape, ImportItem detectedItem)
        {
            this.UnknownShape = unknownShape;
            this.DetectedItem = detectedItem;
            this.DetectedItem.Name = unknownShape.Name;
            this.DetectedItem.FileName = unknownShape.FileName;
        }

        public UnknownShape UnknownShape { get; }
        public ImportItem DetectedItem { get; }
    }
}
