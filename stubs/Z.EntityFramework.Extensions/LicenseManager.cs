// Stand-in for Z.EntityFramework.Extensions (licence registration). It holds no licence data and
// checks nothing: ValidateLicense always refuses, whatever was added, so the licence check in the
// EasyAccess contexts stays in force.
using System.Collections.Generic;
using Z.BulkOperations;

namespace Z.EntityFramework.Extensions
{
    public static class LicenseManager
    {
        private static readonly Dictionary<string, string> Licenses = new Dictionary<string, string>();

        public static void AddLicense(string licenseName, string licenseKey)
        {
            lock (Licenses)
            {
                Licenses[licenseName] = licenseKey;
            }
        }

        /// <summary>
        /// Always false: this stand-in accepts no licence for any provider.
        /// </summary>
        public static bool ValidateLicense(ProviderType providerType)
        {
            return false;
        }
    }
}
