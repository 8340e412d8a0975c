namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// LicenseKeyProvider in DEBUG mode, which returns a valid license
    /// </summary>
    /// <seealso cref="ObroRio.EasyAccess.Common.Licensing.ILicenseKeyProvider" />
    public class DebugLicenseKeyProvider : ILicenseKeyProvider
    {
        /// <summary>
        /// Gets the license information.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public LicenseInfo GetLicenseInfo(string key)
        {
            // Every key is accepted unvalidated and reported as a Pro license with all features,
            // so this must never be registered in place of LicenseKeyProvider in a release build.
            return new LicenseInfo
            {
                LicenseKey = key,
                LicenseNumber = 123,
                Version = "v1.1.0.0",
                MasterCode = "V1",
                Licensee = "DEBUG",
                IsMultiUser = true,
                IsBasic = false,
                IsPro = true,
                IsMechanics = true,
                IsVisualization = true,
                IsOnline = true,
                ShouldSendMacAddress = false
            };
        }
    }
}
