/*
 * Holds a segment length with minimum and maximum segment counts, as one set for straight curves
 * and one for curved curves. The static DEFAULT_ fields seed both the SegmentationParams
 * constructor and the field initializers of CurveSegmentationParams.
 */
namespace GALRERIO.Cad.CCUtils
{
    public class SegmentationParams
    {
        public static int DEFAULT_MIN_NR_SEGMENTS = 3;
        public static int DEFAULT_MAX_NR_SEGMENTS = 200;
        public static double DEFAULT_SEGMENT_LENGTH = 2.0;

        public static int DEFAULT_MIN_NR_SEGMENTS_LINES = 3;
        public static int DEFAULT_MAX_NR_SEGMENTS_LINES = 4;
        public static double DEFAULT_SEGMENT_LENGTH_LINES = 2.0;

        public SegmentationParams()
        {
            // This overwrites the shared static lengths with 0.2 before using them. Once any
            // SegmentationParams exists, a parameterless CurveSegmentationParams therefore starts
            // with length 0.2 rather than 2.0.
            DEFAULT_SEGMENT_LENGTH = 0.2;
            DEFAULT_SEGMENT_LENGTH_LINES = 0.2;
            ParamsForStraightCurves = 
                new CurveSegmentationParams(DEFAULT_SEGMENT_LENGTH_LINES, DEFAULT_MIN_NR_SEGMENTS_LINES, DEFAULT_MAX_NR_SEGMENTS_LINES);
            ParamsForCurvedCurves =
                new CurveSegmentationParams(DEFAULT_SEGMENT_LENGTH, DEFAULT_MIN_NR_SEGMENTS, DEFAULT_MAX_NR_SEGMENTS);
        }

        public CurveSegmentationParams ParamsForCurvedCurves { get; set; }
        public CurveSegmentationParams ParamsForStraightCurves { get; set; }
    }
    public class CurveSegmentationParams
    {
        /// <summary>
        /// These initial values apply only to the parameterless constructor; the other constructor
        /// and SetParams store the three values exactly as given.
        /// </summary>
        double _segmentLength = SegmentationParams.DEFAULT_SEGMENT_LENGTH;
        int _minNrOfSegments = SegmentationParams.DEFAULT_MIN_NR_SEGMENTS;
        int _maxNrOfSegments = SegmentationParams.DEFAULT_MAX_NR_SEGMENTS;
        public CurveSegmentationParams()
        {

        }
        public CurveSegmentationParams(double segLength, int minNrSegmenets, int maxNrSegments)
        {
            SetParams(segLength, minNrSegmenets, maxNrSegments);
        }
        public void SetParams(double segLength, int minNrSegmenets, int maxNrSegments)
        {
            _segmentLength = segLength;
            _minNrOfSegments = minNrSegmenets;
            _maxNrOfSegments = maxNrSegments;
        }

        public double SegmentLength
        {
            get { return _segmentLength; }
            set { _segmentLength = value; }
        }

        public int MinNrOfSegments
        {
            get { return _minNrOfSegments; }
            set { _minNrOfSegments = value; }
        }

        public int MaxNrOfSegments
        {
            get { return _maxNrOfSegments; }
            set { _maxNrOfSegments = value; }
        }
    }
}
