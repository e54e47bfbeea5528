/*
 * Wraps one imported solid and classifies it as a flat plate, straight tube, bended plate or
 * bended tube. Each detection runs lazily on first access and its result is cached. The
 * flat-plate, bended-plate and bended-tube detectors share one shell detection, while tube
 * detection works on the solid directly. The classification properties follow a precedence, so
 * reading one property can run the detectors it depends on. Calculate clears the four cached
 * detection results but keeps the shell detection, forces every classification to run again, and
 * marks the candidate as calculated.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib.Import
{
    public class FeatureCandidate : ModelItem
    {
        /// <summary>
        /// Change names passed to RaiseChanged, so listeners can tell which property changed.
        /// </summary>
        public static class EventType
        {
            public const string Checked = "Checked";
            public const string MaterialDescription = "MaterialDescription";
            public const string Solid = "Solid";
            public const string LongestStraightEdge = "LongestStraightEdge";
        }

        private MaterialDescription _materialDescription = null;
        /// <summary>
        /// Stays NotCalculated until Calculate runs or a caller sets it.
        /// </summary>
        private TubeCandidateStatus _calcStatus = TubeCandidateStatus.NotCalculated;
        private FlatPlateDetectionResult _flatPlateDetectionResult = null;
        private BendedTubeDetectionResult _bendedTubeDetectionResult = null;
        private BendedPlateDetectionResult _bendedPlateDetectionResult = null;
        private OCTopoDS_Solid _solid = null;
        private ShellsDetection _shells = null;
        private TubeDetectionResult _tubeDetectionResult = null;


        /// <summary>
        /// Filled by FeatureCandidates with further solids for which IsPartner held against Solid;
        /// these are attached here instead of being classified separately.
        /// </summary>
        public List<OCTopoDS_Shape> PartnerShapes = new List<OCTopoDS_Shape>();

        private string _importFileName = "Unknown source file";

        /// <summary>
        /// Delegates with the fixed name "noName".
        /// </summary>
        public FeatureCandidate(OCTopoDS_Solid shape, bool checkBoundingBox = true) : this(shape, "noName", checkBoundingBox)
        {

        }
        public FeatureCandidate(OCTopoDS_Solid solid, string name, bool checkBoundingBox = true)
        {
            _solid = solid;
            this.Name = name;
            // Kept for DetectTube, which passes it on to TubeDetection.Detect.
            this.checkBoundingBox = checkBoundingBox;
        }

        public string ImportFileName { get => _importFileName; set => _importFileName = value; }

        public TubeCandidateStatus CalcStatus { get => _calcStatus; set => _calcStatus = value; }

        /// <summary>
        /// The first read runs shell detection and then flat-plate detection.
        /// </summary>
        public bool IsFlatPlate => FlatPlateDetectionResult.IsDetected;

        public bool IsUnknown
        {
            get
            {
                // True only when all four classifications fail.
                return (!this.IsFlatPlate && !this.IsTube && !this.IsBendedPlate && !this.IsBendedTube);
            }
        }

        public bool IsTube
        {
            get
            {
                // A flat plate is never reported as a tube, and tube detection is then not run
                // from here.
                if (this.IsFlatPlate) return false;
                return TubeDetectionResult.IsDetected;
            }
        }

        public bool IsBendedTube
        {
            get
            {
                // Only bended-plate status excludes a bended tube here; flat-plate and tube status
                // are not checked directly.
                if (this.IsBendedPlate) return false;
                return BendedTubeDetectionResult.IsDetected;
            }
        }

        public bool IsBendedPlate
        {
            get
            {
                // Precedence is flat plate, then tube, then bended plate, so a candidate matching
                // several detectors reports only the first.
                if (this.IsFlatPlate) return false;
                if (this.IsTube) return false;
                return BendedPlateDetectionResult.IsDetected;
            }
        }


        public BendedPlateDetectionResult BendedPlateDetectionResult
        {
            get
            {
                if (this._bendedPlateDetectionResult == null)
                {
                    // Do not do that again if flat plate was found
                    if (this.IsFlatPlate)
                    {
                        // A default-constructed result is cached for flat plates, so the
                        // bended-plate detector is skipped for them.
                        this._bendedPlateDetectionResult = new BendedPlateDetectionResult();
                    }
                    else
                    {
                        this._bendedPlateDetectionResult = BendedPlateDetection.DetectBendedPlate(this.ShellDetection);
                    }
                }
                return this._bendedPlateDetectionResult;
            }
        }

        public BendedTubeDetectionResult BendedTubeDetectionResult
        {
            get
            {
                if (this._bendedTubeDetectionResult == null)
                {
                    // Runs on the shared shell detection whatever the other classifications are.
                    this._bendedTubeDetectionResult = BendedTubeDetection.Detect(this.ShellDetection);
                }
                return this._bendedTubeDetectionResult;
            }
        }


        public FlatPlateDetectionResult FlatPlateDetectionResult
        {
            get
            {
                if (this._flatPlateDetectionResult == null)
                {
                    this._flatPlateDetectionResult = FlatPlateDetection.DetetectFlatPlate(this.ShellDetection);
                }
                return this._flatPlateDetectionResult;
            }
        }

        public MaterialDescription MaterialDescription { get => _materialDescription;
            set {
                // Setting the value already held raises no change event.
                if (_materialDescription != value)
                {
                    _materialDescription = value;
                    RaiseChanged(EventType.MaterialDescription);
                }
            }
        }

        public OCTopoDS_Solid Solid {
            get { return _solid; }
            set {
                // Unlike MaterialDescription, this raises the Solid event even when the value is
                // unchanged. It does not reset any cached detection or shell result.
                _solid = value;
                RaiseChanged(EventType.Solid);
            }
        }

        public ShellsDetection ShellDetection
        {
            get {
                if (this._shells == null)
                {
                    // Computed once from Solid and then reused by every detector built on shells.
                    this._shells = ShellsDetect.Detect(Solid as OCTopoDS_Shape, false);
                }
                return this._shells;
            }
            // Lets a caller inject shells computed elsewhere; later detections then use them.
            set => _shells = value;
        }


        bool checkBoundingBox = true;
        private TubeDetectionResult DetectTube()
        {
            return TubeDetection.Detect(Solid, checkBoundingBox);
        }

        public TubeDetectionResult TubeDetectionResult
        {
            get
            {
                if (this._tubeDetectionResult == null)
                    this._tubeDetectionResult = this.DetectTube();
                return this._tubeDetectionResult;
            }
        }

        public DetectedProfileInfo TubeProfile
        {
            get
            {
                // Returns null for anything that is not a tube, including flat plates whose tube
                // detection would match.
                if (!IsTube) return null;
                return this.TubeDetectionResult.ProfileInformation;
            }
        }

        public void Calculate()
        {
            // Forces every detector to run again; the cached shell detection is kept and reused.
            InvalidateDetection();
            bool x;

            // The values are discarded; each read is made only for its side effect of running and
            // caching that detection.
            x = IsFlatPlate;
            x = IsTube;
            x = IsBendedPlate;
            x = IsBendedTube;

            this.CalcStatus = TubeCandidateStatus.Calculated;
        }


        private void InvalidateDetection()
        {
            _tubeDetectionResult = null;
            _bendedPlateDetectionResult = null;
            _flatPlateDetectionResult = null;
            _bendedTubeDetectionResult = null;
        }

    }
}
