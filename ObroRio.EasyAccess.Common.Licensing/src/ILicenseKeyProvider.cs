namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// Returns license information from license XML - for parsing license XML
    /// </summary>
    public interface ILicenseKeyProvider
    {
        /// <summary>
        /// Deserialize license XML and return as LicenseInfo object
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        LicenseInfo GetLicenseInfo(string key);
    }
}
