/*
 * Holds the license level and user details in one lazily loaded instance, and derives feature
 * permissions from the level. Instance loads the stored object from ResourceManager on first
 * access. Store writes that same instance back, so property changes persist only after Store is
 * called. The static Allow properties compare LicenseLevel with the FeatureLevels constants: level
 * 3, for example, allows multi-tube and step files but not post-processing.
 */
using SOLSAREL.Config;

namespace SOLSAREL.AppFrameWork
{
    public class LicensedFeatures
    {
        public bool PlatesEnabled { get; set; } = true;
        public bool TubesEnabled { get; set; } = true;
        public int LicenseLevel { get; set; } = 1;

        static LicensedFeatures _instance;

        private const string ResourceID = "LF.5";

        public static bool AllowPostProcess
        {
            get
            {
                // The test is strictly greater than 3, so only level 4 and above pass.
                return Instance.LicenseLevel > 3;
            }
        }

        public static bool AllowMutiTube
        {
            get
            {
                return Instance.LicenseLevel >= 2;
            }
        }

        public static bool AllowStepFiles
        {
            get
            {
                return Instance.LicenseLevel >= 3;
            }
        }

        public static bool AllowBendEdit
        {
            get
            {
                // Every defined level from 1 upward passes this check.
                return Instance.LicenseLevel >= 1;
            }
        }

        public static string GetLicenseLevelName()
        {
            return GetLicenseLevelName(Instance.LicenseLevel);
        }

        public static string GetLicenseLevelName(int level)
        {
            switch (level)
            {
                case FeatureLevels.FL_BASIC: return "Basic";
                case FeatureLevels.FL_MULTI_TUBE: return "Multi-Tube";
                case FeatureLevels.FL_ADVANCED: return "Advanced";
                case FeatureLevels.FL_INDUSTRIAL: return "Industrial";
            }
            // Levels outside 1 to 4 are also named Basic.
            return "Basic";
        }

        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string ActivationKey { get; set; }

        public class FeatureLevels
        {
            public const int FL_BASIC = 1;
            public const int FL_MULTI_TUBE = 2;
            public const int FL_ADVANCED = 3;
            public const int FL_INDUSTRIAL = 4;
        }

        public static LicensedFeatures Instance
        {
            get
            {
                if (_instance == null)
                {
                    // If nothing is stored, a default instance with level 1 is used.
                    var lf = ResourceManager.GetTypedObject<LicensedFeatures>(ResourceID);
                    if (lf != null)
                    {
                        _instance = lf;
                    }
                    else
                    {
                        _instance = new LicensedFeatures();
                    }
                    // Tubes and plates are switched on after loading, whatever the stored values
                    // were.
                    _instance.TubesEnabled = true;
                    _instance.PlatesEnabled = true;
                }
                return _instance;
            }
        }

        public static void Store()
        {
            ResourceManager.StoreObject(ResourceID, Instance);
        }
    }
}
