using QLM;
using SOLSAREL.AppFrameWork;

namespace VelviZa
{
    public static class InitLicensedFeatures
    {
        /// <summary>
        /// Without a valid licence only the basic level is open, whatever level was stored
        /// before; a valid licence leaves the level as it is.
        /// </summary>
        public static void Set(LicenseValidator validator, bool isValid)
        {
            if (!isValid)
                LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_BASIC;
        }
    }
}
