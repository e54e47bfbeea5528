/*
 * Data holders for a tube detection result, with no logic apart from
 * IntersectingFacesResult.IsValid. TubeDetectionResult holds a LocationResult, which holds an
 * IntersectingProfileFaceResult, which holds an IntersectingFacesResult pairing outer and inner
 * EdgeValidator checks with their faces.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Import
{
    public class TubeDetectionResult : DetectionResult
    {
        /// <summary>
        /// Passes the fixed kind name "Tube" to the DetectionResult base constructor.
        /// </summary>
        public TubeDetectionResult() : base("Tube")
        {

        }

        public double IntersectingLocation { get; set; }
        public OCTopoDS_Shape IntersectingProfileFace { get; set; }
        public OCgp_Ax1 Ax1 { get; set; }
        public double XMin { get; set; }
        public double XMax { get; set; }

        public OCgp_Pln PlaneOnXMid { get; set; }
        public OCgp_Pnt[] Points { get; set; }
        public OCTopoDS_Solid Shape { get; set; }
        public DetectedProfileInfo ProfileInformation { get; set; }
        public LocationResult LocationResult { get; set; }

    }

    public class LocationResult
    {
        public LocationResult()
        {
            // Every new instance starts as "not found" until a caller sets LocationFound and
            // Location.
            this.LocationFound = false;
        }
        public bool LocationFound { get; set; }
        public double Location { get; set; }
        public IntersectingProfileFaceResult FaceResult { get; set; }

    }

    public class IntersectingProfileFaceResult
    {
        /// <summary>
        /// IsFound is a plain flag that callers set; it does not depend on the nested
        /// IntersectingFacesResult or the face.
        /// </summary>
        public bool IsFound { get; set; }
        public IntersectingFacesResult IntersectingFacesResult { get; set; }
        public OCTopoDS_Shape IntersectingProfileFace { get; set; }
    }


    public class TubeAxisCandidate
    {
        public OCgp_Ax1 Axis { get; set; }
        public double Length { get; set; }
    }

    public class IntersectingFacesResult
    {
        /// <summary>
        /// Outer and Inner must both be assigned before IsValid can return true; the two faces are
        /// carried along and are not checked by IsValid.
        /// </summary>
        public EdgeValidator Outer;
        public EdgeValidator Inner;
        public OCTopoDS_Face OuterFace;
        public OCTopoDS_Face InnerFace;
        /// <summary>
        /// Valid only when both outer and inner validators exist, are valid, agree on rectangular
        /// and circular shape, and share an Ax3 origin point under OCUtils.EqualPoint.
        /// </summary>
        public bool IsValid()
        {
            if (Outer == null || Inner == null) return false;
            if (!Outer.IsValid || !Inner.IsValid) return false;
            if (Outer.IsRectangular != Inner.IsRectangular) return false;
            if (Outer.IsCircular != Inner.IsCircular) return false;

            // A missing Ax3 on either side counts as invalid rather than throwing.
            if (Outer.Ax3 == null || Inner.Ax3 == null || ! OCUtils.EqualPoint(Outer.Ax3.Location(), Inner.Ax3.Location())) return false;

            return true;
        }
    }
}
