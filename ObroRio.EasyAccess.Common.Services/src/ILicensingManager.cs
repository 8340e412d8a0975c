namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Common.Licensing;
    using ObroRio.EasyAccess.Data.Model.Licensing;

    /// <summary>
    /// The purpose of this manager is to manage the database part of the licensing and indirectly also the licensing process.
    /// </summary>
    public interface ILicensingManager
    {
        /// <summary>
        /// Gets an object containing license info for an active license.
        /// </summary>
        ILicenseInfo GetCurrentLicense();

        /// <summary>
        /// Registers a license in the database.
        /// </summary>
        /// <param name="licenseKey">License key.</param>
        /// <param name="overrideLicense">Indicates if the license must be "synchronized" (false) or forcibly "overridden" (true).</param>
        /// <returns>If the specified license key is properly encoded it will return an <see cref="ActivationResult.Success"/> otherwise the respective failure reason within the <see cref="ActivationResult"/>.</returns>
        ActivationResult ActivateLicense(string licenseKey, bool overrideLicense = false);

        /// <summary>
        /// Deactivates a license. When clientId is null, no particular client is named, so the
        /// implementation decides which client the call applies to.
        /// </summary>
        DeactivationResult DeactivateLicense(Guid? clientId = null);

        /// <summary>
        /// Gets every license stored in the database, not only the active one returned by
        /// GetCurrentLicense.
        /// </summary>
        IEnumerable<License> GetAllLicenses();

        /// <summary>
        /// Registers the license. The result is true on success and false otherwise, and unlike
        /// ActivateLicense it carries no failure reason.
        /// </summary>
        bool RegisterLicense();

    }
}
