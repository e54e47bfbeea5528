// Stand-in for the QLM licence server client (namespace QLM): no licence server can be had, so
// every validation refuses.
namespace QLM
{
    public class LicenseValidator
    {
        /// <summary>
        /// Always refuses: there is no licence to validate against.
        /// </summary>
        public bool ValidateLicenseAtStartup(string computerName, ref bool needsActivation, ref string errorMessage)
        {
            needsActivation = true;
            errorMessage = "No licence server is available: the licence can't be validated.";
            return false;
        }
    }
}
