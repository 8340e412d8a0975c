/*
 * Validates a license key with the Logico LicenseValidation component. When the key is valid, it
 * copies the license identity fields and feature flags into a new LicenseInfo; when it is not, it
 * returns null.
 */
using Logico.Navision.Components;

namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// Parser for XML string of Logico license
    /// </summary>
    /// <seealso cref="ObroRio.EasyAccess.Common.Licensing.ILicenseKeyProvider" />
    public class LicenseKeyProvider : ILicenseKeyProvider
    {
        /// <summary>
        /// Deserialize license XML and return as LicenseInfo object
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public LicenseInfo GetLicenseInfo(string key)
        {
            LicenseValidation licenseValidation = new LicenseValidation();

            // The fields are read from licenseValidation only after ValidateLicenseKey has
            // returned true for this key.
            if (licenseValidation.ValidateLicenseKey(key))
            {
                // IsMultiUser is the negation of e_SINGLE_USER_ONLY, so a license without that
                // flag counts as multi-user. The result's IsDemo becomes true when neither e_BASIC
                // nor e_PRO is set.
                return new LicenseInfo
                {
                    LicenseKey = key,
                    LicenseNumber = licenseValidation.ID,
                    Version = ((LicenseBase)licenseValidation).Version,
                    MasterCode = licenseValidation.Mastercode,
                    Licensee = licenseValidation.LicenseOwner,
                    IsMultiUser = !licenseValidation.IsFeature(LicenseFeatures.e_SINGLE_USER_ONLY) ,
                    IsBasic = licenseValidation.IsFeature(LicenseFeatures.e_BASIC),
                    IsPro = licenseValidation.IsFeature(LicenseFeatures.e_PRO),
                    IsMechanics = licenseValidation.IsFeature(LicenseFeatures.e_MECHANICS),
                    IsVisualization = licenseValidation.IsFeature(LicenseFeatures.e_VISUALIZATION),
                    IsOnline = licenseValidation.IsFeature(LicenseFeatures.e_WEBLINK),
                    ShouldSendMacAddress = licenseValidation.IsFeature(LicenseFeatures.e_MACADRESSE_BASED)
                };
            }

            // Callers must handle null, which here means the key failed validation.
            return null;
        }
    }
}
